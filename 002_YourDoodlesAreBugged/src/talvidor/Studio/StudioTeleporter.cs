/*
 * Represents one entry or exit teleporter placed in the studio. It draws a spiral sprite that
 * spins through a looping RotateAnimation2D, keeps its 100×100 rectangle centered on its position,
 * and limits where it can be moved. The spin starts in the constructor at a random angle, and the
 * two types turn in opposite directions. A teleporter is saved as its type's int and then its
 * position, and it is read back in the same order; Buddy holds a link to another teleporter.
 */
using System;
using GameLib.Animation;
using GameLib.IO;
using GameLib.SafeAsset;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace talvidor.Studio {
	public class StudioTeleporter : ElemBase, RotateAnimationTarget2D {
		public const int SIZE = 100;
		private SafeTexture2D mSprite;
		private RotateAnimation2D mAnimation;
		public StudioTeleporter mBuddy;
		private float mRotation;
		private Type mType;

		public StudioTeleporter Buddy {
			get { return mBuddy; }
			set { mBuddy = value; }
		}

		/// <summary>
		/// Keeps mPosRect's top-left corner 50 (half of SIZE) up and left of the center. The
		/// rectangle is only updated when the position actually changes.
		/// </summary>
		public override Vector2 Pos {
			set {
				if (mPos != value) {
					base.Pos = value;
					mPosRect.X = (int) (mPos.X - 50);
					mPosRect.Y = (int) (mPos.Y - 50);
				}
			}
		}

		public float Rotation {
			get { return mRotation; }
			set { mRotation = value; }
		}

		public Type MyType { get { return mType; } }

		public StudioTeleporter(Type type, Vector2 pos, LiceGame myGame) 
		: base(pos, new Vector2(40, 40),
				new Rectangle((int) pos.X - 50, (int) pos.Y - 50 - 3, SIZE, SIZE)) {
			mType = type;
			mSprite = SafeTexture2D.get("Images/Teleport Spiral", myGame.Content);
			mAnimation = new RotateAnimation2D();
			// ENTRY uses -2π and EXIT uses +2π, so the two kinds spin opposite ways.
			var direction = (mType == Type.ENTRY) ? -2 * (float) Math.PI : 2 * (float) Math.PI;
			mAnimation.rotateBy(this, Teleporter.ROTATION_DURATION, 1.0f, (float) LiceGame.sRandom.NextDouble() * 2 * (float) Math.PI, direction);
			mAnimation.Loop = true;
			mAnimation.start();
		}

		/// <summary>
		/// C# evaluates arguments left to right, so the int type is read before the Vector2,
		/// matching the order that write uses.
		/// </summary>
		public StudioTeleporter(TypedReader reader, LiceGame myGame) : this((Type) reader.readInt(), reader.readVector2(), myGame) {
		}

		public void write(TypedWriter writer) {
			writer.write((int) mType);
			writer.write(mPos);
		}

		public void update(float elapsedSeconds) {
			mAnimation.update(elapsedSeconds);
		}

		public void draw(SpriteBatch spriteBatch) {
			spriteBatch.Draw(mSprite.Asset, mPos, (mType == Type.ENTRY) ? Teleporter.SOURCE_RECT_ENTRY : Teleporter.SOURCE_RECT_EXIT, Color.White, mRotation, mOrigin, 1, SpriteEffects.None, 0);
		}

		/// <summary>
		/// Returns 1 for each axis where the moved center stays inside the limits, else 0. For
		/// example, X=120 with delta.X=-30 gives 90, which is below SIZE (100), so the X flag is 0.
		/// The lower Y limit is SIZE/2 = 50.
		/// </summary>
		public override Point getMoveRestrictionsForDelta(Vector2 delta) {
			Vector2 newPos = mPos + delta;
			return new Point(newPos.X >= 0 + SIZE && newPos.X <= 3740 ? 1 : 0,
				newPos.Y >= 0 + (SIZE / 2) && newPos.Y <= 2110 ? 1 : 0);
		}

		public enum Type { ENTRY = 0, EXIT = 1 };
	}
}
