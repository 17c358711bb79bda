/*
 * Runs a hand-built modal loop for WPF windows and looks up open windows by their view model.
 * ShowModal and ShowProcessModal pass the owner to NativeMethods.EnableWindow with false, show the
 * window, then run a nested DispatcherFrame that the window's Closing handler ends. Only then do
 * they return. The view model helpers scan Application.Current.Windows for the window whose
 * DataContext is that exact object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using Mcl.Core.Utils;
using ZalveLor.Helpers;
using ComponentDispatcher = System.Windows.Interop.ComponentDispatcher;

namespace ZalveLor.DialogService
{
    public static class WindowExtension
    {
        /// <summary>
        /// Returns only after a Closing that is not cancelled; the result is the window's
        /// DialogResult property at that point.
        /// </summary>
        public static bool? ShowModal(this Window win)
        {
            Action enbaleParentAction = null;
            if (win?.Owner != null)
            {
                var ownerHandle = new WindowInteropHelper(win.Owner).Handle;
                // This opacity change is undone along with the EnableWindow true call in the
                // action below.
                win.Owner.Opacity = 1.01;
                NativeMethods.EnableWindow(ownerHandle, false);
                enbaleParentAction = () =>
                {
                    win.Owner.Opacity = 1;
                    NativeMethods.EnableWindow(ownerHandle, true);
                };
            }

            // The nested frame keeps dispatching messages, so the UI stays responsive while this
            // call blocks its caller.
            var frame = new DispatcherFrame();
            win.Closing += (obj, e) =>
            {
                // A cancelled close leaves the owner disabled and the loop running.
                if (e.Cancel == false)
                {
                    enbaleParentAction?.Invoke();
                    frame.Continue = false;
                }
            };
            // Setting Topmost and clearing it right after showing brings the window to the front
            // without leaving it always on top.
            win.Topmost = true;
            win.Show();
            win.Topmost = false;
            try
            {
                ComponentDispatcher.PushModal();
                Dispatcher.PushFrame(frame);
            }
            finally
            {
                // PopModal runs even if a handler throws inside the frame, keeping PushModal and
                // PopModal paired.
                ComponentDispatcher.PopModal();
            }
            return win.DialogResult;
        }

        /// <summary>
        /// Same loop for an owner known only by its native handle. The owner is re-enabled and
        /// brought to the foreground after the loop exits, not inside Closing.
        /// </summary>
        public static void ShowProcessModal(this Window win, IntPtr ownerPtr)
        {
            NativeMethods.EnableWindow(ownerPtr, false);
            var frame = new DispatcherFrame();
            win.Closing += (obj, e) =>
            {
                if (e.Cancel == false)
                {
                    frame.Continue = false;
                }
            };
            win.Topmost = true;
            win.Show();
            win.Topmost = false;
            try
            {
                ComponentDispatcher.PushModal();
                Dispatcher.PushFrame(frame);
            }
            finally
            {
                ComponentDispatcher.PopModal();
            }
            NativeMethods.EnableWindow(ownerPtr, true);
            NativeMethods.SetForegroundWindow(ownerPtr);
        }

        public static Window GetWindow(INotifyPropertyChanged viewModel)
        {
            foreach (Window window in Application.Current.Windows)
            {
                // Matches by reference, so an equal but distinct view model is not found; the
                // first matching window wins, and null means none.
                if (ReferenceEquals(window.DataContext, viewModel))
                {
                    return window;
                }
            }

            return null;
        }

        public static void Activate(INotifyPropertyChanged viewModel)
        {
            var win = GetWindow(viewModel);
            if (win == null)
            {
                return;
            }

            // A minimized window is restored first so Activate brings up a visible window.
            if (win.WindowState == WindowState.Minimized)
            {
                win.WindowState = WindowState.Normal;
            }
            win.Activate();
        }
        public static void Hide(INotifyPropertyChanged viewModel)
        {
            GetWindow(viewModel)?.Hide();
        }

        public static void Show(INotifyPropertyChanged viewModel)
        {
            GetWindow(viewModel)?.Show();
        }

        public static void Close(INotifyPropertyChanged viewModel)
        {
            GetWindow(viewModel)?.Close();
        }
        
        public static void CloseAll(List<INotifyPropertyChanged> excludeViewModels)
        {
            foreach (Window window in Application.Current.Windows)
            {
                // Only windows whose type name contains "GalmeBex" are closed. Exclusions are
                // checked with List.Contains, which uses Equals on the DataContext.
                if (window.GetType().ToString().Contains("GalmeBex")
                    && !excludeViewModels.Contains(window.DataContext))
                {
                    Logger.Default.Info($"CloseAll {window.GetType()}");
                    window.Close();
                }
            }
        }
    }
}
