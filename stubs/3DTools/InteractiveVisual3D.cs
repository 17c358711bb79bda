// Stand-in for 3DTools (not served by any registry here): a 3D visual that draws a 2D element on its mesh.
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace _3DTools
{
    /// <summary>
    /// 以 Visual 为材质画在 Geometry 上的 3D 元素；IsBackVisible 时背面也画。
    /// </summary>
    public class InteractiveVisual3D : ModelVisual3D
    {
        private Visual visual;
        private Geometry3D geometry;
        private bool isBackVisible;

        public Visual Visual
        {
            get => visual;
            set { visual = value; UpdateContent(); }
        }

        public Geometry3D Geometry
        {
            get => geometry;
            set { geometry = value; UpdateContent(); }
        }

        public bool IsBackVisible
        {
            get => isBackVisible;
            set { isBackVisible = value; UpdateContent(); }
        }

        private void UpdateContent()
        {
            if (geometry == null || visual == null)
            {
                Content = null;
                return;
            }

            // Texture coordinates map onto the whole Visual, not onto the bounding box of each mesh's coordinates.
            var brush = new VisualBrush(visual) { ViewportUnits = BrushMappingMode.Absolute, TileMode = TileMode.None };
            var material = new DiffuseMaterial(brush);
            Content = new GeometryModel3D(geometry, material) { BackMaterial = isBackVisible ? material : null };
        }
    }
}
