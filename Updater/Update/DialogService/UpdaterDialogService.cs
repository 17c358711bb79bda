/*
 * Extends the custom dialog service and implements ICustomDialogService's message box explicitly.
 * Empty button captions are replaced with default captions before the base method is called.
 */
using System.ComponentModel;
using System.Windows;
using MvvmDialogs.DialogFactories;
using MvvmDialogs.DialogTypeLocators;
using MvvmDialogs.FrameworkDialogs;

namespace Update.DialogService
{
    /// <summary>
    /// 更新器的对话框服务：ZalveLor 的 CustomDialogService，加上本接口的简短消息框。
    /// </summary>
    public class UpdaterDialogService : ZalveLor.DialogService.CustomDialogService, ICustomDialogService
    {
        public UpdaterDialogService(IDialogFactory dialogFactory = null, IDialogTypeLocator dialogTypeLocator = null, IFrameworkDialogFactory frameworkDialogFactory = null)
            : base(dialogFactory, dialogTypeLocator, frameworkDialogFactory)
        {
        }

        /// <summary>
        /// 空的按钮文字用 ZalveLor 的默认文字（确定、取消）。
        /// </summary>
        MessageBoxResult ICustomDialogService.ShowCustomMessageBox(INotifyPropertyChanged ownerViewModel, string messageBoxText, MessageBoxButton button, string submitText, string cancelText)
        {
            // Inside an explicit interface member, the simple name resolves to the inherited
            // ShowCustomMessageBox rather than this member, so this call does not recurse. Both
            // null and "" fall back to the defaults.
            return ShowCustomMessageBox(ownerViewModel, messageBoxText, button,
                submitText: string.IsNullOrEmpty(submitText) ? "确定" : submitText,
                cancelText: string.IsNullOrEmpty(cancelText) ? "取消" : cancelText);
        }
    }
}
