/*
 * Extends the MvvmDialogs dialog service with an enable switch, a configurable message box and
 * loading dialogs that run a job.
 */
using MvvmDialogs;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace ZalveLor.DialogService
{
    public interface ICustomDialogService: IDialogService
    {
        bool IsEnabled { get; set; }
        /// <summary>
        /// By default this shows one OK button with the Hand icon and Chinese labels. ignoreText
        /// defaults to empty, and each optional command defaults to null.
        /// </summary>
        MessageBoxResult ShowCustomMessageBox(INotifyPropertyChanged ownerViewModel, string messageBoxText, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Hand, string submitText = "确定", string cancelText = "取消", string titleText = "提示", string ignoreText = "", ICommand submitCommand = null, ICommand cancelCommand = null, ICommand ignoreCommand = null);   

        /// <summary>
        /// Unlike ShowCustomLoading, this variant returns a bool. delay and timeout both default to
        /// 0.
        /// </summary>
        bool ShowCustomLoadingDialog(Action job, string message = "", int delay = 0, int timeout = 0);
        void ShowCustomLoading(Action job, string message = "", int delay = 0, int timeout = 0);
    }
}
