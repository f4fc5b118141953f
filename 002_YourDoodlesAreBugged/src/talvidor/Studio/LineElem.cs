/*
 * Represents one line piece of a doodle, drawn from the palette's line texture in a colour chosen
 * by its Type. The element index picks the piece's rectangle in SOURCE_RECTS, which also becomes
 * the base position rectangle. Instances are built directly, copied to a new position, or read
 * from a TypedReader in the same field order that write emits. Static helpers map an index that
 * spans all three types to a rectangle in a larger layout and to a one-third-size palette
 * rectangle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.SafeAsset;
using GameLib.IO;

namespace talvidor.Studio
{
	public class LineElem : DoodleElemBase
	{
        public enum Type
        {
            STANDARD,
            POISON,
            INVERT
        }

        public Type MyType
        {
            get { return mType; }
        }

        /// <summary>
        /// index must lie within SOURCE_RECTS (0 to 21), since it selects both the source rectangle
        /// and the position rectangle.
        /// </summary>
        public LineElem(Type type, int index, Vector2? pos, float rotation, SpriteEffects spriteEffects, Palette palette)
            : base(index, SOURCE_RECTS[index], pos, rotation, spriteEffects)
		{
            mType = type;
			mTexture = palette.mDoodleLinesTexture;
		}

        public LineElem(LineElem other, Vector2 pos, Palette palette)
            : this(other.mType, other.mElemIndex, pos, other.mRotation, other.mSpriteEffects, palette)
        { }

        /// <summary>
        /// C# evaluates arguments left to right, so the reads happen in the order write emits them:
        /// type, index, position, rotation, effects.
        /// </summary>
        public LineElem(TypedReader reader, Palette palette)
            : this((Type)reader.readInt(),
            reader.readInt(),
            reader.readVector2(),
            reader.readFloat(),
            (SpriteEffects)reader.readInt(),
            palette
            )
        { }

        public override void write(TypedWriter writer)
        {
            writer.write((int)mType);
            writer.write(mElemIndex);
            writer.write(mPos);
            writer.write(mRotation);
            writer.write((int)mSpriteEffects);
        }

		public override void draw (SpriteBatch spriteBatch, Vector2 offset)
		{
            // The colour is looked up in COLORS by type ordinal, so COLORS must keep one entry per
            // Type value in declaration order.
            spriteBatch.Draw(mTexture.Asset, mPos + offset, SOURCE_RECTS[mElemIndex], COLORS[(int)mType], mRotation, mOrigin, 1f, mSpriteEffects, 0);
		}

        /// <summary>
        /// index % ELEM_COUNT picks the piece and index / ELEM_COUNT picks the X offset. For
        /// example, index 23 gives piece 1 at (100,0), which is shifted to (1496,540). Indices from
        /// 66 up get no X shift, only the Y shift.
        /// </summary>
        public static Rectangle getVirtualSourceRect(int index)
        {
            Rectangle rect = SOURCE_RECTS[index % ELEM_COUNT];
            switch (index / ELEM_COUNT)
            {
                case 0: rect.X = rect.X + 180; break;// 540 / 3
                case 1: rect.X = rect.X + 1396; break;
                case 2: rect.X = rect.X + 2612; break;
            }
            rect.Y = rect.Y + 540;
            return rect;
        }

        public static Rectangle getPaletteRect(int index)
        {
            Rectangle rect = getVirtualSourceRect(index);
            // Integer division truncates, so index 0 maps (180,540,100,100) to (60,180,33,33).
            rect.X /= 3;
            rect.Y /= 3;
            rect.Width /= 3;
            rect.Height /= 3;
            return rect;
        }

        public static readonly Color[] COLORS = {
            Color.Black,
            Color.Red,
            new Color(120, 229, 0)};

        private static readonly Rectangle[] SOURCE_RECTS = {
                //-------------------0           1           2           3    
                new Rectangle(  0,  0,   100, 100),new Rectangle(100,  0,  200, 100),new Rectangle(300,  0,  300, 100),new Rectangle(600,  0,  400, 100),
                new Rectangle(  0,100,   100, 100),new Rectangle(100,100,  200, 100),new Rectangle(300,100,  300, 100),new Rectangle(600,100,  100, 100),new Rectangle(700,100,  200, 100),new Rectangle(900,100, 100, 100),
                new Rectangle(  0,200,   100, 100),new Rectangle(100,200,  200, 100),new Rectangle(300,200,  300, 100),new Rectangle(600,200,  400, 100),
                new Rectangle(  0,300,   100, 100),new Rectangle(100,300,  200, 100),new Rectangle(300,300,  300, 100),new Rectangle(600,300,  400, 100),
                new Rectangle(  0,400,   100, 100),new Rectangle(100,400,  200, 100),new Rectangle(300,400,  300, 100),new Rectangle(600,400,  400, 100),
            };

        /// <summary>
        /// Matches the 22 rectangles in SOURCE_RECTS, which are laid out in rows of 4, 6, 4, 4 and
        /// 4.
        /// </summary>
        public const int ELEM_COUNT = 22;

        private SafeTexture2D mTexture;

        private Type mType;
	}
}
