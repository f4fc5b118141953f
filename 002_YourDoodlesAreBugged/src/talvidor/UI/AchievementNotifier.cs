/*
 * Queues achievement ids and unlocks them together after a delay. addAchievement queues only when
 * SaveGame.Flabbed is set, and the first queued id starts the timer. Update ticks that timer, then
 * unlocks every queued id, plays one sound and disables itself.
 */
namespace talvidor.UI
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using GameLib;
    using talvidor.UI;

    public class AchievementNotifier : GameComponent
    {

        private Queue<int> mAchievementQueue;
        private GameTimer mDelay;

        public AchievementNotifier(LiceGame myGame)
            : base(myGame)
        {
            mAchievementQueue = new Queue<int>();
            // Starting disabled keeps Update from ticking mDelay before any achievement creates
            // it.
            Enabled = false;
        }

        public void addAchievement(Achievement achievement, float notificationDelay)
        {
            if (((LiceGame)Game).SaveGame.Flabbed)
            {
                // Later ids share the running timer instead of restarting it.
                if (mAchievementQueue.Count == 0)
                    mDelay = new GameTimer(notificationDelay);

                mAchievementQueue.Enqueue((int)achievement);

                Enabled = true;
            }
        }

        public override void Update(GameTime gameTime) 
        {
            mDelay.update((float)gameTime.ElapsedGameTime.TotalSeconds);
            if (mDelay.isExpired())
            {
                while (mAchievementQueue.Count > 0)
                    SaveGame.ach_unlock(mAchievementQueue.Dequeue());

                ((LiceGame)Game).SoundBank.PlayCue("Achievement Unlocked");

                Enabled = false;
            }
        }

    }
}
