// Stand-in for XNA Framework 3.1: SpriteBatch (draws on the CPU into the current render target) and SpriteFont (fixed glyph metrics).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics {
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SaveStateMode { None, SaveState }
    [Flags] public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 256 }

    // Every sprite is drawn at once (Deferred keeps the order anyway), nearest sampled with clamped edges, tinted, and
    // blended as XNA 3.1 sets the device: AlphaBlend = SourceAlpha/InverseSourceAlpha and Additive = SourceAlpha/One on
    // all four channels (textures are not premultiplied). Nothing is drawn while no render target is set.
    public class SpriteBatch : GraphicsResource {
        private SpriteBlendMode mBlendMode;
        private Matrix mTransform;

        public SpriteBatch(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }

        public void Begin() { Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity); }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) {
            Begin(blendMode, sortMode, stateMode, Matrix.Identity);
        }
        /// <summary>
        /// sortMode and stateMode are ignored and no device state is changed, so SaveState has
        /// nothing to restore. Begin/End pairing is not checked either, whereas XNA throws
        /// InvalidOperationException on a Draw before Begin or on a second Begin before End.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix) {
            mBlendMode = blendMode;
            mTransform = transformMatrix;
        }
        public void End() { }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) {
            Draw(texture, destinationRectangle, null, color, 0f, Vector2.Zero, SpriteEffects.None, 0f);
        }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color) {
            Draw(texture, destinationRectangle, sourceRectangle, color, 0f, Vector2.Zero, SpriteEffects.None, 0f);
        }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation,
                         Vector2 origin, SpriteEffects effects, float layerDepth) {
            Rectangle src = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Vector2 scale = new Vector2((float)destinationRectangle.Width / src.Width, (float)destinationRectangle.Height / src.Height);
            draw(texture, src, new Vector2(destinationRectangle.X, destinationRectangle.Y), color, rotation, origin, scale, effects);
        }
        public void Draw(Texture2D texture, Vector2 position, Color color) {
            Draw(texture, position, null, color, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0f);
        }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color) {
            Draw(texture, position, sourceRectangle, color, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0f);
        }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin,
                         float scale, SpriteEffects effects, float layerDepth) {
            Draw(texture, position, sourceRectangle, color, rotation, origin, new Vector2(scale, scale), effects, layerDepth);
        }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin,
                         Vector2 scale, SpriteEffects effects, float layerDepth) {
            draw(texture, sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height), position, color, rotation, origin, scale, effects);
        }

        // No glyph art exists: text is measured (SpriteFont) but not drawn.
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) { }
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin,
                               float scale, SpriteEffects effects, float layerDepth) { }

        // Maps every target pixel centre in the sprite's bounding box back to a source texel.
        private void draw(Texture2D texture, Rectangle src, Vector2 position, Color color, float rotation, Vector2 origin,
                          Vector2 scale, SpriteEffects effects) {
            Rectangle clip;
            Color[] target = GraphicsDevice.getTarget(true, out clip);
            if (target == null || src.Width <= 0 || src.Height <= 0) {
                return;
            }
            // sprite texel (u, v) -> target (a*u + c*v + e, b*u + d*v + f)
            Matrix m = mTransform;
            Viewport vp = GraphicsDevice.Viewport;
            double cos = Math.Cos(rotation), sin = Math.Sin(rotation);
            double ax = scale.X * cos, ay = scale.X * sin, cx = -scale.Y * sin, cy = scale.Y * cos;
            double tx = position.X - origin.X * ax - origin.Y * cx, ty = position.Y - origin.X * ay - origin.Y * cy;
            double a = ax * m.M11 + ay * m.M21, b = ax * m.M12 + ay * m.M22;
            double c = cx * m.M11 + cy * m.M21, d = cx * m.M12 + cy * m.M22;
            double e = tx * m.M11 + ty * m.M21 + m.M41 + vp.X, f = tx * m.M12 + ty * m.M22 + m.M42 + vp.Y;
            double det = a * d - b * c;
            if (Math.Abs(det) < 1e-12) {
                return;
            }
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            for (int i = 0; i < 4; i++) {
                double u = (i & 1) * src.Width, v = (i >> 1) * src.Height;
                double x = a * u + c * v + e, y = b * u + d * v + f;
                minX = Math.Min(minX, x); maxX = Math.Max(maxX, x); minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
            }
            int x0 = (int)Math.Max(clip.X, Math.Floor(minX)), x1 = (int)Math.Min(clip.Right, Math.Ceiling(maxX));
            int y0 = (int)Math.Max(clip.Y, Math.Floor(minY)), y1 = (int)Math.Min(clip.Bottom, Math.Ceiling(maxY));
            double ia = d / det, ib = -c / det, ic = -b / det, id = a / det;
            bool flipX = (effects & SpriteEffects.FlipHorizontally) != 0, flipY = (effects & SpriteEffects.FlipVertically) != 0;
            Color[] pixels = texture.mPixels;
            int texWidth = texture.Width, texHeight = texture.Height, targetWidth = GraphicsDevice.GetRenderTarget(0).Width;
            uint tint = color.PackedValue;
            for (int y = y0; y < y1; y++) {
                double px = x0 + 0.5 - e, py = y + 0.5 - f;
                double u = ia * px + ib * py, v = ic * px + id * py;
                for (int x = x0; x < x1; x++, u += ia, v += ic) {
                    if (u < 0 || v < 0 || u >= src.Width || v >= src.Height) {
                        continue;
                    }
                    int sx = src.X + (flipX ? src.Width - 1 - (int)u : (int)u), sy = src.Y + (flipY ? src.Height - 1 - (int)v : (int)v);
                    sx = sx < 0 ? 0 : sx >= texWidth ? texWidth - 1 : sx;
                    sy = sy < 0 ? 0 : sy >= texHeight ? texHeight - 1 : sy;
                    uint s = pixels[sy * texWidth + sx].PackedValue;
                    if (tint != 0xFFFFFFFFu) {
                        s = mix(s, 0, tint >> 24, 0, 24) | mix(s, 0, (tint >> 16) & 255, 0, 16) | mix(s, 0, (tint >> 8) & 255, 0, 8) | mix(s, 0, tint & 255, 0, 0);
                    }
                    uint alpha = s >> 24;
                    int index = y * targetWidth + x;
                    if (mBlendMode == SpriteBlendMode.None || (alpha == 255 && mBlendMode == SpriteBlendMode.AlphaBlend)) {
                        target[index].PackedValue = s;
                    } else if (alpha != 0) {
                        uint dst = target[index].PackedValue, df = mBlendMode == SpriteBlendMode.AlphaBlend ? 255 - alpha : 255;
                        target[index].PackedValue = mix(s, dst, alpha, df, 24) | mix(s, dst, alpha, df, 16) | mix(s, dst, alpha, df, 8) | mix(s, dst, alpha, df, 0);
                    }
                }
            }
        }

        // One channel: (src * srcFactor + dst * dstFactor) / 255, saturated.
        private static uint mix(uint src, uint dst, uint srcFactor, uint dstFactor, int shift) {
            uint value = (((src >> shift) & 255) * srcFactor + ((dst >> shift) & 255) * dstFactor + 127) / 255;
            return (value > 255 ? 255 : value) << shift;
        }
    }

    // Every glyph is half a line wide; the font holds 0x20-0x7E, the game's own glyphs 0x80-0x86 and the German letters.
    public class SpriteFont {
        private const int LINE_SPACING = 32;
        private const float GLYPH_WIDTH = LINE_SPACING * 0.5f;
        private const string GERMAN_LETTERS = "\u00C4\u00D6\u00DC\u00E4\u00F6\u00FC\u00DF";
        private static readonly ReadOnlyCollection<char> sCharacters = createCharacters();

        internal SpriteFont() { }

        public ReadOnlyCollection<char> Characters { get { return sCharacters; } }
        public char? DefaultCharacter { get; set; }
        public int LineSpacing { get { return LINE_SPACING; } }
        public float Spacing { get; set; }

        private static ReadOnlyCollection<char> createCharacters() {
            List<char> chars = new List<char>();
            for (char ch = ' '; ch <= '~'; ch++) {
                chars.Add(ch);
            }
            for (char ch = '\u0080'; ch <= '\u0086'; ch++) {
                chars.Add(ch);
            }
            chars.AddRange(GERMAN_LETTERS);
            return chars.AsReadOnly();
        }

        private static bool isGlyph(char ch) {
            return (ch >= ' ' && ch <= '~') || (ch >= '\u0080' && ch <= '\u0086') || GERMAN_LETTERS.IndexOf(ch) >= 0;
        }

        public Vector2 MeasureString(string text) {
            if (text.Length == 0) {
                return Vector2.Zero;
            }
            int lines = 1, count = 0, maxCount = 0;
            foreach (char ch in text) {
                if (ch == '\n') {
                    lines++;
                    count = 0;
                } else if (ch != '\r') {
                    if (DefaultCharacter == null && !isGlyph(ch)) {
                        throw new ArgumentException("The character '" + ch + "' is not in the font.", "text");
                    }
                    maxCount = Math.Max(maxCount, ++count);
                }
            }
            return new Vector2(maxCount == 0 ? 0f : maxCount * GLYPH_WIDTH + (maxCount - 1) * Spacing, lines * LINE_SPACING);
        }
    }
}
