// GameLib.TopScore: saved data holding one top-score list per level.
using System;
using System.IO;
using GameLib.IO;

namespace GameLib.TopScore
{
    public abstract class TopScoreListContainer : SavedDataBase
    {
        /// <summary>
        /// One list per index; null until loadData or initFreshData fills it, so the accessors
        /// below need one of those to have run.
        /// </summary>
        private TopScoreList[] mLists;

        public TopScoreListContainer(String filename, String displayName, GameBase myGame,
                                     SavedDataBase.IStorageProcessor storageProcessor)
            : base(filename, displayName, myGame, storageProcessor)
        {
        }

        protected abstract int getListCount();
        protected abstract int getDataVersion();
        protected abstract TopScoreList createList(int index);
        protected abstract TopScoreList readList(TypedReader reader);

        /// <summary>Adds the entry if it is good enough; the caller queues the save.</summary>
        protected bool addEntry(int listIndex, TopScoreEntry entry)
        {
            lock (CHANGE_SYNC)
            {
                // Runs under CHANGE_SYNC like the other accessors below, so a list is not changed
                // while another of them reads it.
                return mLists[listIndex].addEntry(entry);
            }
        }

        public bool wouldAcceptEntry(int listIndex, TopScoreEntry entry)
        {
            lock (CHANGE_SYNC)
            {
                return mLists[listIndex].wouldAcceptEntry(entry);
            }
        }

        /// <summary>Returns the best entry of the list or null if it is empty.</summary>
        public TopScoreEntry getBestEntry(int listIndex)
        {
            lock (CHANGE_SYNC)
            {
                // Index 0 is the best entry because TopScoreList keeps its entries best first.
                return mLists[listIndex].Count > 0 ? mLists[listIndex].getEntry(0) : null;
            }
        }

        /// <summary>Fills page with the entries from firstIndex on; null where the list ends.</summary>
        public void fillPage(int listIndex, int firstIndex, TopScoreEntry[] page)
        {
            lock (CHANGE_SYNC)
            {
                TopScoreList list = mLists[listIndex];
                for (int i = 0; i < page.Length; i++)
                {
                    // Positions past the end get null: page length 10, firstIndex 20 and 25
                    // entries give entries 20 to 24, then five nulls.
                    page[i] = firstIndex + i < list.Count ? list.getEntry(firstIndex + i) : null;
                }
            }
        }

        public override void saveData(Stream sout)
        {
            // The format version goes first through TypedWriter, then the list count and each list
            // in index order; loadData reads them back in that order.
            TypedWriter writer = new TypedWriter(sout, getDataVersion());
            writer.write(mLists.Length);
            foreach (TopScoreList list in mLists)
            {
                list.write(writer);
            }
        }

        public override void loadData(Stream sin)
        {
            TypedReader reader = new TypedReader(sin);
            int count = reader.readInt();
            // Math.Max keeps every stored list and adds fresh ones for indexes the file lacks: 3
            // stored with getListCount 5 gives lists 3 and 4 from createList; 7 stored keeps all
            // 7.
            TopScoreList[] lists = new TopScoreList[Math.Max(count, getListCount())];
            for (int i = 0; i < lists.Length; i++)
            {
                lists[i] = i < count ? readList(reader) : createList(i);
            }
            // Assigned only after every list was read, so a read that throws leaves mLists as it
            // was.
            mLists = lists;
        }

        protected override void initFreshData()
        {
            mLists = new TopScoreList[getListCount()];
            for (int i = 0; i < mLists.Length; i++)
            {
                mLists[i] = createList(i);
            }
        }

        protected override bool showMessageOnLoadError()
        {
            return true;
        }
    }
}
