/*
 * Asks whether to quit the game, adding a warning about free play or lost progress only while
 * doodling. Yes exits, first showing a saving message when a free-play arena is saved during play.
 * No closes the dialog normally, and also unpauses the game when the dialog was opened with
 * exitOnLevelSelect.
 */
using Microsoft.Xna.Framework.Audio;
using talvidor.Studio;

namespace talvidor.UI
{
    public class ExitGameYesNoDialog : LiceGameYesNoDialog
    {
        #region Member Variables

        private bool mExitOnlevelSelect;

        #endregion

        #region Construction

        /// <summary>
        /// The message is the free-play text or the lose-progress text only when doodling;
        /// otherwise it is null.
        /// </summary>
        public ExitGameYesNoDialog(bool doodling, bool freePlay, bool exitOnLevelSelect, LiceGame myGame)
            : base(Properties.Resources.reallyQuitDialog_title,
                   doodling ? (freePlay ? Properties.Resources.reallyQuitDialog_msg_freePlay
                                    : Properties.Resources.reallyQuitDialog_msg_loseProgress)
                            : null,
                   Properties.Resources.reallyQuitDialog_msg_yes,
                   Properties.Resources.reallyQuitDialog_msg_no,
                   true,
                   false,
                   myGame,
                   null)
        {
            mExitOnlevelSelect = exitOnLevelSelect;
            // When opened with exitOnLevelSelect, the dialog does not start dimmed.
            mStartInDimState = !exitOnLevelSelect;
        }

        #endregion

        #region Overrides

        protected override void choiceSelected(int choice, bool close)
        {
            // Choice 0 is yes and never reaches base.choiceSelected. Exit happens through del,
            // either immediately or when the saving message reports its choice.
            if (choice == 0)
            {
                ChoiceProcessorDelegate del = delegate(int myChoice)
                {
                    mMyGame.exitGame();
                };

                // Because of &&, saveFreePlayArena is called only in the PLAY phase. When it
                // returns true, all dialogs are hidden and SavingFreePlayMessage takes del as its
                // choice processor, so exitGame waits for that message.
                if (mMyGame.Phase == Phase.PLAY && mMyGame.Doodle.saveFreePlayArena())
                {
                    mMyGame.SoundBank.PlayCue(mSelectSoundName);//normally this cue played in LiceGameDialog.choiceSelected

                    mMyGame.Dialogs.hideAllDialogs();

                    mMyGame.Dialogs.showDialog(new SavingFreePlayMessage(true, false, true, mMyGame, del));
                }
                else
                {
                    del(0);
                }
            }
            else
            {
                // With exitOnLevelSelect, No resumes the game and the dialog ends undimmed before
                // the normal close.
                if (mExitOnlevelSelect)
                {
                    mMyGame.unpauseGame();
                    mEndInDimState = false;
                }

                base.choiceSelected(choice, close);
            }
        }

        #endregion
    }
}
