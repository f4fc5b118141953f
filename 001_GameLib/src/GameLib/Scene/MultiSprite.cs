// GameLib.Scene: a sprite of stacked named layers, each showing one frame of a texture strip.
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GameLib.SafeAsset;


namespace GameLib.Scene {
	public class MultiSprite {
		public class Layer {
			private SafeTexture2D mTexture;
			/// <summary>
			/// One source rectangle per frame; CurrentFrame indexes it without a range check, so an
			/// index outside the array throws when the layer is drawn or measured.
			/// </summary>
			private Rectangle[] mFrameSourceRects;
			private int mCurrentFrame;

			public int CurrentFrame {
				set { mCurrentFrame = value; }
			}

			public Layer(SafeTexture2D texture, Rectangle[] frameSourceRects) {
				mTexture = texture;
				mFrameSourceRects = frameSourceRects;
			}

			/// <summary>Returns (width, height) of the current frame.</summary>
			public Vector2 getCurrentBounds() {
				Rectangle rect = mFrameSourceRects[mCurrentFrame];
				return new Vector2(rect.Width, rect.Height);
			}

			public void draw(SpriteBatch spriteBatch, Vector2 pos, Color color, float scale) {
				Rectangle rect = mFrameSourceRects[mCurrentFrame];
				// The origin is the frame's centre, computed with integer division (width 5 gives
				// 2), so pos is where the centre lands and scale grows the frame around it.
				spriteBatch.Draw(mTexture.Asset, pos, rect, color, 0f, new Vector2(rect.Width / 2, rect.Height / 2), scale, SpriteEffects.None, 0f);
			}
		}

		private List<Layer> mLayers = new List<Layer>();
		private Dictionary<string, Layer> mLayersByName = new Dictionary<string, Layer>();
		protected Vector2 mPos;
		protected Color mColor = Color.White;
		protected float mScale = 1f;


		public Vector2 Pos {
			get { return mPos;  }
			set { mPos = value; }
		}
		public float Alpha {
			// Only the alpha byte changes, truncated: 0.5 gives 127; the colour's RGB stay as they
			// are.
			set { mColor.A = (byte)(value * 255f); }
		}
		public float Scale {
			set { mScale = value; }
		}


		public void addLayer(string name, SafeTexture2D texture, params Rectangle[] frameSourceRects) {
			Layer layer = new Layer(texture, frameSourceRects);
			mLayers.Add(layer);
			// A reused name points the lookup at the newer layer, but both layers stay in mLayers
			// and are still drawn.
			mLayersByName[name] = layer;
		}

		public Layer getLayer(string name) {
			// An unknown name throws KeyNotFoundException.
			return mLayersByName[name];
		}

		/// <summary>Draws every layer's current frame centred on Pos.</summary>
		public void draw(SpriteBatch spriteBatch) {
			// Layers are drawn in the order they were added, all with the sprite's one position,
			// colour and scale.
			foreach (Layer layer in mLayers) {
				layer.draw(spriteBatch, mPos, mColor, mScale);
			}
		}
	}
}
