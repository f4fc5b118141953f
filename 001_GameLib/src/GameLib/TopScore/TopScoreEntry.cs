// GameLib.TopScore: one top-score entry: the player's name; subclasses add the score and its order.
using System;
using GameLib.IO;

namespace GameLib.TopScore
{
    public abstract class TopScoreEntry
    {
        private String mPlayerName;

        public String PlayerName
        {
            get { return mPlayerName; }
        }

        public TopScoreEntry(String playerName)
        {
            mPlayerName = playerName;
        }

        public TopScoreEntry(TypedReader reader)
        {
            mPlayerName = reader.readString();
        }

        /// <summary>Writes the player name; subclasses append their data.</summary>
        public virtual void write(TypedWriter writer)
        {
            writer.write(mPlayerName);
        }

        /// <summary>Returns &gt; 0 if this entry is better than other, &lt; 0 if worse, 0 if equal.</summary>
        public abstract int compareTo(TopScoreEntry other);

        public virtual bool isLegal()
        {
            return mPlayerName != null;
        }
    }
}
