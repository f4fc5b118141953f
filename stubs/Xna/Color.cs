// Stand-in for XNA Framework 3.1: Color (in the Graphics namespace as in 3.1; packed 0xAARRGGBB).
using System;

namespace Microsoft.Xna.Framework.Graphics {
    [Serializable]
    public struct Color {
        private uint mPacked;

        public static readonly Color TransparentBlack = new Color(0x00000000u);
        public static readonly Color TransparentWhite = new Color(0x00FFFFFFu);
        public static readonly Color Black = new Color(0xFF000000u);
        public static readonly Color White = new Color(0xFFFFFFFFu);
        public static readonly Color Red = new Color(0xFFFF0000u);
        public static readonly Color Blue = new Color(0xFF0000FFu);
        public static readonly Color Yellow = new Color(0xFFFFFF00u);
        public static readonly Color Magenta = new Color(0xFFFF00FFu);
        public static readonly Color CornflowerBlue = new Color(0xFF6495EDu);
        public static readonly Color Gray = new Color(0xFF808080u);
        public static readonly Color DarkGray = new Color(0xFFA9A9A9u);
        public static readonly Color LightGray = new Color(0xFFD3D3D3u);

        private Color(uint packed) { mPacked = packed; }
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(byte r, byte g, byte b, byte a) { mPacked = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b; }
        public Color(Color rgb, byte a) : this(rgb.R, rgb.G, rgb.B, a) { }
        public Color(Color rgb, float a) : this(rgb.R, rgb.G, rgb.B, toByte(a * 255f)) { }

        public uint PackedValue { get { return mPacked; } set { mPacked = value; } }
        public byte A { get { return (byte)(mPacked >> 24); } set { mPacked = (mPacked & 0x00FFFFFFu) | ((uint)value << 24); } }
        public byte R { get { return (byte)(mPacked >> 16); } set { mPacked = (mPacked & 0xFF00FFFFu) | ((uint)value << 16); } }
        public byte G { get { return (byte)(mPacked >> 8); } set { mPacked = (mPacked & 0xFFFF00FFu) | ((uint)value << 8); } }
        public byte B { get { return (byte)mPacked; } set { mPacked = (mPacked & 0xFFFFFF00u) | value; } }

        private static byte toByte(float value) { return (byte)Math.Max(0f, Math.Min(255f, value + 0.5f)); }

        public static Color Lerp(Color value1, Color value2, float amount) {
            amount = Math.Max(0f, Math.Min(1f, amount));
            return new Color(toByte(value1.R + (value2.R - value1.R) * amount), toByte(value1.G + (value2.G - value1.G) * amount),
                             toByte(value1.B + (value2.B - value1.B) * amount), toByte(value1.A + (value2.A - value1.A) * amount));
        }

        public static bool operator ==(Color a, Color b) { return a.mPacked == b.mPacked; }
        public static bool operator !=(Color a, Color b) { return a.mPacked != b.mPacked; }
    }
}
