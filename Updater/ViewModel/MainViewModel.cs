/*
 * Backs the update prompt. It reads the current and newest versions once, at construction. It then
 * fetches the update notice on a worker thread and exposes the Update and Cancel commands. Update
 * logs consent and hands the work to UpdateViewModel from the service locator; Cancel logs the
 * refusal and shuts the application down.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Updater.Manager;
using Updater.Manager.DC;

namespace Updater.ViewModel
{
    /// <summary>
    /// 主窗口：版本、更新公告，以及更新与取消命令。
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private string notice = string.Empty;

        public MainViewModel()
        {
            var manager = UpdateManager.Instance;
            CurrentVersion = manager.CurrentVersion.ToString();
            // NewestVersion stays null when the manager has no newer version, and the notice fetch
            // is then skipped.
            NewestVersion = manager.NewestVersion?.ToString();
            if (manager.NewestVersion != null)
            {
                // The constructor does not wait for this task. Notice stays empty until the fetch
                // returns, and an exception thrown inside the task is stored on the unobserved
                // task rather than raised here.
                Task.Run(() => Notice = manager.GetUpdateNotice(manager.NewestVersion));
            }
            UpdateCommand = new RelayCommand(Update);
            CancelCommand = new RelayCommand(Cancel);
        }

        public string CurrentVersion { get; }

        public string NewestVersion { get; }

        /// <summary>
        /// 新版本的更新公告，取不到时为空。
        /// </summary>
        public string Notice
        {
            get => notice;
            set => Set(ref notice, value);
        }

        public ICommand UpdateCommand { get; }

        public ICommand CancelCommand { get; }

        private void Update()
        {
            DCProtocol.DoDiagnosticLog(DCManager.UPDATE, DCManager.UpdatePhase.AgreeUpdate);
            ServiceLocator.Current.GetInstance<UpdateViewModel>().StartUpdate();
        }

        private void Cancel()
        {
            DCProtocol.DoDiagnosticLog(DCManager.UPDATE, DCManager.UpdatePhase.CancelUpdate);
            Application.Current.Shutdown();
        }
    }
}
