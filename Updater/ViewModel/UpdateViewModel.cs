/*
 * Runs UpdateManager.StartUpdate on a thread-pool task. Meanwhile, a 200 ms DispatcherTimer copies
 * the manager's status text and download percent into bindable properties. The continuation runs
 * on the caller's synchronization context. It stops the timer, publishes the final state, and logs
 * the outcome with its durations. It then starts the product and quits, or offers a retry-or-close
 * message box. reachUpdateTime is fixed when the view model is built, so every logged wait counts
 * from that moment.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using Mcl.Core.Utils;
using Updater.Manager;
using Updater.Manager.DC;
using Updater.Manager.Log;

namespace Updater.ViewModel
{
    /// <summary>
    /// 在后台线程运行更新，运行时发布状态文字与下载进度，结束后启动产品或提示出错。
    /// </summary>
    public class UpdateViewModel : ViewModelBase
    {
        /// <summary>
        /// 检测到更新的时刻（毫秒时间戳）。
        /// </summary>
        private readonly long reachUpdateTime = TimeHelper.GetUNIXTimeStamp();
        /// <summary>
        /// DispatcherTimer binds to the dispatcher of the thread that builds this view model, so
        /// Publish runs on that thread.
        /// </summary>
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
        private string statusMessage = string.Empty;
        private double progress;
        private bool isUpdating;

        public UpdateViewModel()
        {
            timer.Tick += (sender, e) => Publish();
        }

        public string StatusMessage
        {
            get => statusMessage;
            set => Set(ref statusMessage, value);
        }

        /// <summary>
        /// 下载进度，0 到 1。
        /// </summary>
        public double Progress
        {
            get => progress;
            set => Set(ref progress, value);
        }

        public bool IsUpdating
        {
            get => isUpdating;
            set => Set(ref isUpdating, value);
        }

        public void StartUpdate()
        {
            // A second call while a run is active returns without effect. IsUpdating changes only
            // here and in the continuation, which run on the same context.
            if (IsUpdating)
            {
                return;
            }

            var manager = UpdateManager.Instance;
            string oldVersion = manager.CurrentVersion.ToString();
            long startTime = TimeHelper.GetUNIXTimeStamp();
            IsUpdating = true;
            // Logs the start with an update time of 0 and the wait since reachUpdateTime. For
            // example, if the view model was built at 1000 ms and Update was clicked at 4000 ms,
            // the last argument is 3000.
            LogManager.Instance.LogUpdate(oldVersion, reachUpdateTime, (int)LogUpdateStatus.START_UPDATE, 0, startTime - reachUpdateTime);
            timer.Start();

            // FromCurrentSynchronizationContext captures the calling thread's context and throws
            // InvalidOperationException when there is none, so StartUpdate must be called from the
            // UI thread.
            Task.Run(() => manager.StartUpdate()).ContinueWith(task =>
            {
                timer.Stop();
                Publish();
                IsUpdating = false;
                long now = TimeHelper.GetUNIXTimeStamp();
                var status = task.Result ? LogUpdateStatus.FINISH : LogUpdateStatus.ERROR;
                // The update time is measured from the click (startTime), and the total from
                // reachUpdateTime.
                LogManager.Instance.LogUpdate(oldVersion, reachUpdateTime, (int)status, now - startTime, now - reachUpdateTime);
                if (task.Result)
                {
                    DCProtocol.DoDiagnosticLog(DCManager.UPDATE, DCManager.UpdatePhase.UpdateSuccess);
                    manager.StartProduct();
                    Application.Current.Shutdown();
                    return;
                }

                DCProtocol.DoDiagnosticLog(DCManager.UPDATE, DCManager.UpdatePhase.DownloadFailed);
                // The retry and close captions map to OK and Cancel. MainViewModel is passed as
                // the owner of the box.
                var result = manager.DialogService.ShowCustomMessageBox(ServiceLocator.Current.GetInstance<MainViewModel>(),
                    manager.ErrorMessage, MessageBoxButton.OKCancel, "重试", "关闭");
                if (result == MessageBoxResult.OK)
                {
                    // IsUpdating is already false, so the guard lets the retry through.
                    // reachUpdateTime is unchanged, so the retry's logs still count from the
                    // original moment.
                    StartUpdate();
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void Publish()
        {
            StatusMessage = UpdateManager.Instance.GetStatusMessage();
            Progress = UpdateManager.Instance.DownloadPercent;
        }
    }
}
