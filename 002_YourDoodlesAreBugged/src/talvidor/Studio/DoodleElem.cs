/*
 * Places one item from a fixed catalogue on the canvas as an element that can be moved, rotated,
 * flipped and saved. Its artwork comes from one large image that is stored as four quadrant
 * textures split at MIDDLE_X and MIDDLE_Y. The constructor looks up the catalogue entry for an
 * element index and picks the palette texture. It then cuts the entry's source rectangle into up
 * to four pieces, one per quadrant, and records where each piece sits inside the whole sprite.
 * calcFlipOffset turns those placements and the current flip state into one drawing origin per
 * piece, so draw can emit every piece with the same position, rotation and flip and they still
 * join up. Only the index, position, rotation and sprite effects are saved; the rest is rebuilt
 * from the static table when an element is read back.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GameLib;
using GameLib.IO;
using GameLib.Input;

namespace talvidor.Studio
{
	/// <summary>
	/// Every instance shares the static DOODLE_ELEMS table. The element index held by the base
	/// class is the only link to an entry, so each lookup property below indexes the table again on
	/// every access. Only the texture, the quadrant pieces and the derived offsets and origins are
	/// stored per instance.
	/// </summary>
	public class DoodleElem : DoodleElemBase
	{
		/// <summary>
		/// Compile-time copies of the split lines between the four quadrant textures. They are in
		/// full-image pixel coordinates, the same coordinates every source rectangle in the table
		/// uses.
		/// </summary>
		private const int MIDDLE_X = LargeTexture.MIDDLE_X;
		private const int MIDDLE_Y = LargeTexture.MIDDLE_Y;

		/// <summary>
		/// Read from the table entry on each call; the instance keeps no copy of it.
		/// </summary>
		public int DoodleIndex { get { return DOODLE_ELEMS[mElemIndex].mDoodleIndex; } }
		/// <summary>
		/// The constructor reads the same entry field when it chooses the texture.
		/// </summary>
		public int PaletteIndex { get { return DOODLE_ELEMS[mElemIndex].mPaletteIndex; } }
		/// <summary>
		/// True when the entry was built with a second rectangle. In the table, only the first
		/// entry of each group has one.
		/// </summary>
		public override bool IsHoney { get { return DOODLE_ELEMS[mElemIndex].mHoneyRect.HasValue; } }
		/// <summary>
		/// Nullable.Value throws InvalidOperationException for an entry without a second rectangle,
		/// so callers need IsHoney to be true first.
		/// </summary>
		public Rectangle HoneyRect { get { return DOODLE_ELEMS[mElemIndex].mHoneyRect.Value; } }

		/// <summary>
		/// Fixed once in the constructor; later moves, rotations and flips do not change it.
		/// </summary>
		public Rectangle PaletteRect { get { return mPaletteRect; } }

		/// <summary>
		/// Builds the element from table entry elemIndex. The index must be in 0 to
		/// DOODLE_ELEM_COUNT - 1, or the table lookup in the base-constructor call throws
		/// IndexOutOfRangeException before this body runs. pos may be null and is handed to the
		/// base constructor unchanged. All four pieces and the position offsets must be set before
		/// calcFlipOffset runs at the end, because it reads every one of them.
		/// </summary>
		public DoodleElem(int elemIndex, Vector2? pos, float rotation, SpriteEffects spriteEffects)
			: base(elemIndex, DOODLE_ELEMS[elemIndex].mSourceRect, pos, rotation, spriteEffects)
		{
			// In full-image coordinates. Each quadrant block below clips this to one side of
			// MIDDLE_X and MIDDLE_Y and shifts it into that quadrant texture's own coordinates.
			Rectangle rect = DOODLE_ELEMS[elemIndex].mSourceRect;
			// An entry whose palette index is 5 draws from palette texture 0. Any other value
			// selects the texture at that index, so a value outside sPaletteTextures throws here.
			mTexture = LargeTexture.sPaletteTextures[DOODLE_ELEMS[elemIndex].mPaletteIndex == 5 ? 0 : DOODLE_ELEMS[elemIndex].mPaletteIndex];
			// Integer division truncates each field. For example, (20, 240, 300, 600) becomes (6,
			// 80, 100, 200).
			mPaletteRect = new Rectangle(rect.X / 3, rect.Y / 3, rect.Width / 3, rect.Height / 3);

			// Top-left piece. It exists when the rectangle starts left of and above both split
			// lines. It keeps full-image coordinates because quadrant 0 starts at the image
			// origin, and its width and height stop at the split. For example, X = MIDDLE_X - 100
			// with width 300 gives a width of 100; a rectangle wholly inside the quadrant keeps
			// its full size.
			if (rect.X < MIDDLE_X && rect.Y < MIDDLE_Y)
			{ mRect0 = new Rectangle(rect.X, rect.Y, Math.Min(rect.Width, MIDDLE_X - rect.X), Math.Min(rect.Height, MIDDLE_Y - rect.Y)); }
			else { mRect0 = null; }

			// Top-right piece. It exists when the right edge reaches MIDDLE_X while the top is
			// still above MIDDLE_Y.
			if (rect.X + rect.Width >= MIDDLE_X && rect.Y < MIDDLE_Y)
			{
				// X becomes 0 when the rectangle crosses the split and rect.X - MIDDLE_X
				// otherwise. The width expression equals rect.X + rect.Width - MIDDLE_X, capped at
				// rect.Width. With X = MIDDLE_X - 100 and width 300 it gives 200, the part right
				// of the split. For a rectangle that starts right of the split the expression
				// exceeds rect.Width, so the cap keeps the full width. The height is clipped at
				// MIDDLE_Y as for the top-left piece.
				mRect1 = new Rectangle(Math.Max(0, rect.X - MIDDLE_X), rect.Y, Math.Min(rect.Width, rect.Width - (MIDDLE_X - rect.X)), Math.Min(rect.Height, MIDDLE_Y - rect.Y));
				// The piece starts just right of the top-left piece inside the sprite, at 100 in
				// the example above. Without a top-left piece it starts at the sprite's left edge.
				mPosOffset1 = new Vector2(mRect0.HasValue ? mRect0.Value.Width : 0, 0);
			}
			else { mRect1 = null; mPosOffset1 = Vector2.Zero; }

			// Bottom-left piece. It mirrors the top-right rules along Y: the piece exists when the
			// bottom edge reaches MIDDLE_Y while the left edge is still left of MIDDLE_X.
			if (rect.X < MIDDLE_X && rect.Y + rect.Height >= MIDDLE_Y)
			{
				// X stays in full-image coordinates, because quadrant 2 shares its left edge with
				// the image. Y is shifted into quadrant 2, and the height is the part below
				// MIDDLE_Y, capped at rect.Height.
				mRect2 = new Rectangle(rect.X, Math.Max(0, rect.Y - MIDDLE_Y), Math.Min(rect.Width, MIDDLE_X - rect.X), Math.Min(rect.Height, rect.Height - (MIDDLE_Y - rect.Y)));
				// The piece sits directly below the top-left piece when there is one, and at the
				// sprite's top edge otherwise.
				mPosOffset2 = new Vector2(0, mRect0.HasValue ? mRect0.Value.Height : 0);
			}
			else { mRect2 = null; mPosOffset2 = Vector2.Zero; }

			// Bottom-right piece. It needs the rectangle to reach both split lines.
			if (rect.X + rect.Width >= MIDDLE_X && rect.Y + rect.Height >= MIDDLE_Y)
			{
				// Combines the top-right rule for X and width with the bottom-left rule for Y and
				// height. A rectangle wholly inside quadrant 3 therefore keeps its full size,
				// shifted by both MIDDLE values.
				mRect3 = new Rectangle(Math.Max(0, rect.X - MIDDLE_X), Math.Max(0, rect.Y - MIDDLE_Y), Math.Min(rect.Width, rect.Width - (MIDDLE_X - rect.X)), Math.Min(rect.Height, rect.Height - (MIDDLE_Y - rect.Y)));

				// With a top-left piece, that piece's width and height give both offsets. Without
				// one, the rectangle starts at or past a split on at least one axis. If it starts
				// right of MIDDLE_X there is no bottom-left piece, so the X offset is 0 and the Y
				// offset is the top-right piece's height. If it starts below MIDDLE_Y the roles
				// swap. If both hold, neither neighbour exists and the offset is zero.
				if (mRect0.HasValue) { mPosOffset3 = new Vector2(mRect0.Value.Width, mRect0.Value.Height); }
				else { mPosOffset3 = new Vector2(mRect2.HasValue ? mRect2.Value.Width : 0, mRect1.HasValue ? mRect1.Value.Height : 0); }
			}
			else { mRect3 = null; mPosOffset3 = Vector2.Zero; }

			// Must run last, once every piece and position offset is final.
			calcFlipOffset();
		}

		/// <summary>
		/// Takes only the element index, rotation and sprite effects from other. The texture,
		/// pieces and origins are computed again from the table, so the copy does not depend on the
		/// state of other's cached fields.
		/// </summary>
		public DoodleElem(DoodleElem other, Vector2 pos)
			: this(other.mElemIndex, pos, other.mRotation, other.mSpriteEffects) { }

		/// <summary>
		/// C# evaluates constructor arguments left to right, so the reads happen in the order write
		/// produces them: index, position, rotation, then the sprite effects as an int. The
		/// position passed on here is never null.
		/// </summary>
		public DoodleElem(TypedReader reader)
			: this(reader.readInt(), reader.readVector2(), reader.readFloat(), (SpriteEffects)reader.readInt()) { }

		/// <summary>
		/// The saved form holds just these four values. An element therefore loads with whatever
		/// entry DOODLE_ELEMS holds at the saved index.
		/// </summary>
		public override void write(TypedWriter writer)
		{
			// The order must match the argument order of the reader constructor exactly; swapping
			// two writes would make the reader put each value into the wrong parameter.
			writer.write(mElemIndex);
			writer.write(mPos);
			writer.write(mRotation);
			// Stored as the enum's int value and cast back on read.
			writer.write((int)mSpriteEffects);
		}

		/// <summary>
		/// Draws each non-null piece from its own quadrant texture, with unit scale and layer depth
		/// 0. All pieces share the same screen position, rotation and flip. This works because each
		/// piece's origin was moved by its place in the whole sprite, so all four rotate and mirror
		/// about one common point.
		/// </summary>
		public override void draw(SpriteBatch spriteBatch, Vector2 offset)
		{
			// Piece 0 sits at the sprite's corner, so its effective origin carries only the flip
			// correction.
			if (mRect0.HasValue) { spriteBatch.Draw(mTexture.mTextures[0], mPos + offset, mRect0.Value, Color.White, mRotation, mEffectiveOrigin0, 1.0f, mSpriteEffects, 0.0f); }
			if (mRect1.HasValue) { spriteBatch.Draw(mTexture.mTextures[1], mPos + offset, mRect1.Value, Color.White, mRotation, mEffectiveOrigin1, 1.0f, mSpriteEffects, 0.0f); }
			if (mRect2.HasValue) { spriteBatch.Draw(mTexture.mTextures[2], mPos + offset, mRect2.Value, Color.White, mRotation, mEffectiveOrigin2, 1.0f, mSpriteEffects, 0.0f); }
			// Pieces are drawn in a fixed order 0 to 3 with the same layer depth.
			if (mRect3.HasValue) { spriteBatch.Draw(mTexture.mTextures[3], mPos + offset, mRect3.Value, Color.White, mRotation, mEffectiveOrigin3, 1.0f, mSpriteEffects, 0.0f); }
		}

		/// <summary>
		/// The effective origins are cached. They have to be rebuilt after the base flip runs;
		/// calling base.flip alone would keep drawing the pieces with the old layout.
		/// </summary>
		public override void flip(float originPos, bool horizontal)
		{
			base.flip(originPos, horizontal);
			calcFlipOffset();
		}

		/// <summary>
		/// Turns the current sprite effects into a per-piece origin correction. With a horizontal
		/// flip the left and right pieces trade sides. Each is shifted by the width of its
		/// neighbour across MIDDLE_X: positive for a left piece and negative for a right piece. A
		/// vertical flip does the same for top and bottom pieces, using heights. A missing
		/// neighbour contributes 0, and an axis that is not flipped is reset to 0, so repeated
		/// calls never add up. The result is stored in the four effective origins.
		/// </summary>
		private void calcFlipOffset()
		{
			if ((mSpriteEffects & SpriteEffects.FlipHorizontally) != 0)
			{
				// Example: piece widths of 100 and 200 give flip offsets of 200 for piece 0 and
				// -100 for piece 1. The origin X of piece 0 becomes mOrigin.X - 200, and that of
				// piece 1 becomes mOrigin.X - 100 + 100 = mOrigin.X.
				mFlipOffset0.X = mRect1.HasValue ? mRect1.Value.Width : 0;
				mFlipOffset1.X = mRect0.HasValue ? -mRect0.Value.Width : 0;
				// The bottom row pairs the same way: piece 2 is shifted by piece 3's width, and
				// piece 3 back by piece 2's.
				mFlipOffset2.X = mRect3.HasValue ? mRect3.Value.Width : 0;
				mFlipOffset3.X = mRect2.HasValue ? -mRect2.Value.Width : 0;
			}
			else { mFlipOffset0.X = 0.0f; mFlipOffset1.X = 0.0f; mFlipOffset2.X = 0.0f; mFlipOffset3.X = 0.0f; }

			// A vertical flip pairs piece 0 with piece 2 and piece 1 with piece 3, using their
			// heights.
			if ((mSpriteEffects & SpriteEffects.FlipVertically) != 0)
			{
				mFlipOffset0.Y = mRect2.HasValue ? mRect2.Value.Height : 0;
				mFlipOffset1.Y = mRect3.HasValue ? mRect3.Value.Height : 0;
				mFlipOffset2.Y = mRect0.HasValue ? -mRect0.Value.Height : 0;
				mFlipOffset3.Y = mRect1.HasValue ? -mRect1.Value.Height : 0;
			}
			else { mFlipOffset0.Y = 0.0f; mFlipOffset1.Y = 0.0f; mFlipOffset2.Y = 0.0f; mFlipOffset3.Y = 0.0f; }

			// Effective origin = base origin - where the piece sits in the sprite - its flip
			// correction. SpriteBatch.Draw measures the origin in the piece's own source
			// rectangle, which is why each piece's placement is subtracted.
			mEffectiveOrigin0 = mOrigin - mFlipOffset0;
			// With no flip, the top-right piece's origin is mOrigin moved left by the top-left
			// width, so its pixels land just right of that piece.
			mEffectiveOrigin1 = mOrigin - mPosOffset1 - mFlipOffset1;
			mEffectiveOrigin2 = mOrigin - mPosOffset2 - mFlipOffset2;
			mEffectiveOrigin3 = mOrigin - mPosOffset3 - mFlipOffset3;
		}

		/// <summary>
		/// Supplies the four quadrant textures through mTextures[0] to mTextures[3]. It is chosen
		/// once in the constructor.
		/// </summary>
		private LargeTexture mTexture;
		/// <summary>
		/// Source rectangles in quadrant-local coordinates, null where the sprite does not reach
		/// that quadrant. Piece 0 is top-left, 1 top-right, 2 bottom-left and 3 bottom-right.
		/// </summary>
		private Rectangle? mRect0;
		private Rectangle? mRect1;
		private Rectangle? mRect2;
		private Rectangle? mRect3;
		/// <summary>
		/// Offset of pieces 1 to 3 from the sprite's top-left corner, in sprite pixels. Piece 0
		/// needs none, and an offset is zero when its piece is absent.
		/// </summary>
		private Vector2 mPosOffset1;
		private Vector2 mPosOffset2;
		private Vector2 mPosOffset3;
		/// <summary>
		/// Per-piece shift that is non-zero only on a flipped axis. calcFlipOffset rewrites all of
		/// them on every call.
		/// </summary>
		private Vector2 mFlipOffset0;
		private Vector2 mFlipOffset1;
		private Vector2 mFlipOffset2;
		private Vector2 mFlipOffset3;
		/// <summary>
		/// Origins passed to SpriteBatch.Draw. They are valid only after calcFlipOffset has run
		/// with the current rectangles and sprite effects.
		/// </summary>
		private Vector2 mEffectiveOrigin0;
		private Vector2 mEffectiveOrigin1;
		private Vector2 mEffectiveOrigin2;
		private Vector2 mEffectiveOrigin3;
		/// <summary>
		/// Source rectangle divided by 3. draw does not use it; it is only exposed through
		/// PaletteRect.
		/// </summary>
		private Rectangle mPaletteRect;

		/// <summary>
		/// Catalogue indexed by element index, the value that write saves. Each entry takes two
		/// ints, a source rectangle in full-image coordinates and an optional second rectangle.
		/// Entries are grouped by their second argument, and the first entry of each group carries
		/// the second rectangle. Appending entries leaves existing indices unchanged. Inserting,
		/// removing or reordering entries shifts them, so a saved element would load as a different
		/// entry.
		/// </summary>
		private static readonly DoodleInfo [] DOODLE_ELEMS =
		{
			new DoodleInfo(0, 1, new Rectangle(20, 240, 300, 600), new Rectangle(0, 0, 100, 200)),
			new DoodleInfo(0, 1, new Rectangle(320, 240, 200, 200), null),
			new DoodleInfo(0, 1, new Rectangle(520, 240, 600, 100), null),
			new DoodleInfo(0, 1, new Rectangle(320, 440, 100, 300), null),
			new DoodleInfo(0, 1, new Rectangle(320, 740, 100, 100), null),
			new DoodleInfo(0, 1, new Rectangle(520, 340, 200, 100), null),
			new DoodleInfo(0, 1, new Rectangle(420, 440, 300, 200), null),

			new DoodleInfo(0, 2, new Rectangle(20, 840, 400, 400), new Rectangle(0, 200, 133, 133)),
			new DoodleInfo(0, 2, new Rectangle(1120, 240, 100, 100), null),
			new DoodleInfo(0, 2, new Rectangle(720, 340, 200, 300), null),
			new DoodleInfo(0, 2, new Rectangle(920, 340, 300, 300), null),
			new DoodleInfo(0, 2, new Rectangle(420, 640, 400, 200), null),
			new DoodleInfo(0, 2, new Rectangle(820, 640, 300, 100), null),
			new DoodleInfo(0, 2, new Rectangle(420, 840, 300, 400), null),
			new DoodleInfo(0, 2, new Rectangle(720, 840, 300, 400), null),

			new DoodleInfo(0, 3, new Rectangle(20, 1240, 300, 300), new Rectangle(0, 333, 100, 100)),
			new DoodleInfo(0, 3, new Rectangle(820, 740, 200, 100), null),
			new DoodleInfo(0, 3, new Rectangle(1220, 240, 200, 400), null),
			new DoodleInfo(0, 3, new Rectangle(1120, 640, 300, 100), null),
			new DoodleInfo(0, 3, new Rectangle(1020, 740, 300, 100), null),
			new DoodleInfo(0, 3, new Rectangle(1020, 840, 300, 200), null),
			new DoodleInfo(0, 3, new Rectangle(1020, 1040, 200, 200), null),
			new DoodleInfo(0, 3, new Rectangle(320, 1240, 600, 200), null),
			new DoodleInfo(0, 3, new Rectangle(320, 1440, 200, 200), null),
			new DoodleInfo(0, 3, new Rectangle(520, 1440, 200, 200), null),
			new DoodleInfo(0, 3, new Rectangle(720, 1440, 300, 200), null),

			new DoodleInfo(0, 4, new Rectangle(20, 1540, 300, 300), new Rectangle(0, 433, 100, 100)),
			new DoodleInfo(0, 4, new Rectangle(1420, 240, 300, 600), null),
			new DoodleInfo(0, 4, new Rectangle(1320, 740, 100, 100), null),
			new DoodleInfo(0, 4, new Rectangle(1320, 840, 400, 400), null),
			new DoodleInfo(0, 4, new Rectangle(1220, 1040, 100, 100), null),
			new DoodleInfo(0, 4, new Rectangle(1220, 1140, 100, 100), null),
			new DoodleInfo(0, 4, new Rectangle(920, 1240, 200, 200), null),
			new DoodleInfo(0, 4, new Rectangle(1120, 1240, 200, 200), null),
			new DoodleInfo(0, 4, new Rectangle(1320, 1240, 200, 200), null),
			new DoodleInfo(0, 4, new Rectangle(1020, 1440, 100, 300), null),
			new DoodleInfo(0, 4, new Rectangle(1120, 1440, 300, 200), null),
			new DoodleInfo(0, 4, new Rectangle(1120, 1640, 100, 100), null),
			new DoodleInfo(0, 4, new Rectangle(20, 1840, 300, 300), null),
			new DoodleInfo(0, 4, new Rectangle(320, 1640, 300, 500), null),
			new DoodleInfo(0, 4, new Rectangle(620, 1640, 400, 300), null),
			new DoodleInfo(0, 4, new Rectangle(620, 1940, 400, 200), null),
			new DoodleInfo(0, 4, new Rectangle(1020, 1740, 100, 400), null),
			new DoodleInfo(0, 4, new Rectangle(1120, 1740, 100, 400), null),

			new DoodleInfo(0, 5, new Rectangle(3520, 240, 300, 400), new Rectangle(700, 0, 100, 133)),
			new DoodleInfo(0, 5, new Rectangle(1720, 240, 500, 600), null),
			new DoodleInfo(0, 5, new Rectangle(2220, 240, 600, 400), null),
			new DoodleInfo(0, 5, new Rectangle(2820, 240, 500, 400), null),
			new DoodleInfo(0, 5, new Rectangle(3320, 240, 200, 300), null),
			new DoodleInfo(0, 5, new Rectangle(2220, 640, 300, 200), null),
			new DoodleInfo(0, 5, new Rectangle(2520, 640, 100, 200), null),

			new DoodleInfo(0, 6, new Rectangle(3520, 640, 300, 300), new Rectangle(700, 133, 100, 100)),
			new DoodleInfo(0, 6, new Rectangle(3320, 540, 200, 300), null),
			new DoodleInfo(0, 6, new Rectangle(2620, 640, 200, 200), null),
			new DoodleInfo(0, 6, new Rectangle(2820, 640, 200, 200), null),
			new DoodleInfo(0, 6, new Rectangle(3020, 640, 300, 200), null),
			new DoodleInfo(0, 6, new Rectangle(1720, 840, 300, 300), null),
			new DoodleInfo(0, 6, new Rectangle(2020, 840, 200, 300), null),
			new DoodleInfo(0, 6, new Rectangle(2220, 840, 200, 300), null),
			new DoodleInfo(0, 6, new Rectangle(2420, 840, 400, 200), null),
			new DoodleInfo(0, 6, new Rectangle(2820, 840, 200, 200), null),
			new DoodleInfo(0, 6, new Rectangle(3020, 840, 100, 200), null),
			new DoodleInfo(0, 6, new Rectangle(3120, 840, 400, 300), null),
			new DoodleInfo(0, 6, new Rectangle(1720, 1140, 200, 100), null),
			new DoodleInfo(0, 6, new Rectangle(1920, 1140, 200, 200), null),
			new DoodleInfo(0, 6, new Rectangle(2120, 1140, 200, 200), null),
			new DoodleInfo(0, 6, new Rectangle(2420, 1040, 300, 100), null),
			new DoodleInfo(0, 6, new Rectangle(2720, 1040, 200, 200), null),
			new DoodleInfo(0, 6, new Rectangle(2920, 1040, 200, 200), null),

			new DoodleInfo(0, 7, new Rectangle(3520, 940, 300, 400), new Rectangle(700, 233, 100, 133)),
			new DoodleInfo(0, 7, new Rectangle(1520, 1240, 100, 200), null),
			new DoodleInfo(0, 7, new Rectangle(1620, 1240, 300, 300), null),
			new DoodleInfo(0, 7, new Rectangle(1920, 1340, 300, 200), null),
			new DoodleInfo(0, 7, new Rectangle(2220, 1340, 100, 200), null),
			new DoodleInfo(0, 7, new Rectangle(2320, 1140, 400, 300), null),
			new DoodleInfo(0, 7, new Rectangle(2720, 1240, 200, 200), null),
			new DoodleInfo(0, 7, new Rectangle(2920, 1240, 200, 200), null),
			new DoodleInfo(0, 7, new Rectangle(3120, 1140, 200, 200), null),
			new DoodleInfo(0, 7, new Rectangle(3320, 1140, 200, 200), null),
			new DoodleInfo(0, 7, new Rectangle(1420, 1440, 200, 200), null),
			new DoodleInfo(0, 7, new Rectangle(2320, 1440, 600, 300), null),
			new DoodleInfo(0, 7, new Rectangle(2920, 1440, 200, 200), null),
			new DoodleInfo(0, 7, new Rectangle(3120, 1340, 500, 400), null),
			new DoodleInfo(0, 7, new Rectangle(3620, 1640, 100, 100), null),

			new DoodleInfo(0, 8, new Rectangle(3620, 1340, 200, 300), new Rectangle(733, 366, 66, 100)),
			new DoodleInfo(0, 8, new Rectangle(1220, 1640, 300, 300), null),
			new DoodleInfo(0, 8, new Rectangle(1520, 1640, 100, 200), null),
			new DoodleInfo(0, 8, new Rectangle(1620, 1540, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(1820, 1540, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(2020, 1540, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(2220, 1540, 100, 200), null),
			new DoodleInfo(0, 8, new Rectangle(1520, 1840, 100, 100), null),
			new DoodleInfo(0, 8, new Rectangle(1620, 1740, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(1820, 1740, 300, 200), null),
			new DoodleInfo(0, 8, new Rectangle(2120, 1740, 300, 200), null),
			new DoodleInfo(0, 8, new Rectangle(2420, 1740, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(2620, 1740, 300, 100), null),
			new DoodleInfo(0, 8, new Rectangle(2920, 1640, 100, 200), null),
			new DoodleInfo(0, 8, new Rectangle(3020, 1640, 100, 200), null),
			new DoodleInfo(0, 8, new Rectangle(1220, 1940, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(1420, 1940, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(1620, 1940, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(1820, 1940, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(2020, 1940, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(2220, 1940, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(2420, 1940, 200, 200), null),
			new DoodleInfo(0, 8, new Rectangle(2620, 1840, 300, 300), null),
			new DoodleInfo(0, 8, new Rectangle(2920, 1840, 200, 300), null),
			new DoodleInfo(0, 8, new Rectangle(3120, 1740, 300, 400), null),
			new DoodleInfo(0, 8, new Rectangle(3420, 1740, 300, 400), null),
			new DoodleInfo(0, 8, new Rectangle(3720, 1640, 100, 500), null),

			new DoodleInfo(1, 9, new Rectangle(20, 240, 600, 400), new Rectangle(600, 466, 200, 133)),
			new DoodleInfo(1, 9, new Rectangle(620, 240, 200, 200), null),
			new DoodleInfo(1, 9, new Rectangle(820, 240, 200, 200), null),
			new DoodleInfo(1, 9, new Rectangle(1020, 240, 200, 200), null),
			new DoodleInfo(1, 9, new Rectangle(1220, 240, 200, 200), null),
			new DoodleInfo(1, 9, new Rectangle(1420, 240, 200, 200), null),
			new DoodleInfo(1, 9, new Rectangle(1620, 240, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(1620, 340, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(1720, 240, 200, 100), null),
			new DoodleInfo(1, 9, new Rectangle(1720, 340, 200, 100), null),
			new DoodleInfo(1, 9, new Rectangle(620, 440, 200, 200), null),
			new DoodleInfo(1, 9, new Rectangle(820, 440, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(920, 440, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(1020, 440, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(1120, 440, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(1220, 440, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(1320, 440, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(1420, 440, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(820, 540, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(920, 540, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(1020, 540, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(920, 640, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(1020, 640, 100, 100), null),
			new DoodleInfo(1, 9, new Rectangle(20, 640, 500, 300), null),
			new DoodleInfo(1, 9, new Rectangle(520, 640, 400, 300), null),
			new DoodleInfo(1, 9, new Rectangle(920, 740, 800, 200), null),
			new DoodleInfo(1, 9, new Rectangle(1120, 540, 400, 200), null),
			new DoodleInfo(1, 9, new Rectangle(1520, 440, 300, 300), null),

			new DoodleInfo(1, 10, new Rectangle(20, 940, 500, 500), new Rectangle(100, 0, 166, 166)),
			new DoodleInfo(1, 10, new Rectangle(1820, 440, 100, 300), null),
			new DoodleInfo(1, 10, new Rectangle(1720, 740, 200, 200), null),
			new DoodleInfo(1, 10, new Rectangle(520, 940, 500, 400), null),
			new DoodleInfo(1, 10, new Rectangle(1020, 940, 700, 100), null),
			new DoodleInfo(1, 10, new Rectangle(1720, 940, 200, 100), null),
			new DoodleInfo(1, 10, new Rectangle(1020, 1040, 200, 100), null),
			new DoodleInfo(1, 10, new Rectangle(1220, 1040, 400, 200), null),
			new DoodleInfo(1, 10, new Rectangle(1620, 1040, 300, 200), null),
			new DoodleInfo(1, 10, new Rectangle(1020, 1140, 200, 200), null),
			new DoodleInfo(1, 10, new Rectangle(1220, 1240, 200, 100), null),
			new DoodleInfo(1, 10, new Rectangle(1420, 1240, 300, 200), null),
			new DoodleInfo(1, 10, new Rectangle(1720, 1240, 100, 200), null),
			new DoodleInfo(1, 10, new Rectangle(1820, 1240, 100, 200), null),
			new DoodleInfo(1, 10, new Rectangle(20, 1440, 300, 200), null),
			new DoodleInfo(1, 10, new Rectangle(320, 1440, 200, 200), null),
			new DoodleInfo(1, 10, new Rectangle(520, 1340, 300, 300), null),
			new DoodleInfo(1, 10, new Rectangle(820, 1340, 300, 300), null),
			new DoodleInfo(1, 10, new Rectangle(1120, 1340, 300, 200), null),
			new DoodleInfo(1, 10, new Rectangle(1420, 1440, 100, 200), null),

			new DoodleInfo(1, 11, new Rectangle(20, 1840, 300, 300), new Rectangle(133, 166, 100, 100)),
			new DoodleInfo(1, 11, new Rectangle(20, 1640, 300, 200), null),
			new DoodleInfo(1, 11, new Rectangle(320, 1640, 300, 500), null),
			new DoodleInfo(1, 11, new Rectangle(620, 1640, 300, 500), null),
			new DoodleInfo(1, 11, new Rectangle(920, 1640, 400, 300), null),
			new DoodleInfo(1, 11, new Rectangle(920, 1940, 400, 200), null),
			new DoodleInfo(1, 11, new Rectangle(1120, 1540, 100, 100), null),
			new DoodleInfo(1, 11, new Rectangle(1220, 1540, 200, 100), null),
			new DoodleInfo(1, 11, new Rectangle(1320, 1640, 200, 200), null),
			new DoodleInfo(1, 11, new Rectangle(1320, 1840, 100, 100), null),
			new DoodleInfo(1, 11, new Rectangle(1320, 1940, 100, 200), null),
			new DoodleInfo(1, 11, new Rectangle(1420, 1840, 200, 200), null),
			new DoodleInfo(1, 11, new Rectangle(1520, 1440, 400, 400), null),

			new DoodleInfo(1, 12, new Rectangle(3520, 240, 300, 400), new Rectangle(133, 266, 100, 133)),
			new DoodleInfo(1, 12, new Rectangle(1920, 240, 200, 400), null),
			new DoodleInfo(1, 12, new Rectangle(2120, 240, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(2120, 340, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(2220, 240, 200, 200), null),
			new DoodleInfo(1, 12, new Rectangle(2420, 240, 200, 200), null),
			new DoodleInfo(1, 12, new Rectangle(2620, 240, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(2620, 340, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(2720, 240, 200, 200), null),
			new DoodleInfo(1, 12, new Rectangle(2920, 240, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(2920, 340, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(3020, 240, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(3020, 340, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(3120, 240, 200, 200), null),
			new DoodleInfo(1, 12, new Rectangle(3320, 240, 200, 200), null),
			new DoodleInfo(1, 12, new Rectangle(1920, 640, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(2020, 640, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(1920, 740, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(2020, 740, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(2120, 440, 500, 400), null),
			new DoodleInfo(1, 12, new Rectangle(1920, 840, 500, 300), null),
			new DoodleInfo(1, 12, new Rectangle(2620, 440, 500, 300), null),
			new DoodleInfo(1, 12, new Rectangle(2620, 740, 400, 100), null),
			new DoodleInfo(1, 12, new Rectangle(3020, 740, 100, 100), null),
			new DoodleInfo(1, 12, new Rectangle(3120, 440, 400, 200), null),
			new DoodleInfo(1, 12, new Rectangle(3120, 640, 300, 200), null),
			new DoodleInfo(1, 12, new Rectangle(3420, 640, 400, 400), null),

			new DoodleInfo(1, 13, new Rectangle(3120, 1540, 700, 600), new Rectangle(100, 400, 233, 200)),
			new DoodleInfo(1, 13, new Rectangle(2420, 840, 300, 200), null),
			new DoodleInfo(1, 13, new Rectangle(2720, 840, 200, 200), null),
			new DoodleInfo(1, 13, new Rectangle(2920, 840, 500, 600), null),
			new DoodleInfo(1, 13, new Rectangle(1920, 1140, 300, 300), null),
			new DoodleInfo(1, 13, new Rectangle(2220, 1140, 200, 200), null),
			new DoodleInfo(1, 13, new Rectangle(2420, 1040, 300, 300), null),
			new DoodleInfo(1, 13, new Rectangle(2720, 1040, 200, 300), null),
			new DoodleInfo(1, 13, new Rectangle(3420, 1040, 200, 200), null),
			new DoodleInfo(1, 13, new Rectangle(3620, 1040, 200, 200), null),
			new DoodleInfo(1, 13, new Rectangle(3420, 1240, 400, 200), null),
			new DoodleInfo(1, 13, new Rectangle(1920, 1440, 400, 500), null),
			new DoodleInfo(1, 13, new Rectangle(2320, 1340, 400, 600), null),
			new DoodleInfo(1, 13, new Rectangle(2720, 1340, 200, 100), null),
			new DoodleInfo(1, 13, new Rectangle(2720, 1440, 300, 400), null),
			new DoodleInfo(1, 13, new Rectangle(3020, 1440, 100, 100), null),
			new DoodleInfo(1, 13, new Rectangle(3120, 1440, 700, 100), null),
			new DoodleInfo(1, 13, new Rectangle(3020, 1540, 100, 300), null),
			new DoodleInfo(1, 13, new Rectangle(1420, 2040, 200, 100), null),
			new DoodleInfo(1, 13, new Rectangle(1620, 1840, 300, 300), null),
			new DoodleInfo(1, 13, new Rectangle(1920, 1940, 400, 200), null),
			new DoodleInfo(1, 13, new Rectangle(2320, 1940, 200, 200), null),
			new DoodleInfo(1, 13, new Rectangle(2520, 1940, 200, 200), null),
			new DoodleInfo(1, 13, new Rectangle(2720, 1840, 100, 300), null),
			new DoodleInfo(1, 13, new Rectangle(2820, 1840, 300, 300), null),
			new DoodleInfo(1, 13, new Rectangle(2220, 1340, 100, 100), null),

			new DoodleInfo(2, 14, new Rectangle(20, 240, 300, 700), new Rectangle(233, 166, 100, 233)),
			new DoodleInfo(2, 14, new Rectangle(320, 240, 400, 300), null),
			new DoodleInfo(2, 14, new Rectangle(720, 240, 300, 300), null),
			new DoodleInfo(2, 14, new Rectangle(1020, 240, 300, 500), null),
			new DoodleInfo(2, 14, new Rectangle(1320, 240, 300, 500), null),
			new DoodleInfo(2, 14, new Rectangle(1620, 240, 300, 600), null),
			new DoodleInfo(2, 14, new Rectangle(320, 540, 300, 300), null),
			new DoodleInfo(2, 14, new Rectangle(620, 540, 400, 300), null),
			new DoodleInfo(2, 14, new Rectangle(320, 840, 500, 200), null),
			new DoodleInfo(2, 14, new Rectangle(820, 840, 200, 200), null),
			new DoodleInfo(2, 14, new Rectangle(1020, 740, 600, 400), null),
			new DoodleInfo(2, 14, new Rectangle(1620, 840, 200, 300), null),
			new DoodleInfo(2, 14, new Rectangle(1820, 840, 100, 300), null),
			new DoodleInfo(2, 14, new Rectangle(20, 940, 300, 300), null),
			new DoodleInfo(2, 14, new Rectangle(320, 1040, 300, 200), null),
			new DoodleInfo(2, 14, new Rectangle(620, 1040, 400, 500), null),
			new DoodleInfo(2, 14, new Rectangle(1020, 1140, 300, 200), null),
			new DoodleInfo(2, 14, new Rectangle(1320, 1140, 200, 200), null),

			new DoodleInfo(2, 15, new Rectangle(20, 1840, 300, 300), new Rectangle(466, 433, 100, 100)),
			new DoodleInfo(2, 15, new Rectangle(20, 1240, 400, 400), null),
			new DoodleInfo(2, 15, new Rectangle(420, 1240, 200, 300), null),
			new DoodleInfo(2, 15, new Rectangle(420, 1540, 200, 100), null),
			new DoodleInfo(2, 15, new Rectangle(20, 1640, 300, 200), null),
			new DoodleInfo(2, 15, new Rectangle(320, 1640, 300, 500), null),
			new DoodleInfo(2, 15, new Rectangle(620, 1540, 300, 300), null),
			new DoodleInfo(2, 15, new Rectangle(620, 1840, 300, 300), null),
			new DoodleInfo(2, 15, new Rectangle(920, 1540, 300, 300), null),
			new DoodleInfo(2, 15, new Rectangle(920, 1840, 300, 300), null),
			new DoodleInfo(2, 15, new Rectangle(1020, 1340, 200, 200), null),
			new DoodleInfo(2, 15, new Rectangle(1220, 1340, 300, 400), null),
			new DoodleInfo(2, 15, new Rectangle(1220, 1740, 300, 400), null),
			new DoodleInfo(2, 15, new Rectangle(1520, 1140, 400, 700), null),
			new DoodleInfo(2, 15, new Rectangle(1520, 1840, 500, 300), null),
			new DoodleInfo(2, 15, new Rectangle(1920, 1340, 200, 400), null),
			new DoodleInfo(2, 15, new Rectangle(1920, 1740, 100, 100), null),
			new DoodleInfo(2, 15, new Rectangle(2020, 1740, 400, 400), null),

			new DoodleInfo(2, 16, new Rectangle(3520, 240, 300, 300), new Rectangle(266, 0, 100, 100)),
			new DoodleInfo(2, 16, new Rectangle(1920, 240, 300, 300), null),
			new DoodleInfo(2, 16, new Rectangle(2220, 240, 400, 200), null),
			new DoodleInfo(2, 16, new Rectangle(2620, 240, 900, 200), null),
			new DoodleInfo(2, 16, new Rectangle(1920, 540, 300, 400), null),
			new DoodleInfo(2, 16, new Rectangle(2220, 440, 400, 400), null),
			new DoodleInfo(2, 16, new Rectangle(2620, 440, 400, 400), null),
			new DoodleInfo(2, 16, new Rectangle(3020, 440, 300, 200), null),
			new DoodleInfo(2, 16, new Rectangle(3320, 440, 200, 200), null),
			new DoodleInfo(2, 16, new Rectangle(3020, 640, 100, 200), null),
			new DoodleInfo(2, 16, new Rectangle(3120, 640, 200, 200), null),
			new DoodleInfo(2, 16, new Rectangle(3320, 640, 200, 200), null),
			new DoodleInfo(2, 16, new Rectangle(3520, 540, 300, 400), null),
			new DoodleInfo(2, 16, new Rectangle(2220, 840, 100, 100), null),
			new DoodleInfo(2, 16, new Rectangle(2320, 840, 300, 400), null),
			new DoodleInfo(2, 16, new Rectangle(2620, 840, 400, 300), null),
			new DoodleInfo(2, 16, new Rectangle(3020, 840, 400, 300), null),
			new DoodleInfo(2, 16, new Rectangle(3420, 840, 100, 100), null),
			new DoodleInfo(2, 16, new Rectangle(3420, 940, 400, 300), null),
			new DoodleInfo(2, 16, new Rectangle(1920, 940, 200, 100), null),
			new DoodleInfo(2, 16, new Rectangle(2120, 940, 200, 300), null),
			new DoodleInfo(2, 16, new Rectangle(1920, 1040, 200, 300), null),
			new DoodleInfo(2, 16, new Rectangle(2120, 1240, 300, 300), null),
			new DoodleInfo(2, 16, new Rectangle(2120, 1540, 300, 200), null),
			new DoodleInfo(2, 16, new Rectangle(2420, 1240, 200, 300), null),
			new DoodleInfo(2, 16, new Rectangle(2620, 1140, 400, 400), null),
			new DoodleInfo(2, 16, new Rectangle(3020, 1140, 400, 400), null),
			new DoodleInfo(2, 16, new Rectangle(3420, 1240, 400, 200), null),

			new DoodleInfo(2, 17, new Rectangle(3420, 1840, 400, 300), new Rectangle(333, 100, 133, 100)),
			new DoodleInfo(2, 17, new Rectangle(3420, 1440, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(3620, 1440, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(3420, 1640, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(3620, 1640, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(2420, 1540, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(2620, 1540, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(2820, 1540, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(3020, 1540, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(3220, 1540, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(2420, 1740, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(2620, 1740, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(2820, 1740, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(3020, 1740, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(3220, 1740, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(2420, 1940, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(2620, 1940, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(2820, 1940, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(3020, 1940, 200, 200), null),
			new DoodleInfo(2, 17, new Rectangle(3220, 1940, 200, 200), null),

			new DoodleInfo(3, 18, new Rectangle(20, 240, 300, 300), new Rectangle(366, 0, 100, 100)),
			new DoodleInfo(3, 18, new Rectangle(320, 240, 300, 300), null),
			new DoodleInfo(3, 18, new Rectangle(620, 240, 400, 400), null),
			new DoodleInfo(3, 18, new Rectangle(1020, 240, 300, 400), null),
			new DoodleInfo(3, 18, new Rectangle(1320, 240, 500, 400), null),
			new DoodleInfo(3, 18, new Rectangle(1820, 240, 600, 500), null),
			new DoodleInfo(3, 18, new Rectangle(2420, 240, 700, 500), null),
			new DoodleInfo(3, 18, new Rectangle(3120, 240, 200, 200), null),
			new DoodleInfo(3, 18, new Rectangle(3120, 440, 200, 100), null),
			new DoodleInfo(3, 18, new Rectangle(3120, 540, 100, 200), null),
			new DoodleInfo(3, 18, new Rectangle(20, 540, 400, 600), null),
			new DoodleInfo(3, 18, new Rectangle(420, 540, 200, 200), null),
			new DoodleInfo(3, 18, new Rectangle(420, 740, 200, 300), null),
			new DoodleInfo(3, 18, new Rectangle(420, 1040, 200, 100), null),
			new DoodleInfo(3, 18, new Rectangle(620, 640, 300, 300), null),
			new DoodleInfo(3, 18, new Rectangle(620, 940, 300, 200), null),
			new DoodleInfo(3, 18, new Rectangle(920, 640, 300, 200), null),
			new DoodleInfo(3, 18, new Rectangle(920, 840, 200, 100), null),
			new DoodleInfo(3, 18, new Rectangle(1120, 840, 100, 100), null),
			new DoodleInfo(3, 18, new Rectangle(920, 940, 300, 200), null),
			new DoodleInfo(3, 18, new Rectangle(1220, 640, 500, 400), null),
			new DoodleInfo(3, 18, new Rectangle(1720, 640, 100, 100), null),
			new DoodleInfo(3, 18, new Rectangle(1720, 740, 300, 300), null),
			new DoodleInfo(3, 18, new Rectangle(2020, 740, 300, 300), null),
			new DoodleInfo(3, 18, new Rectangle(2320, 740, 200, 300), null),
			new DoodleInfo(3, 18, new Rectangle(2520, 740, 500, 300), null),

			new DoodleInfo(3, 19, new Rectangle(20, 1640, 400, 500), new Rectangle(333, 200, 133, 166)),
			new DoodleInfo(3, 19, new Rectangle(20, 1140, 300, 300), null),
			new DoodleInfo(3, 19, new Rectangle(320, 1140, 300, 300), null),
			new DoodleInfo(3, 19, new Rectangle(620, 1140, 200, 300), null),
			new DoodleInfo(3, 19, new Rectangle(820, 1140, 400, 300), null),
			new DoodleInfo(3, 19, new Rectangle(1220, 1040, 400, 400), null),
			new DoodleInfo(3, 19, new Rectangle(1620, 1040, 300, 500), null),
			new DoodleInfo(3, 19, new Rectangle(20, 1440, 300, 200), null),
			new DoodleInfo(3, 19, new Rectangle(320, 1440, 100, 200), null),
			new DoodleInfo(3, 19, new Rectangle(420, 1440, 800, 700), null),
			new DoodleInfo(3, 19, new Rectangle(1220, 1440, 200, 100), null),
			new DoodleInfo(3, 19, new Rectangle(1220, 1540, 200, 100), null),
			new DoodleInfo(3, 19, new Rectangle(1420, 1440, 200, 200), null),
			new DoodleInfo(3, 19, new Rectangle(1620, 1540, 100, 100), null),
			new DoodleInfo(3, 19, new Rectangle(1220, 1640, 500, 500), null),
			new DoodleInfo(3, 19, new Rectangle(1720, 1540, 200, 300), null),
			new DoodleInfo(3, 19, new Rectangle(1720, 1840, 500, 300), null),
			new DoodleInfo(3, 19, new Rectangle(2220, 1840, 200, 300), null),
			new DoodleInfo(3, 19, new Rectangle(1920, 1340, 200, 200), null),
			new DoodleInfo(3, 19, new Rectangle(2120, 1340, 300, 200), null),
			new DoodleInfo(3, 19, new Rectangle(1920, 1540, 300, 300), null),
			new DoodleInfo(3, 19, new Rectangle(2220, 1640, 200, 200), null),

			new DoodleInfo(3, 20, new Rectangle(3520, 240, 300, 200), new Rectangle(333, 366, 100, 66)),
			new DoodleInfo(3, 20, new Rectangle(3320, 240, 200, 300), null),
			new DoodleInfo(3, 20, new Rectangle(3520, 440, 300, 400), null),
			new DoodleInfo(3, 20, new Rectangle(3220, 540, 300, 200), null),

			new DoodleInfo(3, 21, new Rectangle(3420, 1740, 400, 400), new Rectangle(333, 433, 133, 133)),
			new DoodleInfo(3, 21, new Rectangle(3020, 740, 500, 400), null),
			new DoodleInfo(3, 21, new Rectangle(3520, 840, 300, 200), null),
			new DoodleInfo(3, 21, new Rectangle(1920, 1040, 200, 200), null),
			new DoodleInfo(3, 21, new Rectangle(1920, 1240, 100, 100), null),
			new DoodleInfo(3, 21, new Rectangle(2020, 1240, 100, 100), null),
			new DoodleInfo(3, 21, new Rectangle(2120, 1040, 300, 300), null),
			new DoodleInfo(3, 21, new Rectangle(2420, 1040, 400, 300), null),
			new DoodleInfo(3, 21, new Rectangle(2820, 1040, 200, 300), null),
			new DoodleInfo(3, 21, new Rectangle(3020, 1140, 500, 200), null),
			new DoodleInfo(3, 21, new Rectangle(3520, 1040, 300, 300), null),
			new DoodleInfo(3, 21, new Rectangle(2420, 1340, 200, 200), null),
			new DoodleInfo(3, 21, new Rectangle(2220, 1540, 200, 100), null),
			new DoodleInfo(3, 21, new Rectangle(2420, 1540, 200, 200), null),
			new DoodleInfo(3, 21, new Rectangle(2620, 1340, 500, 400), null),
			new DoodleInfo(3, 21, new Rectangle(3120, 1340, 300, 200), null),
			new DoodleInfo(3, 21, new Rectangle(3420, 1340, 400, 400), null),
			new DoodleInfo(3, 21, new Rectangle(2420, 1740, 200, 400), null),
			new DoodleInfo(3, 21, new Rectangle(2620, 1740, 500, 400), null),
			new DoodleInfo(3, 21, new Rectangle(3120, 1540, 300, 600), null),

			new DoodleInfo(4, 22, new Rectangle(20, 240, 300, 400), new Rectangle(466, 0, 100, 133)),
			new DoodleInfo(4, 22, new Rectangle(320, 240, 500, 400), null),
			new DoodleInfo(4, 22, new Rectangle(820, 240, 500, 400), null),
			new DoodleInfo(4, 22, new Rectangle(1320, 240, 400, 400), null),
			new DoodleInfo(4, 22, new Rectangle(1720, 240, 400, 300), null),
			new DoodleInfo(4, 22, new Rectangle(20, 640, 600, 700), null),
			new DoodleInfo(4, 22, new Rectangle(620, 640, 400, 600), null),
			new DoodleInfo(4, 22, new Rectangle(1020, 640, 400, 500), null),
			new DoodleInfo(4, 22, new Rectangle(1420, 640, 200, 300), null),

			new DoodleInfo(4, 23, new Rectangle(20, 1640, 700, 500), new Rectangle(466, 166, 233, 166)),
			new DoodleInfo(4, 23, new Rectangle(20, 1340, 300, 300), null),
			new DoodleInfo(4, 23, new Rectangle(320, 1340, 300, 300), null),
			new DoodleInfo(4, 23, new Rectangle(620, 1240, 300, 400), null),
			new DoodleInfo(4, 23, new Rectangle(920, 1240, 100, 200), null),
			new DoodleInfo(4, 23, new Rectangle(920, 1440, 100, 200), null),
			new DoodleInfo(4, 23, new Rectangle(1020, 1140, 400, 300), null),
			new DoodleInfo(4, 23, new Rectangle(1420, 1340, 100, 100), null),
			new DoodleInfo(4, 23, new Rectangle(720, 1640, 300, 500), null),
			new DoodleInfo(4, 23, new Rectangle(1020, 1840, 200, 300), null),
			new DoodleInfo(4, 23, new Rectangle(1020, 1440, 500, 400), null),
			new DoodleInfo(4, 23, new Rectangle(1420, 940, 400, 200), null),
			new DoodleInfo(4, 23, new Rectangle(1420, 1140, 300, 200), null),
			new DoodleInfo(4, 23, new Rectangle(1720, 1140, 200, 200), null),

			new DoodleInfo(4, 24, new Rectangle(3420, 240, 400, 500), new Rectangle(566, 0, 133, 166)),
			new DoodleInfo(4, 24, new Rectangle(2120, 240, 300, 300), null),
			new DoodleInfo(4, 24, new Rectangle(2420, 240, 200, 300), null),
			new DoodleInfo(4, 24, new Rectangle(2620, 240, 400, 300), null),
			new DoodleInfo(4, 24, new Rectangle(3020, 240, 400, 300), null),
			new DoodleInfo(4, 24, new Rectangle(1720, 540, 100, 100), null),
			new DoodleInfo(4, 24, new Rectangle(1620, 640, 200, 200), null),
			new DoodleInfo(4, 24, new Rectangle(1620, 840, 100, 100), null),
			new DoodleInfo(4, 24, new Rectangle(1720, 840, 100, 100), null),
			new DoodleInfo(4, 24, new Rectangle(1820, 540, 300, 300), null),
			new DoodleInfo(4, 24, new Rectangle(1820, 840, 300, 300), null),
			new DoodleInfo(4, 24, new Rectangle(2120, 540, 400, 400), null),
			new DoodleInfo(4, 24, new Rectangle(2520, 540, 300, 400), null),
			new DoodleInfo(4, 24, new Rectangle(2820, 540, 200, 100), null),
			new DoodleInfo(4, 24, new Rectangle(3020, 540, 200, 100), null),
			new DoodleInfo(4, 24, new Rectangle(3220, 540, 200, 100), null),
			new DoodleInfo(4, 24, new Rectangle(2820, 640, 100, 200), null),
			new DoodleInfo(4, 24, new Rectangle(2920, 640, 200, 200), null),
			new DoodleInfo(4, 24, new Rectangle(3120, 640, 300, 200), null),
			new DoodleInfo(4, 24, new Rectangle(3420, 740, 400, 100), null),

			new DoodleInfo(4, 25, new Rectangle(3520, 1840, 300, 300), new Rectangle(466, 333, 100, 100)),
			new DoodleInfo(4, 25, new Rectangle(1220, 1840, 300, 300), null),
			new DoodleInfo(4, 25, new Rectangle(1520, 1840, 400, 300), null),
			new DoodleInfo(4, 25, new Rectangle(1920, 1840, 300, 300), null),
			new DoodleInfo(4, 25, new Rectangle(2220, 1840, 300, 300), null),
			new DoodleInfo(4, 25, new Rectangle(2520, 1840, 300, 300), null),
			new DoodleInfo(4, 25, new Rectangle(2820, 1840, 300, 300), null),
			new DoodleInfo(4, 25, new Rectangle(3120, 1840, 400, 300), null),
			new DoodleInfo(4, 25, new Rectangle(1520, 1340, 400, 500), null),
			new DoodleInfo(4, 25, new Rectangle(1920, 1340, 300, 500), null),
			new DoodleInfo(4, 25, new Rectangle(2220, 1340, 400, 500), null),
			new DoodleInfo(4, 25, new Rectangle(2620, 1340, 600, 500), null),
			new DoodleInfo(4, 25, new Rectangle(3220, 1240, 600, 600), null),
			new DoodleInfo(4, 25, new Rectangle(1920, 1140, 200, 200), null),
			new DoodleInfo(4, 25, new Rectangle(2120, 940, 300, 400), null),
			new DoodleInfo(4, 25, new Rectangle(2420, 940, 400, 400), null),
			new DoodleInfo(4, 25, new Rectangle(2820, 840, 300, 500), null),
			new DoodleInfo(4, 25, new Rectangle(3120, 840, 700, 400), null),
			new DoodleInfo(4, 25, new Rectangle(3120, 1240, 100, 100), null),

			new DoodleInfo(5, -1, new Rectangle(0, 0, 3840, 220), null)
		};

		/// <summary>
		/// Static field initializers run in textual order, so this must stay below DOODLE_ELEMS.
		/// Moved above it, the array would still be null when this runs, and type initialization
		/// would fail.
		/// </summary>
		public static readonly int DOODLE_ELEM_COUNT = DOODLE_ELEMS.Length;
	}
}
