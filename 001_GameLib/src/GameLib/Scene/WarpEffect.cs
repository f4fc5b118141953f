/*
 * Distorts the rendered frame with bubble and ripple warps through the FX/Warp effect. Each add
 * method stores a warp at a position scaled to 0–1 screen coordinates and switches the component
 * on. Update advances every warp's animation and switches the component off once none is left.
 * Draw first writes the warps' combined displacement into an off-screen buffer, one warp after
 * another, then draws the already rendered scene through the WarpRender technique using that
 * buffer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SysColor = System.Drawing.Color;

using GameLib.Animation;
using GameLib.SafeAsset;

namespace GameLib.Scene
{
    public class WarpEffect : MyDrawableGameComponent
    {
        public WarpEffect(int drawOrder, GameBase myGame) : base(myGame)
        {
            mWarps = new System.Collections.Generic.List<Warp>();

            // Get the viewport dimensions and texture format.
            PresentationParameters pp = myGame.GraphicsDevice.PresentationParameters;
            SurfaceFormat format = pp.BackBufferFormat;


            mViewportSize.X = pp.BackBufferWidth;
            mViewportSize.Y = pp.BackBufferHeight;

            // Create a texture for rendering the displacement map.
            SurfaceFormat displacementFormat = SurfaceFormat.Vector2;
            // The displacement buffer matches the back buffer size and holds two floats per pixel,
            // as set by the Vector2 surface format.
            mDisplacementBuffer = new RenderTarget2D(myGame.GraphicsDevice,
                                                    mViewportSize.X, mViewportSize.Y, 1,
                                                    displacementFormat);

            // Create a texture for reading back the scene we just rendered.
            mPreviousScene = new ResolveTexture2D(myGame.GraphicsDevice,
                                                    mViewportSize.X, mViewportSize.Y,1, format);

            mWarpEffect = SafeEffect.get("FX/Warp", myGame.Content);
            // The effect receives width over height; 1280×720 gives about 1.778.
            mWarpEffect.Asset.Parameters["aspectRatio"].SetValue(
                                        (float)mViewportSize.X/ (float)mViewportSize.Y);

            // try to return important processing lower down
            DrawOrder = drawOrder;
            // The component stays hidden and disabled until a warp is added, so Update and Draw do
            // not run while no warp is active.
            Visible = false;
            Enabled = false;
        }

        public override void Update(GameTime gameTime)
        {
            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Walks backwards so that RemoveAt does not skip the next warp; a warp is removed once
            // its animation has stopped.
            for (int i=mWarps.Count -1; i>= 0;i--)
            {
                Warp warp = mWarps[i];
                warp.update(elapsedSeconds);
                if (!warp.isActive())
                {
                    mWarps.RemoveAt(i);
                    if (mWarps.Count == 0)
                    {
                        Visible = false;
                        Enabled = false;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // A null render target means the scene was drawn straight to the back buffer, which is
            // then copied with ResolveBackBuffer; otherwise the scene comes from the target's
            // texture and the resolve texture is released.
            mOriginalRenderTarget = (RenderTarget2D)GraphicsDevice.GetRenderTarget(0);
            Texture2D scene;
            if (mOriginalRenderTarget == null)
            {
                if (mPreviousScene == null)
                {
                    //This should occure after the device was lost or if Draw gets called before mOriginalRenderTarget is set.
                    PresentationParameters pp = GraphicsDevice.PresentationParameters;
                    mPreviousScene = new ResolveTexture2D(GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1, pp.BackBufferFormat);
                }

                GraphicsDevice.ResolveBackBuffer(mPreviousScene);
                scene = mPreviousScene;
            }
            else
            {
                if (mPreviousScene != null)
                {
                    mPreviousScene.Dispose();
                    mPreviousScene = null;
                }
                // The target is unbound before GetTexture so its contents can be read as a
                // texture.
                GraphicsDevice.SetRenderTarget(0, null);
                scene = mOriginalRenderTarget.GetTexture();
            }
            DepthStencilBuffer depthBuffer = GraphicsDevice.DepthStencilBuffer;
            // The depth buffer is detached while drawing into the displacement buffer and is put
            // back before the final pass.
            GraphicsDevice.DepthStencilBuffer = null;

            GraphicsDevice.SetRenderTarget(0, mDisplacementBuffer);
            // Displacement starts at black before any warp adds to it.
            GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);
            // render multiple warps in a loop
            foreach (Warp warp in mWarps)
            {
                // Each pass reads the displacement so far as a texture and writes the result back
                // into the same buffer, so the warps build on each other in list order.
                GraphicsDevice.SetRenderTarget(0, null);
                mDisplacementTexture = mDisplacementBuffer.GetTexture();

                warp.applyToEffect(mWarpEffect.Asset);
                mWarpEffect.Asset.Parameters["displacementTexture"].SetValue(mDisplacementTexture);

                GraphicsDevice.SetRenderTarget(0, mDisplacementBuffer);

                mWarpEffect.Asset.Begin();
                // Blending off and immediate sorting make the effect pass apply to this single
                // full-screen draw.
                mMyGame.mSpriteBatch.Begin(SpriteBlendMode.None,
                                                SpriteSortMode.Immediate, SaveStateMode.None);
                EffectPass pass = mWarpEffect.Asset.CurrentTechnique.Passes[0];
                pass.Begin();
                mMyGame.mSpriteBatch.Draw(mDisplacementTexture, Vector2.Zero, Color.White);
                pass.End(); mMyGame.mSpriteBatch.End();
                mWarpEffect.Asset.End();
                
            }
            // Restores the target that was active when Draw began, which is null for the back
            // buffer.
            GraphicsDevice.SetRenderTarget(0, mOriginalRenderTarget);
            mDisplacementTexture = mDisplacementBuffer.GetTexture();
            GraphicsDevice.DepthStencilBuffer = depthBuffer;
            GraphicsDevice.Clear(Microsoft.Xna.Framework.Graphics.Color.Black);

            // adjust the effect
            mWarpEffect.Asset.CurrentTechnique = mWarpEffect.Asset.Techniques["WarpRender"];
            mWarpEffect.Asset.Parameters["displacementTexture"].SetValue(mDisplacementTexture);
            mWarpEffect.Asset.Begin();
            mMyGame.mSpriteBatch.Begin(SpriteBlendMode.None,
                                            SpriteSortMode.Immediate, SaveStateMode.None);
            EffectPass ep = mWarpEffect.Asset.CurrentTechnique.Passes[0];
            ep.Begin();
            // The whole scene is redrawn through WarpRender with the accumulated displacement.
            mMyGame.mSpriteBatch.Draw(scene, Vector2.Zero, Color.White);
            ep.End(); mMyGame.mSpriteBatch.End();
            mWarpEffect.Asset.End();
        }

        public void addBubbleWarp(Vector2 pos, float finalRadius, float initialBulgeStrength, float duration, float animFactor)
        {
            // Pixel positions become fractions of the viewport; (640, 360) on 1280×720 gives (0.5,
            // 0.5).
            pos.X /= mViewportSize.X;
            pos.Y /= mViewportSize.Y;
            mWarps.Add(new BubbleWarp(pos, finalRadius, initialBulgeStrength, duration, animFactor));
            // Switching the component back on lets Update and Draw run until the last warp ends.
            Visible = true;
            Enabled = true;
        }

        public void addRippleWarp(Vector2 pos, float ringWidth, float finalRadius, int ringCount, float initialBulgeStrength, float duration, float animFactor)
        {
            pos.X /= mViewportSize.X;
            pos.Y /= mViewportSize.Y;
            mWarps.Add(new RippleWarp(pos, ringWidth, finalRadius, ringCount, initialBulgeStrength, duration, animFactor));
            Visible = true;
            Enabled = true;
        }


        private System.Collections.Generic.List<Warp> mWarps;
        private Point mViewportSize;

        private SafeEffect mWarpEffect;
        private RenderTarget2D mDisplacementBuffer;
        private Texture2D mDisplacementTexture;
        private ResolveTexture2D mPreviousScene;
        private RenderTarget2D mOriginalRenderTarget;

        /// <summary>
        /// Holds one warp's position, current radius and bulge strength. Its animation calls
        /// setProgress, from which subclasses derive radius and strength, and applyToEffect copies
        /// these values into the effect.
        /// </summary>
        abstract class Warp
        {
            public Warp(Vector2 pos, float finalRadius, float initialBulgeStrengh,
                                    float duration, float animFactor)
            {
                mPos= pos;
                mFinalRadius = finalRadius;
                // Strength keeps the initial value until the first setProgress call.
                mInitialStrength = mBulgeStrength = initialBulgeStrengh;

                mAnimation = new GameLib.Animation.GenericAnimation();
                // setProgress is passed as the callback with 0 and 1 as the range, over the given
                // duration and with animFactor.
                mAnimation.change(setProgress, duration, animFactor, 0, 1);
            }

            public void update(float elapsedSeconds)
            {
                mAnimation.update(elapsedSeconds);
            }

            public virtual void applyToEffect(Effect effect)
            {
                effect.Parameters["pos"].SetValue(mPos);
                effect.Parameters["bulgeRadius"].SetValue(mRadius);
                effect.Parameters["bulgeStrength"].SetValue(mBulgeStrength);
            }

            /// <summary>
            /// Becomes false once the animation has stopped, and Update then removes the warp.
            /// </summary>
            public bool isActive()
            {
                return mAnimation.isRunning();
            }

            public abstract void setProgress(float totalProgress);

            private Vector2 mPos;
            protected float mRadius;
            protected float mFinalRadius;
            protected float mInitialStrength;
            protected float mBulgeStrength;
            private GenericAnimation mAnimation;
        }

        class BubbleWarp: Warp
        {
            public BubbleWarp(Vector2 pos, float finalRadius, float initialBulgeStrength, float duration, float animFactor) :
                    base(pos, finalRadius, initialBulgeStrength, duration, animFactor){}

            /// <summary>
            /// Selects the bubble technique before the shared parameters are set.
            /// </summary>
            public override void applyToEffect(Effect effect)
            {
                effect.CurrentTechnique = effect.Techniques["WarpBubble"];
                base.applyToEffect(effect);
            }

            /// <summary>
            /// Radius grows in step with progress, while strength rises to the initial value at the
            /// halfway point and falls back to 0; with an initial strength of 2, progress 0.25
            /// gives 1, 0.5 gives 2 and 0.75 gives 1.
            /// </summary>
            public override void setProgress(float totalProgress)
            {
                mRadius = mFinalRadius * totalProgress;
                if (totalProgress <= 0.5f)
                    mBulgeStrength = mInitialStrength * totalProgress*2f;
                else
                    mBulgeStrength = mInitialStrength * (1-totalProgress)*2;
            }
        }

        class RippleWarp: Warp
        {
            public RippleWarp(Vector2 pos, float ringWidth, float finalRadius, int ringCount, float initialBulgeStrength, float duration, float animFactor) :
                base(pos, finalRadius, initialBulgeStrength, duration, animFactor)
            {
                mRingWidth = ringWidth;
                mRingCount = ringCount;
            }

            /// <summary>
            /// Selects the ripple technique and passes the ring count and ring width along with the
            /// shared values.
            /// </summary>
            public override void applyToEffect(Effect effect)
            {
                effect.CurrentTechnique = effect.Techniques["WarpRipple"];
                effect.Parameters["rippleCount"].SetValue(mRingCount);
                effect.Parameters["rippleRingWidth"].SetValue(mRingWidth);
                base.applyToEffect(effect);
            }

            /// <summary>
            /// Radius grows with progress while strength falls linearly from the initial value to
            /// 0; an initial strength of 1 at progress 0.25 gives 0.75.
            /// </summary>
            public override void setProgress(float totalProgress)
            {
                mRadius = mFinalRadius * totalProgress;
                mBulgeStrength = mInitialStrength * (1f-totalProgress);
            }
            float mRingWidth;
            int mRingCount;

        }

    }
}
