/*
 * Draws an hourglass that empties over a 59-second cycle from one texture sheet, and plays timer
 * sounds as whole seconds pass. The draw method takes the current seconds and milliseconds and can
 * turn the whole picture upside down. It draws the sand stream, the draining upper sand and the
 * filling lower sand, then the outline on top of them. notifyNewSeconds is meant to be called once
 * per new second; at second 0 it turns the doodle and plays the turn cue.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.SafeAsset;

namespace talvidor
{
    public class Hourglass
    {
        private static readonly Rectangle OUTLINE_SOURCE_RECT = new Rectangle(0, 0, 100, 205);
        private static readonly Rectangle UPPER_SAND_SOURCE_RECT = new Rectangle(100, 0, 92, 92);
        private static readonly Rectangle LOWER_SAND_SOURCE_RECT = new Rectangle(100, 92, 92, 95);
        private static readonly Rectangle SAND_LINE_SOURCE_RECT = new Rectangle(192, 0, 8, 108);

        private LiceGame mMyGame;

        private SafeTexture2D mHourglassTexture;

        public Hourglass(LiceGame myGame)
        {
            mHourglassTexture = SafeTexture2D.get("Images/Hourglass", myGame.Content);
            mMyGame = myGame;
        }

        public void draw(SpriteBatch spriteBatch, int seconds, int millis, bool isRotated, Matrix transformMatrix)
        {
            // Turns the picture by 180 degrees about the point (1559, 949): move that point to the
            // origin, rotate, move it back, then apply the caller's matrix.
            if (isRotated)
                transformMatrix = Matrix.CreateTranslation(-1559f, -949f, 0) * Matrix.CreateRotationZ((float)Math.PI)
                                * Matrix.CreateTranslation(1559f, 949f, 0) * transformMatrix;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, transformMatrix);
            spriteBatch.GraphicsDevice.SamplerStates[0].MipMapLevelOfDetailBias = -0.5f;

            spriteBatch.Draw(mHourglassTexture.Asset, new Vector2(1555f, 945f), SAND_LINE_SOURCE_RECT, Color.White);
            // At second 0 the upper bulb is drawn full. From second 59 on it is not drawn at all.
            if (seconds == 0)
            {
                spriteBatch.Draw(mHourglassTexture.Asset, new Vector2(1513f, 860f), UPPER_SAND_SOURCE_RECT, Color.White);
            }
            else if (seconds < 59)
            {
                // The progress runs over 57 seconds. For example, 30 s 500 ms gives 29.5 / 57 ≈
                // 0.52, so drainage is 4 + 40 = 44. The upper sand is drawn 44 px lower and its
                // source is cut by 44 px at the top, so the sand surface sinks while the bottom
                // stays in place.
                float percentage = ((seconds - 1) + (millis / 1000f)) / (59 - 2);
                int drainage = 4 + (int)(percentage * 79);

                spriteBatch.Draw(mHourglassTexture.Asset, new Vector2(1513f, 860 + drainage),
                    new Rectangle(UPPER_SAND_SOURCE_RECT.X, UPPER_SAND_SOURCE_RECT.Y + drainage, UPPER_SAND_SOURCE_RECT.Width, UPPER_SAND_SOURCE_RECT.Height - drainage),
                    Color.White);
            }

            // The lower sand rises as the minute passes. At 0 s, dissi is 85, so only a 5 px strip
            // shows at y 1042. At 29.5 s, dissi is 42 and a 48 px strip shows from y 999.
            float dissiPercentage = 1 - ((seconds + (millis / 1000f)) / 59);
            int dissi = (int)(dissiPercentage * 85);
            spriteBatch.Draw(mHourglassTexture.Asset, new Vector2(1514f, 957 + dissi),
                new Rectangle(LOWER_SAND_SOURCE_RECT.X, LOWER_SAND_SOURCE_RECT.Y, LOWER_SAND_SOURCE_RECT.Width, 90 - dissi),
                Color.White);

            // The outline is drawn last so that it covers the sand edges.
            spriteBatch.Draw(mHourglassTexture.Asset, new Vector2(1509f, 848f), OUTLINE_SOURCE_RECT, Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// From second 55 to the end of the cycle, each new second plays a warning beep.
        /// </summary>
        public void notifyNewSeconds(int seconds)
        {
            if (seconds == 0)
            {
                mMyGame.Doodle.rotate();
                mMyGame.SoundBank.PlayCue("Hourglass Turn");
            }
            else if (seconds >= 55)
                mMyGame.SoundBank.PlayCue("Hourglass Beep");
        }
    }
}
