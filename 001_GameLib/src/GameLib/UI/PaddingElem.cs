using Microsoft.Xna.Framework;
using GameLib.Animation;
using Microsoft.Xna.Framework.Graphics;

namespace GameLib.UI
{
	/// <summary>
	/// An invisible element that only reserves paddingX by paddingY of space in a line.
	/// </summary>
	public class PaddingElem : AtomicElem
	{
		public PaddingElem(float paddingX, float paddingY) : base(Color.White)
		{
			mBounds = new Vector2(paddingX, paddingY);
		}
		
		protected override void calculatePos()
		{
			// do nothing, because this elem has no real calculated position
		}

		public override void draw(SpriteBatch spriteBatch)
		{
			// do nothing, because this elem has nothing to draw
		}
	}
}
