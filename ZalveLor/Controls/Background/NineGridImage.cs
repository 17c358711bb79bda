/*
 * Draws the image source as a nine-grid picture when ImageMargin is set. It hands the source, the
 * margin and the size truncated to integers to NineGridDrawingHelper.Create9CellImage, then paints
 * the result over the full Width by Height rectangle.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZalveLor.Controls.Background
{
    /// <summary>
    /// 九宫格图片
    /// </summary>
    public class NineGridImage : Image
    {
        public static readonly DependencyProperty ImageMarginProperty = DependencyProperty.Register("ImageMargin", typeof(Int32Rect), typeof(NineGridImage), new FrameworkPropertyMetadata(new Int32Rect()));

        public Int32Rect ImageMargin
        {
            get { return (Int32Rect)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }

        static NineGridImage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NineGridImage), new FrameworkPropertyMetadata(typeof(NineGridImage)));
        }

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            try
            {
                // Standard image rendering is used when no margin is set, or when Width or Height
                // is not an explicit positive number; auto size reads as NaN.
                if (!IsNineGrid || this.Width <= 0 || this.Height <= 0 || double.IsNaN(this.Width) || double.IsNaN(this.Height))
                {
                    base.OnRender(dc);
                    return;
                }

                // The int casts truncate, so a Width of 100.7 is passed as 100. A source that is
                // not a BitmapSource arrives as null.
                var img = NineGridDrawingHelper.Create9CellImage(this.Source as System.Windows.Media.Imaging.BitmapSource, this.ImageMargin, (int)this.Width, (int)this.Height);
                dc.DrawImage(img, new Rect(0, 0, this.Width, this.Height));
            }
            catch (Exception)
            {
            }
        }

        private bool IsNineGrid
        {
            // A margin equal to the default Int32Rect, with all four values zero, turns nine-grid
            // drawing off.
            get { return !ImageMargin.Equals(new Int32Rect()); }
        }

    }
}
