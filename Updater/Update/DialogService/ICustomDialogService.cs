/*
 * Extends the MvvmDialogs IDialogService with a custom message box that returns a
 * MessageBoxResult, and two loading dialogs that run a job with an optional message, delay and
 * timeout.
 */
using System;
using System.Windows;
using MvvmDialogs;
using System.ComponentModel;

namespace Update.DialogService
{
    public interface ICustomDialogService:IDialogService
    {
        MessageBoxResult ShowCustomMessageBox(INotifyPropertyChanged ownerViewModel,string messageBoxText, MessageBoxButton button = MessageBoxButton.OK, String submitText = "", String cancelText = "");
        bool ShowCustomLoadingDialog(Action job, String message = "", int delay = 0, int timeout = 0);
        void ShowCustomLoading(Action job, String message = "", int delay = 0, int timeout = 0);
    }
}
