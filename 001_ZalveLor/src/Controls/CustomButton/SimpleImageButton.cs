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
            DependencyProperty.Register("CdEnable", typeof(bool), typeof(SimpleImageButton), new PropertyMetadata(true));

        public bool CdEnable
        {
            get { return (bool)GetValue(CdEnableProperty); }
            set { SetValue(CdEnableProperty, value); }
        }
    }

    /// <summary>
    /// SVG 图片按钮，冷却方式同 SimpleImageButton。
    /// </summary>
    public class SvgImageButton : SimpleImageButton
    {
    }
}
