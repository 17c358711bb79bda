/*
 * Draws a flat front view of a skin or a cape by cropping regions out of the texture bitmap and
 * placing them on MainCanvas. Setting SkinImage or CapeImage fires a change callback that rebuilds
 * the canvas from scratch. UpdateSkin crops the body parts into _skinPartCollection, adds them to
 * the canvas and then lays them out, while UpdateCape shows a single cape crop. Both paths clear
 * the same canvas and dictionary, so whichever image changed last is the only thing shown. Layout
 * uses a 20 by 36 unit grid that AdjustElementPosition scales to the control's Width and Height.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Mcl.Core.Utils;

namespace ZalveLor.Controls.Skin
{
    /// <summary>
    /// StaticSkinShower.xaml 的交互逻辑
    /// </summary>
    public partial class StaticSkinShower
    {
        /// <summary>
        /// Maps each body part to its Image so UpdateElementPositions can look it up by part. Add
        /// throws on a repeated key, so Clear has to empty this dictionary before each rebuild.
        /// </summary>
        private readonly Dictionary<SkinShowerUtility.SkinPart, Image> _skinPartCollection = new Dictionary<SkinShowerUtility.SkinPart, Image>();

        public StaticSkinShower()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The callback rebuilds the skin each time the value changes; WPF does not call it when
        /// the same value is set again.
        /// </summary>
        private static DependencyProperty SkinImageDependencyProperty =
            DependencyProperty.Register(nameof(SkinImage), typeof(BitmapSource), typeof(StaticSkinShower), new PropertyMetadata(new PropertyChangedCallback((d, e) =>
            {
                ((StaticSkinShower)d).UpdateSkin();

            })));
        private static DependencyProperty CapeImageDependencyProperty =
            DependencyProperty.Register(nameof(CapeImage), typeof(BitmapSource), typeof(StaticSkinShower), new PropertyMetadata(new PropertyChangedCallback((d, e) =>
            {
                ((StaticSkinShower)d).UpdateCape();

            })));
        /// <summary>
        /// The layout grid is 20 units wide and 36 units high. Every MakeImageRect call below uses
        /// it, and AdjustElementPosition converts its units into device-independent pixels.
        /// </summary>
        private static readonly int OriginalCanvasWidth = 20;
        private static readonly int OriginalCanvasHeight = 36;
        private static readonly Point AssumeOriginalCanvasSize = new Point(OriginalCanvasWidth, OriginalCanvasHeight);

        public BitmapSource SkinImage
        {
            get => (BitmapSource)GetValue(SkinImageDependencyProperty);
            set => SetValue(SkinImageDependencyProperty, value);
        }

        public BitmapSource CapeImage
        {
            get => (BitmapSource)GetValue(CapeImageDependencyProperty);
            set => SetValue(CapeImageDependencyProperty, value);
        }

        private void UpdateSkin()
        {
            BitmapSource bmp = (BitmapSource)GetValue(SkinImageDependencyProperty);
            // A null image returns before Clear runs, so the skin or cape shown before stays on
            // the canvas.
            if (bmp == null)
            {
                Logger.Default.Info("[StaticSkinShower updateSkin] SkinImageDependencyProperty == null");
                return;
            }
            // Clearing here also removes any cape that was shown earlier.
            Clear();

            // Takes a square texture whose width is a multiple of 64, or the old 64 by 32 one; any
            // other size would put the crop rects outside the bitmap.
            if (bmp.PixelWidth % 64 != 0 || (bmp.PixelHeight != bmp.PixelWidth && bmp.PixelHeight != 32) ||
                (bmp.PixelHeight == 32 && bmp.PixelWidth != 64))
            {
                Logger.Default.Info("[StaticSkinShower updateSkin] bmp PixelHeight !128 || != 64 || 32");
                return;
            }
            // Texture scale: a 64-pixel-wide texture gives 1 and a 128-pixel-wide one gives 2, and
            // every crop rect below is multiplied by it. Expressions like 20 / 4 * 4 use integer
            // math and equal the number itself, here 20.
            int widthQuadraple = bmp.PixelWidth / 64;
            // The head's front face sits at (8, 8) with size 8 on a 64 texture, which becomes (16,
            // 16, 16, 16) at scale 2. The head wear layer on the next line is the same face
            // shifted 32 to the right, at x 40.
            CroppedBitmap headImageBitmap = new CroppedBitmap(bmp, new Int32Rect(1 * 8 * widthQuadraple, 1 * 8 * widthQuadraple, 1 * 8 * widthQuadraple, 1 * 8 * widthQuadraple));
            CroppedBitmap headFeatureImageBitmap = new CroppedBitmap(bmp, new Int32Rect(5 * 8 * widthQuadraple, 1 * 8 * widthQuadraple, 1 * 8 * widthQuadraple, 1 * 8 * widthQuadraple));
            // Body front at (20, 20, 8, 12), right arm at (44, 20), right leg at (4, 20, 4, 12),
            // each multiplied by the scale.
            CroppedBitmap bodyImageBitmap = new CroppedBitmap(bmp, new Int32Rect(20 / 4 * 4 * widthQuadraple, 20 / 4 * 4 * widthQuadraple, 8 / 4 * 4 * widthQuadraple, 12 / 4 * 4 * widthQuadraple));
            // The arms are cropped 3 units wide, the width they are laid out at.
            CroppedBitmap rightArmImageBitmap = new CroppedBitmap(bmp, new Int32Rect(44 / 4 * 4 * widthQuadraple, 20 / 4 * 4 * widthQuadraple, 3 * widthQuadraple, 12 / 4 * 4 * widthQuadraple));
            CroppedBitmap rightLegImageBitmap = new CroppedBitmap(bmp, new Int32Rect(4 / 4 * 4 * widthQuadraple, 20 / 4 * 4 * widthQuadraple, 4 / 4 * 4 * widthQuadraple, 12 / 4 * 4 * widthQuadraple));

            // Left limbs and all wear layers start as null; the 64 by 32 branch fills only the
            // left limbs, so the wear parts stay null there.
            BitmapSource leftArmImageBitmap = null;
            BitmapSource leftLegImageBitmap = null;

            CroppedBitmap bodyFeatureImageBitmap = null;
            CroppedBitmap leftArmFeatureImageBitmap = null;
            CroppedBitmap leftLegFeatureImageBitmap = null;

            CroppedBitmap rightArmFeatureImageBitmap = null;
            CroppedBitmap rightLegFeatureImageBitmap = null;
            if (bmp.PixelHeight == 32) //线性填充材质
            {
                // The old layout has no left limb textures, so the right arm and leg crops are
                // mirrored horizontally by a scale of -1. These rects leave out the scale factor
                // because a texture 32 pixels high only passes the check at width 64, where the
                // scale is 1.
                leftArmImageBitmap = new TransformedBitmap(new CroppedBitmap(bmp, new Int32Rect(44, 20, 3, 12)), new ScaleTransform(-1, 1));
                leftLegImageBitmap = new TransformedBitmap(new CroppedBitmap(bmp, new Int32Rect(4, 20, 4, 12)), new ScaleTransform(-1, 1));
            }
            else
            {

                // The square layout stores the left limbs in the lower half of the texture: left
                // arm at (36, 52), left leg at (20, 52).
                leftArmImageBitmap = new CroppedBitmap(bmp, new Int32Rect(36 / 4 * 4 * widthQuadraple, 52 / 4 * 4 * widthQuadraple, 3 * widthQuadraple, 12 / 4 * 4 * widthQuadraple));
                leftLegImageBitmap = new CroppedBitmap(bmp, new Int32Rect(20 / 4 * 4 * widthQuadraple, 52 / 4 * 4 * widthQuadraple, 4 / 4 * 4 * widthQuadraple, 12 / 4 * 4 * widthQuadraple));

                // Wear layers: body at (20, 36), left arm at (52, 52), left leg at (4, 52), right
                // arm at (44, 36) written as 11 * 4, and right leg at (4, 36), each multiplied by
                // the scale.
                bodyFeatureImageBitmap = new CroppedBitmap(bmp, new Int32Rect(20 / 4 * 4 * widthQuadraple, 36 / 4 * 4 * widthQuadraple, 8 / 4 * 4 * widthQuadraple, 12 / 4 * 4 * widthQuadraple));
                leftArmFeatureImageBitmap = new CroppedBitmap(bmp, new Int32Rect(52 / 4 * 4 * widthQuadraple, 52 / 4 * 4 * widthQuadraple, 3 * widthQuadraple, 12 / 4 * 4 * widthQuadraple));
                leftLegFeatureImageBitmap = new CroppedBitmap(bmp, new Int32Rect(4 / 4 * 4 * widthQuadraple, 52 / 4 * 4 * widthQuadraple, 4 / 4 * 4 * widthQuadraple, 12 / 4 * 4 * widthQuadraple));

                rightArmFeatureImageBitmap = new CroppedBitmap(bmp, new Int32Rect(11 * widthQuadraple * 4, 36 / 4 * 4 * widthQuadraple, 3 * widthQuadraple, 12 / 4 * 4 * widthQuadraple));
                rightLegFeatureImageBitmap = new CroppedBitmap(bmp, new Int32Rect(4 / 4 * 4 * widthQuadraple, 36 / 4 * 4 * widthQuadraple, 4 / 4 * 4 * widthQuadraple, 12 / 4 * 4 * widthQuadraple));
            }

            // Each part is wrapped in a 10 by 10 Image that UpdateElementPositions resizes later.
            _skinPartCollection.Add(SkinShowerUtility.SkinPart.Head, BitmapSourceToImage(headImageBitmap));
            _skinPartCollection.Add(SkinShowerUtility.SkinPart.HeadWear, BitmapSourceToImage(headFeatureImageBitmap));
            _skinPartCollection.Add(SkinShowerUtility.SkinPart.Body, BitmapSourceToImage(bodyImageBitmap));
            _skinPartCollection.Add(SkinShowerUtility.SkinPart.LeftArm, BitmapSourceToImage(leftArmImageBitmap));
            _skinPartCollection.Add(SkinShowerUtility.SkinPart.RightArm, BitmapSourceToImage(rightArmImageBitmap));
            _skinPartCollection.Add(SkinShowerUtility.SkinPart.LeftLeg, BitmapSourceToImage(leftLegImageBitmap));
            _skinPartCollection.Add(SkinShowerUtility.SkinPart.RightLeg, BitmapSourceToImage(rightLegImageBitmap));
            // The body wear crop stands for all five wear crops, which are set together in the
            // square branch and stay null in the old one.
            if (bodyFeatureImageBitmap != null) //非线性皮肤才会有下列几个部位
            {
                _skinPartCollection.Add(SkinShowerUtility.SkinPart.BodyWear, BitmapSourceToImage(bodyFeatureImageBitmap));
                _skinPartCollection.Add(SkinShowerUtility.SkinPart.LeftArmWear, BitmapSourceToImage(leftArmFeatureImageBitmap));
                _skinPartCollection.Add(SkinShowerUtility.SkinPart.RightArmWear, BitmapSourceToImage(rightArmFeatureImageBitmap));
                _skinPartCollection.Add(SkinShowerUtility.SkinPart.LeftLegWear, BitmapSourceToImage(leftLegFeatureImageBitmap));
                _skinPartCollection.Add(SkinShowerUtility.SkinPart.RightLegWear, BitmapSourceToImage(rightLegFeatureImageBitmap));
            }

            // Canvas draws later children over earlier ones at equal ZIndex, so the dictionary's
            // enumeration order decides which parts overlap which.
            foreach (var keyPair in _skinPartCollection)
            {
                MainCanvas.Children.Add(keyPair.Value);
            }

            // Runs after the images are on the canvas, and the positions depend on the control's
            // Width and Height at this moment.
            UpdateElementPositions();
        }

        private void UpdateCape()
        {
            BitmapSource bmp = (BitmapSource)GetValue(CapeImageDependencyProperty);
            // As with the skin, a null cape leaves the current content in place.
            if (bmp == null)
            {
                Logger.Default.Info("[StaticSkinShower updateCape] CapeImageDependencyProperty == null");
                return;
            }
            // Clearing here removes any skin parts, so the cape is shown alone.
            Clear();
            // The crop below ends at x 11 and y 17, which lies within this minimum size.
            if (bmp.PixelWidth < 22 || bmp.PixelHeight < 17)
            {
                Logger.Default.Info("[StaticSkinShower updateCape] bmp.PixelWidth < 22 || bmp.PixelHeight < 17");
                return;
            }

            var capeImage = BitmapSourceToImage(new CroppedBitmap(bmp, new Int32Rect(1, 1, 10, 16)));

            MainCanvas.Children.Add(capeImage);

            // The 10 by 16 crop goes into a 10 by 15 cell centered on the grid: x = 10 - 5 = 5 and
            // y = 18 - 7 = 11, giving the rect (5, 11, 10, 15). Stretch.Fill squeezes the crop to
            // fit the cell.
            AdjustElementPosition(capeImage, AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, 0, 0, 10, 15));
        }

        /// <summary>
        /// 清空相关图像
        /// </summary>
        private void Clear()
        {
            MainCanvas.Children.Clear();
            _skinPartCollection.Clear();
        }

        /// <summary>
        /// The Head key shows that a skin was built; after a cape or a rejected skin the key is
        /// missing and nothing moves. Offsets are measured from the grid center at (10, 18).
        /// </summary>
        private void UpdateElementPositions()
        {
            if (_skinPartCollection.ContainsKey(SkinShowerUtility.SkinPart.Head))
            {
                // Head: x = 10 - 4 = 6 and y = 18 - 10 - 4 = 4, giving (6, 4, 8, 8). Head wear is
                // 10 by 10 on the same center, giving (5, 3, 10, 10), one unit larger on each side
                // so it covers the head.
                AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.Head], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, 0, -10, 8, 8));
                AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.HeadWear], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, 0, -10, 10, 10));

                // The body at (6, 12, 8, 12) spans x 6 to 14. The left arm, offset +5 with width
                // 3, lands at x = 10 + 5 - 1 = 14 against the body's right edge. The right arm,
                // offset -6, lands at x 3 against its left edge, so left parts are drawn on the
                // viewer's right.
                AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.Body], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, 0, 0, 8, 12));
                AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.LeftArm], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, 5, 0, 3, 12));
                AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.RightArm], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, -1 * 6, 0, 3, 12));

                // The legs are centered 12 units lower, so y = 18 + 12 - 6 = 24. The left leg
                // lands at x = 10 + 2 - 2 = 10 and the right leg at x 6, meeting at x 10 under the
                // body.
                AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.LeftLeg], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, +1 * 2, 2 * 6, 4, 12));
                AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.RightLeg], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, -1 * 2, 2 * 6, 4, 12));

                if (_skinPartCollection.ContainsKey(SkinShowerUtility.SkinPart.BodyWear))
                {
                    // Each wear part is larger than the part beneath it and shares its center; for
                    // example, body wear (5, 11, 10, 14) surrounds the body at (6, 12, 8, 12).
                    AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.BodyWear], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, 0, 0, 10, 14));
                    AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.LeftArmWear], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, 5, 0, 5, 14));
                    AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.RightArmWear], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, -1 * 6, 0, 5, 14));

                    AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.LeftLegWear], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, +1 * 2, 2 * 6, 6, 14));
                    AdjustElementPosition(_skinPartCollection[SkinShowerUtility.SkinPart.RightLegWear], AssumeOriginalCanvasSize, MakeImageRect(OriginalCanvasWidth, OriginalCanvasHeight, -1 * 2, 2 * 6, 6, 14));
                }
            }
        }

        /// <summary>
        /// 把BitmapSource转换为Image控件
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private static Image BitmapSourceToImage(BitmapSource source)
        {
            // The 10 by 10 size holds only until AdjustElementPosition sets the real size, and
            // every Image made here is passed to it. Nearest-neighbor scaling keeps each texel a
            // hard-edged block when an 8-pixel crop is drawn much larger.
            var result = new Image() { Source = source, Stretch = Stretch.Fill, Width = 10, Height = 10 };
            RenderOptions.SetBitmapScalingMode(result, BitmapScalingMode.NearestNeighbor);
            return result;
        }

        private static Int32Rect MakeImageRect(int canvasWidth, int canvasHeight, int centerRelateToCanvasCenterX, int centerRelateToCanvasCenterY, int imageWidth, int imageHeight)
        {
            // Turns a center offset into a top-left rect. Integer division rounds odd halves down,
            // so a width-3 arm at offset 5 gives x = 10 + 5 - 1 = 14.
            return new Int32Rect(canvasWidth / 2 + centerRelateToCanvasCenterX - imageWidth / 2, canvasHeight / 2 + centerRelateToCanvasCenterY - imageHeight / 2, imageWidth, imageHeight);
        }

        /// <summary>
        /// 假设要放置的目的控件为大小为 assumeOriginalCanvasSize 的Canvas 的 imageRectIn 大小的Image
        /// </summary>
        /// <param name="image"></param>
        /// <param name="assumeOriginalCanvasSize"></param>
        /// <param name="imageRectIn"></param>
        private void AdjustElementPosition(Image image, Point assumeOriginalCanvasSize, Int32Rect imageRectIn)
        {
            // Uses the control's Width and Height properties, not its rendered size. With a Width
            // of 100 and a Height of 180, both multipliers are 5, so the head rect (6, 4, 8, 8)
            // lands at left 30 and top 20 with a size of 40 by 40.
            double widthMultiple = Width / assumeOriginalCanvasSize.X;
            double heightMultiple = Height / assumeOriginalCanvasSize.Y;

            Canvas.SetLeft(image, widthMultiple * imageRectIn.X);
            Canvas.SetRight(image, widthMultiple * (imageRectIn.X + imageRectIn.Width));
            Canvas.SetTop(image, heightMultiple * imageRectIn.Y);
            Canvas.SetBottom(image, heightMultiple * (imageRectIn.Y + imageRectIn.Height));

            image.Width = imageRectIn.Width * widthMultiple;
            image.Height = imageRectIn.Height * heightMultiple;
        }
    }
}
