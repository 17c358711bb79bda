/*
 * Code-behind for a second slider background control. It exposes BackgroundHeight just as
 * SliderBackground does.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZalveLor.Controls.Background
{
    /// <summary>
    /// SliderBackground3.xaml 的交互逻辑
    /// </summary>
    public partial class SliderBackground3 : UserControl
    {
        public SliderBackground3()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The default is written as 14.0 to match the double property type. An int literal would
        /// be rejected at registration.
        /// </summary>
        public static readonly DependencyProperty BackgroundHeightProperty = DependencyProperty.Register("BackgroundHeight", typeof(double), typeof(SliderBackground3), new PropertyMetadata(14.0));

        public double BackgroundHeight
        {
            get { return (double)GetValue(BackgroundHeightProperty); }
            set { SetValue(BackgroundHeightProperty, value); }
        }
    }
}
