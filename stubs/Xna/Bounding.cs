// Stand-in for XNA Framework 3.1: BoundingSphere and BoundingFrustum (only the sphere-in-frustum test is used).
using System;

namespace Microsoft.Xna.Framework {
    [Serializable]
    public struct BoundingSphere {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        public BoundingSphere Transform(Matrix m) {
            Vector3 c = new Vector3(Center.X * m.M11 + Center.Y * m.M21 + Center.Z * m.M31 + m.M41,
                                    Center.X * m.M12 + Center.Y * m.M22 + Center.Z * m.M32 + m.M42,
                                    Center.X * m.M13 + Center.Y * m.M23 + Center.Z * m.M33 + m.M43);
            float s = Math.Max(m.M11 * m.M11 + m.M12 * m.M12 + m.M13 * m.M13,
                      Math.Max(m.M21 * m.M21 + m.M22 * m.M22 + m.M23 * m.M23, m.M31 * m.M31 + m.M32 * m.M32 + m.M33 * m.M33));
            return new BoundingSphere(c, Radius * (float)Math.Sqrt(s));
        }

        public bool Intersects(BoundingFrustum frustum) { return frustum.Intersects(this); }
    }

    public class BoundingFrustum {
        // Six planes (a, b, c, d), normals pointing inwards: a point p is inside when a*x + b*y + c*z + d >= 0 for all.
        private float[][] mPlanes;

        public BoundingFrustum(Matrix m) {
            mPlanes = new float[][] {
                new float[] { m.M13, m.M23, m.M33, m.M43 },
                new float[] { m.M14 - m.M13, m.M24 - m.M23, m.M34 - m.M33, m.M44 - m.M43 },
                new float[] { m.M14 + m.M11, m.M24 + m.M21, m.M34 + m.M31, m.M44 + m.M41 },
                new float[] { m.M14 - m.M11, m.M24 - m.M21, m.M34 - m.M31, m.M44 - m.M41 },
                new float[] { m.M14 + m.M12, m.M24 + m.M22, m.M34 + m.M32, m.M44 + m.M42 },
                new float[] { m.M14 - m.M12, m.M24 - m.M22, m.M34 - m.M32, m.M44 - m.M42 } };
        }

        /// <summary>
        /// This stub tests the sphere against each of the six planes alone, so it also returns true
        /// for some spheres just outside an edge or corner of the frustum, where XNA runs an exact
        /// distance search between the two shapes and returns false.
        /// </summary>
        public bool Intersects(BoundingSphere sphere) {
            foreach (float[] p in mPlanes) {
                float length = (float)Math.Sqrt(p[0] * p[0] + p[1] * p[1] + p[2] * p[2]);
                if (p[0] * sphere.Center.X + p[1] * sphere.Center.Y + p[2] * sphere.Center.Z + p[3] < -sphere.Radius * length) {
                    return false;
                }
            }
            return true;
        }
    }
}
