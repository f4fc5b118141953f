/*
 * Asks the user what to do when an exported file or an imported doodle already exists: overwrite
 * it, keep the existing one, or keep both. The constructor builds the whole layout up front, picks
 * export or import strings from the Type argument, and then pauses the game. Each button and the
 * Escape key call choiceSelected with a Choice value. processChoice then passes only KEEP_BOTH and
 * OVERWRITE on to the base class.
 */
using GameLib.Input;
using GameLib.UI;
using talvidor.UI;

namespace talvidor.Studio
{
  public class ExportFileExistsDialog : LiceGameDialog
  {
    /// <summary>
    /// Type only decides which resource strings fill the title, messages, button labels and
    /// explanations. The layout and the three choices are the same for both values.
    /// </summary>
    public enum Type { EXPORT, IMPORT }; // determines the title of the dialog used
    /// <summary>
    /// These values are passed to choiceSelected as the ints 0, 1 and 2, and processChoice reads
    /// them back from mChoice.
    /// </summary>
    public enum Choice { CLOSE, KEEP_BOTH, OVERWRITE };

    private KeyControl mEscKey = KeyControl.getControl(Microsoft.Xna.Framework.Input.Keys.Escape);

    public ExportFileExistsDialog(Type type, LiceGame myGame, string name, ChoiceProcessorDelegate choiceProcessor) : base(15, true, myGame, choiceProcessor) {
      mEndInDimState = true;

      mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);
      mLines.addText(type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_title : Properties.Resources.importDoodleExistsDialog_title);

      mLines.addVertPadding(10);
      mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
      mLines.addText(type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_introPart1 : Properties.Resources.importDoodleExistsDialog_msg_introPart1);
      mLines.addBreak();
      mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR);
      // The clashing name is shortened to fit 1000 units at scale 0.75 and shown in the emphasis
      // colour, between the two intro parts.
      mLines.addText(shortenFilename(name, 1000, 0.75f, false));
      mLines.addBreak();
      mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
      mLines.addText(type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_introPart2 : Properties.Resources.importDoodleExistsDialog_msg_introPart2);

      mLines.addVertPadding(30);

      mLines.setTextAttributes(mMyGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR);

      // The width is measured before any button is added, so all three buttons share the width of
      // the widest label at scale 0.75 and line up as a column.
      int width = getMaxWidth(0.75f, 
        type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_exportAndReplace : Properties.Resources.importDoodleExistsDialog_msg_importAndReplace,
        type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_keepExistingFile : Properties.Resources.importDoodleExistsDialog_msg_keepExistingDoodle,
        type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_keepBoth : Properties.Resources.importDoodleExistsDialog_msg_keepBoth);
      // Each button is followed by a break and a 400-wide explanation paragraph. The order in the
      // dialog is overwrite, keep existing, keep both.
      addButton(type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_exportAndReplace : Properties.Resources.importDoodleExistsDialog_msg_importAndReplace, 0.75f, BUTTON_COLOR_1, width, overwrite);
      mLines.addBreak();
      mLines.addParagraph(400, type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_exportAndReplaceExplanation : Properties.Resources.importDoodleExistsDialog_msg_importAndReplaceExplanation);
      mLines.addVertPadding(20);

      addButton(type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_keepExistingFile : Properties.Resources.importDoodleExistsDialog_msg_keepExistingDoodle, 0.75f, BUTTON_COLOR_2, width, closeDialog);
      mLines.addBreak();
      mLines.addParagraph(400, type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_keepExistingFileExplanation : Properties.Resources.importDoodleExistsDialog_msg_keepExistingDoodleExplanation);
      mLines.addVertPadding(20);

      addButton(type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_keepBoth : Properties.Resources.importDoodleExistsDialog_msg_keepBoth, 0.75f, BUTTON_COLOR_3, width, keepBoth);
      mLines.addBreak();
      mLines.addParagraph(400, type == Type.EXPORT ? Properties.Resources.exportFileExistsDialog_msg_keepBothExplanation : Properties.Resources.importDoodleExistsDialog_msg_keepBothExplanation);
      mLines.addVertPadding(20);

      // This runs only after every line and button has been added, so the layout covers the full
      // content.
      calcBoundsAndPositions();

      mMyGame.pauseGame();
    }

    public override void update(Microsoft.Xna.Framework.Input.KeyboardState keyboard, Microsoft.Xna.Framework.Input.MouseState mouse, float elapsedSeconds) {
      base.update(keyboard, mouse, elapsedSeconds);
      // Escape is ignored while the show or hide animation runs, so it acts only while the dialog
      // is fully shown.
      if ( mShowAnimation.isRunning() || mHideAnimation.isRunning() )
        return;

      if ( mEscKey != null && mEscKey.isTriggered ( keyboard, elapsedSeconds ) )
        closeDialog ();
    }

    protected override void processChoice() {
      // For CLOSE the base processing is skipped entirely. Closing by button or by Escape
      // therefore takes no further base-class action, while the other two choices do.
      if (mChoice != (int)Choice.CLOSE)
        base.processChoice();
    }

    public void closeDialog() {
      choiceSelected((int)Choice.CLOSE);
    }
    public void keepBoth() {
      choiceSelected((int)Choice.KEEP_BOTH);
    }
    public void overwrite() {
      choiceSelected((int)Choice.OVERWRITE);
    }
  }
}
