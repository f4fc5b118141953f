// GameLib.TopScore: a list of top-score entries kept best first, at most maxEntryCount long.
using System.Collections.Generic;
using GameLib.IO;

namespace GameLib.TopScore
{
    public abstract class TopScoreList
    {
        private List<TopScoreEntry> mEntries;
        private int mMaxEntryCount;
        private bool mFlag; // its meaning is not known from the callers (LiceGame passes false); kept and saved

        public int Count
        {
            get { return mEntries.Count; }
        }

        public TopScoreList(int maxEntryCount, bool flag)
        {
            mEntries = new List<TopScoreEntry>();
            mMaxEntryCount = maxEntryCount;
            mFlag = flag;
        }

        public TopScoreList(TypedReader reader)
        {
            mMaxEntryCount = reader.readInt();
            mFlag = reader.readBool();
            int count = reader.readInt();
            mEntries = new List<TopScoreEntry>();
            for (int i = 0; i < count; i++)
            {
                mEntries.Add(readEntry(reader));
            }
        }

        protected abstract TopScoreEntry readEntry(TypedReader reader);

        public void write(TypedWriter writer)
        {
            writer.write(mMaxEntryCount);
            writer.write(mFlag);
            writer.write(mEntries.Count);
            foreach (TopScoreEntry entry in mEntries)
            {
                entry.write(writer);
            }
        }

        public TopScoreEntry getEntry(int index)
        {
            return mEntries[index];
        }

        /// <summary>True if the entry is legal and better than the last one of a full list.</summary>
        public bool wouldAcceptEntry(TopScoreEntry entry)
        {
            return entry.isLegal()
                && (mEntries.Count < mMaxEntryCount || entry.compareTo(mEntries[mEntries.Count - 1]) > 0);
        }

        /// <summary>Inserts the entry behind all entries at least as good; returns false if not accepted.</summary>
        public bool addEntry(TopScoreEntry entry)
        {
            if (!wouldAcceptEntry(entry))
            {
                return false;
            }
            int index = 0;
            while (index < mEntries.Count && entry.compareTo(mEntries[index]) <= 0)
            {
                index++;
            }
            mEntries.Insert(index, entry);
            if (mEntries.Count > mMaxEntryCount)
            {
                mEntries.RemoveAt(mMaxEntryCount);
            }
            return true;
        }
    }
}
