/*
 * A loading window that runs a caller's job on a background thread while it is shown, and closes
 * itself when the job ends or an optional timeout expires. Create builds the window and sets its
 * owner. Initialize stores the job and hooks Loaded, and then ShowDialog, Show or Wait displays
 * the window. Loaded starts the job, and OnComplete records the outcome in dialogResult and closes
 * the window on the UI thread. Initialize must run before the window is shown, otherwise the job
 * never starts.
 */
using System;
using System.Windows;
using ZalveLor.DialogService;
using ZalveLor.Helpers;

namespace ZalveLor.View
{
    public partial class CustomLoadingView
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(CustomLoadingView), new PropertyMetadata("玩命地加载中，请稍候..."));

        #region Properties

        /// <summary>
        /// Stays null until the job ends or the timeout fires. Callers compare it with true, so
        /// null, failure and timeout all read as false.
        /// </summary>
        bool? dialogResult;

        private Action m_job;

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        #endregion

        #region Constructor

        public CustomLoadingView()
        {
            InitializeComponent();
            // Returns focus to the owner, if there is one, when the window closes.
            Closing += (obj, e) =>
            {
                (Owner)?.Activate();                
            };
        }
        #endregion

        #region Public Method

        /// <summary>
        /// After ms milliseconds, handed to DispatcherTimeout.Timeout, the window closes with a
        /// false result whether or not the job is still running.
        /// </summary>
        public void SetTimeout(int ms)
        {
            DispatcherTimeout.Timeout(TimeSpan.FromMilliseconds(ms), () =>
            {
                dialogResult = false;
                Close();
            });
        }

        public void Initialize(Action job)
        {
            m_job = job;
            Loaded += CustomLoadingView_Loaded;
        }
        #endregion

        #region Private Method

        void CustomLoadingView_Loaded(object sender, RoutedEventArgs e)
        {
            // Delegate BeginInvoke runs the job off the UI thread and calls OnComplete on that
            // thread when the job ends.
            m_job.BeginInvoke(OnComplete, null);
        }

        void OnComplete(IAsyncResult ar)
        {
            // EndInvoke rethrows what the job threw; a job that failed gives false.
            var succeeded = true;
            try
            {
                m_job.EndInvoke(ar);
            }
            catch (Exception)
            {
                succeeded = false;
            }

            // Close has to run on the UI thread. A window already closed by the timeout is left
            // alone, so its false result stands.
            Dispatcher.Invoke(() =>
            {
                if (!IsVisible)
                    return;

                dialogResult = succeeded;
                Close();
            });
        }
        #endregion

        #region Static Method

        public static bool ShowDialog(Action job, string message = "", int delay = 0, int timeout = 0)
        {
            var win = Create(message);
            win.Initialize(job);

            // The window is shrunk to zero size so that a job ending within delay ms never shows.
            // Afterwards the saved size is restored and the window is centred on its owner: for
            // example, owner Top 100 and Height 600 with a window 200 high gives Top 100 + (600 -
            // 200) / 2 = 300.
            if (delay > 0)
            {
                var width = win.Width;
                var height = win.Height;
                win.Width = 0;
                win.Height = 0;

                DispatcherTimeout.Timeout(TimeSpan.FromMilliseconds(delay), () =>
                {
                    if (!win.IsVisible)
                        return;

                    if (win.Owner != null)
                    {
                        win.Top = win.Owner.Top + ((win.Owner.Height - height) / 2);
                        win.Left = win.Owner.Left + ((win.Owner.Width - width) / 2);
                    }

                    win.Width = width;
                    win.Height = height;
                });
            }

            if (timeout > 0)
            {
                // The timeout counts from showing, so delay is added: a timeout of 3000 with a
                // delay of 500 closes the window after 3500 ms.
                win.SetTimeout(timeout + delay);
            }

            win.ShowModal();

            return win.dialogResult == true;
        }

        /// <summary>
        /// Non-modal variant that returns at once and does not report the outcome.
        /// </summary>
        public static void Show(Action job, string message = "", int delay = 0, int timeout = 0)
        {
            var win = Create(message);
            win.Initialize(job);

            if (delay > 0)
            {
                var width = win.Width;
                var height = win.Height;
                win.Width = 0;
                win.Height = 0;

                DispatcherTimeout.Timeout(TimeSpan.FromMilliseconds(delay), () =>
                {
                    if (!win.IsVisible)
                        return;

                    if (win.Owner != null)
                    {
                        win.Top = win.Owner.Top + ((win.Owner.Height - height) / 2);
                        win.Left = win.Owner.Left + ((win.Owner.Width - width) / 2);
                    }

                    win.Width = width;
                    win.Height = height;
                });
            }

            if (timeout > 0)
            {
                win.SetTimeout(timeout + delay);
            }
            win.Show();
        }

        /// <summary>
        /// Keeps the window at zero size throughout. It blocks modally until the job ends, with
        /// nothing visible and no timeout.
        /// </summary>
        public static bool Wait(Action job, string message = "")
        {
            var win = Create(message);
            win.Initialize(job);

            win.Width = 0;
            win.Height = 0;

            win.ShowModal();

            return win.dialogResult == true;
        }

        public static CustomLoadingView Create(string message = "")
        {
            var win = new CustomLoadingView();

            WindowOwnerHelper.SafeSetOwner(win, WindowOwnerHelper.GetTopWindow());

            // No owner was set, so the window is centred on screen, listed in the taskbar and kept
            // on top.
            if (win.Owner == null)
            {
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                win.ShowInTaskbar = true;
                win.Topmost = true;
            }

            if (!string.IsNullOrEmpty(message))
            {
                win.Message = message;
            }

            return win;
        }
        #endregion
    }
}
