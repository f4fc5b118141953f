/*
 * A top-score list capped at ten entries; loading from a TypedReader rebuilds each stored entry as
 * a LiceGameTopScoreEntry.
 */
using GameLib.IO;
using GameLib.TopScore;

namespace talvidor.TopScore
{
    public class LiceGameTopScoreList : TopScoreList
    {
        public const int MAX_ENTRY_COUNT = 10;
        public LiceGameTopScoreList()
            : base(MAX_ENTRY_COUNT, false)
        {
        }
        public LiceGameTopScoreList(TypedReader reader)
            : base(reader)
        {
        }
        protected override TopScoreEntry readEntry(TypedReader reader)
        {
            return new LiceGameTopScoreEntry(reader);
        }
    }
}
