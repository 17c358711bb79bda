/*
 * Routes message boxes, folder pickers and loading dialogs through MvvmDialogs with custom WPF
 * views. CustomDialogService marshals each request onto the application dispatcher and skips it
 * while IsEnabled is false. Its message box call packs extra texts and commands into
 * CustomMessageBoxSettings, which the base ShowMessageBox hands to the framework dialog factory.
 * With CustomFrameworkDialogFactory, CustomMessageBox recovers those settings and builds a
 * CustomMessageView, and folder browsing uses a CommonOpenFileDialog in folder mode.
 * TreeDialogBase wraps a window as IWindow much like CustomDialogBase.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using MvvmDialogs;
using MvvmDialogs.DialogFactories;
using MvvmDialogs.DialogTypeLocators;
using MvvmDialogs.FrameworkDialogs;
using MvvmDialogs.FrameworkDialogs.FolderBrowser;
using MvvmDialogs.FrameworkDialogs.MessageBox;
using ZalveLor.Helpers;
using ZalveLor.View;
using Microsoft.WindowsAPICodePack.Dialogs;
using Mcl.Core.Utils;

namespace ZalveLor.DialogService
{
    public class CustomDialogService : MvvmDialogs.DialogService, ICustomDialogService
    {
        /// <summary>
        /// When false, the three Show methods show nothing: the message box reports Cancel and the
        /// loading dialog reports false.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public CustomDialogService() : base()
        {
        }

        public CustomDialogService(IDialogFactory dialogFactory = null, IDialogTypeLocator dialogTypeLocator = null, IFrameworkDialogFactory frameworkDialogFactory = null)
            : base(dialogFactory, dialogTypeLocator, frameworkDialogFactory)
        {
        }

        public MessageBoxResult ShowCustomMessageBox(INotifyPropertyChanged ownerViewModel, string messageBoxText, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.Error, string submitText = "确定", string cancelText = "取消", string titleText = "提示", string ignoreText = "", ICommand submitCommand = null, ICommand cancelCommand = null, ICommand ignoreCommand = null)
        {
            // Line breaks become <br> tags for the HTML conversion done in CustomMessageBox. CRLF
            // is replaced first so that "a\r\nb" yields "a<br>b" rather than leaving a stray
            // carriage return. A null text stays null.
            messageBoxText = messageBoxText?.Replace("\r\n", "<br>");
            messageBoxText = messageBoxText?.Replace("\n", "<br>");

            CustomMessageBoxSettings settings = new CustomMessageBoxSettings()
            {
                MessageBoxText = messageBoxText,
                SubmitText = submitText,
                CancelText = cancelText,
                IgnoreText = ignoreText,
                SubmitCommand = submitCommand,
                CancelCommand = cancelCommand,
                IgnoreCommand = ignoreCommand,
                Button = button,
                Icon = icon,
                TitleText = titleText,
            };

            MessageBoxResult result = MessageBoxResult.Cancel;
            // Dispatcher.Invoke runs the delegate synchronously on the UI thread, so result is
            // assigned before the return below, and a caller on a worker thread blocks until the
            // delegate finishes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (IsEnabled)
                {
                    result = ShowMessageBox(ownerViewModel, settings);
                }
            });

            return result;
        }

        public bool ShowCustomLoadingDialog(Action job, string message = "", int delay = 0, int timeout = 0)
        {
            bool result = false;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (IsEnabled)
                {
                    // Whatever CustomLoadingView.ShowDialog returns is passed back; delay and
                    // timeout are forwarded unchanged.
                    result = CustomLoadingView.ShowDialog(job, message, delay, timeout);
                }
            });

            return result;
        }

        public void ShowCustomLoading(Action job, string message = "", int delay = 0, int timeout = 0)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (IsEnabled)
                {
                    CustomLoadingView.Show(job, message, delay, timeout);
                }
            });
        }
    }

    public class CustomFrameworkDialogFactory : DefaultFrameworkDialogFactory
    {
        /// <summary>
        /// The settings object is passed through as is, so a CustomMessageBoxSettings built by
        /// ShowCustomMessageBox keeps its extra fields.
        /// </summary>
        public override IMessageBox CreateMessageBox(MessageBoxSettings settings)
        {
            return new CustomMessageBox(settings);
        }

        public override IFrameworkDialog CreateFolderBrowserDialog(FolderBrowserDialogSettings settings)
        {
            // 使用winform在多显示器，切换文件夹后会导致BUG
            return new CustomOpenFileDialog(settings);
        }
    }

    public class CustomMessageBox : IMessageBox
    {
        /// <summary>
        /// Only three icons have their own resource. MessageBoxImage.Error and Stop share Hand's
        /// value, Information shares Asterisk's and Warning shares Exclamation's, so those map here
        /// too. Question and None fall back to the success image in GetIconImage.
        /// </summary>
        private static Dictionary<MessageBoxImage, string> iconDict = new Dictionary<MessageBoxImage, string>()
        {
             {MessageBoxImage.Hand, "icon_failDrawingImage" },
             {MessageBoxImage.Asterisk, "icon_successDrawingImage" },
             {MessageBoxImage.Exclamation, "icon_warningDrawingImage" },
        };

        public static DrawingImage GetIconImage(MessageBoxImage icon)
        {
            if (iconDict.ContainsKey(icon))
            {
                return ResourceHelper.GetDrawingImage(iconDict[icon]);
            }

            return ResourceHelper.GetDrawingImage("icon_successDrawingImage");
        }

        public CustomMessageBox(MessageBoxSettings settings)
        {
            // Plain MessageBoxSettings get a substitute that copies only Button and
            // MessageBoxText; the title, button texts, commands and icon are not carried over.
            this.settings = settings as CustomMessageBoxSettings;
            if (this.settings == null)
            {
                this.settings = new CustomMessageBoxSettings()
                {
                    Button = settings.Button,
                    MessageBoxText = settings.MessageBoxText,
                };
            }

            // The text is passed to FlowDocumentHelper.ConvertHtmlToFlowDocument. Cancel is hidden
            // only for MessageBoxButton.OK, so OKCancel, YesNo and YesNoCancel show it. Ignore
            // appears only for a non-empty IgnoreText, which ShowCustomMessageBox's default is
            // not. The owner starts as the active window so the box can centre on it.
            messageBox = new CustomMessageView
            {
                Message = FlowDocumentHelper.ConvertHtmlToFlowDocument(this.settings.MessageBoxText),
                CancelVisibility = this.settings.Button == MessageBoxButton.OK ? Visibility.Collapsed : Visibility.Visible,
                TitleText = this.settings.TitleText,
                SubmitText = this.settings.SubmitText,
                CancelText = this.settings.CancelText,
                IgnoreText = this.settings.IgnoreText,
                SubmitCommand = this.settings.SubmitCommand,
                CancelCommand = this.settings.CancelCommand,
                IgnoreCommand = this.settings.IgnoreCommand,
                IgnoreVisibility = string.IsNullOrEmpty(this.settings.IgnoreText) ? Visibility.Collapsed : Visibility.Visible,
                MessageIcon = GetIconImage(this.settings.Icon),
                Owner = WindowOwnerHelper.GetTopWindow()
            };

            messageBox.WindowStartupLocation = messageBox.Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            messageBox.Closing += (obj, e) =>
            {
                messageBox.Owner?.Activate();
            };
        }

        public MessageBoxResult Show(Window owner)
        {
            // The owner passed in replaces the one chosen in the constructor, and the box is
            // centred on it.
            messageBox.Owner = owner;
            messageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            messageBox.ShowModal();
            // ShowModal returns only after the view has closed, so Result is read after the user's
            // choice.
            return messageBox.Result;
        }

        private readonly CustomMessageBoxSettings settings;
        private readonly CustomMessageView messageBox;
    }


    public class CustomMessageBoxSettings : MessageBoxSettings
    {
        public string SubmitText { get; set; }
        public string CancelText { get; set; }
        public string IgnoreText { get; set; }
        public string TitleText { get; set; }
        public ICommand SubmitCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand IgnoreCommand { get; set; }
    }

    /// <summary>
    /// Replaces the folder browser with the Windows API Code Pack CommonOpenFileDialog in
    /// folder-picker mode; the caller's settings object receives the chosen path.
    /// </summary>
    public class CustomOpenFileDialog : IFrameworkDialog
    {
        public CustomOpenFileDialog(FolderBrowserDialogSettings settings)
        {
            _dialog = new CommonOpenFileDialog() { IsFolderPicker = true };
            _dialog.Title = settings.Description;
            _dialog.RestoreDirectory = true;
            _settings = settings;
        }

        public bool? ShowDialog(Window owner)
        {
            // Cancel maps to false, and Ok to true after FileName is copied into SelectedPath. Any
            // other result returns null and leaves SelectedPath untouched.
            switch (_dialog.ShowDialog(owner))
            {
                case CommonFileDialogResult.Cancel:
                    {
                        return false;
                    }
                case CommonFileDialogResult.Ok:
                    {
                        _settings.SelectedPath = _dialog.FileName;
                        return true;
                    }
            }
            return null;
        }

        private CommonOpenFileDialog _dialog;
        private FolderBrowserDialogSettings _settings;
    }
        /// <summary>
        /// Unlike CustomDialogBase, Closing reactivates the owner even when the close is cancelled,
        /// Show does not toggle Topmost, and no view model Cleanup is scheduled.
        /// </summary>
        public class TreeDialogBase<T> : IWindow where T : Window, new()
    {
        private readonly T dialog;
        public WinTree Tree;
        private bool? dialogResult;

        public TreeDialogBase()
        {
            dialog = new T();
            ((Window)dialog).Closing += delegate (object obj, CancelEventArgs e)
            {
                dialog.Owner?.Activate();
            };
        }

        object IWindow.DataContext
        {
            get => dialog.DataContext;
            set => dialog.DataContext = value;
        }

        bool? IWindow.DialogResult
        {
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
            dialog.Show();
        }
    }
}
