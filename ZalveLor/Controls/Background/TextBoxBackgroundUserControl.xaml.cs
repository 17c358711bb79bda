/*
 * Code-behind for a text box background control. Its owner pushes MouseOver and Focused state into
 * it and can replace its two border brushes. All four values are dependency properties, so markup
 * can bind to them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZalveLor.Controls.Background
{
    /// <summary>
    /// TextBoxBackgroundUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TextBoxBackgroundUserControl : UserControl
    {
        /// <summary>
        /// No change callbacks are registered for MouseOver or Focused. Setting them only stores
        /// the value and notifies bindings and triggers.
        /// </summary>
        public static readonly DependencyProperty MouseOverProperty = DependencyProperty.Register("MouseOver", typeof(bool), typeof(TextBoxBackgroundUserControl), new PropertyMetadata(false));
        /// <summary>
        /// The field is named FocusedProperyProperty, but it registers the name "Focused". Bindings
        /// and XAML must use "Focused", and the Focused wrapper reads and writes through this
        /// field.
        /// </summary>
        public static readonly DependencyProperty FocusedProperyProperty = DependencyProperty.Register("Focused", typeof(bool), typeof(TextBoxBackgroundUserControl), new PropertyMetadata(false));
        /// <summary>
        /// These defaults are the same hex colours as in PanelBackground. Each is parsed once at
        /// type initialization and shared by every instance that does not set its own brush.
        /// </summary>
        public static readonly DependencyProperty LeftBorderProperty = DependencyProperty.Register("LeftBorder", typeof(Brush), typeof(TextBoxBackgroundUserControl), new PropertyMetadata((Brush)new BrushConverter().ConvertFrom("#bd945b")));
        public static readonly DependencyProperty RightBorderProperty = DependencyProperty.Register("RightBorder", typeof(Brush), typeof(TextBoxBackgroundUserControl), new PropertyMetadata((Brush)new BrushConverter().ConvertFrom("#faeac8")));

        public bool MouseOver { get { return (bool)GetValue(MouseOverProperty); } set { SetValue(MouseOverProperty, value); } }
        public bool Focused { get { return (bool)GetValue(FocusedProperyProperty); } set { SetValue(FocusedProperyProperty, value); } }

        public Brush LeftBorder
        {
            get { return (Brush)GetValue(LeftBorderProperty); }
            set { SetValue(LeftBorderProperty, value); }
        }

        public Brush RightBorder
        {
            get { return (Brush)GetValue(RightBorderProperty); }
            set { SetValue(RightBorderProperty, value); }
        }

        public TextBoxBackgroundUserControl()
        {
            InitializeComponent();
        }
    }
}
