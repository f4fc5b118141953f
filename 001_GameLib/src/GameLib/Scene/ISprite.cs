// GameLib.Scene: a sprite that a UIBackground fades and draws with itself.
using Microsoft.Xna.Framework.Graphics;

namespace GameLib.Scene {
	public interface ISprite {
		float Alpha { set; }
		void draw(SpriteBatch spriteBatch);
	}
}
