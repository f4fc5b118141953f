/*
 * Dialog for choosing a doodle's background: a blank canvas, an image file, or just closing. Each
 * button, and Escape, reports its Choice as an int through choiceSelected, and the constructor
 * passes choiceProcessor on to the base dialog. The game is paused as soon as the dialog is
 * constructed.
 */
using GameLib.Input;
using GameLib.UI;
using Microsoft.Xna.Framework.Input;
using talvidor.Properties;
using talvidor.UI;

namespace talvidor.Studio
{
    // ドゥードルの背景を選ぶダイアログ
    public class DoodleBackgroundDialog : LiceGameDialog
    {
        // ダイアログのボタン
        public enum Choice
        {
            CLOSE,
            WHITE_CANVAS,
            LOAD_IMAGE
        }

        // 行動：esc キーは閉じる
        private KeyControl mEscKey = KeyControl.getControl( Keys.Escape );

        public DoodleBackgroundDialog(LiceGame myGame, ChoiceProcessorDelegate choiceProcessor)
            : base(15, true, myGame, choiceProcessor)
        {
            mEndInDimState = true;

            // 文字を追加
            mLines.setTextAttributes( myGame.StandardFont, LiceGame.EMPHASIS_COLOR );
            mLines.addText( new string[]{ Resources.doodleBackgroundDialog_title } );
            mLines.addVertPadding( 20 );

            // The two choice buttons are measured at scale 0.75, and the close button reuses the
            // same width, so all three line up.
            int maxWidth = getMaxWidth( 0.75f, new string[]{ Resources.doodleBackgroundDialog_msg_whiteCanvas, Resources.doodleBackgroundDialog_msg_loadFile } );

            addButton( Resources.doodleBackgroundDialog_msg_whiteCanvas, 0.75f, BUTTON_COLOR_1, maxWidth, whiteCanvas );
            mLines.addVertPadding(  5 );
            addButton( Resources.doodleBackgroundDialog_msg_loadFile,    0.75f, BUTTON_COLOR_2, maxWidth, loadImage );
            mLines.addVertPadding( 20 );
            addButton( Resources.msg_close, 0.75f, CLOSE_BUTTON_COLOR, maxWidth, closeDialog );
            mLines.addVertPadding( 20 );

            calcBoundsAndPositions();

            mMyGame.pauseGame();
        }

        // キー、マウスを監視
        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            // Input is ignored while the show or hide animation runs, so Escape cannot trigger
            // closeDialog mid-transition.
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning())
            {
                return;
            }

            // [esc] で、ダイアログを閉じる
            if ( mEscKey != null && mEscKey.isTriggered(keyboard, elapsedSeconds) )
            { 
                closeDialog();
            }
        }

        // ダイアログを閉じる
        public void closeDialog()
        {
            choiceSelected((int) Choice.CLOSE, true);
        }

        // 白紙から描画する
        public void whiteCanvas()
        {
            choiceSelected((int) Choice.WHITE_CANVAS, true);
        }

        // 画像ファイルを指定してから描く
        public void loadImage()
        {
            choiceSelected((int) Choice.LOAD_IMAGE, true);
        }
    }
}
