/*
 * Builds textured WPF 3D boxes for a skin model, working in texture pixel units where a standard
 * layout is 64 wide. One path looks up fixed per-part face rectangles in skinPartCoords or
 * makeCapeTextureInfo. makeVisualCube then crops the source image to their joint bounds, and
 * makeVisualCubeGeometry maps the unit cube in facePoints onto a scaled, positioned box. The other
 * path, MakeBones, reads bones and cubes from a geometry description, emits indexed quads through
 * GenerateGeomertyFor4DSkin and buildPlane, and nests child bone visuals inside their parents.
 * Both paths give each visual a rotation of angle 0 that setRotationAngle later changes, and
 * localizeFrame turns a frame count into a swing value between -1 and 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using _3DTools;

namespace ZalveLor.Controls.Skin {
    /// <summary>
    /// Holds only static members; the two static readonly tables are built by field initializers in
    /// declaration order, facePoints before skinPartCoords, and neither reads the other.
    /// </summary>
    class SkinShowerUtility {
        /// <summary>
        /// Keys of facePoints and CubeTextureInfo.coords; code that indexes those dictionaries
        /// expects all six faces to be present.
        /// </summary>
        public enum Face {
            Left = 0,
            Right,
            Bottom,
            Top,
            Front,
            Back,
        }

        public static Point3D pointAdd(Point3D a, Point3D b) {
            return new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        /// <summary>
        /// Returns a new list and leaves the input list untouched, which keeps the shared
        /// facePoints lists unchanged when makeVisualCubeGeometry positions them.
        /// </summary>
        public static List<Point3D> pointsAdd(List<Point3D> points, Point3D addition) {
            List<Point3D> rtv = new List<Point3D>(points.Count);
            foreach (Point3D point in points) {
                rtv.Add(new Point3D(point.X + addition.X, point.Y + addition.Y, point.Z + addition.Z));
            }

            return rtv;
        }

        /// <summary>
        /// Scales component by component, not a dot product: (0.5, -0.5, 0.5) times (8, 12, 4)
        /// gives (4, -6, 2).
        /// </summary>
        public static List<Point3D> pointsMultiply(List<Point3D> points, Point3D multiplier) {
            List<Point3D> rtv = new List<Point3D>(points.Count);
            foreach (Point3D point in points) {
                rtv.Add(new Point3D(point.X * multiplier.X, point.Y * multiplier.Y, point.Z * multiplier.Z));
            }
            return rtv;
        }

        /// <summary>
        /// Scales first, then translates, so with facePoints centred on the origin, start becomes
        /// the centre of the box and scale its edge lengths; corner (0.5, 0.5, 0.5) with scale (8,
        /// 8, 8) and start (0, 10, 0) lands at (4, 14, 4).
        /// </summary>
        public static List<Point3D> transformPointsPosition(List<Point3D> points, Point3D start, Point3D scale) {
            return pointsAdd(pointsMultiply(points, scale), start);
        }

        /// <summary>
        /// Unit cube shared by every makeVisualCubeGeometry call; its lists are only read, never
        /// written.
        /// </summary>
        public static readonly Dictionary<Face, List<Point3D>> facePoints = createCubeFacePoints();

        //自动构建前后左右上下六个面的坐标点。用矩形表达。
        public static List<PointT> pointListToTriangles<PointT>(List<PointT> points) {     //矩形转换两个三角形。
            // Expects corners in the order lower-left, lower-right, upper-left, upper-right and
            // emits triangles (0,1,2) and (3,2,1), both counterclockwise when seen from the side
            // the corners were listed for; any count other than four yields null. The result suits
            // a MeshGeometry3D without TriangleIndices, where WPF takes every three positions as
            // one triangle.
            if (points.Count != 4) {
                return null;
            }
            return new List<PointT> { points[0], points[1], points[2], points[3], points[2], points[1] };
        }

        /// <summary>
        /// Maps pixel coordinates into the 0..1 range of the cropped rectangle: with bound (8, 0,
        /// 24, 16), point (16, 8) becomes (8/24, 8/16) ≈ (0.333, 0.5). The whole call yields null
        /// as soon as one point falls outside the rectangle, so a partial list is never returned.
        /// </summary>
        public static List<Point> normalizeTexturePoints(List<Point> points, Int32Rect croppedBitmapBound) {
            var rtvPoints = new List<Point>();

            foreach (var point in points) {
                Point pointAfterCropping = new Point((point.X - croppedBitmapBound.X) / croppedBitmapBound.Width, (point.Y - croppedBitmapBound.Y) / croppedBitmapBound.Height);
                if (pointAfterCropping.X < 0 || pointAfterCropping.X > 1 || pointAfterCropping.Y < 0 || pointAfterCropping.Y > 1) {
                    return null;
                }
                rtvPoints.Add(pointAfterCropping);
            }

            return rtvPoints;
        }

        /// <summary>
        /// For each face, appends six texture coordinates and six positions in the same step, so
        /// position i always pairs with texture coordinate i whatever order the dictionary yields
        /// faces in. Returns null if any face's texture points lie outside croppedBitmapBound; a
        /// face key absent from cubeTextureInfo.coords throws from the indexer.
        /// </summary>
        public static MeshGeometry3D makeVisualCubeGeometry(Point3D startPoint, Point3D scale, CubeTextureInfo cubeTextureInfo, Int32Rect croppedBitmapBound) {
            var rtvMesh = new MeshGeometry3D();

            foreach (var p in facePoints) {
                var tCoords = normalizeTexturePoints(cubeTextureInfo.coords[p.Key], croppedBitmapBound);
                if (tCoords == null) {
                    return null;
                }
                tCoords = pointListToTriangles(tCoords);
                if (tCoords == null) {
                    return null;
                }

                // Concat builds a new sequence each time, so both collections are replaced per
                // face rather than appended to in place.
                rtvMesh.TextureCoordinates = new PointCollection(rtvMesh.TextureCoordinates.Concat(tCoords));
                // The transformed face always has four corners, so pointListToTriangles cannot
                // return null here.
                rtvMesh.Positions = new Point3DCollection(rtvMesh.Positions.Concat(pointListToTriangles(transformPointsPosition(p.Value, startPoint, scale))));
            }
            return rtvMesh;
        }

        /// <summary>
        /// Each face lists its corners as lower-left, lower-right, upper-left, upper-right as seen
        /// from outside the cube, the same order makeRectPoints gives texture rectangles, so a
        /// face's image lands upright and its triangles are counterclockwise, i.e. front-facing,
        /// from outside. Back, for example, starts at x = 0.5 because +X is on the viewer's left
        /// when looking from -Z.
        /// </summary>
        public static Dictionary<Face, List<Point3D>> createCubeFacePoints() {
            return new Dictionary<Face, List<Point3D>>(6){
                {Face.Front,
                    new List<Point3D>{
                        new Point3D(-0.5, -0.5, 0.5), new Point3D(0.5, -0.5, 0.5),
                        new Point3D(-0.5, 0.5, 0.5), new Point3D(0.5, 0.5, 0.5)
                }},
                {Face.Back,
                    new List<Point3D>{
                        new Point3D(0.5, -0.5, -0.5), new Point3D(-0.5, -0.5, -0.5),
                        new Point3D(0.5, 0.5, -0.5), new Point3D(-0.5, 0.5, -0.5)
                }},
                {Face.Left,
                    new List<Point3D>{
                        new Point3D(-0.5, -0.5, -0.5), new Point3D(-0.5, -0.5, 0.5),
                        new Point3D(-0.5, 0.5, -0.5), new Point3D(-0.5, 0.5, 0.5)
                }},
                {Face.Right,
                    new List<Point3D>{
                        new Point3D(0.5, -0.5, 0.5), new Point3D(0.5, -0.5, -0.5),
                        new Point3D(0.5, 0.5, 0.5), new Point3D(0.5, 0.5, -0.5)
                }},
                {Face.Top,
                    new List<Point3D>{
                        new Point3D(-0.5, 0.5, 0.5), new Point3D(0.5, 0.5, 0.5),
                        new Point3D(-0.5, 0.5, -0.5), new Point3D(0.5, 0.5, -0.5)
                }},
                {Face.Bottom,
                    new List<Point3D>{
                        new Point3D(-0.5, -0.5, -0.5), new Point3D(0.5, -0.5, -0.5),
                        new Point3D(-0.5, -0.5, 0.5), new Point3D(0.5, -0.5, 0.5)
                }}
            };
        }

        /// <summary>
        /// Bone names in MakeBones are matched against these names ignoring case; Cape is not a key
        /// of skinPartCoords and gets its coordinates from makeCapeTextureInfo.
        /// </summary>
        public enum SkinPart {
            Head = 0,
            HeadWear,
            Body,
            LeftArm,
            LeftArmReflectOfRight,
            LeftArmSlim,
            LeftArmReflectOfRightSlim,
            RightArm,
            RightArmSlim,
            LeftLeg,
            LeftLegReflectOfRight,
            RightLeg,
            BodyWear,
            LeftArmWear,
            LeftArmWearSlim,
            RightArmWear,
            RightArmWearSlim,
            LeftLegWear,
            RightLegWear,
            Cape,
        }

        /// <summary>
        /// Emits corners in image coordinates, where Y grows downward, as bottom-left,
        /// bottom-right, top-left, top-right to match the facePoints order; (8, 8, 8, 8) gives
        /// (8,16), (16,16), (8,8), (16,8). A negative height swaps top and bottom, which flips the
        /// image vertically on that face.
        /// </summary>
        public static List<Point> makeRectPoints(int topLeftX, int topLeftY, int width, int height) {
            return new List<Point>{new Point(topLeftX, topLeftY + height),
            new Point(topLeftX + width, topLeftY + height),
            new Point(topLeftX, topLeftY),
            new Point(topLeftX + width, topLeftY)};
        }

        /// <summary>
        /// The struct only holds a dictionary reference, so copies share the same dictionary and
        /// point lists, and mutating through one copy changes all of them.
        /// </summary>
        public struct CubeTextureInfo {
            public Dictionary<Face, List<Point>> coords;
            /// <summary>
            /// Mirrors the texture horizontally by swapping the left and right corner of both rows
            /// in every face, then exchanges the Left and Right entries so each side shows the
            /// opposite side's image. It changes the shared dictionary in place and returns a copy
            /// referring to it, so it belongs only on a freshly built CubeTextureInfo.
            /// </summary>
            public CubeTextureInfo reflectAlongWithX() {
                foreach (var face in new Face[]{Face.Front, Face.Back, Face.Top, Face.Bottom, Face.Left, Face.Right}) {
                    var coordsInFace = coords[face];
                    Point v = coordsInFace[0];
                    coordsInFace[0] = coordsInFace[1];
                    coordsInFace[1] = v;
                    v = coordsInFace[2];
                    coordsInFace[2] = coordsInFace[3];
                    coordsInFace[3] = v;
                }
                // left Face is on the right
                var leftCoords = coords[Face.Left];
                coords[Face.Left] = coords[Face.Right];
                coords[Face.Right] = leftCoords;

                return this;
            }
        }

        /// <summary>
        /// Lays out an 8×8×8 cube in a 32×16 block at (x, y): Top and Bottom on the first row at
        /// x+8 and x+16, then Left, Front, Right, Back side by side on the second row. For (32, 0),
        /// Front spans x 40..48 and y 8..16.
        /// </summary>
        public static CubeTextureInfo makeHeadLikeTextureCoords(int x, int y) {
            CubeTextureInfo rtv = new CubeTextureInfo();
            rtv.coords = new Dictionary<Face, List<Point>>(6);
            rtv.coords.Add(Face.Top, makeRectPoints(x + 8, y + 0, 8, 8));
            rtv.coords.Add(Face.Bottom, makeRectPoints(x + 16, y + 0, 8, 8));
            rtv.coords.Add(Face.Left, makeRectPoints(x + 0, y + 8, 8, 8));
            rtv.coords.Add(Face.Front, makeRectPoints(x + 8, y + 8, 8, 8));
            rtv.coords.Add(Face.Right, makeRectPoints(x + 16, y + 8, 8, 8));
            rtv.coords.Add(Face.Back, makeRectPoints(x + 24, y + 8, 8, 8));
            return rtv;
        }

        /// <summary>
        /// Same arrangement as makeLimbLikeTextureCoords for a box 3 wide, 4 deep and 12 tall, so
        /// the block is 14×16; for (40, 16), Front spans x 44..47, y 20..32 and Back starts at x
        /// 51. Bottom uses height -4 from y+4, so it covers y..y+4 flipped vertically.
        /// </summary>
        public static CubeTextureInfo makeSlimLimbLikeTextureCoords(int x, int y) {
            CubeTextureInfo rtv = new CubeTextureInfo();
            rtv.coords = new Dictionary<Face, List<Point>>(6);
            rtv.coords.Add(Face.Top, makeRectPoints(x + 4, y + 0, 3, 4));
            rtv.coords.Add(Face.Bottom, makeRectPoints(x + 4 + 3, y + 4, 3, -4));
            rtv.coords.Add(Face.Left, makeRectPoints(x + 0, y + 4, 4, 12));
            rtv.coords.Add(Face.Front, makeRectPoints(x + 4, y + 4, 3, 12));
            rtv.coords.Add(Face.Right, makeRectPoints(x + 4 + 3, y + 4, 4, 12));
            rtv.coords.Add(Face.Back, makeRectPoints(x + 4 + 3 + 4, y + 4, 3, 12));
            return rtv;
        }

        /// <summary>
        /// Box 4 wide, 4 deep, 12 tall in a 16×16 block: Top and Bottom in the upper 4 rows, the
        /// four sides in the lower 12 rows at x, x+4, x+8 and x+12. Bottom's height of -4 starting
        /// at y+4 covers rows y..y+4 but flips them vertically.
        /// </summary>
        public static CubeTextureInfo makeLimbLikeTextureCoords(int x, int y) {
            CubeTextureInfo rtv = new CubeTextureInfo();
            rtv.coords = new Dictionary<Face, List<Point>>(6);
            rtv.coords.Add(Face.Top, makeRectPoints(x + 4, y + 0, 4, 4));
            rtv.coords.Add(Face.Bottom, makeRectPoints(x + 8, y + 4, 4, -4));
            rtv.coords.Add(Face.Left, makeRectPoints(x + 0, y + 4, 4, 12));
            rtv.coords.Add(Face.Front, makeRectPoints(x + 4, y + 4, 4, 12));
            rtv.coords.Add(Face.Right, makeRectPoints(x + 8, y + 4, 4, 12));
            rtv.coords.Add(Face.Back, makeRectPoints(x + 12, y + 4, 4, 12));
            return rtv;
        }

        /// <summary>
        /// Box 8 wide, 4 deep, 12 tall in a 24×16 block; the wide faces Top, Bottom, Front and Back
        /// are 8 pixels across and the sides 4.
        /// </summary>
        public static CubeTextureInfo makeBodyLikeTextureCoords(int x, int y) {
            CubeTextureInfo rtv = new CubeTextureInfo();
            rtv.coords = new Dictionary<Face, List<Point>>(6);
            rtv.coords.Add(Face.Top, makeRectPoints(x + 4, y + 0, 8, 4));
            rtv.coords.Add(Face.Bottom, makeRectPoints(x + 12, y + 0, 8, 4));
            rtv.coords.Add(Face.Left, makeRectPoints(x + 0, y + 4, 4, 12));
            rtv.coords.Add(Face.Front, makeRectPoints(x + 4, y + 4, 8, 12));
            rtv.coords.Add(Face.Right, makeRectPoints(x + 12, y + 4, 4, 12));
            rtv.coords.Add(Face.Back, makeRectPoints(x + 16, y + 4, 8, 12));
            return rtv;
        }

        /// <summary>
        /// Built once when the class is first used; since CubeTextureInfo copies share their
        /// dictionaries, mutating a looked-up entry would change this table too.
        /// </summary>
        public static readonly Dictionary<SkinPart, CubeTextureInfo> skinPartCoords = createSkinPartCoords();

        public static Dictionary<SkinPart, CubeTextureInfo> createSkinPartCoords() {
            // The capacity argument is only an initial size; the table holds 19 entries and grows
            // as needed. Each reflected entry calls its builder again, so reflectAlongWithX
            // mutates a private instance and the right-limb entries keep their original
            // orientation.
            return new Dictionary<SkinPart, CubeTextureInfo>(12){
                {SkinPart.Head, makeHeadLikeTextureCoords(0, 0)},
                {SkinPart.HeadWear, makeHeadLikeTextureCoords(32, 0)},
                {SkinPart.RightLeg, makeLimbLikeTextureCoords(0, 16)},
                {SkinPart.Body, makeBodyLikeTextureCoords(16, 16)},
                {SkinPart.RightArm, makeLimbLikeTextureCoords(40, 16)},
                {SkinPart.RightArmSlim, makeSlimLimbLikeTextureCoords(40, 16)},
                {SkinPart.RightLegWear, makeLimbLikeTextureCoords(0, 32)},
                {SkinPart.BodyWear, makeBodyLikeTextureCoords(16, 32)},
                {SkinPart.RightArmWear, makeLimbLikeTextureCoords(40, 32)},
                {SkinPart.RightArmWearSlim, makeSlimLimbLikeTextureCoords(40, 32)},
                {SkinPart.LeftLegWear, makeLimbLikeTextureCoords(0, 48)},
                {SkinPart.LeftLeg, makeLimbLikeTextureCoords(16, 48)},
                {SkinPart.LeftArm, makeLimbLikeTextureCoords(32, 48)},
                {SkinPart.LeftArmSlim, makeSlimLimbLikeTextureCoords(32, 48)},
                {SkinPart.LeftArmWear, makeLimbLikeTextureCoords(48, 48)},
                {SkinPart.LeftArmWearSlim, makeSlimLimbLikeTextureCoords(48, 48)},

                {SkinPart.LeftLegReflectOfRight, makeLimbLikeTextureCoords(0, 16).reflectAlongWithX()},
                {SkinPart.LeftArmReflectOfRight, makeLimbLikeTextureCoords(40, 16).reflectAlongWithX()},
                {SkinPart.LeftArmReflectOfRightSlim, makeSlimLimbLikeTextureCoords(40, 16).reflectAlongWithX()},
            };
        }

        /// <summary>
        /// Treats Point4D as a rectangle with X = min X, Y = min Y, Z = max X, W = max Y and grows
        /// rect_1 to cover rect_2.
        /// </summary>
        private static void getBoundRect(ref Point4D rect_1, Point4D rect_2) {
            if (rect_1.X > rect_2.X) { rect_1.X = rect_2.X; }
            if (rect_1.Y > rect_2.Y) { rect_1.Y = rect_2.Y; }
            if (rect_1.Z < rect_2.Z) { rect_1.Z = rect_2.Z; }
            if (rect_1.W < rect_2.W) { rect_1.W = rect_2.W; }
        }

        /// <summary>
        /// Grows the same min/max rectangle to include each point; because of the else-if, a point
        /// that lowers a minimum does not also raise the matching maximum in that step.
        /// </summary>
        private static void getBoundRect(ref Point4D rect, List<Point> points) {
            foreach (var p in points) {
                if (p.X < rect.X) {
                    rect.X = p.X;
                } else if (rect.Z < p.X) {
                    rect.Z = p.X;
                }

                if (p.Y < rect.Y) {
                    rect.Y = p.Y;
                } else if (rect.W < p.Y) {
                    rect.W = p.Y;
                }
            }
        }

        /// <summary>
        /// Crops the skin image to the joint bounding box of all six face rectangles, textures the
        /// cube with that crop and normalises its texture coordinates against the same box. Returns
        /// null when the box extends past the image's pixel size or a face's coordinates fall
        /// outside it; otherwise the result carries a rotation of angle 0 for setRotationAngle to
        /// adjust.
        /// </summary>
        public static InteractiveVisual3D makeVisualCube(Point3D globalCenterPoint, Point3D scale, Vector3D localCenterPoint, Vector3D rotationAxis, CubeTextureInfo textureInfo, BitmapSource imageSource) {
            Image testimg = new Image();
            // Nearest-neighbour sampling keeps each skin pixel a sharp square when the small
            // texture is stretched over the cube.
            RenderOptions.SetBitmapScalingMode(testimg, BitmapScalingMode.NearestNeighbor);
            InteractiveVisual3D rtv = new InteractiveVisual3D();

            // Starts with minimums at the image size and maximums at 0, so the first merged face
            // sets real bounds.
            Point4D boundRect = new Point4D(imageSource.PixelWidth, imageSource.PixelHeight, 0, 0);
            foreach (var e in textureInfo.coords) {
                // Each face gets its own fresh rectangle before being merged into boundRect.
                Point4D tRect = new Point4D(imageSource.PixelWidth, imageSource.PixelHeight, 0, 0);
                getBoundRect(ref tRect, e.Value);
                getBoundRect(ref boundRect, tRect);
            }

            rtv.Visual = testimg;
            // Coordinates are in 64-wide units, so the crop is scaled by the image width over 64
            // with integer division: 64 gives 1, 128 gives 2, and a width below 64 gives 0.
            int multiplierOfSource = imageSource.PixelWidth / 64;
            // Bounding box in 64-based units, used both for the range check and to normalise
            // texture coordinates; for Head at (0, 0) it is (0, 0, 32, 16).
            Int32Rect X_UVCoordRect = new Int32Rect((int)boundRect.X, (int)boundRect.Y, (int)(boundRect.Z - boundRect.X), (int)(boundRect.W - boundRect.Y));
            if (X_UVCoordRect.X + X_UVCoordRect.Width > imageSource.PixelWidth ||
                X_UVCoordRect.Y + X_UVCoordRect.Height > imageSource.PixelHeight) {
                return null;
            }
            // Same box in real pixels; Head on a 128-wide image becomes (0, 0, 64, 32).
            Int32Rect X_SourceCoordRect = new Int32Rect((int)boundRect.X * multiplierOfSource, (int)boundRect.Y * multiplierOfSource,
                (int)(boundRect.Z - boundRect.X) * multiplierOfSource, (int)(boundRect.W - boundRect.Y) * multiplierOfSource);

            testimg.Source = new CroppedBitmap(imageSource, X_SourceCoordRect);

            // Texture coordinates are normalised against the unscaled box, so they stay the same
            // at any multiplier.
            rtv.Geometry = makeVisualCubeGeometry(globalCenterPoint, scale, textureInfo, X_UVCoordRect);
            if (rtv.Geometry == null) {
                return null;
            }

            // setRotationAngle recognises this bare RotateTransform3D form; the rotation centre is
            // the box centre moved by localCenterPoint.
            rtv.Transform = new RotateTransform3D(new AxisAngleRotation3D(rotationAxis, 0), globalCenterPoint + localCenterPoint);

            return rtv;
        }

        /// <summary>
        /// Coordinates are listed directly in the makeRectPoints corner order: a 10×16×1 box whose
        /// 1-pixel sides sit at x 0..1 and 11..12, Back at 1..11 and Front at 12..22, all in rows
        /// 1..17, with Top and Bottom in row 0..1.
        /// </summary>
        public static CubeTextureInfo makeCapeTextureInfo() {
            var rtv = new CubeTextureInfo();
            rtv.coords = new Dictionary<Face, List<Point>>(6);

            rtv.coords[Face.Left] = new List<Point>{new Point(00, 17), new Point(01, 17),
            new Point(00, 01), new Point(01, 01)};

            rtv.coords[Face.Back] = new List<Point>{new Point(01, 17), new Point(11, 17),
            new Point(01, 01), new Point(11, 01)};

            rtv.coords[Face.Right] = new List<Point>{new Point(11, 17), new Point(12, 17),
            new Point(11, 01), new Point(12, 01)};

            rtv.coords[Face.Front] = new List<Point>{new Point(12, 17), new Point(22, 17),
            new Point(12, 01), new Point(22, 01)};

            rtv.coords[Face.Top] = new List<Point>{new Point(01,01), new Point(11,01),
            new Point(01,00), new Point(11,00)};

            rtv.coords[Face.Bottom] = new List<Point>{new Point(11,01), new Point(21,01),
            new Point(11,00), new Point(21,00)};

            return rtv;
        }

        /// <summary>
        /// Maps a frame number to a swing value in -1..1 that repeats every totalTickCount frames:
        /// 0 → -1 → 0 in the first half, then 0 → +1 → 0 in the second, along parabolic arcs. With
        /// totalTickCount 40, frame 5 gives |5 - 10| / 10 = 0.5 and (1 - 0.25) × -1 = -0.75, frame
        /// 10 gives -1 and frame 30 gives +1. A totalTickCount of 0 throws DivideByZeroException
        /// from the modulo.
        /// </summary>
        public static double localizeFrame(int frame, int totalTickCount) {
            int frameOffsetInOneLoop = frame % totalTickCount;
            int totalTickCountInUpHalfCircle = totalTickCount / 2;
            int quarterCount = totalTickCountInUpHalfCircle / 2;
            int idxInHalfCircle = frameOffsetInOneLoop / totalTickCountInUpHalfCircle; //0 for up half circle, 1 for down half circle.

            // Turns half index 0 or 1 into sign -1 or +1.
            int factor = idxInHalfCircle * 2 - 1;
            // Distance from the middle of the current half as a fraction of a quarter: 0 at the
            // peak, 1 at either end of the half.
            double effectOffset = Math.Abs((frameOffsetInOneLoop % totalTickCountInUpHalfCircle) - quarterCount) / (double)quarterCount;

            double rtv = (1 - effectOffset * effectOffset) * factor;
            return rtv;
        }

        //skin shower applies rotation transformation on visual3d itself
        //children does not affected by parent namely rotation
        //parent's parent does.
        public static void setRotationAngle(Dictionary<SkinPart, InteractiveVisual3D> visuals, SkinPart skinPart, double angleValue) {
            InteractiveVisual3D target;
            // A part that was never registered is ignored.
            if (!visuals.TryGetValue(skinPart, out target)) {
                return;
            }

            // Handles the two transform shapes built here: a bare RotateTransform3D from
            // makeVisualCube, or a Transform3DGroup from MakeBones whose first child is the
            // rotation; any other shape throws InvalidCastException.
            if (target.Transform is RotateTransform3D) {
                ((AxisAngleRotation3D)((RotateTransform3D)target.Transform).Rotation).Angle = angleValue;
                return;
            }
            ((AxisAngleRotation3D)((RotateTransform3D)((Transform3DGroup)target.Transform).Children[0]).Rotation).Angle = angleValue;
        }

        #region maybe unloveable method

        /// <summary>
        /// Mirrors a point across the YZ plane.
        /// </summary>
        public static Point3D flipX(Point3D point) {
            return new Point3D(-point.X, point.Y, point.Z);
        }

        /// <summary>
        /// Returns -1 when the second coordinate is larger and 1 otherwise, including when both are
        /// equal.
        /// </summary>
        public static double uvDirection(double uv0, double uv1) {
            return uv1 - uv0 > 0 ? -1 : 1;
        }

        /// <summary>
        /// Appends one quad to a shared mesh: four positions, their texture coordinates normalised
        /// by texture size, and two indexed triangles offset by start, the position count before
        /// the call, so many planes can share one mesh. v0 takes the (uu1, vv0) corner, v1 (uu0,
        /// vv0), v2 (uu0, vv1) and v3 (uu1, vv1); with uu0 = 8, uu1 = 16 and texw = 64, v0 gets u
        /// 0.25 and v1 gets u 0.125.
        /// </summary>
        public static void buildPlane(MeshGeometry3D mesh, Point3D v0, Point3D v1, Point3D v2, Point3D v3, double uu0, double vv0, double uu1, double vv1, double texw, double texh, bool mirror) {
            int start = mesh.Positions.Count;

            double ovw = 0.1;//0.1

            double uOffset = (1.0 / texw) * ovw * uvDirection(uu0, uu1);

            double vOffset = (1.0 / texh) * ovw * uvDirection(vv0, vv1);

            uOffset = 0;
            vOffset = 0;

            mesh.Positions.Add(v0);
            mesh.TextureCoordinates.Add(new Point((uu1 / texw - uOffset), (vv0 / texh + vOffset)));

            mesh.Positions.Add(v1);
            mesh.TextureCoordinates.Add(new Point((uu0 / texw + uOffset), (vv0 / texh + vOffset)));

            mesh.Positions.Add(v2);
            mesh.TextureCoordinates.Add(new Point((uu0 / texw + uOffset), (vv1 / texh - vOffset)));

            mesh.Positions.Add(v3);
            mesh.TextureCoordinates.Add(new Point((uu1 / texw - uOffset), (vv1 / texh - vOffset)));

            // Mirrored callers list corners in reversed horizontal order, so the triangles use
            // winding (0,3,1),(1,3,2) instead of (0,1,3),(1,2,3) to stay counterclockwise from
            // outside the box.
            if (mirror) {
                mesh.TriangleIndices.Add(start);
                mesh.TriangleIndices.Add(start + 3);
                mesh.TriangleIndices.Add(start + 1);
                mesh.TriangleIndices.Add(start + 1);
                mesh.TriangleIndices.Add(start + 3);
                mesh.TriangleIndices.Add(start + 2);
            } else {
                mesh.TriangleIndices.Add(start);
                mesh.TriangleIndices.Add(start + 1);
                mesh.TriangleIndices.Add(start + 3);
                mesh.TriangleIndices.Add(start + 1);
                mesh.TriangleIndices.Add(start + 2);
                mesh.TriangleIndices.Add(start + 3);
            }
        }

        /// <summary>
        /// Builds one box from a corner origin and size, grown by inflate on every side, with Z
        /// negated so the box spans -(origin+size) to -origin along Z. Texture regions follow a box
        /// unfold at texOffs with depth d = size[2], width w = size[0], height h = size[1]: top
        /// from (u+d, v) to (u+d+w, v+d) with bottom beside it, then the x-min side, front, x-max
        /// side and back across the row below, each h tall. Regions use uninflated sizes, so
        /// inflate enlarges the box without changing which pixels it shows.
        /// </summary>
        public static void GenerateGeomertyFor4DSkin(MeshGeometry3D mesh, double[] origin, double[] size, double[] texOffs, double[] texSize, double inflate, bool mirror) {
            double cubeSizeOfZ = size[2];
            double cubeSizeOfX = size[0];
            double cubeSizeOfY = size[1];

            Point3D point1 = new Point3D(origin[0] - inflate, origin[1] - inflate, -origin[2] - inflate);
            Point3D point2 = new Point3D(origin[0] + size[0] + inflate, origin[1] + size[1] + inflate, -origin[2] + size[2] + inflate);
            // right_point is the (min X, max Y, near Z) corner and left_point the (max X, min Y,
            // far Z) corner; v1..v4 form the near-Z face and v5..v8 the far-Z face, each listed
            // (min X, max Y), (max X, max Y), (max X, min Y), (min X, min Y).
            Point3D right_point = new Point3D(point1.X, point2.Y, point2.Z - cubeSizeOfZ);
            Point3D left_point = new Point3D(point2.X, point1.Y, point1.Z - cubeSizeOfZ);

            Point3D v1 = new Point3D(right_point.X, right_point.Y, right_point.Z);
            Point3D v2 = new Point3D(left_point.X, right_point.Y, right_point.Z);
            Point3D v3 = new Point3D(left_point.X, left_point.Y, right_point.Z);
            Point3D v4 = new Point3D(right_point.X, left_point.Y, right_point.Z);
            Point3D v5 = new Point3D(right_point.X, right_point.Y, left_point.Z);
            Point3D v6 = new Point3D(left_point.X, right_point.Y, left_point.Z);
            Point3D v7 = new Point3D(left_point.X, left_point.Y, left_point.Z);
            Point3D v8 = new Point3D(right_point.X, left_point.Y, left_point.Z);
            double texw = texSize[0];
            double texh = texSize[1];

            Point texturePoint = new Point(texOffs[0], texOffs[1]);

            // The mirrored branch puts each region on the same face as the plain branch except the
            // two X sides, which swap regions, and lists corners so every face shows its image
            // flipped horizontally.
            if (mirror) {
                buildPlane(mesh, v5, v1, v4, v8, texturePoint.X + cubeSizeOfZ + cubeSizeOfX, (texturePoint.Y + cubeSizeOfZ), texturePoint.X + cubeSizeOfZ + cubeSizeOfX + cubeSizeOfZ, texturePoint.Y + cubeSizeOfZ + cubeSizeOfY, texw, texh, true);

                buildPlane(mesh, v2, v6, v7, v3, texturePoint.X + 0, (texturePoint.Y + cubeSizeOfZ), texturePoint.X + cubeSizeOfZ, (texturePoint.Y + cubeSizeOfZ + cubeSizeOfY), texw, texh, true);

                buildPlane(mesh, v5, v6, v2, v1, texturePoint.X + cubeSizeOfZ, texturePoint.Y + 0, texturePoint.X + cubeSizeOfZ + cubeSizeOfX, (texturePoint.Y + cubeSizeOfZ), texw, texh, true);

                buildPlane(mesh, v4, v3, v7, v8, texturePoint.X + cubeSizeOfZ + cubeSizeOfX, (texturePoint.Y + cubeSizeOfZ), texturePoint.X + cubeSizeOfZ + cubeSizeOfX + cubeSizeOfX, texturePoint.Y + 0, texw, texh, true);

                buildPlane(mesh, v1, v2, v3, v4, texturePoint.X + cubeSizeOfZ, (texturePoint.Y + cubeSizeOfZ), texturePoint.X + cubeSizeOfZ + cubeSizeOfX, texturePoint.Y + cubeSizeOfZ + cubeSizeOfY, texw, texh, true);

                buildPlane(mesh, v6, v5, v8, v7, texturePoint.X + cubeSizeOfZ + cubeSizeOfX + cubeSizeOfZ, (texturePoint.Y + cubeSizeOfZ), texturePoint.X + cubeSizeOfZ + cubeSizeOfX + cubeSizeOfZ + cubeSizeOfX, texturePoint.Y + cubeSizeOfZ + cubeSizeOfY, texw, texh, true);
            } else {
                buildPlane(mesh, v6, v2, v3, v7, texturePoint.X + cubeSizeOfZ + cubeSizeOfX, (texturePoint.Y + cubeSizeOfZ), texturePoint.X + cubeSizeOfZ + cubeSizeOfX + cubeSizeOfZ, texturePoint.Y + cubeSizeOfZ + cubeSizeOfY, texw, texh, false);//右面

                buildPlane(mesh, v1, v5, v8, v4, texturePoint.X + 0, (texturePoint.Y + cubeSizeOfZ), texturePoint.X + cubeSizeOfZ, (texturePoint.Y + cubeSizeOfZ + cubeSizeOfY), texw, texh, false);

                buildPlane(mesh, v6, v5, v1, v2, texturePoint.X + cubeSizeOfZ, texturePoint.Y + 0, texturePoint.X + cubeSizeOfZ + cubeSizeOfX, (texturePoint.Y + cubeSizeOfZ), texw, texh, false);


                // Passing v+d as vv0 and v as vv1 flips the bottom face's image vertically.
                buildPlane(mesh, v3, v4, v8, v7, texturePoint.X + cubeSizeOfZ + cubeSizeOfX, (texturePoint.Y + cubeSizeOfZ), texturePoint.X + cubeSizeOfZ + cubeSizeOfX + cubeSizeOfX, texturePoint.Y + 0, texw, texh, false);

                buildPlane(mesh, v2, v1, v4, v3, texturePoint.X + cubeSizeOfZ, (texturePoint.Y + cubeSizeOfZ), texturePoint.X + cubeSizeOfZ + cubeSizeOfX, texturePoint.Y + cubeSizeOfZ + cubeSizeOfY, texw, texh, false);

                buildPlane(mesh, v5, v6, v7, v8, texturePoint.X + cubeSizeOfZ + cubeSizeOfX + cubeSizeOfZ, (texturePoint.Y + cubeSizeOfZ), texturePoint.X + cubeSizeOfZ + cubeSizeOfX + cubeSizeOfZ + cubeSizeOfX, texturePoint.Y + cubeSizeOfZ + cubeSizeOfY, texw, texh, false);
            }


        }

        #endregion

        /// <summary>
        /// 创建3D模型的所有Bone
        /// </summary>
        public static List<InteractiveVisual3D> MakeBones(BitmapSource imageSource, SkinGemotry gemotry, Dictionary<SkinPart, InteractiveVisual3D> skinPartCollection = null) {
            // Fills the static pivot and axis tables on the first call; later calls leave them as
            // they are.
            InitAnimation4D();
            Dictionary<string, SkinBone> bonepelz = new Dictionary<string, SkinBone>();
            Dictionary<string, InteractiveVisual3D> bonepelz2 = new Dictionary<string, InteractiveVisual3D>();
            // Texture size from the geometry description, with 0 meaning 64; texture coordinates
            // are divided by these values, not by the image's pixel size, so a larger image with
            // the same layout maps the same way.
            double[] texture = new double[] {
                gemotry.texturewidth == 0 ? 64 : gemotry.texturewidth,
                gemotry.textureheight == 0 ? 64 : gemotry.textureheight
            };
            List<InteractiveVisual3D> allvisuals = new List<InteractiveVisual3D>();

            foreach (SkinBone bone in gemotry.bones) {
                // Each bone gets its own Image showing the whole skin, since its coordinates span
                // the full texture rather than a crop.
                Image testimg = new Image();
                testimg.Source = imageSource;
                RenderOptions.SetBitmapScalingMode(testimg, BitmapScalingMode.NearestNeighbor);
                InteractiveVisual3D visual = new InteractiveVisual3D();
                visual.Visual = testimg;

                MeshGeometry3D geometry = new MeshGeometry3D();

                foreach (SkinCube cube in bone.cubes) {
                    // Cube origins are made relative to the bone pivot, so the bone's mesh is
                    // built around its pivot and the transform set in the second loop moves it
                    // into place.
                    double[] origin = new double[] { cube.origin[0] - bone.pivot[0], cube.origin[1] - bone.pivot[1], cube.origin[2] - bone.pivot[2] };
                    GenerateGeomertyFor4DSkin(geometry, origin, cube.size, cube.uv, texture, cube.inflate, cube.mirror);
                }

                visual.Geometry = geometry;
                // Back faces are not drawn, which is why buildPlane's winding must face outward.
                visual.IsBackVisible = false;
                // Bones with the same name overwrite earlier entries in both lookups.
                bonepelz[bone.name] = bone;
                bonepelz2[bone.name] = visual;

                // A bone registers as a SkinPart only when its name equals the enum name ignoring
                // case and also appears, with exact case, as a key of Animation4DCenter, so only
                // bones named leftArm, rightArm, leftLeg or rightLeg are registered.
                // Dictionary.Add throws if that part is already in the collection.
                if (skinPartCollection != null) {
                    foreach (SkinPart skinPart in Enum.GetValues(typeof(SkinPart))) {
                        if (bone.name.ToLower().Equals(skinPart.ToString().ToLower())) {
                            if (!Animation4DCenter.ContainsKey(bone.name)) {
                                break;
                            }
                            skinPartCollection.Add(skinPart, visual);
                            break;
                        }
                    }
                }
            }

            //Add child visuals to parent visuals
            foreach (SkinBone bone in gemotry.bones) {
                // Second pass, after every visual exists, so a parent can be looked up wherever it
                // appears in the bone list.
                InteractiveVisual3D visual = bonepelz2[bone.name];
                // Root bones are placed at their pivot lowered by 19 on Y.
                Vector3D translation = new Vector3D(bone.pivot[0], bone.pivot[1] - 19, bone.pivot[2]); ;
                // A child's visual goes inside its parent's Children and is offset by the pivot
                // difference, since WPF applies the parent's transform to its children; a parent
                // name that is not a bone throws KeyNotFoundException. Only root visuals go into
                // the returned list.
                if (!String.IsNullOrEmpty(bone.parent)) {
                    bonepelz2[bone.parent].Children.Add(bonepelz2[bone.name]);
                    SkinBone parentBone = bonepelz[bone.parent];
                    translation = new Vector3D(bone.pivot[0] - parentBone.pivot[0], bone.pivot[1] - parentBone.pivot[1], bone.pivot[2] - parentBone.pivot[2]);
                } else {
                    allvisuals.Add(visual);
                }

                // Bones without an entry get a zero axis and a centre at the origin; both tables
                // are filled with the same four keys, so checking one is enough for both.
                Vector3D axis = new Vector3D();
                Point3D point = new Point3D();
                if (Animation4DAxis.ContainsKey(bone.name)) {
                    axis = Animation4DAxis[bone.name];
                    point = Animation4DCenter[bone.name];
                }
                // The group order rotate, translate, scale makes a bone turn about its centre in
                // local space before being moved to its pivot; setRotationAngle relies on the
                // rotation being Children[0]. The scale is the identity until changed.
                RotateTransform3D transform1 = new RotateTransform3D(new AxisAngleRotation3D(axis, 0), point);
                Transform3DGroup transform = new Transform3DGroup();
                transform.Children.Add(transform1);
                transform.Children.Add(new TranslateTransform3D(translation));
                transform.Children.Add(new ScaleTransform3D());
                visual.Transform = transform;
            }

            return allvisuals;
        }

        // 初始化动作所必须的点
        private static Dictionary<string, Point3D> Animation4DCenter = new Dictionary<string, Point3D>();
        /// <summary>
        /// Rotation axes keyed by the same four bone names as Animation4DCenter.
        /// </summary>
        private static Dictionary<string, Vector3D> Animation4DAxis = new Dictionary<string, Vector3D>();
        /// <summary>
        /// Guarded by Count, so it fills both tables only once per process; both are static and
        /// shared by all MakeBones calls.
        /// </summary>
        private static void InitAnimation4D() {
            if (Animation4DCenter.Count == 0) {
                Animation4DCenter.Add("leftArm", ModelGlobalPosition.leftArm + ModelCenterPositon.leftArm);
                Animation4DCenter.Add("rightArm", ModelGlobalPosition.rightArm + ModelCenterPositon.rightArm);
                Animation4DCenter.Add("leftLeg", ModelGlobalPosition.leftLeg4d + ModelCenterPositon.leftLeg);
                Animation4DCenter.Add("rightLeg", ModelGlobalPosition.rightLeg4d + ModelCenterPositon.rightLeg);
                Animation4DAxis.Add("leftArm", ModelAxis.leftArm);
                Animation4DAxis.Add("rightArm", ModelAxis.rightArm);
                Animation4DAxis.Add("leftLeg", ModelAxis.leftLeg);
                Animation4DAxis.Add("rightLeg", ModelAxis.rightLeg);
            }
        }

    }
}
