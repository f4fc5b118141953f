/*
 * Builds and runs the in-game pause menu, which pauses the game when it is created and lays out a
 * title, level information and a column of equal-width buttons next to a panel of control hints.
 * The layout comes entirely from languageWasChanged, which reads the current phase and doodle, so
 * the labels and buttons match the game's state at build time. Each button records a Choice
 * through choiceSelected, and processChoice later turns that value into the action: unpausing,
 * finishing the doodle, or opening another dialog. Confirmation callbacks do the unpausing and
 * phase switching only when the player answers yes.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameLib.Input;
using GameLib.UI;

namespace talvidor.UI
{
    public class PauseDialog : LiceGameDialog
    {
        /// <summary>
        /// Values are cast to int for choiceSelected and cast back in processChoice, so each
        /// button's method and its processChoice case must use the same member.
        /// </summary>
        private enum Choice
        {
            CLOSE,
            RESTART,
            SELECT_DOODLE,
            FINISH_DOODLE,
            EXIT_GAME,
            OPTIONS,
            ADVANCED_HELP,
            BACK_TO_STUDIO
        }


        private LineContainer mHelpLines;
        private UIBackground mHelpLinesBackground;
        private LiceGameClickableTextElem mAdvancedHelpButton;

        /// <summary>
        /// The help panel, its background and the extra help button are drawn by this class rather
        /// than through mLines, so fades must be passed on to them here.
        /// </summary>
        public override float Alpha
        {
            set
            {
                base.Alpha = value;
                mHelpLines.Alpha = value;
                mHelpLinesBackground.Alpha = value;
                mAdvancedHelpButton.Alpha = value;
            }
        }

        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);


        /// <summary>
        /// The game is paused before the layout is built; languageWasChanged reads mMyGame.Doodle
        /// and mMyGame.Phase, so both must be set up before a PauseDialog is created.
        /// </summary>
        public PauseDialog(Doodle doodle, LiceGame myGame) : base(15, false, myGame, null)
        {
            mMyGame.pauseGame();
            languageWasChanged();
        }

        public override void languageWasChanged()
        {
            // Clearing first lets this run again after a language change without duplicating lines
            // or buttons; the help panel and its button are rebuilt from scratch below.
            mLines.clearLines();
            mClickableElems.clearElems();

            // The control hints go in a separate container, positioned at the end of this method
            // relative to the first menu button.
            mHelpLines = new LineContainer();
            mHelpLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.CENTER);
            mHelpLines.addVertPadding(5);
            mHelpLines.addText(Properties.Resources.pauseDialog_msg_controls);
            mHelpLines.addVertPadding(15);
            mHelpLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
            Message.addImage("LM", mHelpLines, mMyGame.StandardFont, mMyGame.Content);
            mHelpLines.addText(" : " + Properties.Resources.pauseDialog_msg_draw);
            mHelpLines.addHorzPadding(50);
            Message.addImage("RM", mHelpLines, mMyGame.StandardFont, mMyGame.Content);
            mHelpLines.addText(" : " + Properties.Resources.pauseDialog_msg_erase);
            mHelpLines.addHorzPadding(50);
            Message.addImage("MW", mHelpLines, mMyGame.StandardFont, mMyGame.Content);
            mHelpLines.addText(" : " + Properties.Resources.pauseDialog_msg_zoom);
            mHelpLines.addVertPadding(10);
            mHelpLines.addElem(new ImageElem("Images/Icons", SideButton.ICON_SOURCE_RECTS[0], LiceGame.EMPHASIS_COLOR, mMyGame.Content));
            mHelpLines.addText(" : " + Properties.Resources.pauseDialog_msg_fastForward);
            mHelpLines.addHorzPadding(50);
            mHelpLines.addElem(new ImageElem("Images/Icons", SideButton.ICON_SOURCE_RECTS[1], LiceGame.EMPHASIS_COLOR, mMyGame.Content));
            mHelpLines.addText(" : " + Properties.Resources.pauseDialog_msg_undoRedo);
            mHelpLines.addVertPadding(10);
            mHelpLines.addElem(new ImageElem("Images/Icons", SideButton.ICON_SOURCE_RECTS[3], LiceGame.EMPHASIS_COLOR, mMyGame.Content));
            mHelpLines.addText(" : " + Properties.Resources.pauseDialog_msg_pause);
            mHelpLines.addVertPadding(10);
            // Bounds must be computed here because the next statement and the final positioning
            // read mHelpLines.Bounds.
            mHelpLines.calcBounds();

            mAdvancedHelpButton = new LiceGameClickableTextElem(Properties.Resources.pauseDialog_msg_masterDoodlerControls, mMyGame.StandardFont, .75f, BUTTON_COLOR_3, (int)mHelpLines.Bounds.X, showAdvancedHelp, mButtonAnimator, mMyGame);
            // Registered with mClickableElems so it receives clicks, even though draw renders it
            // separately.
            mClickableElems.addClickableElem(mAdvancedHelpButton);


            mLines.addVertPadding(5);
            mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.TEXT_COLOR, Align.CENTER);
            // The louse image appears on both sides of the title, with the right-hand copy
            // mirrored.
            mLines.addElem(new ImageElem("Images/Pen Without Ink Window", Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White, mMyGame.Content));
            mLines.addHorzPadding(30);
            mLines.addText(Properties.Resources.gameName + " - " + Properties.Resources.pauseDialog_msg_paused);
            mLines.addHorzPadding(30);
            ImageElem elem = new ImageElem("Images/Pen Without Ink Window", Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White, mMyGame.Content);
            elem.SpriteEffects = SpriteEffects.FlipHorizontally;
            mLines.addElem(elem);
            mLines.addVertPadding(5);
            mLines.setTextAttributes(mMyGame.StandardFont, .6f, LiceGame.TEXT_COLOR);
            // Index 0 shows the user doodle's name with its lice counts, indices of 26 and above
            // show only the quoted level title, and the rest show the number, title and counts.
            int index = mMyGame.Doodle.Index;
            if (index == 0)
            {
                mLines.addText(string.Format(Properties.Resources.pauseDialog_msg_userCreatedDoodleTitle, mMyGame.Doodle.UserDoodle.DoodleName, mMyGame.Doodle.WinningLiceCount, mMyGame.Doodle.RemainingLiceCount));
            }
            else if (index >= 26)
            {
                mLines.addText("\"" + Properties.Resources.ResourceManager.GetString("levelTitle_" + index, Properties.Resources.Culture) + "\"");
            }
            else
            {
                mLines.addText(string.Format(Properties.Resources.pauseDialog_msg_doodleTitle, index, Properties.Resources.ResourceManager.GetString("levelTitle_" + index, Properties.Resources.Culture), mMyGame.Doodle.WinningLiceCount, mMyGame.Doodle.RemainingLiceCount));
            }
            mLines.addVertPadding(20);

            // The branch order here must match selectOrFinishDoodle so the label describes the
            // action the button performs.
            string doodleSelectButtonText;
            if (mMyGame.Phase == Phase.CREATE)
            {
                doodleSelectButtonText = Properties.Resources.pauseDialog_msg_backToStudio;
            }
            else if (mMyGame.Doodle.CurrentState == Doodle.State.COMPLETE)
            {
                doodleSelectButtonText = Properties.Resources.pauseDialog_msg_finishDoodle;
            }
            else
            {
                doodleSelectButtonText = Properties.Resources.pauseDialog_msg_selectDoodle;
            }

            // Each label is measured at the 0.75 button scale and the widest one is kept, so every
            // button gets the same width. For example, widths of 140, 96 and 120 give 140. The
            // quit label is measured even when its button is not added.
            int maxButtonTextWidth = (int)(mMyGame.StandardFont.Asset.MeasureString(doodleSelectButtonText).X * .75f);
            maxButtonTextWidth = Math.Max(maxButtonTextWidth, (int)(mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.pauseDialog_msg_restartDoodle).X * .75f));
            maxButtonTextWidth = Math.Max(maxButtonTextWidth, (int)(mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.pauseDialog_msg_options).X * .75f));
            maxButtonTextWidth = Math.Max(maxButtonTextWidth, (int)(mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.pauseDialog_msg_quitGame).X * .75f));
            maxButtonTextWidth = Math.Max(maxButtonTextWidth, (int)(mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.pauseDialog_msg_backToDoodle).X * .75f));

            mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.TEXT_COLOR, Align.LEFT);
            mLines.addHorzPadding(10);
            addButton(doodleSelectButtonText, .75f, MAIN_BUTTON_COLOR, maxButtonTextWidth, selectOrFinishDoodle);
            // The first button's text element is the anchor used later to place the help panel.
            TextElem doodleSelectTextElem = mLines.getLastLine().getLastText();            
            mLines.addVertPadding(5);
            mLines.addHorzPadding(10);
            addButton(Properties.Resources.pauseDialog_msg_restartDoodle, .75f, MAIN_BUTTON_COLOR, maxButtonTextWidth, restart);
            mLines.addVertPadding(5);
            mLines.addHorzPadding(10);
            addButton(Properties.Resources.pauseDialog_msg_options, .75f, MAIN_BUTTON_COLOR, maxButtonTextWidth, options);

            // The quit button appears only while playing.
            if (mMyGame.Phase == Phase.PLAY)
            {
                mLines.addVertPadding(5);
                mLines.addHorzPadding(10);
                addButton(Properties.Resources.pauseDialog_msg_quitGame, .75f, MAIN_BUTTON_COLOR, maxButtonTextWidth, exitGame);
                mLines.addVertPadding(35);
            }
            else
            {
                // Without the quit button, padding of 40 plus the last element's height matches
                // the 5 + button + 35 spacing used in the PLAY branch, so the close button keeps
                // its vertical place.
                mLines.addVertPadding(40 + mLines.getLastLine().getElem(mLines.getLastLine().Count - 1).Bounds.Y);
            }
            mLines.addHorzPadding(10);
            addButton(Properties.Resources.pauseDialog_msg_backToDoodle, .75f, CLOSE_BUTTON_COLOR, maxButtonTextWidth, closeDialog);
            mLines.addVertPadding(15);

            // A first layout pass gives the first button a real position and size, which are
            // needed to place the help panel.
            calcBoundsAndPositions();

            // Widens the dialog by the first button's width plus the help panel's width plus 80,
            // so the panel fits to the right of the buttons; the layout is then recalculated with
            // the extra width.
            mLines.addHorzPadding(doodleSelectTextElem.Bounds.X + mHelpLines.Bounds.X + 80);
            calcBoundsAndPositions();
            // Starts the panel 45 pixels past half the anchor button's width from its position,
            // and 7 pixels below half its height upward. For example, a 200 by 30 button at (300,
            // 150) gives (445, 142).
            Vector2 pos = new Vector2(doodleSelectTextElem.Pos.X + doodleSelectTextElem.Bounds.X / 2 + 45, doodleSelectTextElem.Pos.Y - doodleSelectTextElem.Bounds.Y / 2 + 7);
            mHelpLines.setPos(pos);
            mHelpLinesBackground = new ButtonBackground(BUTTON_COLOR_1, mMyGame);
            // The background uses the same position and size as the help lines, so it exactly
            // covers them.
            mHelpLinesBackground.setDestination(pos, mHelpLines.Bounds);
            // The extra help button sits 15 pixels left of the panel and 15 pixels below its
            // bottom edge.
            pos.X -= 15;
            pos.Y += 15 + mHelpLines.Bounds.Y;
            mAdvancedHelpButton.setPosInfo(pos, 1, Align.LEFT);
        }

        /// <summary>
        /// The base update runs first; Escape is ignored while the show or hide animation runs, so
        /// a held key cannot trigger closing again mid-animation.
        /// </summary>
        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning())
                return;

            if (mEscKey.isTriggered(keyboard, elapsedSeconds))
            {
                closeDialog();
            }
        }

        /// <summary>
        /// The background is drawn before the help lines so the text stays on top, and all three
        /// are drawn after the base content.
        /// </summary>
        public override void draw()
        {
            base.draw();
            mHelpLinesBackground.draw(mMyGame.mSpriteBatch);
            mHelpLines.draw(mMyGame.mSpriteBatch);
            mAdvancedHelpButton.draw(mMyGame.mSpriteBatch);
        }

        /// <summary>
        /// Only CLOSE and FINISH_DOODLE act directly; the other choices open further dialogs, and
        /// their callbacks handle unpausing.
        /// </summary>
        protected override void processChoice()
        {
            switch ((Choice)mChoice)
            {
                case Choice.CLOSE:
                    // The doodle's cursor is reset before play resumes.
                    mMyGame.Doodle.initCursorPos();
                    mMyGame.unpauseGame();
                    break;
                case Choice.FINISH_DOODLE:
                    mMyGame.Doodle.initCursorPos();
                    mMyGame.Doodle.doodleFinished(true);
                    mMyGame.unpauseGame();
                    break;
                case Choice.EXIT_GAME:
                    // Two flags are computed for the exit dialog: whether the phase is PLAY, and
                    // whether the doodle index is 26.
                    mMyGame.Dialogs.showDialog(new ExitGameYesNoDialog(mMyGame.Phase == Phase.PLAY, mMyGame.Doodle.Index == 26, false, mMyGame));
                    break;
                case Choice.RESTART:
                    restartDoodle();
                    break;
                case Choice.SELECT_DOODLE:
                    levelSelect();
                    break;
                case Choice.OPTIONS:
                    mMyGame.Dialogs.showDialog(new OptionsDialog(mMyGame));
                    break;
                case Choice.ADVANCED_HELP:
                    mMyGame.Dialogs.showDialog(new AdvancedHelpDialog(mMyGame));
                    break;
                case Choice.BACK_TO_STUDIO:
                    backToStudio();
                    break;
            }
        }

        public void closeDialog()
        {
            // Unlike the other buttons, closing does not leave the screen dimmed, because play
            // resumes straight away.
            mEndInDimState = false;
            choiceSelected((int)Choice.CLOSE, true);
        }
        public void restart()
        {
            // Dimming is kept at both ends because another dialog follows this one.
            mEndInDimState = true;
            mStartInDimState = true;
            choiceSelected((int)Choice.RESTART, false);
        }
        public void selectOrFinishDoodle()
        {
            mEndInDimState = true;
            mStartInDimState = true;
            if (mMyGame.Phase == Phase.CREATE)
            {
                choiceSelected((int)Choice.BACK_TO_STUDIO, false);
            }
            else if (mMyGame.Doodle.CurrentState == Doodle.State.COMPLETE)
            {
                choiceSelected((int)Choice.FINISH_DOODLE, true);
            }
            else
            {
                choiceSelected((int)Choice.SELECT_DOODLE, false);
            }
        }
        public void options()
        {
            mEndInDimState = true;
            mStartInDimState = true;
            choiceSelected((int)Choice.OPTIONS, false);
        }
        private void showAdvancedHelp()
        {
            mEndInDimState = true;
            mStartInDimState = true;
            choiceSelected((int)Choice.ADVANCED_HELP, false);
        }
        public void exitGame()
        {
            mEndInDimState = true;
            mStartInDimState = true;
            choiceSelected((int)Choice.EXIT_GAME, false);
        }

        /// <summary>
        /// The warning text depends on whether the index is below 26. Only choice 0 restarts: it
        /// resets the arena, hides the confirmation and unpauses, then restarts the user doodle if
        /// there is one, otherwise the doodle by index. Any other answer leaves the game paused.
        /// </summary>
        private void restartDoodle()
        {
            mMyGame.Dialogs.showDialog(new LiceGameYesNoDialog(Properties.Resources.reallyRestart_title, mMyGame.Doodle.Index < 26 ? Properties.Resources.reallyRestart_msg_loseProgress : Properties.Resources.reallyRestart_msg_loseFreePlay,
                Properties.Resources.reallyRestart_msg_yes,
                Properties.Resources.reallyRestart_msg_no,
                true, true, mMyGame,
                delegate(int choice)
                {
                    if (choice == 0)
                    {
                        mMyGame.Doodle.resetFreePlayArena();
                        mMyGame.Dialogs.hideCurrentDialog();
                        mMyGame.unpauseGame();
                        if (mMyGame.Doodle.UserDoodle != null)
                        {
                            mMyGame.Doodle.startUserDoodle(mMyGame.Doodle.UserDoodle, true);
                        }
                        else
                        {
                            mMyGame.Doodle.startDoodle(mMyGame.Doodle.Index, true, false);
                        }
                    }
                }
            ));
        }
        /// <summary>
        /// At index 26 the message offers to save, and the two flag arguments are swapped compared
        /// with other indices.
        /// </summary>
        private void levelSelect()
        {
            int doodleIndex = mMyGame.Doodle.Index;
            bool modifiedFreePlayArena = doodleIndex == 26;
            mMyGame.Dialogs.showDialog(new LiceGameYesNoDialog(Properties.Resources.selectNewDoodle_title,
                modifiedFreePlayArena ? Properties.Resources.selectNewDoodle_msg_saveFreePlay : Properties.Resources.selectNewDoodle_msg_loseProgress,
                Properties.Resources.selectNewDoodle_msg_yes,
                Properties.Resources.selectNewDoodle_msg_no,                
                modifiedFreePlayArena, !modifiedFreePlayArena, mMyGame,
                delegate(int choice)
                {
                    // The shared ending unpauses the game, resets the level select cursor and
                    // switches phase; it ignores its argument.
                    ChoiceProcessorDelegate onceDone =
                        delegate(int myChoice)
                        {
                            mMyGame.unpauseGame();
                            mMyGame.LevelSelect.initCursorPos();
                            mMyGame.switchPhase(Phase.LEVEL_SELECT);
                        };

                    if (choice == 0)
                    {
                        mMyGame.Dialogs.hideCurrentDialog();
                        // If a save happened, the saving message runs onceDone when it finishes;
                        // otherwise onceDone runs immediately with 0.
                        if (mMyGame.Doodle.saveFreePlayArena())
                        {
                            mMyGame.Dialogs.showDialog(new SavingFreePlayMessage(false, true, false, mMyGame, onceDone));
                        }
                        else
                        {
                            onceDone(0);
                        }
                    }
                }
            ));
        }

        /// <summary>
        /// The confirmation has no message text. On yes it hides itself, unpauses, stops the doodle
        /// and shows the studio, in that order.
        /// </summary>
        private void backToStudio()
        {
            mMyGame.Dialogs.showDialog(new LiceGameYesNoDialog(Properties.Resources.backToStudio_title, null,
                Properties.Resources.backToStudio_msg_yes,
                Properties.Resources.backToStudio_msg_no,
                false, true, mMyGame,
                delegate(int choice)
                {
                    if (choice == 0)
                    {
                        mMyGame.Dialogs.hideCurrentDialog();
                        mMyGame.unpauseGame();
                        mMyGame.Doodle.stopDoodle();
                        mMyGame.Studio.show(true);
                    }
                }
            ));
        }
    }
}
