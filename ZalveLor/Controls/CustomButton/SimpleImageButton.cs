using System.Windows;
using System.Windows.Controls;

namespace ZalveLor.Controls.CustomButton
{
    /// <summary>
    /// 图片按钮；CdHelper 的冷却动画改变 CdEnable。
    /// </summary>
    public class SimpleImageButton : Button
    {
        /// <summary>
        /// 冷却启用
        /// </summary>
        public static readonly DependencyProperty CdEnableProperty =
            DependencyProperty.Register("CdEnable", typeof(bool), typeof(SimpleImageButton), new PropertyMetadata(true, OnCdEnableChanged));

        public bool CdEnable
        {
            get { return (bool)GetValue(CdEnableProperty); }
            set { SetValue(CdEnableProperty, value); }
        }

        /// <summary>
        /// 冷却中（CdEnable 为 False）不接受点击，如 CustomButton 与 FlatButton 的样式所做。
        /// </summary>
        private static void OnCdEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UIElement)d).IsHitTestVisible = (bool)e.NewValue;
        }
    }

    /// <summary>
    /// SVG 图片按钮，冷却方式同 SimpleImageButton。
    /// </summary>
    public class SvgImageButton : SimpleImageButton
    {
    }
}
