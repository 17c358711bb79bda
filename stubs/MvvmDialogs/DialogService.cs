// Stand-in for MvvmDialogs (not served by any registry here): the dialog service and its window adapter.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MvvmDialogs.DialogFactories;
using MvvmDialogs.DialogTypeLocators;
using MvvmDialogs.FrameworkDialogs;
using MvvmDialogs.FrameworkDialogs.FolderBrowser;
using MvvmDialogs.FrameworkDialogs.MessageBox;

namespace MvvmDialogs
{
    /// <summary>
    /// 对话框窗口：由 IDialogFactory 创建。
    /// </summary>
    public interface IWindow
    {
        object DataContext { get; set; }

        bool? DialogResult { get; set; }

        ContentControl Owner { get; set; }

        bool? ShowDialog();

        void Show();
    }

    /// <summary>
    /// 模态对话框的视图模型：DialogResult 改变时，服务把它交给对话框窗口。
    /// </summary>
    public interface IModalDialogViewModel : INotifyPropertyChanged
    {
        bool? DialogResult { get; }
    }

    /// <summary>
    /// 以视图模型打开对话框与系统对话框，owner 为宿主窗口的 DataContext。
    /// </summary>
    public interface IDialogService
    {
        void Show(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel);

        bool? ShowDialog(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel);

        MessageBoxResult ShowMessageBox(INotifyPropertyChanged ownerViewModel, MessageBoxSettings settings);

        bool? ShowFolderBrowserDialog(INotifyPropertyChanged ownerViewModel, FolderBrowserDialogSettings settings);
    }

    public class DialogService : IDialogService
    {
        private readonly IDialogFactory dialogFactory;
        private readonly IDialogTypeLocator dialogTypeLocator;
        private readonly IFrameworkDialogFactory frameworkDialogFactory;

        public DialogService() : this(null, null, null)
        {
        }

        public DialogService(IDialogFactory dialogFactory, IDialogTypeLocator dialogTypeLocator, IFrameworkDialogFactory frameworkDialogFactory)
        {
            this.dialogFactory = dialogFactory ?? new DefaultDialogFactory();
            this.dialogTypeLocator = dialogTypeLocator ?? new NamingConventionDialogTypeLocator();
            this.frameworkDialogFactory = frameworkDialogFactory ?? new DefaultFrameworkDialogFactory();
        }

        public void Show(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel)
        {
            CreateDialog(ownerViewModel, viewModel).Show();
        }

        /// <summary>
        /// 模态地打开对话框；视图模型实现 IModalDialogViewModel 时，其 DialogResult 一改变就交给窗口，并作为结果返回。
        /// </summary>
        public bool? ShowDialog(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel)
        {
            IWindow dialog = CreateDialog(ownerViewModel, viewModel);
            if (!(viewModel is IModalDialogViewModel modal))
            {
                return dialog.ShowDialog();
            }

            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (e.PropertyName == nameof(IModalDialogViewModel.DialogResult))
                {
                    dialog.DialogResult = modal.DialogResult;
                }
            };
            modal.PropertyChanged += handler;
            try
            {
                dialog.ShowDialog();
            }
            finally
            {
                modal.PropertyChanged -= handler;
            }
            return modal.DialogResult;
        }

        public MessageBoxResult ShowMessageBox(INotifyPropertyChanged ownerViewModel, MessageBoxSettings settings)
        {
            return frameworkDialogFactory.CreateMessageBox(settings).Show(FindOwnerWindow(ownerViewModel));
        }

        public bool? ShowFolderBrowserDialog(INotifyPropertyChanged ownerViewModel, FolderBrowserDialogSettings settings)
        {
            return frameworkDialogFactory.CreateFolderBrowserDialog(settings).ShowDialog(FindOwnerWindow(ownerViewModel));
        }

        private IWindow CreateDialog(INotifyPropertyChanged ownerViewModel, INotifyPropertyChanged viewModel)
        {
            IWindow dialog = dialogFactory.Create(dialogTypeLocator.Locate(viewModel));
            dialog.Owner = FindOwnerWindow(ownerViewModel);
            dialog.DataContext = viewModel;
            return dialog;
        }

        /// <summary>
        /// DataContext 为 ownerViewModel 的窗口，没有时为 null。
        /// </summary>
        private static Window FindOwnerWindow(INotifyPropertyChanged ownerViewModel)
        {
            // This stub finds the owner by matching DataContext and gives null when no window
            // matches; the library looks the owner up among views registered through
            // DialogServiceViews and throws ViewNotRegisteredException when there is none.
            return Application.Current?.Windows.Cast<Window>().FirstOrDefault(w => ReferenceEquals(w.DataContext, ownerViewModel));
        }
    }
}
