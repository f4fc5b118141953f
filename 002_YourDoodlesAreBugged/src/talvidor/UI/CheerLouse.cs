/*
 * A decorative louse sprite that loops forever: it waits a random delay, jumps up and lands back
 * in place, spins one full turn around the top of the jump and flips its facing there. The move
 * animation's end delegate calls startMove again, so every finished jump schedules the next one.
 * update advances both animations and a timer that flips the sprite at the jump's apex. drawAura
 * and drawLouse draw two regions of the same texture with the same position, rotation and flip.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib;
using GameLib.Animation;
using GameLib.SafeAsset;
using GameLib.UI;

namespace talvidor.UI
{
    public class CheerLouse : MoveAnimationTarget2D, RotateAnimationTarget2D
    {
        /// <summary>
        /// Each half of the jump, up or down, lasts this long, so a full jump takes 0.5 seconds.
        /// </summary>
        private const float JUMP_DURATION = 0.25f;
        private const float JUMP_HEIGHT = 76;
        private const float ROTATE_DURATION = 0.2f;

        /// <summary>
        /// Pivot points inside the louse and aura source regions, used for both placement and
        /// rotation.
        /// </summary>
        private static readonly Vector2 LOUSE_ORIGIN = new Vector2(25, 25);
        private static readonly Vector2 LOUSE_AURA_ORIGIN = new Vector2(46, 46);

        private LiceGame mMyGame;
        private SpriteEffects mSpriteEffects;
        private SafeTexture2D mLouseTexture;
        private MoveAnimation2D mMoveAnimation;
        private RotateAnimation2D mRotateAnimation;
        private GameTimer mRotateTimer;
        private Vector2 mPos;
        private float mRotation;

        public CheerLouse(int xPos, int yPos, LiceGame myGame)
        {
            mMyGame = myGame;
            mPos = new Vector2(xPos, yPos);
            // Starting facing is a coin flip between unflipped and mirrored.
            mSpriteEffects = LiceGame.sRandom.NextDouble() < 0.5 ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
            mLouseTexture = SafeTexture2D.get("Images/Pen Without Ink Window", myGame.Content);
            mRotateTimer = new GameTimer(0);

            mMoveAnimation = new MoveAnimation2D();
            // Restarting from the end delegate is what keeps the jump cycle going without outside
            // calls.
            mMoveAnimation.EndDelegate = new AnimationEndDelegate(startMove);

            mRotateAnimation = new RotateAnimation2D();

            // The first cycle is started with progress 0, so it gets no extra 2-second pause.
            startMove(0);
        }

        public Vector2 Pos
        {
            get { return mPos; }
        }

        public float Rotation
        {
            get { return mRotation; }
            set { mRotation = value; }
        }

        /// <summary>
        /// The timer is only advanced while it runs, so the facing flips exactly once, on the
        /// update where it expires.
        /// </summary>
        public void update(float elapsedSeconds)
        {
            mMoveAnimation.update(elapsedSeconds);
            mRotateAnimation.update(elapsedSeconds);
            if (!mRotateTimer.isExpired())
            {
                mRotateTimer.update(elapsedSeconds);
                if (mRotateTimer.isExpired())
                {
                    mSpriteEffects = mSpriteEffects == SpriteEffects.None ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
                }
            }
        }

        public void drawAura(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(mLouseTexture.Asset, mPos, Doodle.LARGE_LOUSE_AURA_SOURCE_RECT, Color.White, mRotation, LOUSE_AURA_ORIGIN, 1, mSpriteEffects, 0);
        }

        public void drawLouse(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(mLouseTexture.Asset, mPos, Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White, mRotation, LOUSE_ORIGIN, 1, mSpriteEffects, 0);
        }

        public void setPos(float x, float y)
        {
            mPos.X = x;
            mPos.Y = y;
        }

        private void startMove(float currentProgress)
        {
            // The base wait is random in [0, 3) seconds; a positive currentProgress adds 2, giving
            // [2, 5).
            float delay = (float) (LiceGame.sRandom.NextDouble() * 3);
            if (currentProgress > 0)
            {
                delay += 2;
            }
            // Expires after the wait plus the rising half, which is the apex of the jump, where
            // the spin is halfway done.
            mRotateTimer.restart(delay + JUMP_DURATION);
            mMoveAnimation.init(this);
            // An idle step that fills the random wait without moving.
            mMoveAnimation.addMoveBy(delay, 1, MoveAnimation2D.NO_MOVE);
            // Rises by JUMP_HEIGHT, then drops by the same amount, so each jump ends at the
            // starting position.
            mMoveAnimation.addMoveByY(JUMP_DURATION, 0.5f, -JUMP_HEIGHT);
            mMoveAnimation.addMoveByY(JUMP_DURATION, 2, JUMP_HEIGHT);
            mMoveAnimation.start();

            mRotateAnimation.init(this, 0f);
            // Holds still until 0.1 s before the apex, then turns a full circle in 0.2 s, centred
            // on the apex. The direction follows the facing at this call, before the timer flips
            // it.
            mRotateAnimation.addRotateBy(delay + JUMP_DURATION - 0.1f, 1f, 0f);
            mRotateAnimation.addRotateBy(ROTATE_DURATION, 1f, (mSpriteEffects == SpriteEffects.None ? (float)Math.PI * 2 : -(float) Math.PI * 2));
            mRotateAnimation.start();
        }
    }
}
