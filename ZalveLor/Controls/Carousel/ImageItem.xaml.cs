/*
 * One carousel card. Its layout values are dependency properties that bindings can reach through
 * DataContext = this, and Carousel2DView writes X, ScaleX, ScaleY and BorderOpcity from Degree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZalveLor.Controls.Carousel
{
    public partial class ImageItem : UserControl
    {
        public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(double),
            typeof(ImageItem), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(double),
            typeof(ImageItem), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register("ScaleX",
            typeof(double), typeof(ImageItem), new UIPropertyMetadata(1.0));

        public static readonly DependencyProperty BorderOpcityProperty =
            DependencyProperty.Register("BorderOpcity", typeof(double), typeof(ImageItem),
                new UIPropertyMetadata(1.0));

        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register("ScaleY",
            typeof(double), typeof(ImageItem), new UIPropertyMetadata(1.0));

        public static readonly DependencyProperty ImageUrlProperty =
            DependencyProperty.Register("ImageUrl", typeof(string), typeof(ImageItem));

        public static readonly DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register("BackgroundColor", typeof(System.Windows.Media.Color), typeof(ImageItem));

        public static readonly DependencyProperty BackgroundBrushProperty =
            DependencyProperty.Register("BackgroundBrush", typeof(System.Windows.Media.Brush), typeof(ImageItem));

        /// <summary>
        /// Angle in degrees with 180 at the front. It is a plain field that raises no change
        /// notification, and values may fall outside 0–360.
        /// </summary>
        public double Degree;

        private bool _isVisible;

        public ImageItem(string imgURL, System.Windows.Media.Color color)
        {
            // Properties are set before InitializeComponent and DataContext, so they already hold
            // values when the XAML loads.
            ImageUrl = imgURL;
            BackgroundColor = color;
            // The brush is built once from the constructor color and frozen, so it can't be
            // modified; setting BackgroundColor later does not rebuild it.
            BackgroundBrush = new SolidColorBrush(color);
            BackgroundBrush.Freeze();
            InitializeComponent();
            DataContext = this;
        }

        public double X
        {
            get { return (double) GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public double Y
        {
            get { return (double) GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public double ScaleX
        {
            get { return (double) GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }

        public double BorderOpcity
        {
            get { return (double) GetValue(BorderOpcityProperty); }
            set { SetValue(BorderOpcityProperty, value); }
        }

        public double ScaleY
        {
            get { return (double) GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }

        /// <summary>
        /// Declares a new IsVisible that hides UIElement.IsVisible. Code typed as ImageItem reads
        /// this flag, which tracks carousel membership, while code holding a UIElement gets WPF's
        /// own visibility state.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public string ImageUrl
        {
            get { return (string) GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        public System.Windows.Media.Color BackgroundColor
        {
            get { return (System.Windows.Media.Color) GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public System.Windows.Media.Brush BackgroundBrush
        {
            get { return (System.Windows.Media.Brush) GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }
    }
}
