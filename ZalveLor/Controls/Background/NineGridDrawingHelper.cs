/*
 * Builds a nine-slice image. The margin cuts both the source bitmap and the target size into a 3×3
 * grid, and each source cell is drawn stretched into its matching target cell. Corners keep their
 * pixel size while the edges and center stretch. The result is a frozen DrawingImage.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZalveLor.Controls.Background
{
    public static class NineGridDrawingHelper
    {
        /// <summary>
        /// 九宫格缩放：四角保持原样，四边与中间拉伸到 width×height。margin 依次为左、上、右、下（像素）。
        /// </summary>
        public static ImageSource Create9CellImage(BitmapSource source, Int32Rect margin, int width, int height)
        {
            // The Int32Rect fields are reused as insets: X is the left edge, Y the top, Width the
            // right and Height the bottom. For example, a 100 px source with left 10 and right 20,
            // drawn at width 300, gives srcX {0,10,80,100} and dstX {0,10,280,300}. The middle
            // column's 70 source pixels are then stretched to 270.
            int[] srcX = { 0, margin.X, source.PixelWidth - margin.Width, source.PixelWidth };
            int[] srcY = { 0, margin.Y, source.PixelHeight - margin.Height, source.PixelHeight };
            double[] dstX = { 0, margin.X, width - margin.Width, width };
            double[] dstY = { 0, margin.Y, height - margin.Height, height };

            var group = new DrawingGroup();
            for (int row = 0; row < 3; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    var cell = new Int32Rect(srcX[col], srcY[row], srcX[col + 1] - srcX[col], srcY[row + 1] - srcY[row]);
                    var target = new Rect(dstX[col], dstY[row], dstX[col + 1] - dstX[col], dstY[row + 1] - dstY[row]);
                    // Cells with zero or negative size are skipped rather than drawn. This
                    // happens, for example, with a zero margin or with margins larger than the
                    // image or the target.
                    if (cell.Width > 0 && cell.Height > 0 && target.Width > 0 && target.Height > 0)
                    {
                        group.Children.Add(new ImageDrawing(new CroppedBitmap(source, cell), target));
                    }
                }
            }
            var image = new DrawingImage(group);
            // Freezing makes the image read-only and usable from threads other than the one that
            // built it.
            image.Freeze();
            return image;
        }
    }
}
