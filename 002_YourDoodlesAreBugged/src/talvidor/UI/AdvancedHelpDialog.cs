/*
 * Builds a controls help dialog. mLines holds a title framed by two images from the same source
 * rect, the second flipped horizontally, and a subtitle. A separate panel, mHelpLines, pairs input
 * glyphs added through Message.addImage with localised captions and is drawn over a button-style
 * background. The panel is positioned from the subtitle's laid-out position, and padding in mLines
 * reserves room for it, so the dialog is laid out twice. The OK button and Escape both close the
 * dialog through choiceSelected.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameLib.Input;
using GameLib.UI;
using GameLib.SafeAsset;

namespace talvidor.UI
{
    public class AdvancedHelpDialog : LiceGameDialog
    {
        LineContainer mHelpLines;
        UIBackground mHelpLinesBackground;

        /// <summary>
        /// The panel and its background live outside mLines, so the fade must reach them here as
        /// well.
        /// </summary>
        public override float Alpha
        {
            set
            {
                base.Alpha = value;
                mHelpLines.Alpha = value;
                mHelpLinesBackground.Alpha = value;
            }
        }

        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

        public AdvancedHelpDialog(LiceGame myGame)
            : base (15, true, myGame)
        {
            mLines.setTextAttributes(myGame.StandardFont, LiceGame.TEXT_COLOR, Align.CENTER);
            mLines.addElem(new ImageElem(
                SafeTexture2D.get("Images/Pen Without Ink Window", myGame.Content),
                Doodle.LARGE_LOUSE_SOURCE_RECT, 
                Color.White));
            mLines.addHorzPadding(30);
            mLines.addText(Properties.Resources.advancedHelpDialog_title);
            mLines.addHorzPadding(30);
            ImageElem image = new ImageElem(SafeTexture2D.get("Images/Pen Without Ink Window", myGame.Content),
                Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White);
            image.SpriteEffects = SpriteEffects.FlipHorizontally;
            mLines.addElem(image);

            mLines.addVertPadding(10);
            mLines.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR);
            mLines.addText(Properties.Resources.advancedHelpDialog_subTitle);

            // This first layout gives the subtitle a position, which the panel placement below
            // reads.
            calcBoundsAndPositions();

            // Help Board
            mHelpLines = new LineContainer();
            mHelpLines.addVertPadding(15);
            mHelpLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
            mHelpLines.addHorzPadding(15);
            // Each entry is one or more glyphs followed by a caption. Horizontal padding separates
            // entries on a row.
            Message.addImage("SPACE", mHelpLines, mMyGame.StandardFont,
                mMyGame.Content);
            mHelpLines.addText("+");
            Message.addImage("LM", mHelpLines, mMyGame.StandardFont,
                mMyGame.Content);
            mHelpLines.addText(" : " + Properties.Resources.advancedHelpDialog_msg_panCanvas);
            mHelpLines.addHorzPadding(50);
            Message.addImage("SHIFT", mHelpLines, mMyGame.StandardFont,
                mMyGame.Content);
            mHelpLines.addText("+");
            Message.addImage("LM", mHelpLines, mMyGame.StandardFont,
                mMyGame.Content);
            mHelpLines.addText(" : " + Properties.Resources.advancedHelpDialog_msg_erase);
            mHelpLines.addHorzPadding(15);
            mHelpLines.addVertPadding(10);
            // ---
            Message.addImage("UD", mHelpLines, mMyGame.StandardFont, mMyGame.Content);
            mHelpLines.addText(" : " + Properties.Resources.advancedHelpDialog_msg_zoom);
            mHelpLines.addHorzPadding(50);
            Message.addImage("CR", mHelpLines, mMyGame.StandardFont,
                mMyGame.Content);
            mHelpLines.addText(" : " + Properties.Resources.advancedHelpDialog_msg_fastForward);
            mHelpLines.addHorzPadding(50);
            Message.addImage("CL", mHelpLines, mMyGame.StandardFont,
                mMyGame.Content);
            mHelpLines.addText(" : " + Properties.Resources.advancedHelpDialog_msg_undoRedo);
            mHelpLines.addVertPadding(10);

            // ---
            mHelpLines.addText(Properties.Resources.advancedHelpDialog_msg_WASDAlternative_Part1 + " ");
            Message.addImage("WASD", mHelpLines, mMyGame.StandardFont,
                mMyGame.Content);
            mHelpLines.addText(" " + Properties.Resources.advancedHelpDialog_msg_WASDAlternative_Part2 + " ");
            Message.addImage("ULDR", mHelpLines, mMyGame.StandardFont,
                mMyGame.Content);
            mHelpLines.addVertPadding(15);

            mHelpLines.calcBounds();
            // Centres the panel horizontally on the subtitle's Pos and raises it by half its
            // height plus 15. For example, a 600x200 panel with the subtitle at (640, 150) lands
            // at (340, 35).
            Vector2 helpLinesPos = mLines.getLastLine().getLastText().Pos;
            helpLinesPos.X -= mHelpLines.Bounds.X / 2;
            helpLinesPos.Y -= (mHelpLines.Bounds.Y / 2) + 15;
            mHelpLines.setPos(helpLinesPos);

            mHelpLinesBackground = new ButtonBackground(BUTTON_COLOR_1, myGame);
            // The background takes the panel's exact position and size.
            mHelpLinesBackground.setDestination(helpLinesPos, mHelpLines.Bounds);
            // Reserves the panel's height plus 50 in mLines, so the OK button added next falls
            // below the panel.
            mLines.addVertPadding(mHelpLines.Bounds.Y + 50);

            addButton(Properties.Resources.msg_ok, 0.75f,
                CLOSE_BUTTON_COLOR, 100, delegate(){ closeDialog(); });
            mLines.addVertPadding(10);

            // Reserves the panel's width plus 50, so the dialog is wide enough to frame it before
            // the final layout.
            mLines.addHorzPadding(mHelpLines.Bounds.X + 50);

            calcBoundsAndPositions();
            mEndInDimState = true;
        }

        /// <summary>
        /// Escape is ignored while the show or hide animation runs.
        /// </summary>
        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            // ignore keys while background animation is still running
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning())
            {
                return;
            }

            if (mEscKey.isTriggered(keyboard, elapsedSeconds))
            {
                closeDialog();
            }            
        }

        public override void draw()
        {
            base.draw();
            // The background is drawn before the panel so the glyphs and text appear on top, both
            // after the dialog body.
            mHelpLinesBackground.draw(mMyGame.mSpriteBatch);
            mHelpLines.draw(mMyGame.mSpriteBatch);
        }

        public void closeDialog()
        {
            choiceSelected(0, true);
        }
    }
}
