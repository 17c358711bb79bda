/*
 * Progress bar control whose colours, border thickness and sizes are exposed as dependency
 * properties with fixed defaults. Setting Progress recomputes the foreground width as a fraction
 * of the background width, so ForgroundWidth is normally derived rather than set directly. Only
 * Progress has a change callback, so changing BackgroundWidth alone leaves the foreground width as
 * it was until Progress next changes.
 */
using System.Windows;
using System.Windows.Media;

namespace ZalveLor.Controls.ProgressBar
{
    /// <summary>
    ///     Логика взаимодействия для CustomProgressBar.xaml
    /// </summary>
    public partial class CustomProgressBar
    {
        /// <summary>
        /// Each colour brush is built once from a hex string when the class is initialised and
        /// serves as the default value for every instance.
        /// </summary>
        public static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register("BorderColor", typeof(Brush), typeof(CustomProgressBar), new PropertyMetadata((Brush)new BrushConverter().ConvertFrom("#bd945b")));

        public static readonly DependencyProperty BackgroundColorProperty = DependencyProperty.Register("BackgroundColor", typeof(Brush), typeof(CustomProgressBar), new PropertyMetadata((Brush)new BrushConverter().ConvertFrom("#bd945b")));

        public static readonly DependencyProperty BackgroundThicknessProperty = DependencyProperty.Register("BackgroundThickness", typeof(Thickness), typeof(CustomProgressBar), new PropertyMetadata(new Thickness(1)));

        public static readonly DependencyProperty ForgroundColorProperty = DependencyProperty.Register("ForgroundColor", typeof(Brush), typeof(CustomProgressBar), new PropertyMetadata((Brush)new BrushConverter().ConvertFrom("#bd945b")));

        /// <summary>
        /// Sizes are whole numbers: the background defaults to 190 wide by 10 high, and the
        /// foreground to 0 wide by 10 high, which matches Progress 0.
        /// </summary>
        public static readonly DependencyProperty BackgroundHeightProperty = DependencyProperty.Register("BackgroundHeight", typeof(int), typeof(CustomProgressBar), new PropertyMetadata(10));

        public static readonly DependencyProperty BackgroundWidthProperty = DependencyProperty.Register("BackgroundWidth", typeof(int), typeof(CustomProgressBar), new PropertyMetadata(190));

        public static readonly DependencyProperty ForgroundHeightProperty = DependencyProperty.Register("ForgroundHeight", typeof(int), typeof(CustomProgressBar), new PropertyMetadata(10));

        public static readonly DependencyProperty ForgroundWidthProperty = DependencyProperty.Register("ForgroundWidth", typeof(int), typeof(CustomProgressBar), new PropertyMetadata(0));

        /// <summary>
        /// The change callback fires only when the stored value actually differs, so setting the
        /// same Progress twice does not recompute the width.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register("Progress", typeof(double), typeof(CustomProgressBar), new PropertyMetadata(0.0, ProgressChangeCallback));

        public Brush BorderColor
        {
            get { return (Brush)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public Brush BackgroundColor
        {
            get { return (Brush)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public Thickness BackgroundThickness
        {
            get { return (Thickness)GetValue(BackgroundThicknessProperty); }
            set { SetValue(BackgroundThicknessProperty, value); }
        }

        public Brush ForgroundColor
        {
            get { return (Brush)GetValue(ForgroundColorProperty); }
            set { SetValue(ForgroundColorProperty, value); }
        }

        public int BackgroundHeight
        {
            get { return (int)GetValue(BackgroundHeightProperty); }
            set { SetValue(BackgroundHeightProperty, value); }
        }

        public int BackgroundWidth
        {
            get { return (int)GetValue(BackgroundWidthProperty); }
            set
            {
                if (double.IsNaN(value))
                    SetValue(BackgroundWidthProperty, 190);
                else
                    SetValue(BackgroundWidthProperty, value);
            }
        }

        public int ForgroundHeight
        {
            get { return (int)GetValue(ForgroundHeightProperty); }
            set { SetValue(ForgroundHeightProperty, value); }
        }

        public int ForgroundWidth
        {
            get { return (int)GetValue(ForgroundWidthProperty); }
            set { SetValue(ForgroundWidthProperty, value); }
        }

        /// <summary>
        ///     Пропорция прогресса
        /// </summary>
        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        private static void ProgressChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by all instances, so the type check picks out the
            // bar whose Progress changed.
            if (d is CustomProgressBar customProgressBar)
            {
                // The width is truncated toward zero: 190 × 0.5 gives 95, and 190 × 0.333 gives
                // 63.27, stored as 63. Progress is not clamped, so 1.5 gives 285 and a negative
                // value gives a negative width.
                customProgressBar.ForgroundWidth = (int)(customProgressBar.BackgroundWidth * customProgressBar.Progress);
            }
        }

        public CustomProgressBar()
        {
            // Loads the control's XAML markup; the dependency property defaults above already
            // apply before it runs.
            InitializeComponent();
        }
    }
}
