// Stand-in for XNA Framework 3.1: Matrix (row vectors, as XNA); the work is done by System.Numerics.Matrix4x4.
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework {
    [Serializable]
    public struct Matrix {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static readonly Matrix Identity = new Matrix(N.Matrix4x4.Identity);

        private Matrix(N.Matrix4x4 m) {
            M11 = m.M11; M12 = m.M12; M13 = m.M13; M14 = m.M14; M21 = m.M21; M22 = m.M22; M23 = m.M23; M24 = m.M24;
            M31 = m.M31; M32 = m.M32; M33 = m.M33; M34 = m.M34; M41 = m.M41; M42 = m.M42; M43 = m.M43; M44 = m.M44;
        }

        private N.Matrix4x4 toNumerics() {
            return new N.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }

        public static Matrix CreateTranslation(Vector3 position) { return CreateTranslation(position.X, position.Y, position.Z); }
        public static Matrix CreateTranslation(float x, float y, float z) { return new Matrix(N.Matrix4x4.CreateTranslation(x, y, z)); }
        public static Matrix CreateScale(float scale) { return new Matrix(N.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateScale(float x, float y, float z) { return new Matrix(N.Matrix4x4.CreateScale(x, y, z)); }
        public static Matrix CreateRotationX(float radians) { return new Matrix(N.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return new Matrix(N.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return new Matrix(N.Matrix4x4.CreateRotationZ(radians)); }
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance) {
            return new Matrix(N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }
        public static Matrix Invert(Matrix matrix) {
            N.Matrix4x4 result;
            // The bool that System.Numerics returns is ignored: for a matrix whose determinant is
            // zero it fills result with NaN, so this stub gives an all-NaN matrix, unlike XNA,
            // which divides by the zero determinant and gives a mix of infinities and NaN.
            N.Matrix4x4.Invert(matrix.toNumerics(), out result);
            return new Matrix(result);
        }

        public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.toNumerics() * b.toNumerics()); }
        public static bool operator ==(Matrix a, Matrix b) { return a.toNumerics() == b.toNumerics(); }
        public static bool operator !=(Matrix a, Matrix b) { return !(a == b); }
    }
}
