/*
 * Holds fixed per-part 3D vectors for a skin model: one set of offsets and one set of axis
 * directions, where each wear layer reuses the value of its matching base part.
 */
using System.Windows.Media.Media3D;

namespace ZalveLor.Controls.Skin
{
    public struct ModelCenterPositon
    {
        public static readonly Vector3D cape = new Vector3D(0, 8, 0.5);
        /// <summary>
        /// Left without an initializer, so head and body stay at the zero vector (0, 0, 0).
        /// </summary>
        public static readonly Vector3D head;
        public static readonly Vector3D body;
        public static readonly Vector3D rightArm = new Vector3D(0, 4, 0);
        /// <summary>
        /// Static initializers run in declaration order, so rightArm must stay above this line;
        /// moved below it, leftArm would copy the zero vector.
        /// </summary>
        public static readonly Vector3D leftArm = rightArm;
        public static readonly Vector3D rightLeg = new Vector3D(0, 6, 0);
        public static readonly Vector3D leftLeg = rightLeg;
        /// <summary>
        /// Vector3D is a struct, so each wear field holds its own copy of the base value.
        /// </summary>
        public static readonly Vector3D headWear = head;
        public static readonly Vector3D bodyWear = body;
        public static readonly Vector3D rightArmWear = rightArm;
        public static readonly Vector3D leftArmWear = leftArm;
        public static readonly Vector3D rightLegWear = rightLeg;
        public static readonly Vector3D leftLegWear = leftLeg;
    }

    public struct ModelAxis
    {
        public static readonly Vector3D cape = new Vector3D(1, 0, 0);
        public static readonly Vector3D head = new Vector3D(0, 1, 0);
        /// <summary>
        /// With no initializer, body's axis stays (0, 0, 0), and bodyWear copies that.
        /// </summary>
        public static readonly Vector3D body;
        public static readonly Vector3D rightArm = new Vector3D(1, 0, 0);
        public static readonly Vector3D leftArm = rightArm;
        public static readonly Vector3D rightLeg = new Vector3D(1, 0, 0);
        public static readonly Vector3D leftLeg = rightLeg;
        public static readonly Vector3D headWear = head;
        public static readonly Vector3D bodyWear = body;
        public static readonly Vector3D rightArmWear = rightArm;
        public static readonly Vector3D leftArmWear = leftArm;
        public static readonly Vector3D rightLegWear = rightLeg;
        public static readonly Vector3D leftLegWear = leftLeg;
    }
}
