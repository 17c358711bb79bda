/*
 * A Button subclass for flat buttons that carries its whole look as dependency properties with
 * defaults. It holds separate background, border brush and border thickness values for the normal,
 * mouse-over, pressed and disabled states, and foreground values for the first three only. It also
 * holds a corner radius, an icon image with its margin, and a selection flag. Besides the default
 * style key, the class has no callbacks or overrides, so it never reads these values after storing
 * them and never switches between states. Unlike CustomButton, the icon is taken only as an
 * ImageSource, with no derived state paths and no template-part sizing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZalveLor.Controls.CustomButton
{
    public class FlatButton : Button
    {
        /// <summary>
        /// 圆角
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(double), typeof(FlatButton), new PropertyMetadata(0.0));

        /// <summary>
        /// 冷却启用
        /// </summary>
        public static readonly DependencyProperty CdEnableProperty =
            DependencyProperty.Register("CdEnable", typeof(bool), typeof(FlatButton), new PropertyMetadata());

        /// <summary>
        /// 绑定启用
        /// </summary>
        public static readonly DependencyProperty BindingEnableProperty =
            DependencyProperty.Register("BindingEnable", typeof(bool), typeof(FlatButton), new PropertyMetadata());

        /// <summary>
        /// 图片路径
        /// </summary>
        public static readonly DependencyProperty IconImageResourceProperty =
            DependencyProperty.Register("IconImageResource", typeof(ImageSource), typeof(FlatButton));

        /// <summary>
        /// 图片与按钮的间距
        /// </summary>
        public static readonly DependencyProperty IconImageMarginProperty =
            DependencyProperty.Register("IconImageMargin", typeof(Thickness), typeof(FlatButton), new PropertyMetadata(new Thickness(0, 0, 0, 0)));

        /// <summary>
        /// 前景色
        /// </summary>
        public static readonly DependencyProperty NormalForegroundProperty =
            DependencyProperty.Register("NormalForeground", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.DarkBlue));

        /// <summary>
        /// 按钮按下响应前景色
        /// </summary>
        public static readonly DependencyProperty PressedForegroundProperty =
            DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.DarkBlue));

        /// <summary>
        /// 按钮移动响应前景色
        /// </summary>
        public static readonly DependencyProperty MouseOverForegroundProperty =
            DependencyProperty.Register("MouseOverForeground", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.RoyalBlue));

        /// <summary>
        /// 背景色
        /// </summary>
        public static readonly DependencyProperty NormalBackgroundProperty =
            DependencyProperty.Register("NormalBackground", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.DarkBlue));

        /// <summary>
        /// 按钮按下响应背景色
        /// </summary>
        public static readonly DependencyProperty PressedBackgroundProperty =
            DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.DarkBlue));

        /// <summary>
        /// 按钮移动响应背景色
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.Register("MouseOverBackground", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.RoyalBlue));

        /// <summary>
        /// 按钮禁用响应背景色
        /// </summary>
        public static readonly DependencyProperty DisableBackgroundProperty =
            DependencyProperty.Register("DisableBackground", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.RoyalBlue));


        /// <summary>
        /// 按钮正常描边色
        /// </summary>
        public static readonly DependencyProperty NormalBorderProperty =
            DependencyProperty.Register("NormalBorder", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.DarkBlue));
        /// <summary>
        /// 按钮按下响应描边色
        /// </summary>
        public static readonly DependencyProperty PressedBorderProperty =
            DependencyProperty.Register("PressedBorder", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.DarkBlue));

        /// <summary>
        /// 按钮移动响应描边色
        /// </summary>
        public static readonly DependencyProperty MouseOverBorderProperty =
            DependencyProperty.Register("MouseOverBorder", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.DarkBlue));

        /// <summary>
        /// 按钮禁用响应描边色
        /// </summary>
        public static readonly DependencyProperty DisableBorderProperty =
            DependencyProperty.Register("DisableBorder", typeof(Brush), typeof(FlatButton), new PropertyMetadata(Brushes.DarkBlue));


        /// <summary>
        /// 正常状态边框
        /// </summary>
        public static readonly DependencyProperty NormalThicknessProperty =
            DependencyProperty.Register("NormalThickness", typeof(Thickness), typeof(FlatButton), new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        /// <summary>
        /// 按钮移动响应边框
        /// </summary>
        public static readonly DependencyProperty MouseOverThicknessProperty =
            DependencyProperty.Register("MouseOverThickness", typeof(Thickness), typeof(FlatButton), new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        /// <summary>
        /// 按钮按下响应边框
        /// </summary>
        public static readonly DependencyProperty PressedThicknessProperty =
            DependencyProperty.Register("PressedThickness", typeof(Thickness), typeof(FlatButton), new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        /// <summary>
        /// 按钮禁用响应边框
        /// </summary>
        public static readonly DependencyProperty DisableThicknessProperty =
            DependencyProperty.Register("DisableThickness", typeof(Thickness), typeof(FlatButton), new PropertyMetadata(new Thickness(1, 1, 1, 1)));

        /// <summary>
        /// 是否处于选中状态
        /// </summary>
        public static readonly DependencyProperty IsChoosedProperty =
            DependencyProperty.Register("IsChoosed", typeof(bool), typeof(FlatButton), new PropertyMetadata(false));


        /// <summary>
        /// Runs once per type and makes WPF look up the default style under FlatButton instead of
        /// Button. Without a matching style, the control has no template of its own.
        /// </summary>
        static FlatButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlatButton), new FrameworkPropertyMetadata(typeof(FlatButton)));
        }

        /// <summary>
        /// A single double rather than the CornerRadius struct, so only one value can be stored for
        /// all corners. The default must stay written as 0.0: an int literal for a double property
        /// makes PropertyMetadata reject the default when the type is initialized.
        /// </summary>
        public double CornerRadius
        {
            get
            {
                return (double)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }
        /// <summary>
        /// PropertyMetadata without a value gives bool its default of false. This class never reads
        /// the flag itself.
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

        /// <summary>
        /// Also defaults to false, and nothing in this class depends on it.
        /// </summary>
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
        /// Registered without metadata, so it defaults to null. Unlike CustomButton's property of
        /// the same name, it has no change callback, so no path string or state image is built from
        /// it.
        /// </summary>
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
        /// Defaults to zero on every side.
        /// </summary>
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
        /// Separate from Control.Foreground, so setting Foreground on the button leaves this value
        /// at its DarkBlue default.
        /// </summary>
        public Brush NormalForeground
        {
            get
            {
                return (Brush)GetValue(NormalForegroundProperty);
            }
            set
            {
                SetValue(NormalForegroundProperty, value);
            }
        }

        /// <summary>
        /// Defaults to DarkBlue, the same as NormalForeground, so the normal and pressed values
        /// cannot be told apart until one is set.
        /// </summary>
        public Brush PressedForeground
        {
            get
            {
                return (Brush)GetValue(PressedForegroundProperty);
            }
            set
            {
                SetValue(PressedForegroundProperty, value);
            }
        }

        /// <summary>
        /// Defaults to RoyalBlue, the only foreground value that differs from the others by
        /// default.
        /// </summary>
        public Brush MouseOverForeground
        {
            get
            {
                return (Brush)GetValue(MouseOverForegroundProperty);
            }
            set
            {
                SetValue(MouseOverForegroundProperty, value);
            }
        }

        /// <summary>
        /// Separate from Control.Background, so setting Background leaves this DarkBlue default
        /// unchanged.
        /// </summary>
        public Brush NormalBackground
        {
            get
            {
                return (Brush)GetValue(NormalBackgroundProperty);
            }
            set
            {
                SetValue(NormalBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Defaults to DarkBlue, the same as NormalBackground.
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

        /// <summary>
        /// Defaults to RoyalBlue, the same brush as DisableBackground. The mouse-over and disabled
        /// values are therefore identical until one of them is set.
        /// </summary>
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

        /// <summary>
        /// Defaults to RoyalBlue. The foreground group has no disabled counterpart, so this group
        /// has four values where the foreground group has three.
        /// </summary>
        public Brush DisableBackground
        {
            get
            {
                return (Brush)GetValue(DisableBackgroundProperty);
            }
            set
            {
                SetValue(DisableBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Separate from Control.BorderBrush. All four border brushes default to DarkBlue, so the
        /// states look the same in this group until each one is set.
        /// </summary>
        public Brush NormalBorder
        {
            get
            {
                return (Brush)GetValue(NormalBorderProperty);
            }
            set
            {
                SetValue(NormalBorderProperty, value);
            }
        }

        /// <summary>
        /// Defaults to DarkBlue, the same as every other border brush.
        /// </summary>
        public Brush PressedBorder
        {
            get
            {
                return (Brush)GetValue(PressedBorderProperty);
            }
            set
            {
                SetValue(PressedBorderProperty, value);
            }
        }

        /// <summary>
        /// Defaults to DarkBlue, the same as every other border brush.
        /// </summary>
        public Brush MouseOverBorder
        {
            get
            {
                return (Brush)GetValue(MouseOverBorderProperty);
            }
            set
            {
                SetValue(MouseOverBorderProperty, value);
            }
        }

        /// <summary>
        /// Defaults to DarkBlue, the same as every other border brush.
        /// </summary>
        public Brush DisableBorder
        {
            get
            {
                return (Brush)GetValue(DisableBorderProperty);
            }
            set
            {
                SetValue(DisableBorderProperty, value);
            }
        }

        /// <summary>
        /// Separate from Control.BorderThickness. The default Thickness(1, 1, 1, 1) sets left, top,
        /// right and bottom to 1, and the other three thickness properties use the same default.
        /// </summary>
        public Thickness NormalThickness
        {
            get
            {
                return (Thickness)GetValue(NormalThicknessProperty);
            }
            set
            {
                SetValue(NormalThicknessProperty, value);
            }
        }

        /// <summary>
        /// Defaults to 1 on each side. Setting only this value makes the mouse-over border width
        /// differ from the normal one.
        /// </summary>
        public Thickness MouseOverThickness
        {
            get
            {
                return (Thickness)GetValue(MouseOverThicknessProperty);
            }
            set
            {
                SetValue(MouseOverThicknessProperty, value);
            }
        }

        /// <summary>
        /// Defaults to 1 on each side, like the other thickness values.
        /// </summary>
        public Thickness PressedThickness
        {
            get
            {
                return (Thickness)GetValue(PressedThicknessProperty);
            }
            set
            {
                SetValue(PressedThicknessProperty, value);
            }
        }

        /// <summary>
        /// Defaults to 1 on each side, like the other thickness values.
        /// </summary>
        public Thickness DisableThickness
        {
            get
            {
                return (Thickness)GetValue(DisableThicknessProperty);
            }
            set
            {
                SetValue(DisableThicknessProperty, value);
            }
        }

        /// <summary>
        /// Defaults to false. This is a separate DependencyProperty owned by FlatButton, so a style
        /// setter must name the identifier that belongs to its target type, not CustomButton's
        /// property of the same name.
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
    }
}
