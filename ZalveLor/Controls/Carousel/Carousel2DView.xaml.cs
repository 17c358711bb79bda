/*
 * Lays ImageItem cards on a virtual ring, where each card's Degree is its angle and 180° is front
 * center. UpdateLocation keeps each angle within half a ring of 180° and shows only the cards
 * between 90° and 270°. DoUpdateElementLocation places each shown card by sine and scales, fades
 * and stacks it by its distance from the front. Dragging shifts every Degree by the mouse's pixel
 * delta. Releasing, clicking a card, Next/Last and a 3-second DispatcherTimer set InertiaDegree,
 * which CompositionTarget_Rendering spends frame by frame. IsMouseDown, CurNavItem and
 * _lastClickTicks coordinate these paths.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace ZalveLor.Controls.Carousel
{
    public partial class Carousel2DView : UserControl
    {
        public static readonly DependencyProperty ImgListProperty = DependencyProperty.Register("ImgList",
            typeof(List<string>), typeof(Carousel2DView), new PropertyMetadata(SelectedItemsCallback));

        public static readonly DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register("BackgroundColor", typeof(System.Windows.Media.Color),
                typeof(Carousel2DView));

        /// <summary>
        /// Angle between neighbouring cards, and also the unit of GetCoefficient's size falloff.
        /// </summary>
        private readonly double _averageDegree = 36.0;

        private readonly double CenterDegree = 180.0;

        private readonly double ElementHeight = 226.0;

        private readonly double ElementWidth = 400.0;

        /// <summary>
        /// A card at 90° sits 260 px left of center, and one at 270° sits 260 px right.
        /// </summary>
        private readonly double Radius = 260.0;

        /// <summary>
        /// Card to bring to the front. Set by a mouse-down on a card and by
        /// SetNextItem/SetLastItem; cleared by Carousel2DView_MouseUp and CreateElements.
        /// </summary>
        private ImageItem CurNavItem;

        private List<ImageItem> ElementList;

        /// <summary>
        /// Degrees still to rotate; CompositionTarget_Rendering applies a tenth of what remains
        /// each frame.
        /// </summary>
        private double InertiaDegree;

        private double IntervalDegree;

        private bool IsMouseDown;

        private long _lastClickTicks;

        private double CurrentX;

        private DispatcherTimer _timer;

        private double PreviousX;

        /// <summary>
        /// Span of the whole ring, item count × 36; UpdateLocation wraps angles by it.
        /// </summary>
        private double TotalDegree;

        /// <summary>
        /// Half the absolute pixel travel of the current press. Below 50 (under 100 px), a release
        /// on a card counts as a click.
        /// </summary>
        private double TotalMoveDegree;

        public Carousel2DView()
        {
            InitializeComponent();
        }

        public List<string> ImgList
        {
            get { return (List<string>) GetValue(ImgListProperty); }
            set { SetValue(ImgListProperty, value); }
        }

        public System.Windows.Media.Color BackgroundColor
        {
            get { return (System.Windows.Media.Color) GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        /// <summary>
        /// Rebuilds only when ImgList is given a new list; adding to the same List&lt;string&gt;
        /// raises no property change. A null list is ignored and the old cards stay.
        /// </summary>
        private static void SelectedItemsCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dependencyObject = d as Carousel2DView;
            if (dependencyObject != null && dependencyObject.ImgList != null)
            {
                dependencyObject.CreateElements();
            }
        }

        private double GetScaledSize(double degrees)
        {
            return GetCoefficient(degrees);
        }

        /// <summary>
        /// Size factor from a card's distance to 180°, taken modulo 90, losing 0.25 per 36°: 180°
        /// gives 1.0, 144° or 216° gives 0.75, and 108° gives 0.5.
        /// </summary>
        private double GetCoefficient(double degrees)
        {
            if (degrees > CenterDegree)
            {
                degrees -= CenterDegree;
            }
            else
            {
                degrees = CenterDegree - degrees;
            }

            var num = degrees % 90.0;
            return 1.0 - num / _averageDegree * 0.25;
        }

        private double ConvertToRads(double degrees)
        {
            return degrees * 3.1415926535897931 / 180.0;
        }

        /// <summary>
        /// Stacking order from the same factor, so nearer cards get higher integers: 1.0 gives
        /// 360000 and 0.75 gives 270000.
        /// </summary>
        private int GetZValue(double degrees)
        {
            return (int) (360.0 * GetCoefficient(degrees) * 1000.0);
        }

        /// <summary>
        /// Places items 36° apart starting at 0°, then starts the 3-second auto-advance timer. The
        /// cards and the timer of an earlier list are dropped first.
        /// </summary>
        public void CreateElements()
        {
            CvMain.Children.Clear();
            CurNavItem = null;
            _timer?.Stop();
            TotalDegree = ImgList.Count * _averageDegree;
            ElementList = new List<ImageItem>();
            for (var i = 0; i < ImgList.Count; i++)
            {
                var oItem = new ImageItem(ImgList[i], BackgroundColor);
                oItem.MouseLeftButtonDown += OItem_MouseLeftButtonDown;
                oItem.MouseLeftButtonUp += OItem_MouseLeftButtonUp;
                oItem.Width = ElementWidth;
                oItem.Height = ElementHeight;
                oItem.Y = 0;
                oItem.Degree = i * _averageDegree;
                ElementList.Add(oItem);
            }

            _timer = new DispatcherTimer();
            _timer.Interval = new TimeSpan(0, 0, 3);
            _timer.Tick += OnTimedEvent;
            _timer.Start();
            // Removing first keeps a single Unloaded subscription however often the list is
            // replaced.
            Unloaded -= Carousel2DView_Unloaded;
            Unloaded += Carousel2DView_Unloaded;
            // Wraps the fresh angles and adds the visible cards to CvMain.
            UpdateLocation();
        }

        private void Carousel2DView_Unloaded(object sender, RoutedEventArgs e)
        {
            _timer?.Stop();
            _timer = null;
        }

        /// <summary>
        /// Auto-advance needs at least two items, waits while the user drags, and pauses for 6 s
        /// after a click (60,000,000 ticks of 100 ns).
        /// </summary>
        private void OnTimedEvent(object sender, EventArgs e)
        {
            if (ElementList.Count < 2 || (IsMouseDown && Mouse.LeftButton == MouseButtonState.Pressed))
            {
                return;
            }

            if (DateTime.Now.Ticks - _lastClickTicks <= 60000000L)
            {
                return;
            }

            SetNextItem();
            MoveToCur();
        }

        /// <summary>
        /// Moves to the next item, wrapping from last to first. With none chosen it starts at index
        /// 1, or at the only item.
        /// </summary>
        private void SetNextItem()
        {
            if (CurNavItem == null)
            {
                CurNavItem = ElementList[Math.Min(1, ElementList.Count - 1)];
                return;
            }

            for (var i = 0; i < ElementList.Count; i++)
            {
                if (ElementList[i] != CurNavItem)
                {
                    continue;
                }

                if (i == ElementList.Count - 1)
                {
                    CurNavItem = ElementList[0];
                    return;
                }

                CurNavItem = ElementList[i + 1];
                return;
            }
        }

        /// <summary>
        /// Mirror of SetNextItem: it steps back, wrapping from first to last, and with no card
        /// chosen it starts at the last one.
        /// </summary>
        private void SetLastItem()
        {
            if (CurNavItem == null)
            {
                CurNavItem = ElementList[ElementList.Count - 1];
                return;
            }

            for (var i = 0; i < ElementList.Count; i++)
            {
                if (ElementList[i] != CurNavItem)
                {
                    continue;
                }

                if (i == 0)
                {
                    CurNavItem = ElementList[ElementList.Count - 1];
                    return;
                }

                CurNavItem = ElementList[i - 1];
                return;
            }
        }

        /// <summary>
        /// A click counts only when the press began on this same card, IsMouseDown is still set and
        /// the drag stayed under 50; the card is then rotated to the front.
        /// </summary>
        private void OItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsMouseDown || CurNavItem != sender || !(TotalMoveDegree < 50.0))
            {
                return;
            }

            MoveToCur();
            // Records the click so that OnTimedEvent holds off auto-advance for 6 s.
            _lastClickTicks = DateTime.Now.Ticks;
            // Marked handled so bubbling handlers that skip handled events ignore this release.
            e.Handled = true;
        }

        /// <summary>
        /// Rotation that brings CurNavItem to 180°; for example, a card at 252° gives -72. Clearing
        /// IsMouseDown makes Carousel2DView_MouseUp return early if it runs afterwards.
        /// </summary>
        private void MoveToCur()
        {
            InertiaDegree = CenterDegree - CurNavItem.Degree;
            IsMouseDown = false;
            if (InertiaDegree != 0.0)
            {
                CompositionTarget.Rendering += CompositionTarget_Rendering;
            }
        }

        private void OItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsMouseDown = true;
            CurNavItem = sender as ImageItem;
        }

        /// <summary>
        /// Keeps each angle within half a ring of 180° with a single add or subtract, then shows
        /// the cards in [90°, 270°) and removes the rest. With five cards at 0, 36, 72, 108 and 144
        /// (ring 180), the first three wrap to 180, 216 and 252.
        /// </summary>
        private void UpdateLocation()
        {
            for (var i = 0; i < ElementList.Count; i++)
            {
                var centerElement = ElementList[i];
                if (centerElement.Degree - CenterDegree >= TotalDegree / 2.0)
                {
                    centerElement.Degree -= TotalDegree;
                }
                else if (CenterDegree - centerElement.Degree > TotalDegree / 2.0)
                {
                    centerElement.Degree += TotalDegree;
                }

                if (centerElement.Degree >= 90.0 && centerElement.Degree < 270.0)
                {
                    SetElementVisiable(centerElement);
                }
                else
                {
                    SetElementInvisiable(centerElement);
                }
            }
        }

        private void SetElementVisiable(ImageItem oItem)
        {
            if (oItem == null)
            {
                return;
            }

            // A card is added to the canvas only when it enters the visible range; cards already
            // shown are just moved.
            if (!oItem.IsVisible && !CvMain.Children.Contains(oItem))
            {
                oItem.IsVisible = true;
                CvMain.Children.Add(oItem);
            }

            DoUpdateElementLocation(oItem);
        }

        private void SetElementInvisiable(ImageItem oItem)
        {
            if (!oItem.IsVisible || !CvMain.Children.Contains(oItem))
            {
                return;
            }

            CvMain.Children.Remove(oItem);
            oItem.IsVisible = false;
        }

        public void DoUpdateElementLocation(ImageItem oItem)
        {
            // Centers on GdRoot.Width; a card at 180° has sine 0, so its left edge sits half a
            // card width left of that center.
            var centerPosition = GdRoot.Width / 2.0;
            var num = -Radius * Math.Sin(ConvertToRads(oItem.Degree));
            oItem.X = num + centerPosition - ElementWidth / 2.0;
            var scaledSize = GetScaledSize(oItem.Degree);
            oItem.ScaleX = scaledSize;
            oItem.ScaleY = scaledSize;
            // Border opacity is 4s−3: 1 at the front, 0 at scale 0.75, and negative beyond that.
            oItem.BorderOpcity = 4.0 * scaledSize - 3.0;
            var newZ = GetZValue(oItem.Degree);
            Panel.SetZIndex(oItem, newZ);
        }

        private void GdRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A new press stops any running inertia and restarts drag tracking.
            IsMouseDown = true;
            IntervalDegree = 0.0;
            PreviousX = e.GetPosition(this).X;
            TotalMoveDegree = 0.0;
            CompositionTarget.Rendering -= CompositionTarget_Rendering;
        }

        private void Carousel2DView_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsMouseDown)
            {
                return;
            }

            CurrentX = e.GetPosition(this).X;
            // One pixel of mouse travel turns the ring one degree, and the last step × 5 is kept
            // as the fling for release.
            IntervalDegree = CurrentX - PreviousX;
            TotalMoveDegree += Math.Abs(IntervalDegree * 0.5);
            InertiaDegree = IntervalDegree * 5.0;
            for (var i = 0; i < ElementList.Count; i++)
            {
                ElementList[i].Degree += IntervalDegree;
            }

            UpdateLocation();
            PreviousX = CurrentX;
        }

        private void Carousel2DView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsMouseDown)
            {
                return;
            }

            // After a drag no card stays chosen, so the next SetNextItem call starts from its null
            // case (index 1).
            IsMouseDown = false;
            CurNavItem = null;
            if (InertiaDegree != 0.0)
            {
                CompositionTarget.Rendering += CompositionTarget_Rendering;
            }
        }

        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            // Spends a tenth of what remains each frame, so motion decays geometrically: 36 gives
            // 3.6, then 3.24, and so on until below 0.1.
            var num = InertiaDegree * 0.1;
            for (var i = 0; i < ElementList.Count; i++)
            {
                ElementList[i].Degree += num;
            }

            UpdateLocation();
            InertiaDegree -= num;
            if (Math.Abs(InertiaDegree) < 0.1)
            {
                CompositionTarget.Rendering -= CompositionTarget_Rendering;
            }
        }

        private void Next_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Next/Last also record a click time, pausing auto-advance for 6 s.
            _lastClickTicks = DateTime.Now.Ticks;
            SetNextItem();
            MoveToCur();
        }

        private void Last_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            _lastClickTicks = DateTime.Now.Ticks;
            SetLastItem();
            MoveToCur();
        }
    }
}
