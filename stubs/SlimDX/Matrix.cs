// Stand-in for SlimDX's Matrix (SlimDX): a 4x4 float matrix in Direct3D's row-vector convention
// (a vector is multiplied on the left, so the translation sits in the fourth row).

using System.Runtime.InteropServices;

namespace SlimDX
{
    /// <summary>
    /// A 4x4 matrix.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix
    {
        /// <summary>Row 1, column 1.</summary>
        public float M11;

        /// <summary>Row 1, column 2.</summary>
        public float M12;

        /// <summary>Row 1, column 3.</summary>
        public float M13;

        /// <summary>Row 1, column 4.</summary>
        public float M14;

        /// <summary>Row 2, column 1.</summary>
        public float M21;

        /// <summary>Row 2, column 2.</summary>
        public float M22;

        /// <summary>Row 2, column 3.</summary>
        public float M23;

        /// <summary>Row 2, column 4.</summary>
        public float M24;

        /// <summary>Row 3, column 1.</summary>
        public float M31;

        /// <summary>Row 3, column 2.</summary>
        public float M32;

        /// <summary>Row 3, column 3.</summary>
        public float M33;

        /// <summary>Row 3, column 4.</summary>
        public float M34;

        /// <summary>Row 4, column 1.</summary>
        public float M41;

        /// <summary>Row 4, column 2.</summary>
        public float M42;

        /// <summary>Row 4, column 3.</summary>
        public float M43;

        /// <summary>Row 4, column 4.</summary>
        public float M44;

        /// <summary>
        /// The identity matrix.
        /// </summary>
        public static Matrix Identity
        {
            get
            {
                return new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };
            }
        }

        /// <summary>
        /// A matrix that moves points by (x, y, z).
        /// </summary>
        public static Matrix Translation(float x, float y, float z)
        {
            Matrix result = Identity;
            result.M41 = x;
            result.M42 = y;
            result.M43 = z;
            return result;
        }

        /// <summary>
        /// A matrix that scales points by (x, y, z).
        /// </summary>
        public static Matrix Scaling(float x, float y, float z)
        {
            return new Matrix { M11 = x, M22 = y, M33 = z, M44 = 1 };
        }

        /// <summary>
        /// The product left * right: the transform of left followed by that of right.
        /// </summary>
        public static Matrix operator *(Matrix left, Matrix right)
        {
            Matrix result;
            result.M11 = left.M11 * right.M11 + left.M12 * right.M21 + left.M13 * right.M31 + left.M14 * right.M41;
            result.M12 = left.M11 * right.M12 + left.M12 * right.M22 + left.M13 * right.M32 + left.M14 * right.M42;
            result.M13 = left.M11 * right.M13 + left.M12 * right.M23 + left.M13 * right.M33 + left.M14 * right.M43;
            result.M14 = left.M11 * right.M14 + left.M12 * right.M24 + left.M13 * right.M34 + left.M14 * right.M44;
            result.M21 = left.M21 * right.M11 + left.M22 * right.M21 + left.M23 * right.M31 + left.M24 * right.M41;
            result.M22 = left.M21 * right.M12 + left.M22 * right.M22 + left.M23 * right.M32 + left.M24 * right.M42;
            result.M23 = left.M21 * right.M13 + left.M22 * right.M23 + left.M23 * right.M33 + left.M24 * right.M43;
            result.M24 = left.M21 * right.M14 + left.M22 * right.M24 + left.M23 * right.M34 + left.M24 * right.M44;
            result.M31 = left.M31 * right.M11 + left.M32 * right.M21 + left.M33 * right.M31 + left.M34 * right.M41;
            result.M32 = left.M31 * right.M12 + left.M32 * right.M22 + left.M33 * right.M32 + left.M34 * right.M42;
            result.M33 = left.M31 * right.M13 + left.M32 * right.M23 + left.M33 * right.M33 + left.M34 * right.M43;
            result.M34 = left.M31 * right.M14 + left.M32 * right.M24 + left.M33 * right.M34 + left.M34 * right.M44;
            result.M41 = left.M41 * right.M11 + left.M42 * right.M21 + left.M43 * right.M31 + left.M44 * right.M41;
            result.M42 = left.M41 * right.M12 + left.M42 * right.M22 + left.M43 * right.M32 + left.M44 * right.M42;
            result.M43 = left.M41 * right.M13 + left.M42 * right.M23 + left.M43 * right.M33 + left.M44 * right.M43;
            result.M44 = left.M41 * right.M14 + left.M42 * right.M24 + left.M43 * right.M34 + left.M44 * right.M44;
            return result;
        }
    }
}
