/*
 * Plain serializable data shapes for a bone-based skin model: a geometry lists its bones, each
 * bone lists its cubes, and the classes hold values without any logic.
 */
namespace ZalveLor.Controls.Skin
{
    [System.Serializable]
    public class SkinGemotry
    {
        public SkinBone[] bones { get; set; }
        public int texturewidth { get; set; }
        public int textureheight { get; set; }
        public string META_ModelVersion { get; set; }
        public string rigtype { get; set; }
    }

    [System.Serializable]
    public class SkinBone
    {
        public string META_BoneType { get; set; }
        public double[] pivot { get; set; }
        public double[] rotation { get; set; }
        public SkinCube[] cubes { get; set; }
        public string name { get; set; }
        /// <summary>
        /// The parent bone is referenced by its name as a string, not by an object reference.
        /// </summary>
        public string parent { get; set; }
    }

    [System.Serializable]
    public class SkinCube
    {
        public double[] origin { get; set; }
        public double[] size { get; set; }
        public double[] uv { get; set; }
        public double inflate { get; set; }
        public bool mirror { get; set; }
    }
}
