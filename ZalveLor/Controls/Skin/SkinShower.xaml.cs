/*
 * Renders a player skin as a 3D figure in a WPF Viewport3D, swings its parts in a walking pose and
 * lets the user orbit the camera by dragging. Setting SkinImage, CapeImage, IsSlim or GeometryFile
 * rebuilds every generated cube through updateModelMesh, which refills skinPartCollection;
 * updateModelFrame then reads that dictionary to set each part's rotation from Frame. A
 * DispatcherTimer, started by updateTimerState when InAction is true, increments Frame on each
 * tick, and the Frame change callback reapplies the pose. Camera yaw, pitch and radius act on the
 * camera and its rotation transforms directly. The two trailing structs hold the cubes' positions
 * and sizes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Windows.Input;

using _3DTools;

using static ZalveLor.Controls.Skin.SkinShowerUtility;
using Mcl.Core.Utils;

namespace ZalveLor.Controls.Skin
{
    /// <summary>
    /// SkinShower.xaml 的交互逻辑
    /// </summary>
    public partial class SkinShower : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first so viewport3D exists and its child count covers only
        /// the visuals declared in markup, which updateModelMesh keeps across rebuilds. The timer
        /// is created here in a stopped state; it runs only after updateTimerState starts it.
        /// </summary>
        public SkinShower() {
            InitializeComponent();

            // Everything at this index and above in viewport3D.Children is treated as generated
            // and is removed on each rebuild.
            initViewport3DChildrenCount = viewport3D.Children.Count;
            initTimers();

            // 设置 Timer 的开关事件回调，这样只有组件处于前台的时候，Timer 才开启。
            this.Loaded += (object sender, RoutedEventArgs e) =>
            {
                // 可见的时候判断是否真的要开启动作
                updateTimerState();
            };
            // Only stops the timer and leaves Frame as it is; a later Loaded event calls
            // updateTimerState again, which restarts it if InAction is still true.
            this.Unloaded += (object sender, RoutedEventArgs e) =>
            {
                // Read into a local once, so the null test and the Stop call act on the same timer
                // instance.
                var ft = actionFrameTimer;
                if (null != ft)
                {
                    ft.Stop();
                }
            };
        }

        #region --依赖属性--

        #region SkinImage-依赖属性-->皮肤图片

        /// <summary>
        /// No default value is given, so SkinImage starts as null and no player cubes are built
        /// until an image is set.
        /// </summary>
        private static readonly DependencyProperty SkinImageDependencyProperty =
            DependencyProperty.Register(
                   "SkinImage",
                   typeof(BitmapSource),
                   typeof(SkinShower),
                   new PropertyMetadata(new PropertyChangedCallback(SkinImageChangedCallback)));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; bindings and styles bypass it, so
        /// any reaction to a new image belongs in SkinImageChangedCallback rather than in this
        /// setter.
        /// </summary>
        public BitmapSource SkinImage
        {
            get
            {
                return (BitmapSource)this.GetValue(SkinImageDependencyProperty);
            }
            set
            {
                this.SetValue(SkinImageDependencyProperty, value);
            }
        }

        /// <summary>
        /// Shared by SkinImage, IsSlim and GeometryFile. The mesh is rebuilt before posing because
        /// updateModelFrame only rotates parts present in skinPartCollection; in the reverse order
        /// the fresh cubes would keep their unposed angles until Frame next changes.
        /// </summary>
        private static void SkinImageChangedCallback(
                  DependencyObject d,
                  DependencyPropertyChangedEventArgs e) {
            SkinShower si = (SkinShower)d;
            si.updateModelMesh();
            si.updateModelFrame();
        }

        #endregion

        #region CapeImage-依赖属性-->披风图片

        /// <summary>
        /// With a coerce callback, every value stored for CapeImage has first passed through
        /// CapeImageCoerceCallback, and the change callback sees the coerced image.
        /// </summary>
        private static readonly DependencyProperty CapeImageDependencyProperty =
            DependencyProperty.Register(
                   "CapeImage",
                   typeof(BitmapSource),
                   typeof(SkinShower),
                   new PropertyMetadata(
                           null,
                           new PropertyChangedCallback(CapeImageChangedCallback),
                           new CoerceValueCallback(CapeImageCoerceCallback)));


        public BitmapSource CapeImage
        {
            get
            {
                return (BitmapSource)this.GetValue(CapeImageDependencyProperty);
            }
            set
            {
                this.SetValue(CapeImageDependencyProperty, value);
            }
        }

        /// <summary>
        /// Same rebuild-then-pose sequence as SkinImageChangedCallback; a cape change rebuilds
        /// every part of the model, not only the cape.
        /// </summary>
        private static void CapeImageChangedCallback(
                  DependencyObject d,
                  DependencyPropertyChangedEventArgs e) {
            SkinShower si = (SkinShower)d;
            si.updateModelMesh();
            si.updateModelFrame();
        }

        // 强制类型转换
        public static BitmapSource CapeImageCoerceCallback(
                        DependencyObject d,
                        object baseValue) {
            // A null cape passes straight through, so clearing CapeImage removes the cape on the
            // rebuild that follows.
            if (baseValue == null)
                return null;

            var bmp = (BitmapSource)baseValue;

            // Example: a 64×32 image fails the exact 22×17 check but is large enough, so its
            // top-left 22×17 region is kept; a 20×17 image is too narrow and becomes null, leaving
            // the model without a cape.
            if (!isValidateCapeImage(bmp))
            {
                if (bmp.PixelHeight >= 17 && bmp.PixelWidth >= 22) // 裁剪起来
                {
                    // The crop always starts at pixel (0, 0) and takes exactly 22 columns and 17
                    // rows.
                    bmp = new CroppedBitmap(bmp, new Int32Rect(0, 0, 22, 17));
                }
                else // 未满足裁剪的条件
                {
                    bmp = null;
                }
            }

            return bmp;
        }

        #endregion

        #region CameraRadius-属性-----摄像机的轨道半径


        /// <summary>
        /// Distance from the origin to the camera position. The setter scales the position
        /// uniformly, keeping its direction and changing only the distance. Example: a camera at
        /// (0, 0, 30) has radius 30; setting 15 gives factor 0.5 and position (0, 0, 15). The
        /// current radius is the divisor, so the camera must not sit at the origin, and a negative
        /// value moves it to the opposite side.
        /// </summary>
        public double CameraRadius {
            get {
                var cp = camera.Position;
                return Math.Sqrt(cp.X * cp.X + cp.Y * cp.Y + cp.Z * cp.Z);
            }
            set {
                var factor = value / CameraRadius;
                var cp = camera.Position;
                camera.Position
                     = new Point3D(cp.X * factor, cp.Y * factor, cp.Z * factor);
            }
        }


        #endregion

        #region CameraPitch-属性-----摄像机的俯仰角
        /// <summary>
        /// Rotation angle in degrees about cameraRotateAxisX, whose axis CameraYaw keeps re-aiming.
        /// No clamp is applied, so repeated dragging can grow the value without limit.
        /// </summary>
        public double CameraPitch {
            get { return cameraRotateAxisX.Angle; }
            set { cameraRotateAxisX.Angle = value; }
        }

        #endregion

        #region CameraYaw-属性-----摄像机的偏角

        public double CameraYaw {
            get { return cameraRotateAxisY.Angle; }
            set {
                cameraRotateAxisY.Angle = value;
                // The pitch axis is the X axis turned by the yaw about Y, (cos y, 0, −sin y), so
                // pitch tilts around the camera's current horizontal axis instead of the fixed
                // world X axis. Example: yaw 0 gives (1, 0, 0) and yaw 90 gives about (0, 0, −1).
                // Angles are in degrees, hence the conversion to radians.
                cameraRotateAxisX.Axis = new Vector3D(
                                                  Math.Cos(value / 180 * Math.PI),
                                                  0,
                                                  -Math.Sin(value / 180 * Math.PI));
            }
        }

        #endregion

        #region Draggable-依赖属性-->是否可偏转镜头

        /// <summary>
        /// Defaults to true. Only SSMouseMove reads it and it has no change callback, so switching
        /// it off during a drag takes effect on the next mouse move.
        /// </summary>
        private static readonly DependencyProperty DraggableDependencyProperty =
            DependencyProperty.Register(
                   "Draggable",
                   typeof(bool),
                   typeof(SkinShower),
                   new PropertyMetadata(true)
               );


        public bool Draggable {
            get {
                return (bool)this.GetValue(DraggableDependencyProperty);
            }
            set {
                this.SetValue(DraggableDependencyProperty, value);
            }
        }

        #endregion

        #region Frame-依赖属性-->目标对象帧数

        /// <summary>
        /// Defaults to 0. Frame is the single animation clock: the timer increments it and every
        /// change reposes the model through FrameChangedCallback, so setting it from outside also
        /// moves the pose to that frame.
        /// </summary>
        private static readonly DependencyProperty FrameDependencyProperty =
            DependencyProperty.Register(
                   "Frame",
                   typeof(int),
                   typeof(SkinShower),
                   new PropertyMetadata(0, new PropertyChangedCallback(FrameChangedCallback)));


        public int Frame {
            get {
                return (int)this.GetValue(FrameDependencyProperty);
            }
            set {
                this.SetValue(FrameDependencyProperty, value);
            }
        }

        private static void FrameChangedCallback(
                         DependencyObject d,
                         DependencyPropertyChangedEventArgs e) {
            var si = (SkinShower)d;
            si.updateModelFrame();
        }


        #endregion

        #region InAction-依赖属性-->目标对象是否做动作

        /// <summary>
        /// Defaults to true, so the first updateTimerState call starts the timer unless a caller
        /// has turned this off.
        /// </summary>
        private static readonly DependencyProperty InActionDependencyProperty =
            DependencyProperty.Register(
                   "InAction",
                   typeof(bool),
                   typeof(SkinShower),
                   new PropertyMetadata(true, new PropertyChangedCallback(InActionChangedCallback)));

        public bool InAction {
            get {
                return (bool)this.GetValue(InActionDependencyProperty);
            }
            set {
                this.SetValue(InActionDependencyProperty, value);
            }
        }

        /// <summary>
        /// Only starts or stops the timer; Frame keeps its value, so the pose freezes where it is
        /// and continues from there when switched back on.
        /// </summary>
        private static void InActionChangedCallback(
                     DependencyObject d,
                     DependencyPropertyChangedEventArgs e) {
            var si = (SkinShower)d;
            si.updateTimerState();
        }

        #endregion

        #region AutoRotationSpeed-依赖属性-->镜头自动旋转速度

        /// <summary>
        /// Defaults to 0, meaning no auto rotation. It has no change callback and is read only
        /// inside updateModelFrame, so yaw advances only when Frame changes; with InAction false
        /// and nothing else setting Frame, a nonzero speed has no visible effect.
        /// </summary>
        private static readonly DependencyProperty AutoRotationSpeedDependencyProperty =
            DependencyProperty.Register(
                   "AutoRotationSpeed",
                   typeof(int),
                   typeof(SkinShower),
                   new PropertyMetadata(0));


        public int AutoRotationSpeed {
            get {
                return (int)this.GetValue(AutoRotationSpeedDependencyProperty);
            }
            set {
                this.SetValue(AutoRotationSpeedDependencyProperty, value);
            }
        }

        #endregion

        #region IsSlim-依赖属性-->是否为 Alex

        #region 依赖

        /// <summary>
        /// Reuses SkinImageChangedCallback, so switching between the wide and slim arm layouts
        /// rebuilds every cube.
        /// </summary>
        private static readonly DependencyProperty IsSlimProperty =
            DependencyProperty.Register(
                   "IsSlim",
                   typeof(bool),
                   typeof(SkinShower),
               new PropertyMetadata(false, new PropertyChangedCallback(SkinImageChangedCallback)));

        #endregion

        #region 属性

        public bool IsSlim {
            get {
                return (bool)this.GetValue(IsSlimProperty);
            }
            set {
                this.SetValue(IsSlimProperty, value);
            }
        }

        #endregion

        #endregion

        #region GeometryFile-依赖属性-->Geometry 文件路径

        #region 依赖

        /// <summary>
        /// Defaults to an empty string, which selects the built-in cube layout in updateModelMesh.
        /// The file is read only during a rebuild, so editing its contents has no effect until a
        /// property change triggers one.
        /// </summary>
        private static readonly DependencyProperty GeometryFileProperty =
              DependencyProperty.Register(
                     "GeometryFile",
                     typeof(string),
                     typeof(SkinShower),
                 new PropertyMetadata("", new PropertyChangedCallback(SkinImageChangedCallback)));

        #endregion

        #region 属性

        public string GeometryFile
        {
            get
            {
                return (string)this.GetValue(GeometryFileProperty);
            }
            set
            {
                this.SetValue(GeometryFileProperty, value);
            }
        }
        #endregion

        #endregion

        #endregion

        #region -SkinImage&CapeImage-有效检验-

        // 检验皮肤图片是否合格（宽 64 像素、高 64 或 32 像素）
        public static bool isValidateSkinImage(BitmapSource image) {
            // Only two exact sizes pass, 64×64 and 64×32. The image must not be null, since its
            // pixel sizes are read without a check.
            if (image.PixelWidth != 64) {
                return false;
            }

            if (image.PixelHeight != 64 && image.PixelHeight != 32) {
                return false;
            }

            return true;
        }

        // 检验披风图片是否合格（高 17 像素、宽 22 像素）
        public static bool isValidateCapeImage(BitmapSource image) {
            // Exactly 22 wide and 17 high; anything else makes CapeImageCoerceCallback crop or
            // reject the image. Null must not reach this method; the coerce callback returns
            // before calling it.
            if (image.PixelHeight != 17) {
                return false;
            }

            if (image.PixelWidth != 22) {
                return false;
            }

            return true;
        }

        #endregion

        #region -缓存字典-

        /// <summary>
        /// Maps each built part to its visual so updateModelFrame can pose parts by key. It is
        /// cleared and refilled together with the generated viewport children; a missing key means
        /// that part was not built for the current image and layout.
        /// </summary>
        Dictionary<SkinPart, InteractiveVisual3D> skinPartCollection = new Dictionary<SkinPart, InteractiveVisual3D>();

        #endregion

        // 记录鼠标滑动到的最后位置
        Point lastMousePosition;

        #region -定时器-

        // 所有的动画动作都基于同一个帧数变量 Frame
        DispatcherTimer actionFrameTimer = null;

        /// <summary>
        /// The four-argument DispatcherTimer constructor starts the timer at once, hence the Stop
        /// right after; the timer runs only once updateTimerState starts it. It is bound to the
        /// dispatcher of the calling thread, so this must run on the thread that owns the control.
        /// </summary>
        void initTimers() {
            // 初始化皮肤动作帧计时器
            actionFrameTimer = new DispatcherTimer(
                       new TimeSpan(0, 0, 0, 0, TIMER_INTERVAL),
                       DispatcherPriority.Normal,
                       new EventHandler(frameHandler),
                       Dispatcher.CurrentDispatcher);
            // The tick handler is static and recovers the control from Tag, so each control's
            // timer advances only that control's Frame.
            actionFrameTimer.Tag = this;
            actionFrameTimer.Stop();
        }

        /// <summary>
        /// Interval in milliseconds. A dispatcher timer cannot tick faster than the system timer
        /// allows, so ticks arrive far less often than every millisecond and the animation speed
        /// follows that real rate. Being static, the value is set before any instance constructor
        /// calls initTimers.
        /// </summary>
        static readonly int TIMER_INTERVAL = 1; // Timer 循环间隔
        /// <summary>
        /// Frame++ reads and then writes the dependency property, so every tick fires
        /// FrameChangedCallback and thus one pose update and one auto-rotation step.
        /// </summary>
        static void frameHandler(object sender, EventArgs e) {
            SkinShower ss = (SkinShower)((DispatcherTimer)sender).Tag;
            ss.Frame++;
        }

        #endregion

        // 3D 模型构建之后，initViewport3DChildrenCount 个视觉元素被填充到了 viewport3D 中，
        // 所以在填充装饰披风和皮肤之前，我们需要先删除所有不合规的渲染元素。
        int initViewport3DChildrenCount = 0;

        // 设置整体的皮肤模型是可拖动的，这样很有趣。
        bool _pressed = false;      // 仅确认鼠标左键是否被按下。
        /// <summary>
        /// Filled on the first drag by SSMouseMove; positions are measured relative to this window,
        /// so the offset of the control inside it does not enter the drag deltas.
        /// </summary>
        Window _parentWindow = null;

        #region -创建人物-

        /// <summary>
        /// Rebuilds every generated visual from scratch on each call. When GeometryFile names an
        /// existing file and SkinImage is set, parts come from the first geometry in that JSON and
        /// no cape is drawn; otherwise the fixed cube layout is used, and the cape is drawn
        /// whenever CapeImage is set, even without a skin.
        /// </summary>
        private void updateModelMesh() {
            // 删除所有动态创建的内容。
            while (viewport3D.Children.Count > initViewport3DChildrenCount) {
                // Removing at the same index shifts later children down, so repeating it drains
                // everything past the markup children. Example: with 2 markup children and 14
                // generated ones, index 2 is removed 14 times.
                viewport3D.Children.RemoveAt(initViewport3DChildrenCount);
            }
            // Cleared along with the viewport so no key outlives its visual; Dictionary.Add below
            // throws on a duplicate key, so skipping this would make the second rebuild fail.
            skinPartCollection.Clear();

            // With SkinImage null, a GeometryFile is ignored and the fixed branch runs, which can
            // draw only the cape.
            if (!string.IsNullOrEmpty(GeometryFile) && FileHandler.IsFile(GeometryFile) && SkinImage != null) {
                var json = JsonHelper.DeserializeObject<Dictionary<string, SkinGemotry>>(FileHandler.Read(GeometryFile).Data, false);
                // A file that parses to null or to an empty map leaves the model empty; nothing
                // falls back to the fixed layout in that case.
                if (json != null && json.Count > 0) {
                    SkinGemotry model = null;

                    // Takes whichever entry the dictionary enumerates first; any further
                    // geometries in the file are ignored.
                    foreach (var geo in json) {
                        model = geo.Value;
                        break;
                    }
                    // MakeBones receives skinPartCollection, the same dictionary updateModelFrame
                    // reads when posing.
                    List<InteractiveVisual3D> visuals = MakeBones(SkinImage, model, skinPartCollection);

                    // Appended after the markup children, which is where the removal loop of the
                    // next rebuild looks for them.
                    foreach (var visual in visuals) {
                        viewport3D.Children.Add(visual);
                    }
                }
            }
            else {
                // cape
                if (CapeImage != null) {
                    // Taking each position as the cube's center, the 10×16×1 cape at (0, −2, −2.5)
                    // spans y −10 to 6 and z −3 to −2, so its top lines up with the body's top at
                    // y 6 and its front touches the body's back face at z −2.
                    InteractiveVisual3D capeVC3D = makeVisualCube(
                                                     ModelGlobalPosition.cape,
                                                     ModelScale.cape,
                                                     ModelCenterPositon.cape,
                                                     ModelAxis.cape,
                                                     makeCapeTextureInfo(),
                                                     CapeImage);
                    // Added before any player part; within one rebuild each key is added at most
                    // once.
                    skinPartCollection.Add(SkinShowerUtility.SkinPart.Cape, capeVC3D);
                    viewport3D.Children.Add(capeVC3D);
                }

                // Player model
                // For some skins, texture parts, null 和不存在是两个分类
                if (SkinImage != null) {
                    // Head
                    InteractiveVisual3D headVC3D = makeVisualCube(
                                              ModelGlobalPosition.head,
                                              ModelScale.head,
                                              ModelCenterPositon.head,
                                              ModelAxis.head,
                                              skinPartCoords[SkinShowerUtility.SkinPart.Head],
                                              SkinImage);
                    // makeVisualCube can return null, and such a part is skipped entirely, leaving
                    // no key for it. With centered cubes, the 8-unit head at y 10 spans y 6 to 14
                    // and sits on the body's top face at y 6, the body being 12 high around y 0.
                    if (headVC3D != null) {
                        skinPartCollection.Add(SkinShowerUtility.SkinPart.Head, headVC3D);
                        viewport3D.Children.Add(headVC3D);
                    }

                    // Body
                    InteractiveVisual3D bodyVC3D = makeVisualCube(
                                              ModelGlobalPosition.body,
                                              ModelScale.body,
                                              ModelCenterPositon.body,
                                              ModelAxis.head,
                                              skinPartCoords[SkinShowerUtility.SkinPart.Body],
                                              SkinImage);
                    if (bodyVC3D != null) {
                        skinPartCollection.Add(SkinShowerUtility.SkinPart.Body, bodyVC3D);
                        viewport3D.Children.Add(bodyVC3D);
                    }

                    // Arms
                    if (IsSlim) {
                        // Slim arms are 3 wide instead of 4 and sit at x −5.5 instead of −6, so
                        // the inner face still lands on the body's side at x −4 (−5.5 + 1.5), just
                        // as a wide arm does (−6 + 2). Both layouts are stored under the plain
                        // RightArm and LeftArm keys, so updateModelFrame poses them the same way.
                        InteractiveVisual3D rightArmVC3D = makeVisualCube(
                                                   ModelGlobalPosition.rightArmSlim,
                                                   ModelScale.rightArmSlim,
                                                   ModelCenterPositon.rightArm,
                                                   ModelAxis.rightArm,
                                                   skinPartCoords[SkinShowerUtility.SkinPart.RightArmSlim],
                                                   SkinImage);
                        if (rightArmVC3D != null) {
                            skinPartCollection.Add(SkinShowerUtility.SkinPart.RightArm, rightArmVC3D);
                            viewport3D.Children.Add(rightArmVC3D);
                        }
                        InteractiveVisual3D leftArmVC3D = makeVisualCube(
                                                  ModelGlobalPosition.leftArmSlim,
                                                  ModelScale.leftArmSlim,
                                                  ModelCenterPositon.leftArm,
                                                  ModelAxis.leftArm,
                                                  skinPartCoords[SkinShowerUtility.SkinPart.LeftArmSlim],
                                                  SkinImage);
                        // For some skins, leftarm, null 和不存在不是一个分类
                        if (leftArmVC3D == null) {
                            // When the dedicated left-arm texture yields no cube, it is retried
                            // with the coordinates keyed LeftArmReflectOfRightSlim; position, size
                            // and axis stay those of the left arm, so only the texture source
                            // changes.
                            leftArmVC3D = makeVisualCube(
                                                ModelGlobalPosition.leftArmSlim,
                                                ModelScale.leftArmSlim,
                                                ModelCenterPositon.leftArm,
                                                ModelAxis.leftArm,
                                                skinPartCoords[SkinShowerUtility.SkinPart.LeftArmReflectOfRightSlim],
                                                SkinImage);
                        }
                        if (leftArmVC3D != null) {
                            skinPartCollection.Add(SkinShowerUtility.SkinPart.LeftArm, leftArmVC3D);
                            viewport3D.Children.Add(leftArmVC3D);
                        }
                    }
                    else {
                        InteractiveVisual3D rightArmVC3D = makeVisualCube(
                                                  ModelGlobalPosition.rightArm,
                                                  ModelScale.rightArm,
                                                  ModelCenterPositon.rightArm,
                                                  ModelAxis.rightArm,
                                                  skinPartCoords[SkinShowerUtility.SkinPart.RightArm],
                                                  SkinImage);
                        if (rightArmVC3D != null) {
                            skinPartCollection.Add(SkinShowerUtility.SkinPart.RightArm, rightArmVC3D);
                            viewport3D.Children.Add(rightArmVC3D);
                        }
                        InteractiveVisual3D leftArmVC3D = makeVisualCube(
                                                  ModelGlobalPosition.leftArm,
                                                  ModelScale.leftArm,
                                                  ModelCenterPositon.leftArm,
                                                  ModelAxis.leftArm,
                                                  skinPartCoords[SkinShowerUtility.SkinPart.LeftArm],
                                                  SkinImage);
                        //  For some skins, leftarm, null 和不存在不是一个分类
                        if (leftArmVC3D == null) {
                            // Same fallback for the wide layout, using the coordinates keyed
                            // LeftArmReflectOfRight.
                            leftArmVC3D = makeVisualCube(
                                              ModelGlobalPosition.leftArm,
                                              ModelScale.leftArm,
                                              ModelCenterPositon.leftArm,
                                              ModelAxis.leftArm,
                                              skinPartCoords[SkinShowerUtility.SkinPart.LeftArmReflectOfRight],
                                              SkinImage);
                        }
                        if (leftArmVC3D != null) {
                            skinPartCollection.Add(SkinShowerUtility.SkinPart.LeftArm, leftArmVC3D);
                            viewport3D.Children.Add(leftArmVC3D);
                        }
                    }

                    // Legs
                    InteractiveVisual3D rightLegVC3D = makeVisualCube(
                                               ModelGlobalPosition.rightLeg,
                                               ModelScale.rightLeg,
                                               ModelCenterPositon.rightLeg,
                                               ModelAxis.rightLeg,
                                               skinPartCoords[SkinShowerUtility.SkinPart.RightLeg],
                                               SkinImage);
                    // The 4×12×4 right leg at (−2, −12, 0) spans x −4 to 0 and y −18 to −6, so
                    // with centered cubes its top meets the body's bottom at y −6.
                    if (rightLegVC3D != null) {
                        skinPartCollection.Add(SkinShowerUtility.SkinPart.RightLeg, rightLegVC3D);
                        viewport3D.Children.Add(rightLegVC3D);
                    }

                    InteractiveVisual3D leftLegVC3D = makeVisualCube(
                                              ModelGlobalPosition.leftLeg,
                                              ModelScale.leftLeg,
                                              ModelCenterPositon.leftLeg,
                                              ModelAxis.leftLeg,
                                              skinPartCoords[SkinShowerUtility.SkinPart.LeftLeg],
                                              SkinImage);
                    // For some skins, leftleg, null 和不存在不是一个分类
                    if (leftLegVC3D == null) {
                        // Same fallback for the left leg, using the coordinates keyed
                        // LeftLegReflectOfRight when the dedicated texture yields no cube.
                        leftLegVC3D = makeVisualCube(
                                          ModelGlobalPosition.leftLeg,
                                          ModelScale.leftLeg,
                                          ModelCenterPositon.leftLeg,
                                          ModelAxis.leftLeg,
                                          skinPartCoords[SkinShowerUtility.SkinPart.LeftLegReflectOfRight],
                                          SkinImage);
                    }
                    if (leftLegVC3D != null) {
                        skinPartCollection.Add(SkinShowerUtility.SkinPart.LeftLeg, leftLegVC3D);
                        viewport3D.Children.Add(leftLegVC3D);
                    }

                    // Head Wear
                    InteractiveVisual3D headWearVC3D = makeVisualCube(
                                               ModelGlobalPosition.headWear,
                                               ModelScale.headWear,
                                               ModelCenterPositon.headWear,
                                               ModelAxis.headWear,
                                               skinPartCoords[SkinShowerUtility.SkinPart.HeadWear],
                                               SkinImage);
                    // Overlay layers are added after all base parts. Each shares its base part's
                    // position but is one unit larger per axis, so it encloses the base cube
                    // instead of sharing its faces.
                    if (headWearVC3D != null) {
                        skinPartCollection.Add(SkinShowerUtility.SkinPart.HeadWear, headWearVC3D);
                        viewport3D.Children.Add(headWearVC3D);
                    }

                    // Body Wear
                    InteractiveVisual3D bodyWearVC3D = makeVisualCube(
                                               ModelGlobalPosition.bodyWear,
                                               ModelScale.bodyWear,
                                               ModelCenterPositon.bodyWear,
                                               ModelAxis.bodyWear,
                                               skinPartCoords[SkinShowerUtility.SkinPart.BodyWear],
                                               SkinImage);
                    if (bodyWearVC3D != null) {
                        skinPartCollection.Add(SkinShowerUtility.SkinPart.BodyWear, bodyWearVC3D);
                        viewport3D.Children.Add(bodyWearVC3D);
                    }

                    // Arm Wears
                    if (IsSlim) {
                        // Slim overlays use the slim positions and slim-plus-one sizes, and are
                        // stored under the plain LeftArmWear and RightArmWear keys so they receive
                        // the same angles as the arms beneath them.
                        InteractiveVisual3D leftArmWearVC3D = makeVisualCube(
                                                    ModelGlobalPosition.leftArmWearSlim,
                                                    ModelScale.leftArmSlimWear,
                                                    ModelCenterPositon.leftArmWear,
                                                    ModelAxis.leftArmWear,
                                                    skinPartCoords[SkinShowerUtility.SkinPart.LeftArmWearSlim],
                                                    SkinImage);
                        if (leftArmWearVC3D != null) {
                            skinPartCollection.Add(SkinShowerUtility.SkinPart.LeftArmWear, leftArmWearVC3D);
                            viewport3D.Children.Add(leftArmWearVC3D);
                        }

                        InteractiveVisual3D rightArmWearVC3D = makeVisualCube(
                                                    ModelGlobalPosition.rightArmWearSlim,
                                                    ModelScale.rightArmSlimWear,
                                                    ModelCenterPositon.rightArmWear,
                                                    ModelAxis.rightArmWear,
                                                    skinPartCoords[SkinShowerUtility.SkinPart.RightArmWearSlim],
                                                    SkinImage);
                        if (rightArmWearVC3D != null) {
                            skinPartCollection.Add(SkinShowerUtility.SkinPart.RightArmWear, rightArmWearVC3D);
                            viewport3D.Children.Add(rightArmWearVC3D);
                        }
                    }
                    else {
                        InteractiveVisual3D leftArmWearVC3D = makeVisualCube(
                                                    ModelGlobalPosition.leftArmWear,
                                                    ModelScale.leftArmWear,
                                                    ModelCenterPositon.leftArmWear,
                                                    ModelAxis.leftArmWear,
                                                    skinPartCoords[SkinShowerUtility.SkinPart.LeftArmWear],
                                                    SkinImage);
                        if (leftArmWearVC3D != null) {
                            skinPartCollection.Add(SkinShowerUtility.SkinPart.LeftArmWear, leftArmWearVC3D);
                            viewport3D.Children.Add(leftArmWearVC3D);
                        }

                        InteractiveVisual3D rightArmWearVC3D = makeVisualCube(
                                                    ModelGlobalPosition.rightArmWear,
                                                    ModelScale.rightArmWear,
                                                    ModelCenterPositon.rightArmWear,
                                                    ModelAxis.rightArmWear,
                                                    skinPartCoords[SkinShowerUtility.SkinPart.RightArmWear],
                                                    SkinImage);
                        if (rightArmWearVC3D != null) {
                            skinPartCollection.Add(SkinShowerUtility.SkinPart.RightArmWear, rightArmWearVC3D);
                            viewport3D.Children.Add(rightArmWearVC3D);
                        }
                    }

                    // Leg Wears
                    InteractiveVisual3D leftLegWearVC3D = makeVisualCube(
                                                ModelGlobalPosition.leftLegWear,
                                                ModelScale.leftLegWear,
                                                ModelCenterPositon.leftLegWear,
                                                ModelAxis.leftLegWear,
                                                skinPartCoords[SkinShowerUtility.SkinPart.LeftLegWear],
                                                SkinImage);
                    // Leg overlays have no fallback; a null result simply leaves that overlay out.
                    if (leftLegWearVC3D != null) {
                        skinPartCollection.Add(SkinShowerUtility.SkinPart.LeftLegWear, leftLegWearVC3D);
                        viewport3D.Children.Add(leftLegWearVC3D);
                    }

                    InteractiveVisual3D rightLegWearVC3D = makeVisualCube(
                                                 ModelGlobalPosition.rightLegWear,
                                                 ModelScale.rightLegWear,
                                                 ModelCenterPositon.rightLegWear,
                                                 ModelAxis.rightLegWear,
                                                 skinPartCoords[SkinShowerUtility.SkinPart.RightLegWear],
                                                 SkinImage);
                    if (rightLegWearVC3D != null) {
                        skinPartCollection.Add(SkinShowerUtility.SkinPart.RightLegWear, rightLegWearVC3D);
                        viewport3D.Children.Add(rightLegWearVC3D);
                    }
                }
            }
        }

        #endregion

        #region --更新Timer的状态--

        /// <summary>
        /// Called on Loaded and whenever InAction changes; it does not check whether the control is
        /// currently loaded.
        /// </summary>
        private void updateTimerState() {
            if (null != actionFrameTimer) // 初始化期间 Timer 还没来得及创建
            {
                if (InAction) {
                    actionFrameTimer.Start();
                }
                else {
                    actionFrameTimer.Stop();
                }
            }
        }

        #endregion

        #region --更新动作帧--

        /// <summary>
        /// Part angles are set absolutely from Frame rather than added to, so jumping Frame to any
        /// value gives the same pose as counting up to it; only the auto rotation at the end
        /// accumulates.
        /// </summary>
        private void updateModelFrame() {
            // 正弦模拟卡通人物跑动
            if (skinPartCollection.Count > 0) {
                // Each factor comes from localizeFrame with its own second argument: the head uses
                // the first, arms and legs share the second, and the cape uses the third.
                double bodyRotationFactorX = localizeFrame(Frame, 145);
                double bodyRotationFactorY = localizeFrame(Frame, 80);
                double superRotZ = localizeFrame(Frame, 250);

                // The +15 keeps the cape tilted 15 degrees when its factor is 0, and the swing of
                // five times the factor moves around that rest angle.
                setRotationAngle(skinPartCollection, SkinPart.Cape, superRotZ * 5 + 15);

                // Each overlay receives the same angle as its base part so the two stay aligned;
                // the same pairing holds for every limb below.
                setRotationAngle(skinPartCollection, SkinPart.Head, bodyRotationFactorX * 5);
                setRotationAngle(skinPartCollection, SkinPart.HeadWear, bodyRotationFactorX * 5);

                // Left and right arms use opposite signs so they swing against each other.
                // Example: a factor of 0.5 gives the left arm 7.5 and the right arm −7.5 degrees.
                setRotationAngle(skinPartCollection, SkinPart.LeftArm, bodyRotationFactorY * 15);
                setRotationAngle(skinPartCollection, SkinPart.LeftArmWear, bodyRotationFactorY * 15);
                setRotationAngle(skinPartCollection, SkinPart.RightArm, -bodyRotationFactorY * 15);
                setRotationAngle(skinPartCollection, SkinPart.RightArmWear, -bodyRotationFactorY * 15);


                // Legs swing twice as far as arms, and each leg takes the opposite sign of the arm
                // on its side: with a factor of 0.5 the left leg gets −15 while the left arm gets
                // 7.5.
                setRotationAngle(skinPartCollection, SkinPart.LeftLeg, -bodyRotationFactorY * 30);
                setRotationAngle(skinPartCollection, SkinPart.LeftLegWear, -bodyRotationFactorY * 30);
                setRotationAngle(skinPartCollection, SkinPart.RightLeg, bodyRotationFactorY * 30);
                setRotationAngle(skinPartCollection, SkinPart.RightLegWear, bodyRotationFactorY * 30);
            }

            // Auto rotation turns the yaw by a tenth of the speed on every frame update, through
            // CameraYaw so that the pitch axis follows.
            if (AutoRotationSpeed != 0) {
                // Example: a speed of 20 adds 2 degrees of yaw per update, and a negative speed
                // turns the other way.
                CameraYaw += AutoRotationSpeed / 10.0;
            }
        }

        #endregion

        #region --鼠标事件--

        /// <summary>
        /// 当用户在控件内按下鼠标左键时发生。
        /// </summary>
        private void SSMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Capture keeps mouse moves arriving while the pointer is outside the control during a
            // drag.
            this.CaptureMouse();
        }

        /// <summary>
        /// 当用户在控件内释放鼠标左键时发生。
        /// </summary>
        private void SSMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // Releasing capture lets other elements receive mouse input again.
            this.ReleaseMouseCapture();
            // The next drag starts over from a new anchor point.
            _pressed = false;
        }

        /// <summary>
        /// 当用户在控件上移动鼠标指针时发生。
        /// </summary>
        private void SSMouseMove(object sender, MouseEventArgs e) {
            // Drag state begins only here: the first move with the left button down records an
            // anchor and rotates nothing, and each later move rotates by the change since the
            // previous accepted move.
            if (e.LeftButton == MouseButtonState.Pressed && Draggable) {
                if (_parentWindow == null) {
                    _parentWindow = Window.GetWindow(this);
                }
                // Measured in the window's device-independent units, which are applied below as
                // degrees one to one.
                Point mp = e.GetPosition(_parentWindow);
                if (_pressed) {
                    // A position of exactly (0, 0) is dropped without moving the anchor, so the
                    // next move is measured from the last accepted point.
                    if (mp.X == 0 && mp.Y == 0)
                        return;

                    var diff = mp - lastMousePosition;

                    lastMousePosition = mp;

                    // Subtracting the deltas means dragging right by 10 units lowers yaw by 10
                    // degrees and dragging down by 4 lowers pitch by 4. Going through CameraYaw
                    // re-aims the pitch axis for the new yaw.
                    CameraYaw -= diff.X;
                    CameraPitch -= diff.Y;
                }
                else {
                    _pressed = true;
                    lastMousePosition = mp;
                }
            }
        }

        /// <summary>
        /// Leaving the control ends the drag, so coming back with the button still held sets a
        /// fresh anchor instead of jumping by the distance moved outside.
        /// </summary>
        private void SSMouseLeave(object sender, MouseEventArgs e) {
            this.ReleaseMouseCapture();
            _pressed = false;
        }

        #endregion

        #region --路由事件处理器--

        /// <summary>
        /// Rebuilds the mesh, recreates the timer and applies the current pose. initTimers replaces
        /// actionFrameTimer with a new, stopped timer, which runs only after updateTimerState is
        /// called again.
        /// </summary>
        private void SSLoaded(object sender, RoutedEventArgs e) {
            // 加载组件的时候调整 mesh 内容
            updateModelMesh();
            // 初始化计时器
            initTimers();
            // 更新模型帧数
            updateModelFrame();
        }

        /// <summary>
        /// Setting Frame to 0 fires FrameChangedCallback, returning every part to its frame-0 pose
        /// and applying one auto-rotation step if AutoRotationSpeed is nonzero; if Frame is already
        /// 0 no callback fires. The camera angles go back to 0 through the rotation transforms, and
        /// the orbit radius is left as it is.
        /// </summary>
        private void resetButton_Click(object sender, RoutedEventArgs e) {
            Frame = 0;
            cameraRotateAxisX.Angle = 0;
            cameraRotateAxisY.Angle = 0;
        }

        #endregion
    }
}

namespace ZalveLor.Controls.Skin {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    using System.Windows.Controls;
    using _3DTools;

    /// <summary>
    /// 模型中心坐标的原始位置。
    /// </summary>
    public struct ModelGlobalPosition {
        // 每一块都是由中心点往三个方向渲染得来，所以包围的正方体改动中心位置不会扭曲。

        /// <summary>
        /// 披风的原始位置。
        /// </summary>
        public static readonly Point3D cape = new Point3D(0, -2, -2.5);

        #region ==非 Wear==

        /// <summary>
        /// 头部的原始位置。
        /// </summary>
        public static readonly Point3D head = new Point3D(0, 10, 0);

        /// <summary>
        /// 身体的原始位置。
        /// </summary>
        public static readonly Point3D body = new Point3D(); // =(0, 0, 0)

        /// <summary>
        /// 右手臂的原始位置。
        /// </summary>
        public static readonly Point3D rightArm = new Point3D(-6, 0, 0);

        /// <summary>
        /// 右手臂（Alex）的原始位置。
        /// </summary>
        public static readonly Point3D rightArmSlim = new Point3D(-5.5, 0, 0);

        /// <summary>
        /// 左手臂的原始位置。
        /// </summary>
        public static readonly Point3D leftArm = SkinShowerUtility.flipX(rightArm);

        /// <summary>
        /// 左手臂（Alex）的原始位置。
        /// </summary>
        public static readonly Point3D leftArmSlim = SkinShowerUtility.flipX(rightArmSlim);

        /// <summary>
        /// 右腿的原始位置。
        /// </summary>
        public static readonly Point3D rightLeg = new Point3D(-2, -12, 0);

        /// <summary>
        /// 左腿
        /// </summary>
        public static readonly Point3D leftLeg = SkinShowerUtility.flipX(rightLeg);

        #endregion

        #region ==Wear==

        /// <summary>
        /// 头部装饰的原始位置。
        /// </summary>
        public static readonly Point3D headWear = head;

        /// <summary>
        /// 身体装饰的原始位置。
        /// </summary>
        public static readonly Point3D bodyWear = body; // =(0, 0, 0)

        /// <summary>
        /// 右手臂装饰的原始位置。
        /// </summary>
        public static readonly Point3D rightArmWear = rightArm;

        /// <summary>
        /// 右手臂（Alex）装饰的原始位置。
        /// </summary>
        public static readonly Point3D rightArmWearSlim = rightArmSlim;

        /// <summary>
        /// 左手臂装饰的原始位置。
        /// </summary>
        public static readonly Point3D leftArmWear = leftArm;

        /// <summary>
        /// 左手臂（Alex）装饰的原始位置。
        /// </summary>
        public static readonly Point3D leftArmWearSlim = leftArmSlim;

        /// <summary>
        /// 右腿装饰的原始位置。
        /// </summary>
        public static readonly Point3D rightLegWear = rightLeg;

        /// <summary>
        /// 左腿装饰的原始位置。
        /// </summary>
        public static readonly Point3D leftLegWear = leftLeg;

        #endregion

        #region ==4D==

        /// <summary>
        /// 右腿的原始位置。
        /// </summary>
        public static readonly Point3D rightLeg4d = new Point3D(-2, -6, 0);

        /// <summary>
        /// 左腿的原始位置。
        /// </summary>
        public static readonly Point3D leftLeg4d = SkinShowerUtility.flipX(rightLeg4d);

        #endregion
    }

    /// <summary>
    /// 模型大小的比例。
    /// </summary>
    public struct ModelScale {
        // 注意：Wear 的比例不能和原本的一样，否则会发生 z-freaking。
        // 实际上，Wear 的比例 = 原本的比例 + 1;

        /// <summary>
        /// 披风的比例。
        /// </summary>
        public static readonly Point3D cape = new Point3D(10, 16, 1);

        #region ==非 Wear==

        /// <summary>
        /// 头部的比例。
        /// </summary>
        public static readonly Point3D head = new Point3D(8, 8, 8);
        /// <summary>
        /// 身体的比例。
        /// </summary>
        public static readonly Point3D body = new Point3D(8, 12, 4);

        /// <summary>
        /// 右手臂的比例。
        /// </summary>
        public static readonly Point3D rightArm = new Point3D(4, 12, 4);
        /// <summary>
        /// 右手臂（Alex）的比例。
        /// </summary>
        public static readonly Point3D rightArmSlim = new Point3D(3, 12, 4);
        /// <summary>
        /// 左手臂的比例，镜像右手臂。
        /// </summary>
        public static readonly Point3D leftArm = rightArm;
        /// <summary>
        /// 左手臂（Alex）的比例，镜像右手臂（Alex）。
        /// </summary>
        public static readonly Point3D leftArmSlim = rightArmSlim;

        /// <summary>
        /// 右腿的比例。
        /// </summary>
        public static readonly Point3D rightLeg = new Point3D(4, 12, 4);
        /// <summary>
        /// 左腿的比例，镜像右腿。
        /// </summary>
        public static readonly Point3D leftLeg = rightLeg;

        #endregion

        #region ==Wear==

        /// <summary>
        /// 头部装饰的比例。
        /// </summary>
        public static readonly Point3D headWear = SkinShowerUtility.pointAdd(head, new Point3D(1, 1, 1));
        /// <summary>
        /// Each overlay is one unit larger per axis than its base, e.g. the body (8, 12, 4) becomes
        /// (9, 13, 5); with a shared center that leaves half a unit of space on every face.
        /// </summary>
        public static readonly Point3D bodyWear = SkinShowerUtility.pointAdd(body, new Point3D(1, 1, 1));
        /// <summary>
        /// Wide arm overlay: (4, 12, 4) becomes (5, 13, 5).
        /// </summary>
        public static readonly Point3D rightArmWear = SkinShowerUtility.pointAdd(rightArm, new Point3D(1, 1, 1));
        /// <summary>
        /// Built from the slim size (3, 12, 4), giving (4, 13, 5), so the overlay keeps half a unit
        /// around the thinner arm.
        /// </summary>
        public static readonly Point3D rightArmSlimWear = SkinShowerUtility.pointAdd(rightArmSlim, new Point3D(1, 1, 1));
        /// <summary>
        /// Static readonly fields are initialized in textual order, so this must stay below
        /// leftArm; above it, the field would read (0, 0, 0) and the overlay would come out as (1,
        /// 1, 1).
        /// </summary>
        public static readonly Point3D leftArmWear = SkinShowerUtility.pointAdd(leftArm, new Point3D(1, 1, 1));
        /// <summary>
        /// Same ordering rule as the line above, relative to leftArmSlim; the result equals
        /// rightArmSlimWear, (4, 13, 5).
        /// </summary>
        public static readonly Point3D leftArmSlimWear = SkinShowerUtility.pointAdd(leftArmSlim, new Point3D(1, 1, 1));
        /// <summary>
        /// Leg overlay: (4, 12, 4) becomes (5, 13, 5), the same size as the wide arm overlay.
        /// </summary>
        public static readonly Point3D rightLegWear = SkinShowerUtility.pointAdd(rightLeg, new Point3D(1, 1, 1));
        /// <summary>
        /// Derived from leftLeg, which reuses rightLeg, so this equals rightLegWear and must stay
        /// below leftLeg for the same ordering reason.
        /// </summary>
        public static readonly Point3D leftLegWear = SkinShowerUtility.pointAdd(leftLeg, new Point3D(1, 1, 1));
        #endregion
    }
}
