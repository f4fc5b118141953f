/*
 * Holds one doodle's table-of-contents data (ids, names, DLC flags, level requirement and record)
 * and orders entries for sorting. DLC entries sort ahead of non-DLC ones. Among non-DLC entries,
 * those whose required level the save game's last completed level already meets come before those
 * it does not. All remaining ties, including two DLC entries, fall back to name order.
 */
using System;

namespace talvidor.Studio {

    public class DoodleTOCEntry : IComparable<DoodleTOCEntry> {

        public Guid mGuid;
        public string mDoodleName;
        public string mCreatorName;
        public Guid mCreatorGuid;
        public bool mIsDLC;
        public bool mIsDoodleFromDLCFolder;
        public int mMinLevelRequired;
        public TimeSpan mRecordTime;
        public string mRecordHolder;

        /// <summary>
        /// Read only by CompareTo to get the save game's last completed level, so comparing two
        /// non-DLC entries needs it set.
        /// </summary>
        LiceGame mMyGame;

        public DoodleTOCEntry( Guid guid, string doodleName, string creatorName, Guid creatorGuid, bool isDLC,
                                bool doodleFromDLCFolder, int minLevelRequired, TimeSpan recordTime, string recordHolder,
                                LiceGame myGame ) {
            mGuid = guid;
            mDoodleName = doodleName;
            mCreatorName = creatorName;
            mCreatorGuid = creatorGuid;
            mIsDLC = isDLC;
            mIsDoodleFromDLCFolder = doodleFromDLCFolder;
            mMinLevelRequired = minLevelRequired;
            mRecordTime = recordTime;
            mRecordHolder = recordHolder;
            mMyGame = myGame;
        }

        public int CompareTo( DoodleTOCEntry other ) {
            // Reached when at least one entry is DLC; if both are DLC, neither branch returns and
            // the names decide.
            if (mIsDLC || other.mIsDLC) {
                if (mIsDLC && !other.mIsDLC) {
                    return -1;
                }
                else if (!mIsDLC && other.mIsDLC) {
                    return 1;
                }
            }
            else {
                int currentLevel = mMyGame.SaveGame.LastCompleteLevel;

                // With LastCompleteLevel 3, an entry needing 2 sorts before one needing 5; entries
                // needing 2 and 3 are both met, so neither branch returns and the names decide.
                if (currentLevel >= mMinLevelRequired && currentLevel < other.mMinLevelRequired) {
                    return -1;
                }
                else if (currentLevel < mMinLevelRequired && currentLevel >= other.mMinLevelRequired) {
                    return 1;
                }
            }
            return mDoodleName.CompareTo( other.mDoodleName );
        }

    }

}
