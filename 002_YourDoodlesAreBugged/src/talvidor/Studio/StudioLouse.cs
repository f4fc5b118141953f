namespace talvidor.Studio
{
    using System;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using GameLib.IO;
    using GameLib.SafeAsset;
    using GameLib;
    
    /// <summary>
    /// This class behaves differently depending on the mode of the editor. In PLAYBACK, it acts just like a real Louse (though it is still a studio component). In all other modes, 
    /// it may be moved, and represents an initial spawn point for real louse subjects.
    /// </summary>
    public class StudioLouse : ElemBase 
    {

        /* ============ */
        /* Constants. */
        /* ============ */
        private const int SIZE = 60;

        /* ============ */
        /* Datamembers. */
        /* ============ */

        private SafeTexture2D mSprite;

        private Color mColor;   // for custom color mode in preferences
        private SpriteEffects mSpriteEffect;    // which direction Louse is facing

        /* ================== */
        /* Accessors methods. */
        /* ================== */
        public SpriteEffects SpriteEffect
        {
            get { return mSpriteEffect; }
        }

        /* ============ */
        /* Constructor. */
        /* ============ */

        public StudioLouse(Vector2 pos, Louse.Dir dir, LiceGame myGame)
            : base(pos, new Vector2(30, 33), new Rectangle((int)pos.X - SIZE / 2, (int)pos.Y - SIZE / 2 - 3, SIZE, SIZE))    //default size is all we need, for tile based movement
        {
            // Only RIGHT draws unflipped; every other direction mirrors the sprite horizontally.
            mSpriteEffect = (dir == Louse.Dir.RIGHT) ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            mSprite = SafeTexture2D.get("Images/Pen Without Ink Window", myGame.Content);
            mColor = Color.Red;
        }

        public void write(TypedWriter writer)
        {
            // Fields go out as position, then facing as int; reading code must use the same order.
            writer.write(mPos);
            writer.write((int)mSpriteEffect);
        }

        public void draw(SpriteBatch spriteBatch, float zoom)
        {
            drawLouseSprite(spriteBatch, mSprite, mPos, mSpriteEffect, mColor, 255, zoom);
        }

        public static void drawLouseSprite(SpriteBatch spriteBatch, SafeTexture2D sprite, Vector2 pos, SpriteEffects spriteEffects, Color color, 
            byte alpha, float zoom)
        {
            // Positions are in 3x units, so they are scaled by zoom / 3, with Y shifted up 3
            // before scaling. Zoom 1.5 and pos (90, 60) give drawPos (45, 28).
            float ratio = zoom / 3;
            Vector2 drawPos = new Vector2((int)(pos.X * ratio), (int)((pos.Y - 3) * ratio));

            //resolution scaled! draws outline and inside
            int intZoom = (int)(zoom + .5f);
            // Zoom rounds to the nearest whole step to pick a source rect, and the leftover factor
            // scales it: 1.5 picks index 1 and scales by 0.75. Zoom must be at least 0.5 so the
            // index is not negative.
            int sourceRectIndex = intZoom - 1;
            zoom /= intZoom;
            // The tinted rect three entries later is drawn first, and the white one over it.
            spriteBatch.Draw(sprite.Asset, drawPos, Louse.SOURCE_RECTS[sourceRectIndex + 3], new Color(color, alpha), 0, Louse.ORIGIN, zoom, spriteEffects, 0);
            spriteBatch.Draw(sprite.Asset, drawPos, Louse.SOURCE_RECTS[sourceRectIndex], new Color(Color.White, alpha), 0, Louse.ORIGIN, zoom, spriteEffects, 0);
        }

        //assumes 3x resolution - separated so other classes needn't worry
        public Rectangle getShrunkPosRect(float zoom)
        {
            float ratio = zoom / 3;
            return new Rectangle((int)(mPosRect.X * ratio), (int)(mPosRect.Y * ratio), (int)(mPosRect.Width * ratio), (int)(mPosRect.Height * ratio));
        }

        /// <summary>
        /// Returns statically predictable final position of a louse, assuming it is not prevented from moving.
        /// </summary>
        public Point getFinalPos()
        {
            // Maps the 3x position to cell units and clamps it to 1..1278 and 1..718, so (3900, 6)
            // gives (1278, 2).
            return new Point(Math.Max(1, Math.Min(1278, (int)(mPos.X / 3))), Math.Max(1, Math.Min(718, (int)(mPos.Y / 3))));    //The constraint MUST match that in Louse.move().
        }

        //louse is placed in middle of cell, so movement not constrained as much
        public override Point getMoveRestrictionsForDelta(Vector2 delta)
        {
            Vector2 newPos = mPos + delta;
            // Same check as the base, but kept 10 units inside each edge.
            return new Point((newPos.X >= 10) && (newPos.X <= 3830) ? 1 : 0,
                (newPos.Y >= 10) && (newPos.Y <= 2150) ? 1 : 0);
        }

        public void setIsBlueLouse()
        {
            mColor = Color.Blue;
        }
    }
}
