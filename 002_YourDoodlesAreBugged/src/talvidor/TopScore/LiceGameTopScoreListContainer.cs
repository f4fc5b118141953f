using System;
using GameLib;
using GameLib.TopScore;
using GameLib.IO;
using talvidor;

namespace talvidor.TopScore
{
    /// <summary>
    /// Topscore list container used for LiceGame.
    /// </summary>
    public class LiceGameTopScoreListContainer : TopScoreListContainer
    {
        /// <summary>
        /// Number of topscore lists.
        /// </summary>
        public const int LIST_COUNT = 25;

        /// <summary>
        /// File name of this save data.
        /// </summary>
        private const string FILE_NAME = "localtops.sav";

        /// <summary>
        /// Version of the saved data file.
        /// </summary>
        private const int DATA_VERSION = 0;

        /// <summary>
        /// Creates a new LiceGameTopScoreListContainer.
        /// </summary>
        /// <param name="myGame">The game I belong to.</param>
        public LiceGameTopScoreListContainer(LiceGame myGame)
            : base(FILE_NAME, 
            talvidor.Properties.Resources.saveDataDisplayName_LiceGameTopScoreListContainer, 
            myGame, new SteamStorageProcessor())
        {
        }

        /// <summary>
        /// When overridden in an inheriting class, called to get the list count.
        /// </summary>
        /// <returns>Number of lists to create.</returns>
        protected override int getListCount()
        {
            // One list per level, 25 in all. addTopscoreEntry maps doodle indexes 1 to 25 onto
            // these lists.
            return LIST_COUNT;
        }

        /// <summary>
        /// When overridden in an inheriting class, called to get the data version.
        /// </summary>
        /// <returns>The current data version.</returns>
        protected override int getDataVersion()
        {
            return DATA_VERSION;
        }

        /// <summary>
        /// When overridden in an inheriting class, called to create a new list.
        /// </summary>
        /// <param name="index">The original list's index.</param>
        /// <returns>The newly created list.</returns>
        protected override TopScoreList createList(int index)
        {
            // The index is ignored; every list is created the same way.
            return new LiceGameTopScoreList();
        }

        // ----- 4 ----

        /// <summary>
        /// When overridden in a derived class, called to read a topscore list 
        /// of this class.
        /// </summary>
        /// <param name="reader">The reader to read the list from.</param>
        /// <returns>The newly read LiceGameTopScoreList.</returns>
        protected override TopScoreList readList(TypedReader reader)
        {
            // Reading a list depends entirely on the LiceGameTopScoreList constructor consuming
            // its own data from the reader.
            return new LiceGameTopScoreList(reader);
        }

        // ----- methods -----

        /// <summary>
        /// Adds a topscore entry to the list.
        /// </summary>
        /// <param name="playerName">Name of the player.</param>
        /// <param name="time">Time to add.</param>
        /// <returns>Whether the entry was really added.</returns>
        public bool addTopscoreEntry(string playerName, TimeSpan time)
        {
            // Doodle.Index is 1-based here, so index 1 maps to list 0. Only indexes 1 to 25 reach
            // an existing list.
            return base.addEntry(((LiceGame)mMyGame).Doodle.Index - 1,
                new LiceGameTopScoreEntry(playerName, time));
        }
    }
}
