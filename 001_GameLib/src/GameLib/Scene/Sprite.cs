/*
 * Draws a texture, or part of one, at a position with rotation, uniform scale and tint, pivoting
 * about the centre of the source rectangle or texture. Color and Alpha are kept in step, so
 * setting either one updates the other. The animation target interfaces let colour, alpha,
 * rotation, scale and move animations drive these properties directly.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using GameLib.Animation;
using GameLib.SafeAsset;


namespace GameLib.Scene {
	public class Sprite : ISprite,
	                      ColorAnimationTarget, AlphaAnimationTarget, RotateAnimationTarget2D, UniformScaleAnimationTarget, MoveAnimationTarget2D {
		protected SafeTexture2D mTexture;
		protected Rectangle? mSourceRect;
		protected Vector2 mPos;
		protected Vector2 mOrigin;
		protected float mRotation;
		protected float mScale = 1f;
		protected Color mColor;
		protected float mAlpha;


		public Vector2 Pos {
			get { return mPos;    }
			set { mPos = value;   }
		}
		public Vector2 Origin {
			get { return mOrigin;  }
			set { mOrigin = value; }
		}
		public float Rotation {
			get { return mRotation;      }
			set { mRotation = value;  }
		}
		public float Scale {
			get { return mScale;      }
			set { mScale = value;  }
		}
		public Color Color {
			get { return mColor; }
			set { mColor = value; mAlpha = (float)mColor.A / 255f; }
		}
		public float Alpha {
			get { return mAlpha; }
			// Replaces only the alpha byte, the top 8 bits of PackedValue. For example, 0.5
			// becomes 127 after truncation.
			set { mAlpha = value; mColor.PackedValue = (0x00FFFFFFu & mColor.PackedValue) + (((uint)(value * 255f)) << 24); }
		}
		public int Width {
			get {
				// Uses the source rectangle's size when there is one, and otherwise the whole
				// texture's size.
				if(!mSourceRect.HasValue) return mTexture.Asset.Width;
				else return mSourceRect.Value.Width;
			}
		}
		public int Height {
			get {
				if(!mSourceRect.HasValue) return mTexture.Asset.Height;
				else return mSourceRect.Value.Height;
			}
		}
		public int TextureWidth {
			get { return mTexture.Asset.Width; }
		}
		public int TextureHeight {
			get { return mTexture.Asset.Height; }
		}


		public Sprite(String textureName, Vector2 pos, Color color, ContentManager content) {
			this.setTexture(textureName, null, content);
			mPos = pos;
			mColor = color;
			mAlpha = ((float)color.A) / 255f;
		}
		public Sprite(String textureName, Vector2 pos, Rectangle sourceRect, Color color, ContentManager content) {
			this.setTexture(textureName, sourceRect, content);
			mPos = pos;
			mColor = color;
			mAlpha = ((float)color.A) / 255f;
		}
		/// <summary>
		/// Leaves the texture null, so setTexture must run before any size query or draw.
		/// </summary>
		protected Sprite() { }

		public void setTexture(String textureName, ContentManager content) {
			this.setTexture(SafeTexture2D.get(textureName, content), null);
		}
		public void setTexture(String textureName, Rectangle? sourceRect, ContentManager content) {
			this.setTexture(SafeTexture2D.get(textureName, content), sourceRect);
		}
		public void setTexture(SafeTexture2D texture, Rectangle? sourceRect) {
			mTexture = texture;
			mSourceRect = sourceRect;
			if(mSourceRect.HasValue) {
				// Centres the origin and rounds half to even. For example, a width of 5 gives 2
				// and a width of 7 gives 4.
				mOrigin.X = (float)Math.Round(((double)mSourceRect.Value.Width)  / 2.0);
				mOrigin.Y = (float)Math.Round(((double)mSourceRect.Value.Height) / 2.0);
			} else {
				mOrigin.X = (float)Math.Round(((double)mTexture.Asset.Width)  / 2.0);
				mOrigin.Y = (float)Math.Round(((double)mTexture.Asset.Height) / 2.0);
			}
		}

		public void draw(SpriteBatch spriteBatch) {
			// Passing mOrigin makes mPos the point that rotation and scale pivot around.
			spriteBatch.Draw(mTexture.Asset, mPos, mSourceRect, mColor, mRotation, mOrigin, mScale, SpriteEffects.None, 0f);
		}
		public void draw(SpriteBatch spriteBatch, SpriteEffects effects) {
			spriteBatch.Draw(mTexture.Asset, mPos, mSourceRect, mColor, mRotation, mOrigin, mScale, effects, 0f);
		}


		// ### MoveAnimationTarget2D             ### //
		public void setPos(float x, float y) {
			// Sets both coordinates in place without building a new Vector2.
			mPos.X = x;
			mPos.Y = y;
		}
	}
}
