/*
 * Adds up game time as a running total in milliseconds: each update call adds that frame's elapsed
 * game time, Elapsed reads the total, and nothing here resets it.
 */
using Microsoft.Xna.Framework;

namespace GameLib
{
    public class TimeCounter
    {
        #region Fields

        private double mElapsedMilliseconds;

        #endregion

        #region Properties

        public double Elapsed
        {
            get { return mElapsedMilliseconds; }
        }

        #endregion

        #region Methods
        
        public void update(GameTime gameTime)
        {
            mElapsedMilliseconds += gameTime.ElapsedGameTime.TotalMilliseconds;
        }

        #endregion
    }
}
