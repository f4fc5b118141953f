using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using GameLib.SafeAsset;

namespace GameLib.Scene
{
    /// <summary>
    /// Component which implements a postprocessing bloom effect, making brightly
    /// lit parts of the screen also spill out into the surrounding area. This is
    /// a standard visual effect in many modern games.
    /// </summary>
    public class BloomEffect
    {
        #region getter & setter
        public float BloomThreshold { get { return mBloomThreshold; } }
        public void setmBloomThreshold(float value) { mBloomThreshold = value; }
        public float BlurAmount { get { return mBlurAmount; } }
        public void setmBlurAmount(float value) { mBlurAmount = value; }
        public float BloomIntensity { get { return mBloomIntensity; } }
        public void setmBloomIntensity(float value) { mBloomIntensity = value; }
        public float BaseIntensity { get { return mBaseIntensity; } }
        public void setmBaseIntensity(float value) { mBaseIntensity = value; }
        public float BloomSaturation { get { return mBloomSaturation; } }
        public void setmBloomSaturation(float value) { mBloomSaturation = value; }
        public float BaseSaturation { get { return mBaseSaturation; } }
        public void setmBaseSaturation(float value) { mBaseSaturation = value; }
        #endregion getter & setter

        /// <summary>
        /// Both intermediate targets are half the backbuffer size, using integer division, so a
        /// 1280x720 backbuffer gives 640x360. They keep the size read here even if the backbuffer
        /// changes later.
        /// </summary>
        public BloomEffect(float bloomThreshold, float blurAmount, 
            float bloomIntensity, float baseIntensity, float bloomSaturation, 
            float baseSaturation, GameBase myGame)
        {
            GraphicsDevice graphics = myGame.GraphicsDevice;
            ContentManager content = myGame.Content;
            #region 지역 변수 초기화
            mBloomThreshold = bloomThreshold;
            mBlurAmount = blurAmount;
            mBloomIntensity = bloomIntensity;
            mBaseIntensity = baseIntensity;
            mBloomSaturation = bloomSaturation;
            mBaseSaturation = baseSaturation;
            #endregion 지역 변수 초기화

            // The parameter names set in apply (BloomThreshold, SampleWeights, SampleOffsets,
            // BloomIntensity and the rest) must exist in these effects.
            mBloomExtractEffect = SafeEffect.get("FX\\BloomExtract", content);
            mBloomCombineEffect = SafeEffect.get("FX\\BloomCombine", content);
            mGaussianBlurEffect = SafeEffect.get("FX\\GaussianBlur", content);

            //==========mRenderTarget1, 2 초기화==========
            PresentationParameters pp = graphics.PresentationParameters;

            // Pick a texture size to be used by all intermediate rendering targets.
            int width = pp.BackBufferWidth / 2;
            // Halving each side leaves a quarter of the pixels for the extract and blur passes. An
            // odd width such as 801 becomes 400.
            int height = pp.BackBufferHeight / 2;
            // Create the rendertargets in the video format of the backbuffer.

            SurfaceFormat format = pp.BackBufferFormat;
            MultiSampleType multiSampleType = pp.MultiSampleType;
            int multiSampleQuality = pp.MultiSampleQuality;
            // The format and multisample settings are copied from the backbuffer.
            mRenderTarget1 = new RenderTarget2D(graphics, width, height, 1, format, 
                multiSampleType, multiSampleQuality);

            mRenderTarget2 = new RenderTarget2D(graphics,  width, height, 1, format, 
                multiSampleType, multiSampleQuality);
            //==========mRenderTarget1, 2 초기화 끝==========
        }

        /// <summary>
        /// 그림을 그릴 준비를 합니다. Clear할 때 TransparentBlack으로 설정합니다.
        /// </summary>
        /// <param name="graphics"></param>
        public void prepare(GraphicsDevice graphics)
        {
            // Call prepare before drawing the scene and apply after it. The target bound here is
            // remembered and bound again for the final combine. It must be a RenderTarget2D or
            // null, or the cast throws.
            mOriginalRenderTarget = (RenderTarget2D)graphics.GetRenderTarget(0);
            if (mOriginalRenderTarget == null)
            {
                // If we don't have a render target, we're rendering to the back
                // buffer, so we have to use the What Is This Back Buffer thingy.
                if (mPreviousScene == null)
                    initRenderTargets(graphics, true);

                // This copies what was drawn before prepare, before the Clear below wipes it. The
                // combine pass later reads it from texture slot 2.
                graphics.ResolveBackBuffer(mPreviousScene);
                mPreviousSceneTexture = mPreviousScene;
            }
            else
            {
                // If we do have a render target, we are doing the whole scene
                // bloom thing, so we have to render to that. First, we must
                // create one.
                if (mSceneRenderTarget == null)
                    initRenderTargets(graphics, false);

                // Resolve the scene into the render target texture.
                // The below section does the actual drawing, NOT the above...
                graphics.SetRenderTarget(0, null);
                // GetTexture is only called after target 0 is unbound by the line above.
                mPreviousSceneTexture = mOriginalRenderTarget.GetTexture();
                graphics.SetRenderTarget(0, mSceneRenderTarget);
            }
            // Clearing means the scene drawn between prepare and apply starts from empty, so the
            // bloom source holds only that scene.
            graphics.Clear(Color.TransparentBlack);
        }

        /// <summary>
        /// 그림의 일부가 밝으면 더 밝게 해서 번지게 하는 효과를 줍니다.
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void apply(SpriteBatch spriteBatch)
        {
            GraphicsDevice graphics = spriteBatch.GraphicsDevice;

            // This branch must match the one taken in prepare, because that choice decided whether
            // the resolve textures or mSceneRenderTarget exist.
            if (mOriginalRenderTarget == null)
            {
                // Resolve the scene to a texture, and then we can do the whole
                // bloom debacle!
                graphics.ResolveBackBuffer(mBloomScene);
                mBloomSceneTexture = mBloomScene;
            }
            else
            {
                // Resolve the scene into another texture, and then we can
                // do the bloom dance without touching the backbuffer render target
                graphics.SetRenderTarget(0, null);
                // The SetRenderTarget call above unbinds the scene target before its texture is
                // read.
                mBloomSceneTexture = mSceneRenderTarget.GetTexture();
            }


            // Pass 1: draw the scene into rendertarget 1, using a
            // shader that extracts only the brightest parts of the image.
            mBloomExtractEffect.Asset.Parameters["BloomThreshold"].SetValue(mBloomThreshold);

            // The extract pass reads the full-size scene and writes into the half-size target 1,
            // so it also downsamples.
            draw(mBloomSceneTexture, mRenderTarget1, mBloomExtractEffect, graphics, spriteBatch);

            // Pass 2: draw from rendertarget 1 into rendertarget 2,
            // using a shader to apply a horizontal gaussian blur filter.

            //정규분포의 xi표준편차를 곱하는 값과 같다.
            setBlurEffectParameters(1.0f / mRenderTarget1.Width, 0);

            // The offsets just set step one texel of target 1 horizontally, for example 1/640 for
            // a 640-wide target, with dy 0.
            draw(mRenderTarget1.GetTexture(), mRenderTarget2, mGaussianBlurEffect, graphics, spriteBatch);

            // Pass 3: draw from rendertarget 2 back into rendertarget 1,
            // using a shader to apply a vertical gaussian blur filter.

            //정규분포의 yi표준편차를 곱하는 값과 같다.
            setBlurEffectParameters(0, 1.0f / mRenderTarget1.Height);

            // Target 2 holds the horizontal result, and this pass writes the vertical result back
            // into target 1. Two targets are used because no pass both reads and writes the same
            // one.
            draw(mRenderTarget2.GetTexture(), mRenderTarget1, mGaussianBlurEffect, graphics, spriteBatch);


            // Pass 4: draw both rendertarget 1 and the original scene
            // texture into the back buffer, using a shader to combine them.
            EffectParameterCollection parameters = mBloomCombineEffect.Asset.Parameters;

            // These values are read on every apply, so the setters take effect on the next call.
            parameters["BloomIntensity"].SetValue(mBloomIntensity);
            parameters["BaseIntensity"].SetValue(mBaseIntensity);
            parameters["BloomSaturation"].SetValue(mBloomSaturation);
            parameters["BaseSaturation"].SetValue(mBaseSaturation);

            // Draw the final image to the original render target.
            graphics.SetRenderTarget(0, mOriginalRenderTarget);
            // The combine effect gets the scene drawn since prepare in slot 1 and the content from
            // before prepare in slot 2. Slot 0 is the texture that SpriteBatch draws.
            graphics.Textures[1] = mBloomSceneTexture;
            graphics.Textures[2] = mPreviousSceneTexture;

            // The half-size blur result is stretched back to full scene size, for example 640x360
            // to 1280x720.
            draw(mRenderTarget1.GetTexture(), mPreviousSceneTexture.Width, mPreviousSceneTexture.Height,
                mBloomCombineEffect.Asset, spriteBatch);
        }

        /// <summary>
        /// 만약 저장할 target이 없다면 target 생성.
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="forStandardBackbuffer">Standard Backbuffer에 그림을 그리는지 아니면
        /// 따로 만든 render target에 그림을 그리는지 여부.</param>
        private void initRenderTargets(GraphicsDevice device, bool forStandardBackbuffer)
        {
            // These targets are not halved, because they hold the whole scene.
            PresentationParameters pp = device.PresentationParameters;
            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;
            SurfaceFormat format = pp.BackBufferFormat;

            // Only one mode's resources are kept at a time. Switching mode disposes the other's,
            // and prepare recreates them when their field is null again.
            if (forStandardBackbuffer)
            {
                // If we're rendering directly to the backbuffer, we have to have
                // a resolve target that we can use when we're done, resolving
                // the backbuffer's current contents so we can use it for the
                // bloom effect.
                mPreviousScene = new ResolveTexture2D(device, width, height, 1, format);
                mBloomScene = new ResolveTexture2D(device, width, height, 1, format);

                // We won't be using the scene render target, so we can
                // destroy it to avoid confusion
                if (mSceneRenderTarget != null)
                {
                    mSceneRenderTarget.Dispose();
                    mSceneRenderTarget = null;
                }
            }
            else
            {
                // If we're doing the bloom effect when rendering to an intermediary
                // render target, we have to create that render target
                mSceneRenderTarget = new RenderTarget2D(device, width, height, 1, 
                    format, pp.MultiSampleType, pp.MultiSampleQuality);

                // We won't be using the intermediary resolve targets, so we can
                // destroy them to avoid confusion.
                if (mPreviousScene != null)
                {
                    // mPreviousScene and mBloomScene are always created together, so checking one
                    // covers both.
                    mPreviousScene.Dispose();
                    mPreviousScene = null;
                    mBloomScene.Dispose();
                    mBloomScene = null;
                }
            }
        }

        /// <summary>
        /// Target 0 is left unbound afterwards, so the target can be read with GetTexture by the
        /// next pass.
        /// </summary>
        private void draw(Texture2D texture, RenderTarget2D renderTarget, 
            SafeEffect effect, GraphicsDevice graphics, SpriteBatch spriteBatch)
        {
            graphics.SetRenderTarget(0, renderTarget);
            draw(texture, renderTarget.Width, renderTarget.Height, effect.Asset, spriteBatch);
            graphics.SetRenderTarget(0, null);
        }

        private void draw(Texture2D texture, int width, int height, Effect effect,
            SpriteBatch spriteBatch)
        {
            // SpriteBlendMode.None overwrites the destination. SaveStateMode.None leaves the
            // device state changed after the batch.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, 
                SaveStateMode.None);
            // With Deferred sorting the sprites are only submitted at spriteBatch.End. End must
            // therefore run while the effect pass is active, which is why it comes before the pass
            // ends.
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            spriteBatch.End();
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }

        #region Helper for computing Gaussian...

        /// <summary>
        /// 적당한 분포를 만들기 위해 분산, 표준편차를 이용합니다.
        /// </summary>
        private void setBlurEffectParameters(float dx, float dy)
        {
            // The effect must declare SampleWeights and SampleOffsets as arrays of the same
            // length.
            EffectParameter weightsParameter = mGaussianBlurEffect.Asset.Parameters["SampleWeights"];
            EffectParameter offsetsParameter = mGaussianBlurEffect.Asset.Parameters["SampleOffsets"];

            // Look up how many samples our gaussian blur effect supports.
            int sampleCount = weightsParameter.Elements.Count;

            // Create temporary arrays for computing our filter settings.
            float[] sampleWeights = new float[sampleCount];
            // sampleCount must be odd: one centre tap plus pairs. With 15 samples, 7 pairs fill
            // indices 1 to 14. With an even count such as 16, the last pair would write index 16
            // and overrun the array.
            Vector2[] sampleOffsets = new Vector2[sampleCount];

            // The first sample always has a zero offset.
            sampleWeights[0] = computeGaussian(0);
            sampleOffsets[0] = new Vector2(0);

            // Maintain a sum of all the weighting values.
            float totalWeights = sampleWeights[0];

            // Add pairs of additional sample taps, positioned
            // along a line in both directions from the center.
            for (int i = 0; i < sampleCount / 2; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = computeGaussian(i + 1);

                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;

                // Each weight is stored twice, once for the positive tap and once for the negative
                // tap.
                totalWeights += weight * 2;

                // To get the maximum amount of blurring from a limited number of
                // pixel shader samples, we take advantage of the bilinear filtering
                // hardware inside the texture fetch unit. If we position our texture
                // coordinates exactly halfway between two texels, the filtering unit
                // will average them for us, giving two samples for the price of one.
                // This allows us to step in units of two texels per sample, rather
                // than just one at a time. The 1.5 offset kicks things off by
                // positioning us nicely in between two texels.
                float sampleOffset = i * 2 + 1.5f;

                // The pair offsets are 1.5, 3.5, 5.5 texels and so on. With dx = 1/640 the first
                // pair sits at ±1.5/640.
                Vector2 delta = new Vector2(dx, dy) * sampleOffset;

                // Store texture coordinate offsets for the positive and negative taps.
                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < sampleWeights.Length; i++)
            {
                // Normalizing keeps the blur from brightening or darkening the image. It relies on
                // totalWeights being positive.
                sampleWeights[i] /= totalWeights;
            }

            // Tell the effect about our new filter settings.
            weightsParameter.SetValue(sampleWeights);
            offsetsParameter.SetValue(sampleOffsets);
        }


        /// <summary>
        /// 표준 분포에 따른 값을 반환한다.
        /// </summary>
        private float computeGaussian(float n)
        {
            // mBlurAmount acts as the variance and must be above 0, or the weights become NaN or
            // infinite. With 4, n=0 gives about 0.1995 and n=1 about 0.176. The constant factor
            // cancels after normalization.
            return (float)(1.0 / Math.Sqrt(2 * Math.PI * mBlurAmount) * 
                Math.Exp(-(n * n) / (2 * mBlurAmount)));
        }

        #endregion Helper for computing Gaussian...

        #region Fields

        SafeEffect mBloomExtractEffect;
        SafeEffect mBloomCombineEffect;
        SafeEffect mGaussianBlurEffect;
        Texture2D mPreviousSceneTexture;
        Texture2D mBloomSceneTexture;
        ResolveTexture2D mPreviousScene;
        ResolveTexture2D mBloomScene;
        RenderTarget2D mRenderTarget1, mRenderTarget2;
        RenderTarget2D mSceneRenderTarget;
        RenderTarget2D mOriginalRenderTarget;

        private float mBloomThreshold;
        private float mBlurAmount;
        private float mBloomIntensity;
        private float mBaseIntensity;
        private float mBloomSaturation;
        private float mBaseSaturation;
        #endregion
    }
}
