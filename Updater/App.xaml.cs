/*
 * Prepares the updater's environment and then decides between two paths. It loads embedded DLLs,
 * initializes the update manager, points diagnostic logging at the configured web URL, and
 * installs crash-dump handling. It also registers the dialog service. If no update is found, it
 * starts the product and quits; otherwise it shows the main window. On exit it cleans up the view
 * model locator.
 */
using System.Windows;
using GalaSoft.MvvmLight.Ioc;
using Update.DialogService;
using Updater.Helper;
using Updater.Manager;
using Updater.Manager.DC;
using Updater.ViewModel;

namespace Updater
{
    /// <summary>
    /// 更新器的启动：准备环境，检查更新；没有更新就启动产品并退出，有更新就显示主窗口。
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            EmbedFileHelper.LoadDll();
            UpdateManager.Instance.InitialApp();
            // AppConfig is read only after InitialApp has run.
            DCManager.Instance.DCWebUrl = UpdateManager.AppConfig.DCWebUrl;
            DumpManager.Instance.SetUnhandledException();
            if (UpdateManager.AppConfig.TestDump)
            {
                DumpManager.Instance.StartDump();
            }
            // Registered before the update check and before any window exists, so later code that
            // asks the container for ICustomDialogService gets this service.
            SimpleIoc.Default.Register<ICustomDialogService>(() => new UpdaterDialogService(frameworkDialogFactory: new ZalveLor.DialogService.CustomFrameworkDialogFactory()));
            DCProtocol.DoDiagnosticLog(DCManager.UPDATE, DCManager.UpdatePhase.StartUpdater);

            if (!UpdateManager.Instance.CheckUpdate())
            {
                UpdateManager.Instance.StartProduct();
                // Shutdown only requests the exit and the method carries on, so the return below
                // is what keeps the main window from being created.
                Shutdown();
                return;
            }

            MainWindow = new MainWindow();
            MainWindow.Show();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ViewModelLocator.Cleanup();
        }
    }
}
