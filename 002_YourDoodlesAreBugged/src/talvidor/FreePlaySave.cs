using System;
using System.IO;
using GameLib.IO;
using Microsoft.Xna.Framework;

namespace talvidor
{
    /// <summary>
    /// The save data of the free play modes.
    /// </summary>
    public class FreePlaySave : SavedDataBase
    {
        /// <summary>
        /// File name of this save data.
        /// </summary>
        private const string FILE_NAME = "freeplay.sav";

        /// <summary>
        /// Version of the saved data file.
        /// </summary>
        private const int DATA_VERSION = 0;

        /// <summary>
        /// Whether on next load the fresh free play data should be used.
        /// </summary>
        private static bool sResetFreePlayDataOnNextLoad;

        /// <summary>
        /// Creates a new FreePlaySave.
        /// </summary>
        /// <param name="myGame">The game I belong to.</param>
        public FreePlaySave(LiceGame myGame)
            : base(FILE_NAME, talvidor.Properties.Resources.saveDataDisplayName_FreePlaySave, myGame)
        {
        }

        /// <summary>
        /// Saves the ink of my canvas and the free play lice.
        /// </summary>
        /// <param name="sout">The stream to save the data to.</param>
        public override void saveData(Stream sout)
        {
            // The ink is written before the free play lice. loadData reads them in the same order,
            // so both methods must change together.
            TypedWriter writer = new TypedWriter(sout, DATA_VERSION);
            ((LiceGame)mMyGame).Doodle.Canvas.saveInk(writer);
            ((LiceGame)mMyGame).Doodle.saveFreePlayLice(writer);
        }

        /// <summary>
        /// Loads the ink data.
        /// </summary>
        /// <param name="sin">The stream to read the data from.</param>
        public override void loadData(Stream sin)
        {
            TypedReader reader = new TypedReader(sin);
            ((LiceGame)mMyGame).Doodle.Canvas.loadInk(reader);
            ((LiceGame)mMyGame).Doodle.loadFreePlayLice(reader);

            // The stored data is always read in full first. It is then replaced with fresh data
            // only if deleteFreePlayData was called. The flag is cleared before resetting, so only
            // one load is affected.
            if (sResetFreePlayDataOnNextLoad)
            {
                sResetFreePlayDataOnNextLoad = false;
                initFreshData();
            }
        }

        /// <summary>
        /// Resets the canvas and the free play lice.
        /// </summary>
        protected override void initFreshData()
        {
            ((LiceGame)mMyGame).Doodle.Canvas.reset(false, false);
            ((LiceGame)mMyGame).Doodle.initFreePlayLice();
        }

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
        /// Deletes the free play data. Since there is no file-delete feature in
        /// Xna.Storage at the moment, the saving will take place after the free
        /// play lice and the free play doodle package are reset.
        /// </summary>
        public static void deleteFreePlayData()
        {
            // Nothing is removed here. The flag only takes effect on the next loadData, which
            // discards what it read and calls initFreshData.
            sResetFreePlayDataOnNextLoad = true;
        }
    }
}
