/*
 * Adapts a newly constructed WPF window of type T to the MvvmDialogs IWindow interface, so the
 * dialog service can set its data context, owner and result and show it through the ShowModal
 * extension. If a close is not cancelled, the owner is reactivated. After closing, a view model
 * that is a ViewModelBase has its Cleanup passed to DispatcherTimeout.Timeout with a 500 ms span.
 */
using GalaSoft.MvvmLight;
using ZalveLor.Helpers;
using MvvmDialogs;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZalveLor.DialogService
{
    public class CustomDialogBase<T> : IWindow where T : Window, new()
    {
        public CustomDialogBase()
        {
            dialog = new T();
            ((Window)dialog).Closing += (obj, e) =>
            {
                if (e.Cancel == false)
                {
                    dialog.Owner?.Activate();
                }
            };
            ((Window)dialog).Closed += (obj, e) =>
            {
                DispatcherTimeout.Timeout(TimeSpan.FromMilliseconds(500), () =>
                {
                    (dialog.DataContext as ViewModelBase)?.Cleanup();
                });
            };
        }


        object IWindow.DataContext
        {
            get => dialog.DataContext;
            set => dialog.DataContext = value;
        }

        bool? IWindow.DialogResult
        {
            // Returns the value kept by the setter, not the window's own DialogResult.
            get => dialogResult;
            set
            {
                dialogResult = value;
                dialog.Close();
            }
        }

        ContentControl IWindow.Owner
        {
            get => dialog.Owner;
            set => dialog.Owner = (Window)value;
        }

        bool? IWindow.ShowDialog()
        {
            return dialog.ShowModal();
        }

        void IWindow.Show()
        {
            dialog.Topmost = true;
            dialog.Show();
            dialog.Topmost = false;
        }

        private readonly T dialog;
        private bool? dialogResult;
    }
}
