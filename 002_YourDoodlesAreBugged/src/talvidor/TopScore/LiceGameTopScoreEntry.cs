/*
 * Holds one top-score record whose score is an elapsed time. The time is serialized after the base
 * entry's fields and read back in the same order. Ranking compares times, and isLegal adds a time
 * range check to the base entry's own check.
 */
using System;
using GameLib.TopScore;
using GameLib.IO;

namespace talvidor.TopScore
{
    public class LiceGameTopScoreEntry : TopScoreEntry
    {
        private const long MIN_TIME = GameLib.Util.TICKS_IN_SECOND;  //1 sec        
        /// <summary>
        /// TimeSpan ticks are 100 ns, so 180000000000 ticks is 18000 seconds.
        /// </summary>
        private const long MAX_TIME = 180000000000L;  //300 min
        private TimeSpan mTime;
        public TimeSpan Time
        {
            get { return mTime; }
        }

        public LiceGameTopScoreEntry(string playerName, TimeSpan time)
            : base(playerName)
        {
            mTime = time;
        }

        public LiceGameTopScoreEntry(TypedReader reader)
            : base(reader)
        {
            // This must come after the base constructor has read its fields, matching the order
            // used in write.
            mTime = reader.readTimeSpan();
        }

        public override void write(TypedWriter writer)
        {
            base.write(writer);
            writer.write(mTime);
        }

        public override int compareTo(TopScoreEntry other)
        {
            // The cast throws if other is a different entry type. The order is inverted: comparing
            // 90 s with 60 s returns -1, so the shorter time compares as greater.
            if (this.mTime > ((LiceGameTopScoreEntry)other).mTime)
            {
                return -1;
            }
            else if (this.mTime < ((LiceGameTopScoreEntry)other).mTime)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public override bool isLegal()
        {
            long ticks = mTime.Ticks;
            // Both bounds are inclusive, so exactly 1 second or exactly 300 minutes passes,
            // provided the base check also passes.
            return (ticks >= MIN_TIME && ticks <= MAX_TIME && base.isLegal());
        }
    }
}
