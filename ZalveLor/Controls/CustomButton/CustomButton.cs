/*
 * A Button subclass for image buttons whose look is carried by dependency properties that its
 * default style can read. Setting IconImageResource writes that image's string form into
 * IconImage. Each IconImage change builds paths for the hover, click and disabled states by
 * putting "_hover", "_click" or "_disable" before the extension, and keeps the base path wherever
 * the resource check fails. When the template is applied, the part named "icon" is sized from
 * IconImageWidth and IconImageHeight, falling back to the button's own Width and Height. The other
 * properties only store values with defaults.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace ZalveLor.Controls.CustomButton
{
    public class CustomButton : Button
    {
        /// <summary>
        /// 冷却启用
        /// </summary>
        public static readonly DependencyProperty CdEnableProperty =
            DependencyProperty.Register("CdEnable", typeof(bool), typeof(CustomButton), new PropertyMetadata());

        /// <summary>
        /// 绑定启用
        /// </summary>
        public static readonly DependencyProperty BindingEnableProperty =
            DependencyProperty.Register("BindingEnable", typeof(bool), typeof(CustomButton), new PropertyMetadata());
        /// <summary>
        /// 冷却蒙板显示状态控制
        /// </summary>
        public static readonly DependencyProperty MaskVisibilityProperty =
            DependencyProperty.Register("MaskVisibility", typeof(Visibility), typeof(CustomButton), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// 是否处于选中状态
        /// </summary>
        public static readonly DependencyProperty IsChoosedProperty =
            DependencyProperty.Register("IsChoosed", typeof(bool), typeof(CustomButton), new PropertyMetadata(false));

        /// <summary>
        /// 存储图片地址，用于获取不同状态下的图片地址
        /// </summary>
        public static readonly DependencyProperty IconImageProperty =
            DependencyProperty.Register("IconImage", typeof(string), typeof(CustomButton), new PropertyMetadata(string.Empty, IconImageChangeCallback));
        /// <summary>
        /// 存储图片资源
        /// </summary>
        public static readonly DependencyProperty IconImageResourceProperty =
            DependencyProperty.Register("IconImageResource", typeof(ImageSource), typeof(CustomButton), new PropertyMetadata(IconImageResourceChangeCallback));

        /// <summary>
        /// Hover显示图片地址
        /// </summary>
        public static readonly DependencyProperty ButtonHoverProperty =
            DependencyProperty.Register("ButtonHover", typeof(string), typeof(CustomButton), new PropertyMetadata(""));

        /// <summary>
        /// Click显示图片地址
        /// </summary>
        public static readonly DependencyProperty ButtonClickProperty =
            DependencyProperty.Register("ButtonClick", typeof(string), typeof(CustomButton), new PropertyMetadata(""));
        /// <summary>
        /// Disable显示图片地址
        /// </summary>
        public static readonly DependencyProperty ButtonDisableProperty =
            DependencyProperty.Register("ButtonDisable", typeof(string), typeof(CustomButton), new PropertyMetadata(""));

        /// <summary>
        /// 控件显示宽度
        /// </summary>
        public static readonly DependencyProperty IconImageWidthProperty =
            DependencyProperty.Register("IconImageWidth", typeof(int), typeof(CustomButton), new PropertyMetadata(0));

        /// <summary>
        /// 控件显示高度
        /// </summary>
        public static readonly DependencyProperty IconImageHeightProperty =
            DependencyProperty.Register("IconImageHeight", typeof(int), typeof(CustomButton), new PropertyMetadata(0));

        /// <summary>
        /// 显示与按钮边距
        /// </summary>
        public static readonly DependencyProperty IconImageMarginProperty =
            DependencyProperty.Register("IconImageMargin", typeof(Thickness), typeof(CustomButton), new PropertyMetadata(new Thickness(0,0,0,0)));

        /// <summary>
        /// 九宫格拉伸的区域
        /// </summary>
        public static readonly DependencyProperty NineGridMarginProperty
            = DependencyProperty.Register("NineGridMargin", typeof(Int32Rect), typeof(CustomButton), new FrameworkPropertyMetadata(new Int32Rect()));

        /// <summary>
        /// 按钮效果（Hover/Click时）
        /// </summary>
        public static readonly DependencyProperty ButtonEffectProperty =
            DependencyProperty.Register("ButtonEffect", typeof(Effect), typeof(CustomButton));

        /// <summary>
        /// 按钮按下响应背景色
        /// </summary>
        public static readonly DependencyProperty PressedBackgroundProperty =
            DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(CustomButton), new PropertyMetadata(Brushes.DarkBlue));

        /// <summary>
        /// 按钮移动响应背景色
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(CustomButton), new PropertyMetadata(Brushes.RoyalBlue));

        /// <summary>
        /// Runs once per type before any instance exists, so the style key override is in place for
        /// the first button created.
        /// </summary>
        static CustomButton()
        {
            // WPF now looks up the default style under this type instead of Button. Without a
            // style keyed to CustomButton, the control has no template of its own and
            // OnApplyTemplate finds no "icon" part.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomButton), new FrameworkPropertyMetadata(typeof(CustomButton)));
        }

        public override void OnApplyTemplate()
        {
            // The explicit cast throws InvalidCastException if a part named "icon" exists but is
            // not an Image. A missing part gives null, which is handled below.
            var iconImage = (Image)this.GetTemplateChild("icon");

            // With no "icon" part, the method returns before any sizing and before the base call.
            if (iconImage == null)
            {
                return;
            }
            // A positive IconImageWidth wins; zero or a negative value falls back to Width, which
            // is NaN (auto) when not set. Example: IconImageWidth 0 and Width 40 give an image 40
            // wide, while IconImageWidth 24 gives 24 whatever Width is.
            iconImage.Width = IconImageWidth > 0 ? IconImageWidth : Width;
            // Height follows the same rule. Both sizes are copied once per template application,
            // so later changes to IconImageWidth, IconImageHeight, Width or Height leave the image
            // as it is until the template is applied again.
            iconImage.Height = IconImageHeight > 0 ? IconImageHeight : Height;

            base.OnApplyTemplate();
        }
        /// <summary>
        /// XAML and bindings call SetValue directly and skip CLR wrappers like this one. Any logic
        /// that must run on change belongs in a property-changed callback, as with IconImage and
        /// IconImageResource. The default is false.
        /// </summary>
        public bool CdEnable
        {
            get
            {
                return (bool)GetValue(CdEnableProperty);
            }
            set
            {
                SetValue(CdEnableProperty, value);
            }
        }

        public bool BindingEnable
        {
            get
            {
                return (bool)GetValue(BindingEnableProperty);
            }
            set
            {
                SetValue(BindingEnableProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Collapsed, and nothing in this class changes it.
        /// </summary>
        public Visibility MaskVisibility
        {
            get
            {
                return (Visibility)GetValue(MaskVisibilityProperty);
            }
            set
            {
                SetValue(MaskVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Defaults to false. It is separate from Button's pressed or focus state, and only outside
        /// code sets it.
        /// </summary>
        public bool IsChoosed
        {
            get
            {
                return (bool)GetValue(IsChoosedProperty);
            }
            set
            {
                SetValue(IsChoosedProperty, value);
            }
        }

        /// <summary>
        /// WPF raises this only when IconImage really changes, so assigning the same path again
        /// does not rebuild the state paths. A null or empty value returns early and leaves
        /// ButtonHover, ButtonClick and ButtonDisable as they were.
        /// </summary>
        private static void IconImageChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dc = d as CustomButton;
            if (dc == null || string.IsNullOrEmpty(dc.IconImage))
            {
                return;
            }

            // GetExtension returns the last extension including its dot, or an empty string when
            // there is none. The substring is therefore the whole path minus that extension.
            var extension = System.IO.Path.GetExtension(dc.IconImage);
            var iconFile = dc.IconImage.Substring(0, dc.IconImage.Length - extension.Length);
            // Example: "Images/play.png" gives the stem "Images/play" and the candidates
            // "Images/play_hover.png", "Images/play_click.png" and "Images/play_disable.png". A
            // path with no extension, such as "play", gives "play_hover".
            var iconHover = iconFile + "_hover" + extension;
            var iconClick = iconFile + "_click" + extension;
            var iconDisable = iconFile + "_disable" + extension;
            // 加载hover状态下资源
            dc.ButtonHover = Helpers.ResourceHelper.ResourceExists(iconHover) ? iconHover : dc.IconImage;
            // 加载click状态下资源
            dc.ButtonClick = Helpers.ResourceHelper.ResourceExists(iconClick) ? iconClick : dc.IconImage;
            // 加载disable状态下资源
            dc.ButtonDisable = Helpers.ResourceHelper.ResourceExists(iconDisable) ? iconDisable : dc.IconImage;
        }

        /// <summary>
        /// The string.Empty default does not raise the callback at registration. The three state
        /// paths stay "" until a non-empty value arrives, either directly or through
        /// IconImageResource.
        /// </summary>
        public string IconImage
        {
            get
            {
                return (string)GetValue(IconImageProperty);
            }
            set
            {
                SetValue(IconImageProperty, value);
            }
        }
        /// <summary>
        /// Turns the image into a path string so that one IconImage callback serves both entry
        /// points. The string is whatever the ImageSource's ToString returns, and the state paths
        /// are rebuilt only when it differs from the current IconImage.
        /// </summary>
        private static void IconImageResourceChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dc = d as CustomButton;
            // Setting IconImageResource to null leaves IconImage and the derived paths unchanged.
            if (dc == null || dc.IconImageResource == null)
            {
                return;
            }

            // This assignment raises IconImageChangeCallback at once, so one resource change fills
            // all three state paths in a single step.
            dc.IconImage = dc.IconImageResource.ToString();
        }

        public ImageSource IconImageResource
        {
            get
            {
                return (ImageSource)GetValue(IconImageResourceProperty);
            }
            set
            {
                SetValue(IconImageResourceProperty, value);
            }
        }

        /// <summary>
        /// Filled by IconImageChangeCallback. A value set here directly is overwritten by the next
        /// IconImage change, and the default is "".
        /// </summary>
        public string ButtonHover
        {
            get
            {
                return (string)GetValue(ButtonHoverProperty);
            }
            set
            {
                SetValue(ButtonHoverProperty, value);
            }
        }

        /// <summary>
        /// Filled the same way as ButtonHover, with the "_click" candidate or the base path.
        /// </summary>
        public string ButtonClick
        {
            get
            {
                return (string)GetValue(ButtonClickProperty);
            }
            set
            {
                SetValue(ButtonClickProperty, value);
            }
        }

        /// <summary>
        /// Filled the same way, with the "_disable" candidate or the base path.
        /// </summary>
        public string ButtonDisable
        {
            get
            {
                return (string)GetValue(ButtonDisableProperty);
            }
            set
            {
                SetValue(ButtonDisableProperty, value);
            }
        }

        /// <summary>
        /// An int, so fractional widths cannot be stored. Zero, the default, or a negative value
        /// makes OnApplyTemplate use the button's Width.
        /// </summary>
        public int IconImageWidth
        {
            get
            {
                return (int)GetValue(IconImageWidthProperty);
            }
            set
            {
                SetValue(IconImageWidthProperty, value);
            }
        }

        /// <summary>
        /// Same rule as IconImageWidth, falling back to Height.
        /// </summary>
        public int IconImageHeight
        {
            get
            {
                return (int)GetValue(IconImageHeightProperty);
            }
            set
            {
                SetValue(IconImageHeightProperty, value);
            }
        }

        public Thickness IconImageMargin
        {
            get
            {
                return (Thickness)GetValue(IconImageMarginProperty);
            }
            set
            {
                SetValue(IconImageMarginProperty, value);
            }
        }

        /// <summary>
        /// Held as an Int32Rect in whole pixels; this class only stores it.
        /// </summary>
        public Int32Rect NineGridMargin
        {
            get
            {
                return (Int32Rect)GetValue(NineGridMarginProperty);
            }
            set
            {
                SetValue(NineGridMarginProperty, value);
            }
        }

        /// <summary>
        /// Registered without metadata, so it stays null until set.
        /// </summary>
        public Effect ButtonEffect
        {
            get
            {
                return (Effect)GetValue(ButtonEffectProperty);
            }
            set
            {
                SetValue(ButtonEffectProperty, value);
            }
        }

        /// <summary>
        /// The Brushes defaults are shared frozen instances, so every button can use the same
        /// default object without one button's change reaching another.
        /// </summary>
        public Brush PressedBackground
        {
            get
            {
                return (Brush)GetValue(PressedBackgroundProperty);
            }
            set
            {
                SetValue(PressedBackgroundProperty, value);
            }
        }

        public Brush MouseOverBackground
        {
            get
            {
                return (Brush)GetValue(MouseOverBackgroundProperty);
            }
            set
            {
                SetValue(MouseOverBackgroundProperty, value);
            }
        }
    }
}
