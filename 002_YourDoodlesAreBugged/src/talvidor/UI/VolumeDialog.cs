/*
 * Abstract dialog that edits a volume as an integer step from 0 to MAX_VOLUME_INDEX, using Down,
 * Up and OK buttons. Each step is converted to a value and applied at once through setVolume.
 * processChoice hands only the final value to saveVolume. The nested Music and SoundFX classes
 * bind these hooks to the sound manager's music or effect volume and to the local save data.
 */
using GameLib;
using GameLib.Input;
using GameLib.IO;
using GameLib.SafeAsset;
using GameLib.UI;
using Microsoft.Xna.Framework.Input;
using talvidor.Properties;

namespace talvidor.UI
{
	public abstract class VolumeDialog : LiceGameDialog
	{
		public const int MAX_VOLUME_INDEX = 10;

		/// <summary>
		/// Current step; the shown number and the applied volume always come from it.
		/// </summary>
		private int mVolumeIndex;

		private KeyControl mEnterKey = KeyControl.getControl (Keys.Enter);
		private KeyControl mEscKey = KeyControl.getControl (Keys.Escape);


		private TextElem mVolumeElem;


		public VolumeDialog (string title, float volume, LiceGame myGame) : base (25, true, myGame, null)
		{
			mEndInDimState = true;

			// Title.
			mLines.setTextAttributes (mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);
			mLines.addText (title);


			// Main Dialog.
			mLines.addVertPadding (20);

			mVolumeIndex = Util.volumeValueToIndex (volume);
			mLines.setTextAttributes (mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
			mLines.addText (Resources.volumeDialog_msg_volume + ": ");
			mVolumeElem = mLines.addText (mVolumeIndex.ToString ());

			mLines.addVertPadding (20);

			// Down, Up and OK all get the wider of the Down and Up label widths, so they are the
			// same width.
			int buttonWidth = (int)System.Math.Max (mMyGame.StandardFont.Asset.MeasureString (Resources.volumeDialog_msg_down).X, mMyGame.StandardFont.Asset.MeasureString (Resources.volumeDialog_msg_up).X);
			addButton (Resources.volumeDialog_msg_down, 0.75f, MAIN_BUTTON_COLOR, buttonWidth, volumeDown);
			mLines.addHorzPadding (5);
			addButton (Resources.volumeDialog_msg_up, 0.75f, MAIN_BUTTON_COLOR, buttonWidth, volumeUp);
			mLines.addHorzPadding (40);
			addButton (Resources.msg_ok, 0.75f, CLOSE_BUTTON_COLOR, buttonWidth, closeDialog);

			calcBoundsAndPositions ();
		}


		public override void update (KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
		{
			base.update (keyboard, mouse, elapsedSeconds);

			if (mShowAnimation.isRunning () || mHideAnimation.isRunning ())
				return;

			// Enter and Escape both close like OK; neither cancels, so the current step is still
			// saved.
			if (mEscKey.isTriggered (keyboard, elapsedSeconds) || mEnterKey.isTriggered (keyboard, elapsedSeconds))
				closeDialog ();
		}


		public abstract void setVolume (float volume);
		public abstract void saveVolume (float volume);

		public void closeDialog ()
		{
			choiceSelected (0, true);
		}

		public void volumeDown ()
		{
			// At 0 nothing changes; from 1, Down shows 0 and applies Util.volumeIndexToValue(0).
			// Clicks are allowed again either way.
			if (mVolumeIndex > 0) {
				mVolumeIndex--;
				mVolumeElem.Text = mVolumeIndex.ToString ();
				setVolume (Util.volumeIndexToValue (mVolumeIndex));
			}
			mClickableElems.AllowClicks = true;
		}

		public void volumeUp ()
		{
			// Stops at MAX_VOLUME_INDEX, keeping the step within 0..10.
			if (mVolumeIndex < MAX_VOLUME_INDEX) {
				mVolumeIndex++;
				mVolumeElem.Text = mVolumeIndex.ToString ();
				setVolume (Util.volumeIndexToValue (mVolumeIndex));
			}
			mClickableElems.AllowClicks = true;
		}


		protected override void processChoice ()
		{
			// Saves the final step's value; the earlier steps were only applied.
			saveVolume (Util.volumeIndexToValue (mVolumeIndex));
		}



		public class Music : VolumeDialog
		{
			public Music (LiceGame myGame) : base (Resources.volumeDialog_title_music, myGame.SoundManager.MusicVolume, myGame) {}


			public override void setVolume (float volume)
			{
				mMyGame.SoundManager.MusicVolume = volume;
			}


			public override void saveVolume (float volume)
			{
				LocalSaveData localData = mMyGame.LocalSaveData;

				// A save is queued only when the volume differs from the stored one, so closing
				// without changes queues nothing.
				if (volume != localData.MusicVolume) {
					localData.MusicVolume = volume;
					mMyGame.SaveWorker.addSaveClient (localData);
				}
			}
		}



		public class SoundFX : VolumeDialog
		{
			public SoundFX (LiceGame myGame) : base (Resources.volumeDialog_title_soundFX, myGame.SoundManager.SoundFXVolume, myGame) {}


			public override void setVolume (float volume)
			{
				mMyGame.SoundManager.SoundFXVolume = volume;
				// The cue plays after the volume is set, so it sounds at the new level.
				mMyGame.SoundBank.PlayCue ("Dialog Select");
			}


			public override void saveVolume (float volume)
			{
				LocalSaveData localData = mMyGame.LocalSaveData;

				if (volume != localData.SoundFXVolume) {
					localData.SoundFXVolume = volume;
					mMyGame.SaveWorker.addSaveClient (localData);
				}
			}
		}
	}
}
