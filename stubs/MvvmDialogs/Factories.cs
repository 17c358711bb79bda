// Stand-in for MvvmDialogs (not served by any registry here): dialog factories, locators and framework dialogs.
using System;
using System.Windows;
using System.Windows.Forms;
using MvvmDialogs.FrameworkDialogs.FolderBrowser;
using MvvmDialogs.FrameworkDialogs.MessageBox;

namespace MvvmDialogs.DialogFactories
{
    public interface IDialogFactory
    {
        IWindow Create(Type dialogType);
    }

    /// <summary>
    /// 以无参构造创建实现了 IWindow 的对话框类型。
    /// </summary>
    public class DefaultDialogFactory : IDialogFactory
    {
        public IWindow Create(Type dialogType)
        {
            return (IWindow)Activator.CreateInstance(dialogType);
        }
    }
}

namespace MvvmDialogs.DialogTypeLocators
{
    public interface IDialogTypeLocator
    {
        Type Locate(object viewModel);
    }

    /// <summary>
    /// 把视图模型类型全名中的 "ViewModel" 换为 "View"，在同一程序集中找对话框类型。
    /// </summary>
    public class NamingConventionDialogTypeLocator : IDialogTypeLocator
    {
        public Type Locate(object viewModel)
        {
            Type type = viewModel.GetType();
            string name = type.FullName.Replace("ViewModel", "View");
            return type.Assembly.GetType(name) ?? throw new TypeLoadException("未找到对话框类型：" + name);
        }
    }
}

namespace MvvmDialogs.FrameworkDialogs
{
    public interface IFrameworkDialog
    {
        bool? ShowDialog(Window owner);
    }

    public interface IMessageBox
    {
        MessageBoxResult Show(Window owner);
    }

    public interface IFrameworkDialogFactory
    {
        IMessageBox CreateMessageBox(MessageBoxSettings settings);

        IFrameworkDialog CreateFolderBrowserDialog(FolderBrowserDialogSettings settings);
    }

    /// <summary>
    /// 系统的消息框与 WinForms 文件夹对话框。
    /// </summary>
    public class DefaultFrameworkDialogFactory : IFrameworkDialogFactory
    {
        public virtual IMessageBox CreateMessageBox(MessageBoxSettings settings)
        {
            return new SystemMessageBox(settings);
        }

        public virtual IFrameworkDialog CreateFolderBrowserDialog(FolderBrowserDialogSettings settings)
        {
            return new FolderBrowser(settings);
        }

        private class SystemMessageBox : IMessageBox
        {
            private readonly MessageBoxSettings settings;

            public SystemMessageBox(MessageBoxSettings settings)
            {
                this.settings = settings;
            }

            public MessageBoxResult Show(Window owner)
            {
                // This stub always passes an empty caption; the library's MessageBoxSettings also
                // carries a Caption, a default result and options, which it hands to
                // MessageBox.Show.
                return owner == null
                    ? System.Windows.MessageBox.Show(settings.MessageBoxText, string.Empty, settings.Button, settings.Icon)
                    : System.Windows.MessageBox.Show(owner, settings.MessageBoxText, string.Empty, settings.Button, settings.Icon);
            }
        }

        private class FolderBrowser : IFrameworkDialog
        {
            private readonly FolderBrowserDialogSettings settings;

            public FolderBrowser(FolderBrowserDialogSettings settings)
            {
                this.settings = settings;
            }

            public bool? ShowDialog(Window owner)
            {
                using (var dialog = new FolderBrowserDialog { Description = settings.Description, SelectedPath = settings.SelectedPath ?? string.Empty })
                {
                    // This stub ignores the owner argument and opens the folder dialog without an
                    // owner window; the library's wrapper shows it over the owner.
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                    settings.SelectedPath = dialog.SelectedPath;
                    return true;
                }
            }
        }
    }
}

namespace MvvmDialogs.FrameworkDialogs.MessageBox
{
    public class MessageBoxSettings
    {
        public string MessageBoxText { get; set; } = string.Empty;

        public MessageBoxButton Button { get; set; } = MessageBoxButton.OK;

        public MessageBoxImage Icon { get; set; } = MessageBoxImage.None;
    }
}

namespace MvvmDialogs.FrameworkDialogs.FolderBrowser
{
    public class FolderBrowserDialogSettings
    {
        public string Description { get; set; } = string.Empty;

        public string SelectedPath { get; set; } = string.Empty;
    }
}
