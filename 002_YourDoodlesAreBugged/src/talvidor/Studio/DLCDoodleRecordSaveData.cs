using System;
using System.IO;
using GameLib;
using GameLib.IO;
using talvidor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace talvidor.Studio
{
    /// <summary>
    /// Record save data of a MY DOODLE (for DLC).
    /// </summary>
    public class DLCDoodleRecordSaveData : SavedDataBase
    {
        // ----- constants -----

        /// <summary>
        /// Suffix of the file name of the character's file name.
        /// </summary>
        public const string FILE_NAME_SUFFIX = ".record";

        /// <summary>
        /// Data file version of this class.
        /// </summary>
        private const int DATA_VERSION = 0;

        // ----- members ----

        private TimeSpan mRecordTime;
        private string mRecordHolder;
        private bool mFlabbed;

        // ----- 4 ----

        /// <summary>
        /// Gets the complete level time fastes for this doodle ever.
        /// </summary>
        public TimeSpan RecordTime
        {
            get
            {
                return mRecordTime;
            }
        }

        // ----- 4 ----

        /// <summary>
        /// Gets the name of the player holding the record.
        /// </summary>
        public string RecordHolder
        {
            get
            {
                return mRecordHolder;
            }
        }

        // ----- 4 ----

        /// <summary>
        /// Gets whether security information has been manipulated.
        /// </summary>
        public bool Flabbed
        {
            get
            {
                return mFlabbed;
            }
        }

        // ----- constructor -----

        /// <summary>
        /// Creates a new record save data for a DLC DOODLE.
        /// </summary>
        /// <param name="guid">The guid of the doodle.</param>
        /// <param name="myGame">The liceGame I belong to.</param>
        public DLCDoodleRecordSaveData(Guid guid, LiceGame myGame)
            : base(UserDoodle.createFileName(guid, FILE_NAME_SUFFIX), 
            talvidor.Properties.Resources.saveDataDisplayName_userDoodle, myGame)
        {
        }

        // ----- overrides of SavedDataBase -----

        /// <summary>
        /// Saves the object.
        /// </summary>
        /// <param name="sout">The stream to save the data to.</param>
        public override void saveData(Stream sout)
        {
            // The layout is record time, holder, then the check int. loadData reads the same
            // order.
            TypedWriter writer = new TypedWriter(sout, DATA_VERSION);
            writer.write(mRecordTime);
            writer.write(mRecordHolder);
            // Uses the same check scheme as SaveGame: 305419896 equals the 0x12345678 offset used
            // there. After wrapping, the offset value never equals Flab.
            if (mFlabbed)
            {
                writer.write((int)writer.Flab);
            }
            else
            {
                writer.write((int)writer.Flab + 305419896);
            }
        }

        // ----- 4 ----

        /// <summary>
        /// Loads the data for this implementation.
        /// </summary>
        /// <param name="sin">The stream to read the data from.</param>
        public override void loadData(Stream sin)
        {
            TypedReader reader = new TypedReader(sin);
            mRecordTime = reader.readTimeSpan();
            mRecordHolder = reader.readString();
            // mFlabbed is true only when the stored int equals reader.Flab.
            mFlabbed = reader.Flab == (uint)reader.readInt();
        }

        // ----- 4 ----

        /// <summary>
        /// Called to initialize the save data with fresh data.
        /// </summary>
        protected override void initFreshData()
        {
            // MaxValue stands for "no record yet", so any completed time is lower.
            mRecordTime = TimeSpan.MaxValue;
            mRecordHolder = null;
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
            // Load errors of this file show no message.
            return false;
        }

        // ----- methods -----

        /// <summary>
        /// Takes over records from a doodle.
        /// </summary>
        /// <param name="doodle">The doodle.</param>
        public void initRecords(UserDoodle doodle)
        {
            mRecordTime = doodle.RecordTime;
            mRecordHolder = doodle.RecordHolder;
            // Records taken from a doodle are marked as matching, so the next save writes Flab
            // itself.
            mFlabbed = true;
        }
    }
}
