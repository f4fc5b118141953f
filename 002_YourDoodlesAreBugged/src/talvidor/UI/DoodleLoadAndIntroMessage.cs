/*
 * Shows the introduction text for a doodle level. If the doodle is not yet ready, a pulsing
 * loading line stands in for the start prompt. Loading is deferred: the constructor only stores
 * the loader and index, and update calls loadDoodle once the message has fully faded in. After
 * that, update checks the doodle on each call until it reports ready. It then replaces the loading
 * lines with a break and the confirm prompt and recalculates the layout.
 */
using System;
using System.Text;

namespace talvidor.UI
{
    public class DoodleLoadAndIntroMessage : Message
    {
        private DoodleLoader mLoader;
        private int mDoodleIndex;
        private bool mWaitingForReadyToPlay;
        private GameLib.Animation.Predef.Pulse mPulseAnimation;

        /// <summary>
        /// The base constructor needs the text before any instance field is set, which is why
        /// getMessage is static.
        /// </summary>
        public DoodleLoadAndIntroMessage(DoodleLoader loader, int doodleIndex, int winningLiceCount, bool startInDimState, LiceGame myGame, ChoiceProcessorDelegate choiceDelegate)
            : base(getMessage(doodleIndex, winningLiceCount, myGame), startInDimState, myGame, choiceDelegate)
        {
            if (mMyGame.Doodle.isReadyForPlay())
            {
                addConfirm(talvidor.Properties.Resources.levelIntro_msg_startDoodling);
            }
            else
            {
                // The padding, loading text and padding added below make three lines that update
                // later deletes. Any line added or removed here must be matched by the
                // deleteLastLine calls there.
                mWaitingForReadyToPlay = true;

                mLoader = loader;
                mDoodleIndex = doodleIndex;

                mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.TEXT_COLOR);
                mLines.addVertPadding(7);
                mLines.addText(new string[] { talvidor.Properties.Resources.levelIntro_msg_loadingDoodle });
                // Loops until update stops it, just before its line is deleted.
                mPulseAnimation = new GameLib.Animation.Predef.Pulse(mLines.getLastLine().getLastText(), 1.1f, 4f / 3f);
                mPulseAnimation.Loop = true;
                addAnimation(mPulseAnimation, true);

                mLines.addVertPadding(7);                
            }
            calcBoundsAndPositions();
        }

        public override void update(Microsoft.Xna.Framework.Input.KeyboardState keyboard, Microsoft.Xna.Framework.Input.MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);
            if (mWaitingForReadyToPlay)
            {
                if (mLoader != null && Alpha == 1f)
                {
                    //start the loading process now that this message screen is fully visible
                    mLoader.loadDoodle(mDoodleIndex);
                    // Clearing the loader keeps loadDoodle to a single call, even though Alpha
                    // stays at 1 on later frames.
                    mLoader = null;
                }
                // Checked on every update while waiting. Clearing the flag at the end makes this
                // swap run only once.
                if (mMyGame.Doodle.isReadyForPlay())
                {
                    //remove the blinking line of text and its two empty lines and add a break line instead
                    mPulseAnimation.stop();
                    mLines.deleteLastLine();
                    mLines.deleteLastLine();
                    mLines.deleteLastLine();
                    mLines.addBreak();

                    addConfirm(talvidor.Properties.Resources.levelIntro_msg_startDoodling);
                    calcBoundsAndPositions(); //need to re-layout the message with the small confirm prompt at the end

                    mWaitingForReadyToPlay = false;
                }
            }
        }

        /// <summary>
        /// For standard levels the resource keys are built from the index: index 3 reads
        /// levelIntro_msg_3 and levelTitle_3. The count fills the first placeholder and the title
        /// fills the second.
        /// </summary>
        private static string getMessage(int doodleIndex, int winningLiceCount, LiceGame myGame)
        {
            // Index 0 means the user's own doodle. Its name and creator fill the format string,
            // and a separate singular string is used when winningLiceCount is 1.
            if (doodleIndex == 0)
            {
                //User Supplied Doodle
                if (winningLiceCount == 1)
                {
                    return String.Format(talvidor.Properties.Resources.levelIntro_msg_userDoodleOneBug, myGame.Doodle.UserDoodle.DoodleName,
                        myGame.Doodle.UserDoodle.CreatorName);
                }
                else
                {
                    return String.Format(talvidor.Properties.Resources.levelIntro_msg_userDoodleSeveralBugs, winningLiceCount, myGame.Doodle.UserDoodle.DoodleName,
                        myGame.Doodle.UserDoodle.CreatorName);
                }
            }
            else
            {
                //Standard Doodle
                return string.Format(talvidor.Properties.Resources.ResourceManager.GetString("levelIntro_msg_" + doodleIndex, talvidor.Properties.Resources.Culture),
                            winningLiceCount, talvidor.Properties.Resources.ResourceManager.GetString("levelTitle_" + doodleIndex, talvidor.Properties.Resources.Culture));
            }
        }
    }
}
