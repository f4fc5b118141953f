/*
 * Persists per-machine settings through the SavedDataBase file local.sav: audio volumes,
 * auto-scroll speed, last used paths, the last selected studio doodle and the bonus-doodle
 * creation flags. saveData and loadData write and read the fields as a fixed sequence of typed
 * values, so both must keep the same order. A trailing integer derived from the stream's Flab
 * value is checked on load and exposed as Flabbed. initFreshData supplies the default values.
 */
using System;
using System.IO;
using GameLib;
using GameLib.IO;

namespace talvidor
{
	public class LocalSaveData : SavedDataBase
	{
		//------------------------------------------------------------------------------------------------------------
		#region Constants
		//------------------------------------------------------------------------------------------------------------

		private const string FILE_NAME = "local.sav";

		/// <summary>
		/// Passed to the writer with each save.
		/// </summary>
		private const int DATA_VERSION = 0;

		#endregion

		//------------------------------------------------------------------------------------------------------------
		#region Fields
		//------------------------------------------------------------------------------------------------------------
		
		private float mMusicVolume;
		private float mSoundFXVolume;
		private int mAutoScrollSpeed;
		private Guid mLastSelectedStudioDoodle;
		private string mLastDoodleBackgroundPath;
		private string mLastImportExportPath;
		private bool mBonusDoodlesForDemoCreated;
		private bool mBonusDoodlesForFullVersionCreated;

		/// <summary>
		/// Result of the trailing Flab check; read-only from outside and set only by loadData and
		/// initFreshData.
		/// </summary>
		private bool mFlabbed;

		#endregion

		//------------------------------------------------------------------------------------------------------------
		#region Properties
		//------------------------------------------------------------------------------------------------------------

		public float MusicVolume
		{
			get{ return mMusicVolume; }
			set{ mMusicVolume = value; }
		}

		public float SoundFXVolume
		{
			get{ return mSoundFXVolume; }
			set{ mSoundFXVolume = value; }
		}

		public int AutoScrollSpeed
		{
			get { return mAutoScrollSpeed; }
			set { mAutoScrollSpeed = value; }
		}

		public Guid LastSelectedStudioDoodle
		{
			get { return mLastSelectedStudioDoodle; }
			set { mLastSelectedStudioDoodle = value; }
		}

		public string LastDoodleBackgroundPath
		{
			get { return mLastDoodleBackgroundPath; }
			set { mLastDoodleBackgroundPath = value; }
		}

		public string LastImportExportPath
		{
			get { return mLastImportExportPath; }
			set { mLastImportExportPath = value; }
		}

		public bool BonusDoodlesForDemoCreated
		{
			get { return mBonusDoodlesForDemoCreated; }
			set { mBonusDoodlesForDemoCreated = value; }
		}

		public bool BonusDoodlesForFullVersionCreated
		{
			get { return mBonusDoodlesForFullVersionCreated; }
			set { mBonusDoodlesForFullVersionCreated = value; }
		}

		public bool Flabbed
		{
			get { return mFlabbed; }
		}

		#endregion

		//------------------------------------------------------------------------------------------------------------
		#region Methods
		//------------------------------------------------------------------------------------------------------------

		public LocalSaveData( LiceGame myGame ) : base( FILE_NAME, Properties.Resources.saveDataDisplayName_LocalSaveData, myGame )
		{
		}

		public override void saveData( Stream sout )
		{
			// The field order here is the file layout; loadData reads the same sequence, so a
			// change to one needs the same change to the other.
			TypedWriter writer = new TypedWriter( sout, DATA_VERSION );

			writer.write( mAutoScrollSpeed );
			writer.write( mMusicVolume );
			writer.write( mSoundFXVolume );
			writer.write( mLastDoodleBackgroundPath );
			writer.write( mBonusDoodlesForDemoCreated );
			writer.write( mBonusDoodlesForFullVersionCreated );
			// The Guid is stored as its 16-byte array and rebuilt by the Guid byte-array
			// constructor on load.
			writer.write( mLastSelectedStudioDoodle.ToByteArray() );
			writer.write( mLastImportExportPath );

			// With mFlabbed set, the trailing value is the writer's Flab as a signed int;
			// otherwise it differs from that by a fixed constant.
			if( mFlabbed )
			{
				writer.write( unchecked((int)writer.Flab) );
			}
			else
			{
				writer.write( unchecked((int)writer.Flab) + 305419896 );
			}
		}

		public override void loadData( Stream sin )
		{
			TypedReader reader = new TypedReader( sin );

			mAutoScrollSpeed = reader.readInt();
			mMusicVolume = reader.readFloat();
			mSoundFXVolume = reader.readFloat();
			mLastDoodleBackgroundPath = reader.readString();
			mBonusDoodlesForDemoCreated = reader.readBool();
			mBonusDoodlesForFullVersionCreated = reader.readBool();
			mLastSelectedStudioDoodle = new Guid( reader.readBytes() );
			mLastImportExportPath = reader.readString();

			// Flab is taken after the other fields and before the trailing integer is read;
			// Flabbed becomes true only if the stored value equals it as a signed int.
			uint flab = reader.Flab;
			mFlabbed = unchecked((int)flab) == reader.readInt();
		}

		protected override void initFreshData()
		{
			// Fresh defaults: full volume for music and effects, no remembered paths or doodle,
			// bonus doodles not yet created, and Flabbed set.
			mAutoScrollSpeed = 2;	// standard
			mMusicVolume = 1;
			mSoundFXVolume = 1;
			mLastDoodleBackgroundPath = null;
			mBonusDoodlesForDemoCreated = false;
			mBonusDoodlesForFullVersionCreated = false;
			mLastSelectedStudioDoodle = Guid.Empty;
			mLastImportExportPath = null;
			mFlabbed = true;
		}

		protected override bool showMessageOnLoadError()
		{
			// Asks the base class to show a message when loading fails.
			return true;
		}

		#endregion
	}
}
