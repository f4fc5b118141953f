/*
 * Clears the screen to a colour, draws a list of sprites on top and advances an animation
 * container on each update. The sprite list and its access methods share one lock with Update and
 * Draw, so other threads can add or remove sprites while the component runs.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLib.Scene
{
    public class Background : MyDrawableGameComponent
    {
        public Background(Color color, GameBase myGame) : base(myGame) 
        {
            mColor = color;
            mSprites = new List<Sprite>();
            mAnimations = new GameLib.Animation.AnimationContainer();

            // Order 10 applies to both drawing and updating; subclasses may change it, as
            // GameInitComponent does for DrawOrder.
            DrawOrder = 10;
            UpdateOrder = 10;
        }

        public override void Update(GameTime gameTime)
        {
            lock (SYNC)
            {
                mAnimations.update((float)gameTime.ElapsedGameTime.TotalSeconds);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            lock (SYNC)
            {
                mMyGame.mSpriteBatch.GraphicsDevice.Clear(mColor);
                mMyGame.mSpriteBatch.Begin();
                // Sprites are drawn in the order they were added, inside one SpriteBatch
                // Begin/End, and any with alpha 0 or less are skipped.
                for (int i = 0; i < mSprites.Count; ++i)
                {
                    Sprite sprite = mSprites[i];
                    if (sprite.Alpha > 0)
                    {
                        mSprites[i].draw(mMyGame.mSpriteBatch);
                    }
                }
                mMyGame.mSpriteBatch.End();
            }
        }

        #region Sprite management

        public int getSpriteCount()
        {
            int count;
            lock (SYNC)
            {
                count = mSprites.Count;
            }
            return count;
        }

        /// <summary>
        /// The index must be below getSpriteCount or the list indexer throws; another thread may
        /// change the list between the two calls.
        /// </summary>
        public Sprite getSprite(int index)
        {
            Sprite sprite;
            lock (SYNC)
            {
                sprite = mSprites[index];
            }
            return sprite;
        }

        public void addSprite(Sprite sprite)
        {
            lock (SYNC)
            {
                mSprites.Add(sprite);
            }
        }

        public void removeSprite(int index)
        {
            lock (SYNC)
            {
                mSprites.RemoveAt(index);
            }
        }

        public void removeSprite(Sprite sprite)
        {
            lock (SYNC)
            {
                mSprites.Remove(sprite);
            }
        }

        public void removeSprites()
        {
            lock (SYNC)
            {
                mSprites.Clear();
            }
        }

        #endregion Sprite management

        protected Color mColor;
        protected GameLib.Animation.AnimationContainer mAnimations;
        private List<Sprite> mSprites;

        private object SYNC = new object();
    }
}
