/*
 * Gives the popup a set of bindable slots: five strings, five commands, five images and one
 * command parameter object. Each slot is registered as a dependency property with a plain CLR
 * wrapper. Apart from loading its markup in the constructor, the class only holds these values and
 * does nothing with them. What a slot displays or runs is decided by whatever binds to it. A value
 * set from code, a style or a binding ends up in the same stored dependency-property value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.WindowsAPICodePack.Dialogs;


namespace ZalveLor.Controls.Popup
{
    /// <summary>
    /// PopupUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PopupUserControl
    {
        /// <summary>
        /// InitializeComponent loads the control's markup and has to run before any of the
        /// control's named elements can be used.
        /// </summary>
        public PopupUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with no metadata, so each text starts as null until set. The registered name
        /// must equal the wrapper property name, because XAML and bindings find the property by
        /// that name.
        /// </summary>
        public static readonly DependencyProperty Text1Property =
            DependencyProperty.Register("Text1", typeof(string), typeof(PopupUserControl));
        public static readonly DependencyProperty Text2Property =
            DependencyProperty.Register("Text2", typeof(string), typeof(PopupUserControl));
        public static readonly DependencyProperty Text3Property =
            DependencyProperty.Register("Text3", typeof(string), typeof(PopupUserControl));
        public static readonly DependencyProperty Text4Property =
            DependencyProperty.Register("Text4", typeof(string), typeof(PopupUserControl));
        public static readonly DependencyProperty Text5Property =
            DependencyProperty.Register("Text5", typeof(string), typeof(PopupUserControl));

        /// <summary>
        /// The commands are stored exactly as given; this class never calls CanExecute or Execute
        /// on them itself.
        /// </summary>
        public static readonly DependencyProperty Command1Property =
            DependencyProperty.Register("Command1", typeof(ICommand), typeof(PopupUserControl));
        public static readonly DependencyProperty Command2Property =
            DependencyProperty.Register("Command2", typeof(ICommand), typeof(PopupUserControl));
        public static readonly DependencyProperty Command3Property =
            DependencyProperty.Register("Command3", typeof(ICommand), typeof(PopupUserControl));
        public static readonly DependencyProperty Command4Property =
            DependencyProperty.Register("Command4", typeof(ICommand), typeof(PopupUserControl));
        public static readonly DependencyProperty Command5Property =
            DependencyProperty.Register("Command5", typeof(ICommand), typeof(PopupUserControl));

        /// <summary>
        /// A single object for the whole control, not one per command, typed as object so that any
        /// value can be passed.
        /// </summary>
        public static readonly DependencyProperty CommandParamsProperty =
            DependencyProperty.Register("CommandParams", typeof(object), typeof(PopupUserControl));

        /// <summary>
        /// The explicit null default matches what a registration without metadata would give, so an
        /// icon slot that is never set holds null.
        /// </summary>
        public static readonly DependencyProperty Icon1Property =
            DependencyProperty.Register("Icon1", typeof(ImageSource), typeof(PopupUserControl), new PropertyMetadata(null));
        public static readonly DependencyProperty Icon2Property =
            DependencyProperty.Register("Icon2", typeof(ImageSource), typeof(PopupUserControl), new PropertyMetadata(null));
        public static readonly DependencyProperty Icon3Property =
            DependencyProperty.Register("Icon3", typeof(ImageSource), typeof(PopupUserControl), new PropertyMetadata(null));
        public static readonly DependencyProperty Icon4Property =
            DependencyProperty.Register("Icon4", typeof(ImageSource), typeof(PopupUserControl), new PropertyMetadata(null));
        public static readonly DependencyProperty Icon5Property =
            DependencyProperty.Register("Icon5", typeof(ImageSource), typeof(PopupUserControl), new PropertyMetadata(null));

        /// <summary>
        /// Each wrapper only calls GetValue or SetValue, because XAML and bindings write to the
        /// dependency property directly and skip the setter; logic added to a setter would not run
        /// for them.
        /// </summary>
        public string Text1
        {
            get { return (string)GetValue(Text1Property); }
            set { SetValue(Text1Property, value); }
        }

        public string Text2
        {
            get { return (string)GetValue(Text2Property); }
            set { SetValue(Text2Property, value); }
        }

        public string Text3
        {
            get { return (string)GetValue(Text3Property); }
            set { SetValue(Text3Property, value); }
        }

        public string Text4
        {
            get { return (string)GetValue(Text4Property); }
            set { SetValue(Text4Property, value); }
        }

        public string Text5
        {
            get { return (string)GetValue(Text5Property); }
            set { SetValue(Text5Property, value); }
        }

        public ICommand Command1
        {
            get { return (ICommand)GetValue(Command1Property); }
            set { SetValue(Command1Property, value); }
        }
        public ICommand Command2
        {
            get { return (ICommand)GetValue(Command2Property); }
            set { SetValue(Command2Property, value); }
        }

        public ICommand Command3
        {
            get { return (ICommand)GetValue(Command3Property); }
            set { SetValue(Command3Property, value); }
        }

        public ICommand Command4
        {
            get { return (ICommand)GetValue(Command4Property); }
            set { SetValue(Command4Property, value); }
        }

        public ICommand Command5
        {
            get { return (ICommand)GetValue(Command5Property); }
            set { SetValue(Command5Property, value); }
        }

        /// <summary>
        /// No cast is needed because the property is typed as object, so the value, including null,
        /// comes back exactly as it was stored.
        /// </summary>
        public object CommandParams
        {
            get { return GetValue(CommandParamsProperty); }
            set { SetValue(CommandParamsProperty, value); }
        }
        /// <summary>
        /// Same pattern with expression-bodied accessors; the cast cannot fail because SetValue
        /// rejects any value that is not an ImageSource for this property.
        /// </summary>
        public ImageSource Icon1
        {
            get => (ImageSource)GetValue(Icon1Property);
            set => SetValue(Icon1Property, value);
        }
        public ImageSource Icon2
        {
            get => (ImageSource)GetValue(Icon2Property);
            set => SetValue(Icon2Property, value);
        }
        public ImageSource Icon3
        {
            get => (ImageSource)GetValue(Icon3Property);
            set => SetValue(Icon3Property, value);
        }
        public ImageSource Icon4
        {
            get => (ImageSource)GetValue(Icon4Property);
            set => SetValue(Icon4Property, value);
        }
        public ImageSource Icon5
        {
            get => (ImageSource)GetValue(Icon5Property);
            set => SetValue(Icon5Property, value);
        }
    }
}
