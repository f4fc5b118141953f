/*
 * Shows the end-of-doodle dialog. It plays the win sound and reports the completion time. For
 * campaign doodles it says whether the time makes the top-score table, and for the user doodle
 * (index 0) whether it beats the record; in either success case it lets the player edit a name.
 * While the dialog is open, update drives the flower particles and keyboard name input, and draw
 * paints the particles under the dialog. Choosing CONTINUE runs continueGame, which stores the
 * name and record, then routes to the studio, level select, an unlock notice, the next doodle or
 * an ending story.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using GameLib;
using GameLib.Animation;
using GameLib.IO;
using GameLib.SafeAsset;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using talvidor.Properties;
using talvidor.Studio;
using talvidor.TopScore;

namespace talvidor.UI
{
	public class DoodleCompleteMessage : Message
	{
		/// <summary>
		/// continueGame calls upload only when isUsingLeaderboard returns true.
		/// </summary>
		public interface IScoreUploader
		{
			bool isUsingLeaderboard ();
			void upload (int doodleIndex, TimeSpan time);
		}

		private const float PARTICLE_SPAWN_DURATION = 3;


		/// <summary>
		/// Only one choice exists, so processChoice treats choice 0 as continuing.
		/// </summary>
		private enum Choice {
			CONTINUE,
		}


		/// <summary>
		/// Completion time: compared against the record and top scores, stored as the new record
		/// and uploaded.
		/// </summary>
		private TimeSpan mTime;
		/// <summary>
		/// Stays null when there is neither a top-ten time nor a new record, and continueGame then
		/// skips all name and record handling.
		/// </summary>
		private TextElem mNameElem;

		private TextElem mCursorElem;
		private AlphaAnimation mCursorAnimation;

		/// <summary>
		/// True only on the first clear of doodle 4 or later, when LastCompleteLevel is below the
		/// index; continueGame then shows an unlock dialog before moving on.
		/// </summary>
		private bool mFirstTimeComplete;
		/// <summary>
		/// True when another doodle follows: doodles up to 23, or 24 with the bonus level enabled;
		/// doodle 24 without the bonus gives false, as an ending story follows.
		/// </summary>
		private bool mMustFadeOutDoodle;


		public DoodleCompleteMessage (TimeSpan time, string timeText, bool startInDimState, LiceGame myGame)
		: base (getTitle (myGame), startInDimState, myGame, null)
		{
			mMyGame.SoundBank.PlayCue ("Level Win");

			int doodleIndex = mMyGame.Doodle.Index;
			mTime = time;

			SaveGame saveGame = mMyGame.SaveGame;

			mEndInDimState = (mMyGame.Phase != Phase.CREATE);

			bool bonusEnabled = mMyGame.SaveGame.BonusLevelEnabled;
			mFirstTimeComplete = (doodleIndex >= 4 && saveGame.LastCompleteLevel < doodleIndex);

			// Campaign doodles use table slot doodleIndex - 1 because index 0 is the user doodle;
			// the table is only asked whether it would accept an entry with this time.
			bool isTopTenTime = doodleIndex > 0 && mMyGame.TopScores.wouldAcceptEntry (doodleIndex - 1, new talvidor.TopScore.LiceGameTopScoreEntry("test", mTime));
			mMustFadeOutDoodle = (doodleIndex <= 23 || (doodleIndex == 24 && bonusEnabled));
			// On a first completion, the unlock dialog in continueGame gets mMustFadeOutDoodle
			// instead, so the fade is off here.
			mFadeOutDoodle = (!mFirstTimeComplete && mMustFadeOutDoodle);

			// Completion Time.
			mLines.setTextAttributes (myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.CENTER);
			mLines.addParagraph (700f, String.Format (Resources.doodleCompleteDialog_msg_completionTime, timeText));

			bool nameInputNeeded = false;
			// Top Ten or new record.
			if (doodleIndex > 0) {
				if (!isTopTenTime)
					mLines.addText (Resources.doodleCompleteDialog_msg_notInTop10);
				else {
					mLines.addText (Resources.doodleCompleteDialog_msg_inTop10);
					nameInputNeeded = true;
				}
			} else {
				// A time equal to the stored record is not new; only a strictly faster time asks
				// for a name.
				if (mMyGame.Doodle.UserDoodle.RecordTime <= mTime)
					mLines.addText (Resources.doodleCompleteDialog_msg_notANewRecord);
				else {
					mLines.addText (Resources.doodleCompleteDialog_msg_newRecord);
					nameInputNeeded = true;
				}
			}

			if (nameInputNeeded) {
				mLines.addVertPadding (5);
				// Starts from the saved player name, so the player types only to change it.
				mNameElem = new TextElem (saveGame.PlayerName, myGame.StandardFont, LiceGame.EMPHASIS_COLOR);
				mLines.addElem (mNameElem);
				mCursorElem = new TextElem (((char)132).ToString (), myGame.StandardFont, LiceGame.TEXT_COLOR);
				mLines.addElem (mCursorElem);
				mLines.addBreak ();

				mCursorAnimation = new AlphaAnimation ();
				mCursorAnimation.init (mCursorElem, 1f);
				mCursorAnimation.addAlphas (0.75f, 1f, float.PositiveInfinity);
				mCursorAnimation.addAlphas (0.0001f, 1f, 0f);
				mCursorAnimation.addAlphas (0.5f, 1f, float.PositiveInfinity);
				mCursorAnimation.addAlphas (0.0001f, 1f, 1f);
				mCursorAnimation.Loop = true;
				addAnimation (mCursorAnimation, true);


				// Input instructions.
				mLines.setTextAttributes (myGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR, Align.CENTER);
				mLines.addText (Resources.doodleCompleteDialog_msg_useKeyboardToEdit);

				// Turns on text capture for the name field; continueGame turns it off and drops
				// any leftover text.
				mMyGame.KeyboardFilter.Enabled = true;
			}

			mLines.addVertPadding (20);
			addConfirm (Resources.msg_continue);

			// Only campaign doodles have a Steam leaderboard entry, so only they show the Steam
			// player name.
			if (doodleIndex > 0) {
				mLines.addVertPadding (30);
				mLines.setTextAttributes (mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR);
				mLines.addText (Resources.doodleCompleteDialog_msg_steam + ' ');
				mLines.setTextAttributes (mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR);
				mLines.addText (SteamLeaderboardData.getPlayerName ());
			}

			calcBoundsAndPositions ();

			SafeTexture2D penTexture = SafeTexture2D.get (@"Images/Pen With Ink Window", mMyGame.Content);
			new FlowerParticleSource (GameBase.SCREEN_CENTER, PARTICLE_SPAWN_DURATION, new FlowerBoxParticleSpawner (new Vector2 (Background.Destination.Width, Background.Destination.Height), penTexture));
		}


		public override void update (KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
		{
			base.update (keyboard, mouse, elapsedSeconds);

			// While the show or hide animation runs, the particles and name input are frozen.
			if (mShowAnimation.isRunning () || mHideAnimation.isRunning ())
				return;

			sParticleContainer.update (elapsedSeconds);
			sParticleSources.update (elapsedSeconds);

			// Edits mNameElem from typed keys, up to DoodleTOC.MAX_PLAYER_NAME_LEN characters.
			processKeyboardInputField (mNameElem, DoodleTOC.MAX_PLAYER_NAME_LEN, null);
		}


		public override void draw ()
		{
			// Particles are drawn before the dialog so that the dialog appears over them.
			sParticleContainer.draw (mMyGame.mSpriteBatch);

			base.draw ();
		}


		protected override void processChoice ()
		{
			Choice choice = (Choice)mChoice;
			if (choice == Choice.CONTINUE)
				continueGame ();
		}


		private void continueGame ()
		{
			mMyGame.KeyboardFilter.Enabled = false;
			mMyGame.KeyboardFilter.GetText (); // Discard text; don't need it later.

			int doodleIndex = mMyGame.Doodle.Index;
			SaveGame saveGame = mMyGame.SaveGame;

			string playerName = null;
			if (mNameElem != null) {
				// An empty or all-space name becomes the unknown-player name.
				playerName = mNameElem.Text.Trim ();
				if (playerName == String.Empty)
					playerName = Resources.doodleCompleteDialog_msg_unknownPlayerName;

				// The name is written only if it changed, and queued for saving only in the studio
				// and for the user doodle.
				if (saveGame.PlayerName != playerName) {
					saveGame.PlayerName = playerName;
					if (mMyGame.Phase == Phase.CREATE || doodleIndex == 0)
						mMyGame.SaveWorker.addSaveClient (saveGame);
				}
			}

			if (mMyGame.Phase == Phase.CREATE) {
				if (playerName != null)
					mMyGame.Doodle.UserDoodle.setNewRecord (mTime, playerName);
				mMyGame.Doodle.stopDoodle ();
				mMyGame.Studio.show (true);
				return;
			}

			// For the user doodle, a new record is saved through SavingDoodleMessage while the
			// game is paused; its callback unpauses and returns to level select. Without a record,
			// the callback runs directly.
			if (doodleIndex == 0) {
				ChoiceProcessorDelegate onBackToLevelSelect = delegate (int choice) {
					mMyGame.unpauseGame ();
					mMyGame.LevelSelect.initCursorPos ();
					mMyGame.switchPhase (Phase.LEVEL_SELECT);
				};

				if (playerName != null) {
					mMyGame.Doodle.UserDoodle.setNewRecord (mTime, playerName);
					mMyGame.pauseGame ();
					string msg = String.Format (Resources.savingUserDoodle_msg_savingRecord, mMyGame.Doodle.UserDoodle.DoodleName);
					mMyGame.Dialogs.showDialog (new SavingDoodleMessage (msg, mMyGame.Doodle.UserDoodle, true, true, mMyGame, onBackToLevelSelect));
				} else {
					onBackToLevelSelect (0);
				}
				return;
			}


			// Continue to the next doodle setup code.
			ChoiceProcessorDelegate onContinue = delegate (int choice) {
				mMyGame.LevelSelect.doodleComplete (doodleIndex, mTime);

				IScoreUploader scoreUploader = new talvidor.TopScore.SteamScoreUploader ();
				if (scoreUploader.isUsingLeaderboard ()) {
					// 864000000000 ticks is 24 hours, so times of a day or longer are not
					// uploaded.
					if (mTime.Ticks <= 864000000000L)
						new Thread (new ThreadStart (() => scoreUploader.upload (doodleIndex, mTime))).Start ();
				}

				bool bonusEnabled = saveGame.BonusLevelEnabled;
				// This is the same test as mMustFadeOutDoodle. Doodle 24 with the bonus starts 25;
				// without it, doodle 24 shows the first ending story. Doodle 25 shows the bonus
				// finish.
				if (doodleIndex <= 23 || (doodleIndex == 24 && bonusEnabled != false))
					mMyGame.Doodle.startDoodle (doodleIndex + 1, false, false);
				else {
					if (doodleIndex == 24)
						showFinishStory1 ();
					else
						showFinishBonusDoodle ();
				}
			};

			// Doodle 4 announces the studio unlock and awards an achievement; later first clears
			// list new elements, with an extra line for 8, 10, 12, 14 and 16.
			if (mFirstTimeComplete) {
				string title;
				string msg;

				if (doodleIndex == 4) {
					title = Resources.doodleCompleteDialog_title_congratulations;
					msg = Resources.doodleCompleteDialog_msg_studioUnlocked;

					saveGame.achievementUnlocked (Achievement.JOURNEYMAN, 2);
				} else {
					title = Resources.doodleCompleteDialog_title_newElements;
					msg = String.Format (Resources.doodleCompleteDialog_msg_newElements, doodleIndex);
					if (doodleIndex == 8)
						msg += "\n \n " + Resources.doodleCompleteDialog_msg_newLimitedInk;
					else if (doodleIndex == 10)
						msg += "\n \n " + Resources.doodleCompleteDialog_msg_newPoisonLines;
					else if (doodleIndex == 12)
						msg += "\n \n " + Resources.doodleCompleteDialog_msg_newTeleports;
					else if (doodleIndex == 14)
						msg += "\n \n " + Resources.doodleCompleteDialog_msg_newOilPaint;
					else if (doodleIndex == 16)
						msg += "\n \n " + Resources.doodleCompleteDialog_msg_newGravityInvertLines;
				}

				LiceGameConfirmDialog confirmDialog = new LiceGameConfirmDialog (title, msg, true, true, mMyGame, onContinue);
				// Takes over the fade that the constructor left off for first completions.
				confirmDialog.setFadeOutDoodle (mMustFadeOutDoodle);
				mMyGame.Dialogs.showDialog (confirmDialog);
				return;
			}

			onContinue (0);
		}


		private void showFinishStory1 ()
		{
			// The first story dialog's callback opens the second one, which unlocks the
			// achievement, queues a save and returns to level select.
			mMyGame.Dialogs.showDialog (new StoryDialog (Resources.storyFinishSecretsNotSolved1, true, true, false, false, "Doodle24-End1", mMyGame, delegate {
				showFinishStory2 ();
			}));
		}


		private void showFinishStory2 ()
		{
			mMyGame.Dialogs.showDialog (new StoryDialog (Resources.storyFinishSecretsNotSolved2, false, true, true, false, "Doodle24-End2", mMyGame, delegate {
				mMyGame.SaveGame.achievementUnlocked (Achievement.MAIN_CAMPAIGN, 3);
				mMyGame.SaveWorker.addSaveClient (mMyGame.SaveGame);

				mMyGame.switchPhase (Phase.LEVEL_SELECT);
				mMyGame.LevelSelect.initCursorPos ();
			}));
		}


		private void showFinishBonusDoodle ()
		{
			mMyGame.Dialogs.showDialog (new StoryDialog (Resources.storyFinishBonusDoodleWithoutGamerTag, true, true, true, true, null, mMyGame, delegate {
				mMyGame.SaveGame.achievementUnlocked (Achievement.MASTER_DOODLER, 1);

				mMyGame.SaveWorker.addSaveClient (mMyGame.SaveGame);

				mMyGame.switchPhase (Phase.LEVEL_SELECT);
				mMyGame.LevelSelect.initCursorPos ();
			}));
		}


		/// <summary>
		/// Must be static because it is called in the base constructor call. The user doodle's
		/// quoted name or the doodle number fills the title.
		/// </summary>
		private static string getTitle (LiceGame myGame)
		{
			if (myGame.Doodle.Index == 0)
				return String.Format (Resources.doodleCompleteDialog_title, '"' + myGame.Doodle.UserDoodle.DoodleName + '"');
			return String.Format (Resources.doodleCompleteDialog_title, myGame.Doodle.Index);
		}
	}
}
