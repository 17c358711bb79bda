/*
 * One-shot DispatcherTimer: Timeout creates and starts it, and its first Tick stops it, unhooks
 * the handler and runs Callback once.
 */
using System;
using System.Windows.Threading;

namespace ZalveLor.Helpers
{
    public class DispatcherTimeout : DispatcherTimer
    {
        protected DispatcherTimeout() { }
        public Action Callback { get; set; }

        /// <summary>
        /// The protected constructor leaves Timeout as the way to make one; the returned timer can
        /// be stopped before it fires to cancel the callback.
        /// </summary>
        public static DispatcherTimeout Timeout(TimeSpan duration, Action callback)
        {
            var result = new DispatcherTimeout()
            {
                Interval = duration,
                Callback = callback
            };
            result.Tick += result.HandleTick;
            result.Start();
            return result;
        }

        private void HandleTick(object sender, EventArgs e)
        {
            Stop();
            Tick -= HandleTick;
            Callback?.Invoke();
            Callback = null;
        }
    }
}
