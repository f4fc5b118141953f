// GameLib: count-down timer in seconds that calls its delegate once when it expires.
namespace GameLib
{
    public delegate void TimerExpiredDelegate();

    public class GameTimer
    {
        #region Fields

        private float mRemainingSeconds;
        private bool mExpired;
        private TimerExpiredDelegate mExpiredDelegate;

        #endregion

        #region Methods

        public GameTimer()
        {
            // A timer made without seconds starts expired, so update does nothing until restart is
            // called.
            mExpired = true;
        }

        public GameTimer(float seconds) : this(seconds, null)
        {
        }

        public GameTimer(float seconds, TimerExpiredDelegate expired)
        {
            restart(seconds, expired);
        }

        public void update(float elapsedSeconds)
        {
            if (mExpired)
            {
                return;
            }
            // Time past zero is dropped: with 1 second and updates of 0.4 it expires on the third
            // update at -0.2, and a restart begins from the full new value.
            mRemainingSeconds -= elapsedSeconds;
            if (mRemainingSeconds <= 0)
            {
                // Marked expired before the delegate runs, so a delegate that calls restart keeps
                // the timer running.
                mExpired = true;
                if (mExpiredDelegate != null)
                {
                    mExpiredDelegate();
                }
            }
        }

        public bool isExpired()
        {
            return mExpired;
        }

        /// <summary>
        /// Keeps the delegate set earlier; a value of zero or less expires on the next update.
        /// </summary>
        public void restart(float seconds)
        {
            mRemainingSeconds = seconds;
            mExpired = false;
        }

        public void restart(float seconds, TimerExpiredDelegate expired)
        {
            mExpiredDelegate = expired;
            restart(seconds);
        }

        /// <summary>Stops the timer without calling the delegate.</summary>
        public void abort()
        {
            mExpired = true;
        }

        #endregion
    }
}
