/*
 * Describes one oil-paint element of a studio doodle: an index into a fixed table of 13 source
 * rectangles, plus position, rotation and flip. It can be built fresh, copied to a new position,
 * or read back from a TypedReader in the same field order that write uses. It draws either at full
 * size with an offset, or at one third scale for play.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.IO;
using GameLib.SafeAsset;

namespace talvidor.Studio
{
    public class StudioOilPaint : DoodleElemBase
    {
        /// <summary>
        /// Pixel regions on the palette's doodle-lines texture; an element's index picks its entry
        /// here.
        /// </summary>
        private static readonly Rectangle[] SOURCE_RECTS = new Rectangle[]           
        {
            new Rectangle(0, 500, 100, 100),
            new Rectangle(0, 600, 100, 100),
            new Rectangle(0, 700, 300, 300),
            new Rectangle(100, 500, 200, 200),
            new Rectangle(300, 500, 300, 300),
            new Rectangle(300, 800, 300, 200),
            new Rectangle(600, 500, 200, 200),
            new Rectangle(800, 500, 200, 200),
            new Rectangle(600, 700, 200, 200),
            new Rectangle(800, 700, 200, 200),
            new Rectangle(600, 900, 100, 100),
            new Rectangle(700, 900, 100, 100),
            new Rectangle(800, 900, 200, 100)
        };

        public static readonly int COUNT = SOURCE_RECTS.Length;

        #region Constructor

        private SafeTexture2D mTexture;

        public StudioOilPaint(int index, Vector2? pos, float rotation,
            SpriteEffects spriteEffects, Palette palette)
            : base(index, SOURCE_RECTS[index], pos, rotation, spriteEffects)
        {
            mTexture = palette.mDoodleLinesTexture;
        }

        /// <summary>
        /// A copy keeps the index, rotation and flip, and takes only the new position.
        /// </summary>
        public StudioOilPaint(StudioOilPaint other, Vector2? pos, Palette palette)
            : this(other.mElemIndex, pos, other.mRotation, other.mSpriteEffects, palette)
        {
        }

        /// <summary>
        /// Reads index, position, rotation and flip as int, Vector2, float and int, the order in
        /// which write emits them.
        /// </summary>
        public StudioOilPaint(TypedReader reader, Palette palette)
            : this(reader.readInt(), reader.readVector2(), reader.readFloat(),
            (SpriteEffects)reader.readInt(), palette)
        {
        }
        #endregion

        public override void write(TypedWriter writer)
        {
            writer.write(mElemIndex);
            writer.write(mPos);
            writer.write(mRotation);
            writer.write((int)mSpriteEffects);
        }

        public override void draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            spriteBatch.Draw(mTexture.Asset, mPos + offset, SOURCE_RECTS[mElemIndex],
                Color.White, mRotation, mOrigin, 1.0f, mSpriteEffects, 0);
        }

        public void drawForPlay(SpriteBatch spriteBatch)
        {
            // Position and scale are both divided by 3, so the whole doodle shrinks uniformly.
            spriteBatch.Draw(mTexture.Asset, mPos / 3.0f, SOURCE_RECTS[mElemIndex],
                Color.White, mRotation, mOrigin, 1.0f / 3.0f, mSpriteEffects, 0);
        }

        public static Rectangle getVirtualSourceRect(int index)
        {
            Rectangle rect = SOURCE_RECTS[index];
            rect.Offset(1396, 750);
            return rect;
        }

        public static Rectangle getPaletteRect(int index)
        {
            Rectangle rect = getVirtualSourceRect(index);
            // Integer division truncates: index 0's (0,500,100,100) becomes (1396,1250,100,100)
            // virtually, then (465,416,33,33) here.
            rect.X = rect.X / 3;
            rect.Y = rect.Y / 3;
            rect.Width = rect.Width / 3;
            rect.Height = rect.Height / 3;
            return rect;
        }
    }
}
