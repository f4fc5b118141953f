// Stand-in for XNA Framework 3.1: MathHelper.
namespace Microsoft.Xna.Framework {
    public static class MathHelper {
        public const float Pi = (float)System.Math.PI;
        public const float TwoPi = (float)(System.Math.PI * 2);
        public const float PiOver2 = (float)(System.Math.PI / 2);
        public const float PiOver4 = (float)(System.Math.PI / 4);

        public static float ToRadians(float degrees) { return degrees * (Pi / 180f); }
    }
}
