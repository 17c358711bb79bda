/*
 * Code-behind for a panel background that exposes two border brushes, LeftBorder and RightBorder,
 * as dependency properties so markup can bind or restyle them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZalveLor.Controls.Background
{
    /// <summary>
    /// PanelBackground.xaml 的交互逻辑
    /// </summary>
    public partial class PanelBackground : UserControl
    {
        public PanelBackground()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Each default brush is parsed from its hex string once, when the type initializes. That
        /// one instance serves as the default for every PanelBackground that never sets the
        /// property.
        /// </summary>
        public static readonly DependencyProperty LeftBorderProperty = DependencyProperty.Register("LeftBorder", typeof(Brush), typeof(PanelBackground), new PropertyMetadata((Brush)new BrushConverter().ConvertFrom("#bd945b")));
        public static readonly DependencyProperty RightBorderProperty = DependencyProperty.Register("RightBorder", typeof(Brush), typeof(PanelBackground), new PropertyMetadata((Brush)new BrushConverter().ConvertFrom("#faeac8")));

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
    }
}
