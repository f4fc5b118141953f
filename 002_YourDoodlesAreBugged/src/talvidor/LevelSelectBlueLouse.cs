/*
 * Draws a louse on the level-select screen as two stacked sprite frames, and puts it at a fixed
 * spot once player data has loaded.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace talvidor
{
    public class LevelSelectBlueLouse : Louse
    {
        public LevelSelectBlueLouse(LiceGame myGame)
            : base(myGame, myGame.LevelSelect)
        {
        }

        public override void draw(SpriteBatch spriteBatch, float zoom)
        {
            // Frames face right as drawn and are mirrored for any other direction.
            SpriteEffects spriteEffects = mDir == Dir.RIGHT ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            // Both layers are drawn 5 pixels above the stored position.
            Vector2 pos = new Vector2(mPos.X, mPos.Y - 5);
            spriteBatch.Draw(
                mSprite.Asset,
                pos,
                SOURCE_RECTS[4],
                mColor,
                mRotation,
                ORIGIN,
                mScale,
                spriteEffects, 0);
            // The second frame goes on top of the tinted first one at the same spot, drawn in
            // white, so mColor changes only the lower layer.
            spriteBatch.Draw(
                mSprite.Asset,
                pos,
                SOURCE_RECTS[1],
                Color.White,
                mRotation,
                ORIGIN,
                mScale,
                spriteEffects, 0);
        }

        public Point initAfterPlayerDataLoad()
        {

            // Fixed start point; the same value is returned so the caller can use the position it
            // was placed at.
            Point pos = new Point(186, 161);
            init(pos, DoodleBase.CANVAS_WHITE, true);
            return pos;
        }
    }
}
