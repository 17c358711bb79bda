/*
 * Code-behind for a slider background control that exposes its BackgroundHeight as a bindable
 * dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZalveLor.Controls.Background
{
    /// <summary>
    /// SliderBackground.xaml 的交互逻辑
    /// </summary>
    public partial class SliderBackground : UserControl
    {
        public SliderBackground()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The default is written as 14.0 because the registered type is double. An int literal
        /// fails the default-value type check at registration.
        /// </summary>
        public static readonly DependencyProperty BackgroundHeightProperty = DependencyProperty.Register("BackgroundHeight", typeof(double), typeof(SliderBackground), new PropertyMetadata(14.0));

        public double BackgroundHeight
        {
            get { return (double)GetValue(BackgroundHeightProperty); }
            set { SetValue(BackgroundHeightProperty, value); }
        }
    }
}
