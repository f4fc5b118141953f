/*
 * Records whether a studio doodle or its record changed since the last reset, and can clear the
 * doodle's record when its content changes.
 */
using System;

namespace talvidor.Studio
{
	public class ChangeWatcher
	{
		#region fields

		private UserDoodle mDoodle;

		private bool mDoodleChanged;
		private bool mRecordChanged;

		#endregion

		#region properties

		public bool DoodleChanged		{ get{ return mDoodleChanged; } }
		public bool RecordChanged		{ get{ return mRecordChanged; } }

		#endregion

		#region methods

		public ChangeWatcher( UserDoodle doodle )
		{
			mDoodle = doodle;
		}

		public void notifyDoodleChange( Flag recordReset )
		{
			mDoodleChanged = true;
			// A record reset replaces the doodle's record with TimeSpan.MaxValue and null;
			// mRecordChanged is left untouched, and a null doodle skips the reset.
			if( recordReset == Flag.RECORD_RESET && mDoodle != null )
				mDoodle.setNewRecord( TimeSpan.MaxValue, null );
		}

		public void notifyRecordChange()
		{
			mRecordChanged = true;
		}

		public void reset()
		{
			mDoodleChanged = false;
			mRecordChanged = false;
		}

		#endregion

		#region definitions

		public enum Flag { RECORD_RESET, NO_RECORD_RESET }

		#endregion
	}
}
