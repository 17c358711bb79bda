/*
 * A message dialog whose title, rich-text message, icon, button texts, button visibility, check
 * box and per-button commands are all dependency properties that code or XAML bindings can set.
 * The three static commands take the dialog itself as their parameter. Each one runs the matching
 * caller-supplied command if one is set; otherwise it stores a MessageBoxResult in Result and
 * closes the window. Result is a plain property that the caller reads once the window is gone.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;

namespace ZalveLor.View
{
    public partial class CustomMessageView
    {
        /// <summary>
        /// With no content assigned, the check box text is null and IsChecked starts false.
        /// </summary>
        public static readonly DependencyProperty CheckBoxContentProperty = DependencyProperty.Register("CheckBoxContent", typeof(string), typeof(CustomMessageView), new PropertyMetadata(null));
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(CustomMessageView), new PropertyMetadata(false));


        /// <summary>
        /// These texts have no default value, so they read as null until assigned.
        /// </summary>
        public static readonly DependencyProperty SubmitTextProperty = DependencyProperty.Register("SubmitText", typeof(string), typeof(CustomMessageView), new PropertyMetadata());
        public static readonly DependencyProperty TitleTextProperty = DependencyProperty.Register("TitleText", typeof(string), typeof(CustomMessageView), new PropertyMetadata());
        public static readonly DependencyProperty CancelTextProperty = DependencyProperty.Register("CancelText", typeof(string), typeof(CustomMessageView), new PropertyMetadata());
        public static readonly DependencyProperty IgnoreTextProperty = DependencyProperty.Register("IgnoreText", typeof(string), typeof(CustomMessageView), new PropertyMetadata());

        /// <summary>
        /// The message is a FlowDocument rather than a string, so callers supply formatted rich
        /// text.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(FlowDocument), typeof(CustomMessageView), new PropertyMetadata());
        /// <summary>
        /// Cancel and Ignore start collapsed and appear only when set to Visible.
        /// </summary>
        public static readonly DependencyProperty CancelVisibilityProperty = DependencyProperty.Register("CancelVisibility", typeof(Visibility), typeof(CustomMessageView), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty IgnoreVisibilityProperty = DependencyProperty.Register("IgnoreVisibility", typeof(Visibility), typeof(CustomMessageView), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// Registered without metadata, so the icon is null unless set.
        /// </summary>
        public static readonly DependencyProperty MessageIconProperty = DependencyProperty.Register("MessageIcon", typeof(DrawingImage), typeof(CustomMessageView));

        /// <summary>
        /// Optional overrides. When one is set, the matching user command runs it with the window
        /// as parameter instead of closing, so the override is responsible for setting Result and
        /// closing.
        /// </summary>
        public static readonly DependencyProperty SubmitCommandProperty = DependencyProperty.Register("SubmitCommand", typeof(ICommand), typeof(CustomMessageView), new PropertyMetadata());
        public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register("CancelCommand", typeof(ICommand), typeof(CustomMessageView), new PropertyMetadata());
        public static readonly DependencyProperty IgnoreCommandProperty = DependencyProperty.Register("IgnoreCommand", typeof(ICommand), typeof(CustomMessageView), new PropertyMetadata());

        /// <summary>
        /// Each read creates a new RelayCommand. Its parameter is dereferenced directly, so it must
        /// be the CustomMessageView itself.
        /// </summary>
        public static ICommand UserAcceptCommand
        {
            get
            {
                return new RelayCommand<CustomMessageView>(win =>
                {
                    if (win.SubmitCommand != null)
                    {
                        win.SubmitCommand.Execute(win);
                        return;
                    }

                    // Default accept path: OK, then close.
                    win.Result = MessageBoxResult.OK;
                    win.Close();
                }, false);
            }
        }

        public static ICommand UserCancelCommand
        {
            get
            {
                return new RelayCommand<CustomMessageView>(win =>
                {
                    if (win.CancelCommand != null)
                    {
                        win.CancelCommand.Execute(win);
                        return;
                    }

                    // Default cancel path: Cancel, then close.
                    win.Result = MessageBoxResult.Cancel;
                    win.Close();
                }, false);
            }
        }

        /// <summary>
        /// Linked to IgnoreCommand. By default it sets None, the same value Result holds before any
        /// button is pressed, so closing this way cannot be told apart from a Result nobody
        /// touched.
        /// </summary>
        public static ICommand UserCloseCommand
        {
            get
            {
                return new RelayCommand<CustomMessageView>(win =>
                {
                    if (win.IgnoreCommand != null)
                    {
                        win.IgnoreCommand.Execute(win);
                        return;
                    }

                    win.Result = MessageBoxResult.None;
                    win.Close();
                }, false);
            }
        }

        public string CheckBoxContent
        {
            get { return (string)GetValue(CheckBoxContentProperty); }
            set { SetValue(CheckBoxContentProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public string SubmitText
        {
            get { return (string)GetValue(SubmitTextProperty); }
            set { SetValue(SubmitTextProperty, value); }
        }

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        public string CancelText
        {
            get { return (string)GetValue(CancelTextProperty); }
            set { SetValue(CancelTextProperty, value); }
        }

        public string IgnoreText
        {
            get { return (string)GetValue(IgnoreTextProperty); }
            set { SetValue(IgnoreTextProperty, value); }
        }

        public FlowDocument Message
        {
            get { return (FlowDocument)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public Visibility CancelVisibility
        {
            get { return (Visibility)GetValue(CancelVisibilityProperty); }
            set { SetValue(CancelVisibilityProperty, value); }
        }

        public Visibility IgnoreVisibility
        {
            get { return (Visibility)GetValue(IgnoreVisibilityProperty); }
            set { SetValue(IgnoreVisibilityProperty, value); }
        }

        public DrawingImage MessageIcon
        {
            get { return (DrawingImage)GetValue(MessageIconProperty); }
            set { SetValue(MessageIconProperty, value); }
        }

        public ICommand SubmitCommand
        {
            get { return (ICommand)GetValue(SubmitCommandProperty); }
            set { SetValue(SubmitCommandProperty, value); }
        }

        public ICommand CancelCommand
        {
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public ICommand IgnoreCommand
        {
            get { return (ICommand)GetValue(IgnoreCommandProperty); }
            set { SetValue(IgnoreCommandProperty, value); }
        }

        /// <summary>
        /// A plain CLR property rather than a dependency property, so it cannot be a binding
        /// target. It starts at MessageBoxResult.None.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public CustomMessageView()
        {
            InitializeComponent();
        }
    }
}
