using GameLib.IO;
using talvidor.UI;
using System;
using System.IO;

namespace talvidor
{
    /// <summary>
    /// The SavedData object that stores the selected language.
    /// </summary>
    public class LanguageSave : SavedDataBase
    {
        private const string FILE_NAME = "lang.sav";
        private const int DATA_VERSION = 1;

        // The public variables
        private Language mLanguage;
        /// <summary>
        /// This has no setter. It only changes in loadData and initFreshData.
        /// </summary>
        private bool     mFlabbed;

        /// <summary>
        /// The selected language.
        /// </summary>
        public Language Language
        {
            get { return this.mLanguage; }
            set { this.mLanguage = value; }
        }
        
        /// <summary>
        /// False if this save file had an incorrect cookie.
        /// </summary>
        public bool Flabbed
        {
            get { return this.mFlabbed; }
        }

        /// <summary>
        /// The LanguageSave SavedData object.
        /// </summary>
        /// <param name="myGame"></param>
        public LanguageSave(LiceGame myGame)
            : base(LanguageSave.FILE_NAME, Properties.Resources.saveDataDisplayName_LanguageSave, myGame)
        {
        }

        /// <summary>
        /// Stores the data for this save file.
        /// Stores the language selected by the player.
        /// </summary>
        /// <param name="sout">The stream where the data will be sent.</param>
        public override void saveData(Stream sout)
        {
            // The field order here must match loadData: language first, then the cookie.
            TypedWriter tw = new TypedWriter(sout, LanguageSave.DATA_VERSION);
            tw.write((int)mLanguage);

            // A non-flabbed state is saved as a deliberately mismatched cookie, so reloading the
            // file sets Flabbed back to false.
            if (this.mFlabbed)
                tw.write((int)tw.Flab);
            else
                tw.write((int)tw.Flab + 0x12345678);
        }

        /// <summary>
        /// Loads the data for this save file.
        /// Loads the language selected by the player.
        /// </summary>
        /// <param name="sin">The stream where the data is located.</param>
        public override void loadData(Stream sin)
        {
            TypedReader tr = new TypedReader(sin);
            this.mLanguage = (Language)tr.readInt();

            // Originally the language file didn't contain a cookie.  We want
            // to be able to tell when the language file that we've loaded was
            // saved after this original version was released, which is when
            // it contained a cookie.  Hence, a version number 0 means language
            // was loaded from a file that did not contain a cookie.
            if (tr.Version == 0)
            {
                this.mFlabbed = true;
            }
            else
            {
                // The file is a newer file that has the cookie.  Let's
                // verify we have a valid cookie.
                uint opposite = tr.Flab;
                // The cookie is read after the language, in the same order saveData writes them.
                this.mFlabbed = ((int)opposite == tr.readInt());
            }
        }

        /// <summary>
        /// Initializes the default values of a newly created save file.
        /// </summary>
        protected override void initFreshData()
        {
            // A fresh file has no language chosen yet and counts as flabbed.
            this.mLanguage = Language.NONE;
            this.mFlabbed  = true;
        }

        /// <summary>
        /// Returns false.  This way an error while loading will gracefully
        /// load defaults.
        /// </summary>
        protected override bool showMessageOnLoadError()
        {
            return false;
        }
    }
}
