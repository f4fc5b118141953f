using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameLib.IO;

namespace talvidor
{
    /// <summary>
    /// Player progress: level completion, secrets, achievements, statistics and facebook fields. A
    /// trailing check value decides mFlabbed on load.
    /// </summary>
    public class SaveGame : SavedDataBase
    {
        /// <summary>
        /// File name of this save data.
        /// </summary>
        private const string FILE_NAME = "savegame.sav";

        /// <summary>
        /// Version of the saved data file.
        /// Changes:
        /// 0 (initial version)
        /// 1 Added lastSelectedDoodle and lastImportExportPath.
        /// 2 Added Facebook authorization.
        /// 3 Removed Autoscroll speed, volumes, the last background the doodle was 
        ///   using, duration for showing the book's tips, DLC data creation flags
        ///   and last selected studio doodle and path for im and export. 
        ///   Added AchievmentsUnlocked, TotalLevelPlayTime, AllBugsRescued, 
        ///   BonusLevelReached and CountOfRescuedBugs.
        /// 4 The BonusLevelReached flag was not saved in releases 
        ///   2.3.1, 2.5.1 and 2.7(.1).
        /// </summary>
        private const int DATA_VERSION = 4;

        /// <summary>
        /// Whether a level is completed.
        /// </summary>
        private bool[] mLevelsCompleted;

        /// <summary>
        /// Whether a level's secret has been solved.
        /// </summary>
        private bool[] mSecretsSolved;

        /// <summary>
        /// The achievments that have already been unlocked.
        /// </summary>
        private bool[] mAchievmentsUnlocked;

        /// <summary>
        /// Whether all bugs have been rescued in the respective doodles.
        /// </summary>
        private bool[] mAllBugsRescued;

        /// <summary>
        /// Whether at least one bug has been killed in the respective levels.
        /// </summary>
        private bool[] mBugKilledInLevel;

        /// <summary>
        /// Name of the player.
        /// </summary>
        private string mPlayerName;

        /// <summary>
        /// Index of the last complete level.
        /// </summary>
        private int mLastCompleteLevel;

        /// <summary>
        /// Whether the bonus level 'Travel through space and time' has been enabled.
        /// </summary>
        private bool mBonusLevelEnabled;

        /// <summary>
        /// Whether the message that lice got stuck in the ink has already been shown.
        /// </summary>
        private bool mStuckInInkWarningShown;

        /// <summary>
        /// Count of bugs that have been rescued.
        /// </summary>
        private int mCountOfRescuedBugs;

        /// <summary>
        /// Count of bugs that have gotten rescued only because they were
        /// on the bugscrubber when it got washed away by paint. Anyway, 
        /// the count is not really used at the moment.
        /// </summary>
        private int mCountOfBugsPaintedOver;

        /// <summary>
        /// Total time spent on level play.
        /// </summary>
        private TimeSpan mTotalLevelPlayTime;

        /// <summary>
        /// Guid of the player.
        /// </summary>
        private Guid mPlayerGuid;

        /// <summary>
        /// Access token for facebook.
        /// </summary>
        private string mFacebookAccessToken;

        /// <summary>
        /// User id on facebook.
        /// </summary>
        private string mFacebookUserID;

        /// <summary>
        /// Name to display on facebook.
        /// </summary>
        private string mFacebookUserName;

        /// <summary>
        /// Whether the security data has been manipulated.
        /// </summary>
        private bool mFlabbed;

        /// <summary>
        /// Whether the achievements stored in this file have been synced
        /// with Steam.
        /// </summary>
        private bool mAchievementsSyncedWithSteam;

        #region Import steam dll
        
        /// <summary>
        /// Gets whether the Steam API has been initialized.
        /// </summary>
        /// <returns>Whether the Steam API has been initialized.</returns>
        [DllImport("SteamWrapper")]
        [return:MarshalAs(UnmanagedType.U1)]
        public static extern bool ach_isInitialized();

        /// <summary>
        /// Gets whether an achievement has been unlocked.
        /// </summary>
        /// <param name="index">The index of the achievement.</param>
        /// <returns>Whether the achievement has been unlocked by the player.</returns>
        [DllImport("SteamWrapper")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ach_isUnlocked(int index);

        /// <summary>
        /// Unlocks an achievement.
        /// </summary>
        /// <param name="index">The index of the achievement.</param>
        [DllImport("SteamWrapper")]
        public static extern void ach_unlock(int index);

        #endregion

        /// <summary>
        /// Gets and sets the name of the player.
        /// </summary>
        public string PlayerName
        {
            get
            {
                return mPlayerName;
            }
            set
            {
                mPlayerName = value;
            }
        }

        /// <summary>
        /// Gets the index of the last complete level.
        /// </summary>
        public int LastCompleteLevel
        {
            get
            {
                return mLastCompleteLevel;
            }
        }

        /// <summary>
        /// Gets and sets whether the bonus level 'Travel through space and time'
        /// has been enabled.
        /// </summary>
        public bool BonusLevelEnabled
        {
            get
            {
                return mBonusLevelEnabled;
            }
            set
            {
                mBonusLevelEnabled = value;
            }
        }

        /// <summary>
        /// Gets and sets whether the message that lice got stuck in the ink has 
        /// already been shown.
        /// </summary>
        public bool StuckInInkWarningShown
        {
            get
            {
                return mStuckInInkWarningShown;
            }
            set
            {
                mStuckInInkWarningShown = value;
            }
        }

        /// <summary>
        /// Gets and sets the count of rescued bugs since the last sync with
        /// Steam statistics.
        /// </summary>
        public int CountOfRescuedBugs
        {
            get
            {
                return mCountOfRescuedBugs;
            }
            set
            {
                mCountOfRescuedBugs = value;
            }
        }

        /// <summary>
        /// Gets and sets the count of rescued bugs that got washed away by 
        /// washer balls since the last sync with Steam statistics.
        /// </summary>
        public int CountOfBugsPaintedOver
        {
            get
            {
                return mCountOfBugsPaintedOver;
            }
            set
            {
                mCountOfBugsPaintedOver = value;
            }
        }

        /// <summary>
        /// Gets and sets the total time spent on level play since the last 
        /// sync with Steam statistics.
        /// </summary>
        public TimeSpan TotalLevelPlayTime
        {
            get
            {
                return mTotalLevelPlayTime;
            }
            set
            {
                mTotalLevelPlayTime = value;
            }
        }

        /// <summary>
        /// Gets the guid of the player.
        /// </summary>
        public Guid PlayerGuid
        {
            get
            {
                return mPlayerGuid;
            }
        }

        /// <summary>
        /// Gets and sets the access token for facebook.
        /// </summary>
        public string FacebookAccessToken
        {
            get
            {
                return mFacebookAccessToken;
            }
            set
            {
                mFacebookAccessToken = value;
            }
        }

        /// <summary>
        /// Gets and sets the user id on facebook.
        /// </summary>
        public string FacebookUserID
        {
            get
            {
                return mFacebookUserID;
            }
            set
            {
                mFacebookUserID = value;
            }
        }

        /// <summary>
        /// Gets and sets the name to display on facebook.
        /// </summary>
        public string FacebookUserName
        {
            get
            {
                return mFacebookUserName;
            }
            set
            {
                mFacebookUserName = value;
            }
        }

        /// <summary>
        /// Gets whether the security data has been manipulated.
        /// </summary>
        public bool Flabbed
        {
            get
            {
                return mFlabbed;
            }
        }

        /// <summary>
        /// Creates a new SaveGame.
        /// </summary>
        /// <param name="myGame">The game I belong to.</param>
        public SaveGame(LiceGame myGame)
            : base(FILE_NAME, talvidor.Properties.Resources.saveDataDisplayName_SaveGame, 
            myGame, new SteamStorageProcessor())
        {
        }

        #region methods
        
        #region load/save

        /// <summary>
        /// Saves the object.
        /// </summary>
        /// <param name="sout">The stream to save the data to.</param>
        public override void saveData(Stream sout)
        {
            // This field order is the version 4 layout and must match loadDataForCurrentVersion
            // exactly. The check value is always written last.
            TypedWriter writer = new TypedWriter(sout, DATA_VERSION);
            writer.write(mPlayerName); 
            writer.write(mLevelsCompleted);
            writer.write(mBonusLevelEnabled);
            writer.write(mSecretsSolved); 
            writer.write(mStuckInInkWarningShown);
            writer.write(mAchievmentsUnlocked);
            writer.write(mTotalLevelPlayTime);
            writer.write(mAllBugsRescued);
            writer.write(mCountOfRescuedBugs);
            // The guid goes out as a byte array and is rebuilt with new Guid(bytes) on load.
            writer.write(mPlayerGuid.ToByteArray());
            writer.write(mCountOfBugsPaintedOver);
            writer.write(mBugKilledInLevel);
            writer.write(mFacebookAccessToken);
            writer.write(mFacebookUserID);
            writer.write(mFacebookUserName);
            // The check value is Flab when mFlabbed is true, otherwise Flab plus 0x12345678. In
            // the default unchecked context the sum wraps and can never equal Flab, so loading
            // that file gives mFlabbed false.
            if (mFlabbed)
            {
                writer.write((int)writer.Flab);
            }
            else
            {
                writer.write((int)writer.Flab + 0x12345678);
            }
        }

        /// <summary>
        /// Loads the data for this implementation.
        /// </summary>
        /// <param name="sin">The stream to read the data from.</param>
        public override void loadData(Stream sin)
        {
            TypedReader reader = new TypedReader(sin);

            // The default branch takes version 4 and also any higher version number, reading it
            // with the version 4 layout. Versions 0 to 2 share one loader that checks
            // reader.Version for its optional fields.
            switch (reader.Version)
            {
                default:
                    loadDataForCurrentVersion(reader);
                    break;
                case 3:
                    loadDataForVersion3(reader);
                    break;
                case 0:
                case 1:
                    loadDataForVersion2OrOlder(reader);
                    break;
                case 2:
                    loadDataForVersion2OrOlder(reader);
                    break;
            }

            // Must run after the version loader has filled mLevelsCompleted.
            calculateLastCompleteLevel();

            // The check int is the last value in every layout, so it can only be read after all
            // fields. mFlabbed becomes true only when it equals reader.Flab.
            mFlabbed = reader.Flab == (uint)reader.readInt();
        }

        /// <summary>
        /// Loads data for current data version.
        /// </summary>
        /// <param name="reader">The reader to read the data from.</param>
        private void loadDataForCurrentVersion(TypedReader reader)
        {
            mPlayerName = reader.readString();
            mLevelsCompleted = reader.readBools();
            mBonusLevelEnabled = reader.readBool();
            mSecretsSolved = reader.readBools();
            mStuckInInkWarningShown = reader.readBool();
            mAchievmentsUnlocked = reader.readBools();
            mTotalLevelPlayTime = reader.readTimeSpan();
            mAllBugsRescued = reader.readBools();
            mCountOfRescuedBugs = reader.readInt();
            mPlayerGuid = new Guid(reader.readBytes());
            mCountOfBugsPaintedOver = reader.readInt();
            mBugKilledInLevel = reader.readBools();
            mFacebookAccessToken = reader.readString();
            mFacebookUserID = reader.readString();
            mFacebookUserName = reader.readString();
        }

        /// <summary>
        /// Loads data for data version 3.
        /// </summary>
        /// <param name="reader">The reader to read the data from.</param>
        private void loadDataForVersion3(TypedReader reader)
        {
            // Version 3 files hold settings that now live in LocalSaveData. They are read in their
            // place and moved there, which keeps the stream aligned for the facebook fields.
            mPlayerName = reader.readString();
            mLevelsCompleted = reader.readBools();
            mBonusLevelEnabled = reader.readBool();
            mSecretsSolved = reader.readBools();
            mStuckInInkWarningShown = reader.readBool();
            ((LiceGame)mMyGame).LocalSaveData.AutoScrollSpeed = reader.readInt();
            ((LiceGame)mMyGame).LocalSaveData.MusicVolume = reader.readFloat();
            ((LiceGame)mMyGame).LocalSaveData.SoundFXVolume = reader.readFloat();
            ((LiceGame)mMyGame).LocalSaveData.LastDoodleBackgroundPath = reader.readString();
            ((LiceGame)mMyGame).LocalSaveData.BonusDoodlesForDemoCreated = reader.readBool();
            ((LiceGame)mMyGame).LocalSaveData.BonusDoodlesForFullVersionCreated = reader.readBool();
            ((LiceGame)mMyGame).LocalSaveData.LastSelectedStudioDoodle = new Guid(reader.readBytes());
            ((LiceGame)mMyGame).LocalSaveData.LastImportExportPath = reader.readString();
            mFacebookAccessToken = reader.readString();
            mFacebookUserID = reader.readString();
            mFacebookUserName = reader.readString();
            // Fields absent from version 3 get the same defaults as initFreshData, including a
            // newly generated player guid.
            mAchievmentsUnlocked = new bool[(int)Achievement.COUNT];
            mTotalLevelPlayTime = new TimeSpan(0);
            mAllBugsRescued = new bool[24];
            mCountOfRescuedBugs = 0;
            mPlayerGuid = Guid.NewGuid();
            mCountOfBugsPaintedOver = 0;
            mBugKilledInLevel = new bool[20];
        }

        /// <summary>
        /// Loads data for data version 2 and previous.
        /// </summary>
        /// <param name="reader">The reader to read the data from.</param>
        private void loadDataForVersion2OrOlder(TypedReader reader)
        {
            mPlayerName = reader.readString();
            reader.readInt(); // obsolete beancount
            mBonusLevelEnabled = reader.readBool();
            mSecretsSolved = reader.readBools();
            mStuckInInkWarningShown = false;
            TimeSpan[] bestTimes = reader.readTimeSpans(); // convert to mLevelsCompleted 
            // bestTimes must hold at least 25 entries. A level counts as completed when its best
            // time is positive.
            mLevelsCompleted = new bool[25];
            for (int i = 0; i < mLevelsCompleted.Length; ++i)
            {
                mLevelsCompleted[i] = bestTimes[i].Ticks > 0;
            }
            ((LiceGame)mMyGame).LocalSaveData.AutoScrollSpeed = reader.readInt();
            ((LiceGame)mMyGame).LocalSaveData.MusicVolume = reader.readFloat();
            ((LiceGame)mMyGame).LocalSaveData.SoundFXVolume = reader.readFloat();
            ((LiceGame)mMyGame).LocalSaveData.LastDoodleBackgroundPath = reader.readString();
            // BUGFIX: Correct demo decision.
            bool hasCompleteLevelLeft = false;
            // Looks for a completed level directly followed by an uncompleted one among levels 1
            // to 12. Example: completion [true, true, false, ...] stops at i = 2. Each branch
            // below reads exactly one bool, so the stream stays aligned either way.
            for (int i = 1; i <= 11; ++i)
            {
                if (mLevelsCompleted[i - 1] && !mLevelsCompleted[i])
                {
                    hasCompleteLevelLeft = true;
                    break;
                }
            }
            if (hasCompleteLevelLeft)
            {
                ((LiceGame)mMyGame).LocalSaveData.BonusDoodlesForDemoCreated = reader.readBool();
                ((LiceGame)mMyGame).LocalSaveData.BonusDoodlesForFullVersionCreated = false;
            }
            else
            {
                ((LiceGame)mMyGame).LocalSaveData.BonusDoodlesForFullVersionCreated = reader.readBool();
                ((LiceGame)mMyGame).LocalSaveData.BonusDoodlesForDemoCreated = 
                    ((LiceGame)mMyGame).LocalSaveData.BonusDoodlesForFullVersionCreated;
            }
            // Version 1 added the studio doodle guid and import/export path. Version 0 files get
            // empty defaults.
            if (reader.Version >= 1)
            {
                ((LiceGame)mMyGame).LocalSaveData.LastSelectedStudioDoodle = new Guid(reader.readBytes());
                ((LiceGame)mMyGame).LocalSaveData.LastImportExportPath = reader.readString();
            }
            else
            {
                ((LiceGame)mMyGame).LocalSaveData.LastSelectedStudioDoodle = Guid.Empty; // Defaults
                ((LiceGame)mMyGame).LocalSaveData.LastImportExportPath = null;
            }
            // The facebook fields exist from version 2 on.
            if (reader.Version >= 2)
            {
                mFacebookAccessToken = reader.readString();
                mFacebookUserID = reader.readString();
                mFacebookUserName = reader.readString();
            }
            else
            {
                mFacebookAccessToken = null;
                mFacebookUserID = null;
                mFacebookUserName = null;
            }

            // Defaults match initFreshData; mFlabbed is left to the check value read in loadData.
            mAchievmentsUnlocked = new bool[(int)Achievement.COUNT];
            mTotalLevelPlayTime = new TimeSpan(0);
            mAllBugsRescued = new bool[24];
            mCountOfRescuedBugs = 0;
            mPlayerGuid = Guid.NewGuid();
            mCountOfBugsPaintedOver = 0; 
            mBugKilledInLevel = new bool[20];
        }

        // ----- 4 ----

        /// <summary>
        /// Initializes the save data with fresh data.
        /// </summary>
        protected override void initFreshData()
        {
            // Array sizes are 25 levels, 24 secrets, 24 all-bugs flags and 20 bug-killed flags.
            // The older loaders use the same sizes for the arrays they create.
            mPlayerName = talvidor.Properties.Resources.defaultPlayerName; 
            mLevelsCompleted = new bool[25]; 
            mBonusLevelEnabled = false;
            mSecretsSolved = new bool[24]; 
            mStuckInInkWarningShown = false;
            mAchievmentsUnlocked = new bool[(int)Achievement.COUNT];
            mTotalLevelPlayTime = new TimeSpan(0);
            mAllBugsRescued = new bool[24];
            mCountOfRescuedBugs = 0;
            mPlayerGuid = Guid.NewGuid();
            mCountOfBugsPaintedOver = 0;
            mBugKilledInLevel = new bool[20];
            mFacebookAccessToken = null;
            mFacebookUserID = null;
            mFacebookUserName = null;
            // Fresh data starts with mFlabbed true. achievementUnlocked and the push to Steam
            // require that.
            mFlabbed = true;
        }

        // ----- 4 ----

        /// <summary>
        /// Called to check whether to show a message if an error 
        /// occurs while loading the save data.
        /// </summary>
        /// <returns>Whether to show a message on load error.</returns>
        protected override bool showMessageOnLoadError()
        {
            return true;
        }

        /// <summary>
        /// Initializes the player guid after loading. Must be performed only
        /// after the user's data is loaded.
        /// </summary>
        public void initPlayerGuidAfterLoad()
        {
            // A loaded Guid.Empty is replaced, and a save is queued because the new guid is not in
            // the file yet.
            if (mPlayerGuid == Guid.Empty)
            {
                mPlayerGuid = Guid.NewGuid();
                mMyGame.SaveWorker.addSaveClient(this);
            }
        }

        #endregion

        #region get/set

        /// <summary>
        /// Sets that a level has been completed.
        /// Indexing starts at 1 for the first level!
        /// </summary>
        /// <param name="index">The level's index.</param>
        public void setLevelComplete(int index)
        {
            // index is 1-based. 0, or a value above the array length (25 for fresh data), throws
            // IndexOutOfRangeException.
            mLevelsCompleted[index - 1] = true;
            // The TOC is re-sorted only when the run of leading completed levels changes length.
            int lastComplete = mLastCompleteLevel;
            calculateLastCompleteLevel();
            // re-sort TOC:
            if (lastComplete != mLastCompleteLevel)
            {
                ((LiceGame)mMyGame).DoodleTOC.sort();
            }
        }

        /// <summary>
        /// Calculates the last completed level.
        /// </summary>
        private void calculateLastCompleteLevel()
        {
            // Counts the leading run of completed levels and stops at the first gap. Example:
            // [true, true, false, true] gives 2. An empty array gives 0.
            mLastCompleteLevel = 0;
            for (int i = 0; i < mLevelsCompleted.Length; ++i)
            {
                if (!mLevelsCompleted[i])
                {
                    break;
                }
                mLastCompleteLevel = i + 1;
            }
        }

        // ----- 4 ----

        /// <summary>
        /// Sets that the sceret has been solved.
        /// Indexing starts at 1 for the first level!
        /// </summary>
        /// <param name="index">The level's index.</param>
        public void setSecretSolved(int index)
        {
            // No range check here: index 0 or above 24 throws.
            mSecretsSolved[index - 1] = true;
        }

        // ----- 4 ----

        /// <summary>
        /// Gets whether a level's secret has been solved.
        /// Indexing starts at 1 for the first level!
        /// </summary>
        /// <param name="index">The level's index.</param>
        /// <returns>Whether the level's secret has seen solved.</returns>
        public bool isSecretSolved(int index)
        {
            return mSecretsSolved[index - 1];
        }

        // ----- 4 ----

        /// <summary>
        /// Sets that all bugs have been rescued in a doodle.
        /// Indexing starts at 1 for the first level!
        /// </summary>
        /// <param name="index">The level's index.</param>
        public void setAllBugsRescued(int index)
        {
            // Out-of-range indexes are ignored without any error.
            if (index > 0 && index <= mAllBugsRescued.Length)
                mAllBugsRescued[index - 1] = true;
        }

        // ----- 4 ----

        /// <summary>
        /// Gets whether all bugs have been rescued in all my doodles.
        /// </summary>
        /// <returns>Whether all bugs have been rescued in all doodles.</returns>
        public bool isAllBugsRescuedInAllDoodles()
        {
            for (int i = 0; i < mAllBugsRescued.Length; ++i)
            {
                // The slot at the position of TRAVEL_THROUGH_SPACE_AND_TIME never blocks a true
                // result. An empty array returns true.
                if ((i != (int)LiceGameDoodles.TRAVEL_THROUGH_SPACE_AND_TIME) &&
                    !mAllBugsRescued[i])
                {
                    return false;
                }
            }
            return true;
        }

        // ----- 4 ----

        /// <summary>
        /// Sets that a bug has been killed in a doodle.
        /// Indexing starts at 1 for the first level!
        /// </summary>
        /// <param name="index">The level's index.</param>
        public void setBugKilledInLevel(int index)
        {
            // Only the lower bound is checked; an index above 20 throws.
            if (index > 0)
                mBugKilledInLevel[index - 1] = true;
        }

        // ----- 4 ----

        /// <summary>
        /// Gets whether a bug has been killed in all levels.
        /// </summary>
        /// <returns>Whether a bug has been killed in all levels.</returns>
        public bool isBugKilledInAllLevels()
        {
            // Only these six levels count. Their enum values are used directly as indexes, without
            // subtracting one.
            return mBugKilledInLevel[(int)LiceGameDoodles.VENTURE_INTO_THE_UNCLEAN] &&
                mBugKilledInLevel[(int)LiceGameDoodles.A_REFLECTION_OF_SOCIETY] &&
                mBugKilledInLevel[(int)LiceGameDoodles.RELATIVISTIC_ADVENTURE] &&
                mBugKilledInLevel[(int)LiceGameDoodles.TO_HELL_WITH_LICE] &&
                mBugKilledInLevel[(int)LiceGameDoodles.DESTRUCTION_ON_LICE_TWINS] &&
                mBugKilledInLevel[(int)LiceGameDoodles.FINGERED];
        }

        // ----- 4 ----

        /// <summary>
        /// Unlocks an achievement.
        /// </summary>
        /// <param name="achievement">Achievement to unlock.</param>
        /// <param name="notificationDelay">Delay for the achievment notification.</param>
        /// <returns>Whether the achievment has been unlocked just now or 
        /// whether it had been unlocked earlier.</returns>
        public bool achievementUnlocked(Achievement achievement, float notificationDelay)
        {
            // Returns true only when the achievement was still locked and mFlabbed is true. Only
            // then is the notification queued. Otherwise nothing changes and false is returned.
            if (!mAchievmentsUnlocked[(int)achievement] && mFlabbed)
            {
                mAchievmentsUnlocked[(int)achievement] = true;
                ((LiceGame)mMyGame).AchievementNotifier.addAchievement(achievement,
                    notificationDelay);
                return true;
            }
            else
                return false;
        }

        // ----- 4 ----

        /// <summary>
        /// Gets whether an achievement has already been unlocked.
        /// </summary>
        /// <param name="index">The index of the achievement.</param>
        /// <returns>Whether the achievement has been unlocked by the player.</returns>
        public bool isAchievementUnlocked(int index)
        {
            // This index is zero-based, unlike the level methods.
            return mAchievmentsUnlocked[index];
        }

        // ----- 4 ----

        /// <summary>
        /// Synchronizes the achievements stored here with Steam.
        /// </summary>
        public void syncAchievementsWithSteam()
        {
            // Runs at most once per instance, and only after Steam is initialized; earlier calls
            // change nothing and a later call retries. Local index i must match the Steam
            // achievement index.
            if (!mAchievementsSyncedWithSteam && ach_isInitialized())
            {
                bool needsSave = false;

                for (int i = 0; i < mAchievmentsUnlocked.Length; ++i)
                {
                    bool unlockedInSteam = ach_isUnlocked(i);
                    // Steam unlocks are copied here regardless of mFlabbed. Local unlocks are
                    // pushed to Steam only while mFlabbed is true.
                    if (unlockedInSteam && !mAchievmentsUnlocked[i])
                    {
                        mAchievmentsUnlocked[i] = true;
                        needsSave = true;
                    }
                    else if (!unlockedInSteam && mAchievmentsUnlocked[i] && mFlabbed)
                    {
                        ach_unlock(i);
                    }
                }
                // A save is queued only when Steam added unlocks here; pushing to Steam changes
                // nothing stored in this file.
                if (needsSave)
                {
                    mMyGame.SaveWorker.addSaveClient(this);
                }
                mAchievementsSyncedWithSteam = true;
            }
        }

        #endregion
        #endregion
    }
}
