/*
 * Edits a doodle's name, creator, winning bug count, optional ink limit and background image in a
 * modal dialog. The edits are written to the UserDoodle only when OK is chosen. The constructor
 * lays out one row per control, indexed from 0 to mLastControlIndex with the background row always
 * last, and gives each row a ButtonBackground that shows focus. update sends Escape, Enter, Tab
 * and clicks to switchFocus or the close paths, and passes typed text only to the focused text
 * row. Background changes from the nested dialogs are held in fields until processChoice applies
 * them.
 */
using System;
using GameLib.Animation;
using GameLib.Input;
using GameLib.UI;
using GameLib.SafeAsset;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using talvidor.UI;

namespace talvidor.Studio
{
  public class PropertiesDialog : LiceGameDialog
  {
    /// <summary>
    /// The key and mouse controls are polled each frame in update; each isTriggered call is given
    /// the elapsed time.
    /// </summary>
    private KeyControl mEnterKey = KeyControl.getControl(Keys.Enter);

    private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

    private KeyControl mTabKey = KeyControl.getControl(Keys.Tab);

    private MouseButtonControl mLeftMouseButton = MouseButtonControl.getControl(MouseButtonControl.Bt.LEFT);

    private enum Choice {
      OK = 0,
      CANCEL = 1,
      SELECT_IMAGE = 2
    }

    /// <summary>
    /// The doodle being edited. Nothing is written to it until the OK branch of processChoice.
    /// </summary>
    private UserDoodle mDoodle;

    /// <summary>
    /// mTextElems holds one entry per row, including the background row. mCursorElems has one fewer
    /// entry, because the background row has no text cursor. Every index into mCursorElems is
    /// therefore guarded against mLastControlIndex.
    /// </summary>
    private TextElem[] mTextElems;
    private TextElem[] mCursorElems;
    private ButtonBackground[] mBackgrounds;

    /// <summary>
    /// This is the pending background image path, and null means a white canvas. It is applied to
    /// the doodle on OK only if mBackgroundImageChanged was set by one of the selection callbacks.
    /// </summary>
    private string mBackgroundImageName;
    private bool mBackgroundImageChanged;

    private UIBackground mDialogBackground;

    /// <summary>
    /// The index of the focused row. It starts at 0, the name row, which is why row 0 starts with
    /// the cursor glyph, the emphasis colour and the focused background colour.
    /// </summary>
    private int mFocusedElemIndex;

    private AlphaAnimation mCursorAnimation;

    private bool mHasInkLimit;
    /// <summary>
    /// The index of the last row, which is always the background row. Enter, click and switchFocus
    /// treat it differently from the text rows.
    /// </summary>
    private int mLastControlIndex;

    private bool mBackgroundIsDecorationOnly;

    private LiceGameClickableTextElem mBackgroundTypeLink;

    /// <summary>
    /// Background is detached in the constructor and drawn by hand, so fades set through Alpha must
    /// be passed on to it and to every row background.
    /// </summary>
    public override float Alpha {
      set {
        base.Alpha = value;
        mDialogBackground.Alpha = value;
        for (int i = 0; i < mBackgrounds.Length; i++) {
          mBackgrounds[i].Alpha = value;
        }
      }
    }

    public PropertiesDialog(UserDoodle doodle, LiceGame myGame) : base(25, false, myGame, null) {
      mDoodle = doodle;

      mLines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR, Align.CENTER);

      // show a tiny image    
      mLines.addElem(new ImageElem(SafeTexture2D.get("Images/Pen Without Ink Window", mMyGame.Content), Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White));

      mLines.addHorzPadding(30);
      mLines.addText ( Properties.Resources.doodlePropertiesDialog_title );
      mLines.addHorzPadding(30);

      // show a tiny image
      var mirroredLouse = new ImageElem(SafeTexture2D.get("Images/Pen Without Ink Window", mMyGame.Content), Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White);
      mirroredLouse.SpriteEffects = SpriteEffects.FlipHorizontally;
      mLines.addElem(mirroredLouse);

      mLines.addVertPadding(10);

      mCursorAnimation = new AlphaAnimation();

      // text
      var msg = new System.Text.StringBuilder();
      msg.Append(Properties.Resources.doodlePropertiesDialog_msg_inDoodle).Append(" ");
      // A count of 1 uses the singular resource. Any other count, including 0, is formatted into
      // the plural string.
      if (doodle.getTotalElemCount() == 1)
        msg.Append(Properties.Resources.doodlePropertiesDialog_msg_oneElement);
      else
        msg.Append(string.Format(Properties.Resources.doodlePropertiesDialog_msg_manyElements, doodle.getTotalElemCount()));

      msg.Append(", ");
      if (doodle.getLiceCount() == 1)
        msg.Append(Properties.Resources.doodlePropertiesDialog_msg_oneBug);
      else
        msg.Append(string.Format(Properties.Resources.doodlePropertiesDialog_msg_manyBugs, doodle.getLiceCount()));

      // Teleporter pairs are only listed once LastCompleteLevel is at least 12.
      if (mMyGame.SaveGame.LastCompleteLevel >= 12)
      { // if teleportation has been discovered yet
        msg.Append(", ");
        if (doodle.getTeleporterPairCount() == 1)
          msg.Append(Properties.Resources.doodlePropertiesDialog_msg_oneTeleport);
        else
          msg.Append(string.Format(Properties.Resources.doodlePropertiesDialog_msg_manyTeleports, doodle.getTeleporterPairCount()));
      }

      mLines.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
      mLines.addText(msg.ToString());
      mLines.addVertPadding ( 10 );

      // text elements
      mHasInkLimit = mMyGame.SaveGame.LastCompleteLevel >= 8; // if limited ink has been discovered yet
      // With the ink limit the rows are name 0, creator 1, winning count 2, ink limit 3 and
      // background 4. Without it the background row moves to 3 and there is no ink row.
      mLastControlIndex = mHasInkLimit ? 4 : 3;
      mTextElems = new TextElem[mLastControlIndex + 1];
      
      mCursorElems = new TextElem[mLastControlIndex];

      mLines.addText(Properties.Resources.doodlePropertiesDialog_msg_doodleName);
      mLines.addVertPadding ( 5 );
      mLines.addHorzPadding(20);
      mTextElems[0] = new TextElem(mDoodle.DoodleName, myGame.StandardFont, LiceGame.EMPHASIS_COLOR);
      mLines.addElem(mTextElems[0]);
      // Only the name row starts with the cursor glyph, and the shared cursor animation is
      // attached to it. switchFocus later moves the glyph and the animation to other rows.
      mCursorElems[0] = new TextElem("\u0084", myGame.StandardFont, LiceGame.TEXT_COLOR);
      mLines.addElem(mCursorElems[0]);
      startCursorAnimation(mCursorElems[0]);
      addAnimation(mCursorAnimation, true);
      mLines.addVertPadding ( 15 );

      mLines.addText(Properties.Resources.doodlePropertiesDialog_msg_creatorName);
      mLines.addVertPadding ( 5 );
      mLines.addHorzPadding(20);
      mTextElems[1] = new TextElem(mDoodle.CreatorName, myGame.StandardFont, LiceGame.TEXT_COLOR);
      mLines.addElem(mTextElems[1]);
      mCursorElems[1] = new TextElem("", myGame.StandardFont, LiceGame.TEXT_COLOR);
      mLines.addElem(mCursorElems[1]);
      mLines.addVertPadding ( 15 );

      mLines.addText(Properties.Resources.doodlePropertiesDialog_msg_winningLiceCount);
      mLines.addVertPadding ( 5 );
      mLines.addHorzPadding(20);
      mTextElems[2] = new TextElem(mDoodle.WinningLiceCount.ToString(), myGame.StandardFont, LiceGame.TEXT_COLOR);
      mLines.addElem(mTextElems[2]);
      mCursorElems[2] = new TextElem("", myGame.StandardFont, LiceGame.TEXT_COLOR);
      mLines.addElem(mCursorElems[2]);
      mLines.addVertPadding ( 15 );

      if ( mHasInkLimit )
      {
        mLines.addText(Properties.Resources.doodlePropertiesDialog_msg_inkLimit);
        mLines.addVertPadding ( 5 );
        mLines.addHorzPadding(20);
        mTextElems[3] = new TextElem(mDoodle.InkLimit.ToString(), myGame.StandardFont, LiceGame.TEXT_COLOR);
        mLines.addElem(mTextElems[3]);
        mCursorElems[3] = new TextElem("", myGame.StandardFont, LiceGame.TEXT_COLOR);
        mLines.addElem(mCursorElems[3]);
        mLines.addVertPadding(5);
        mLines.setTextAttributes(myGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR);
        mLines.addHorzPadding(20);
        mLines.addText(Properties.Resources.doodlePropertiesDialog_msg_inkLimitExplanation);
        mLines.addVertPadding(8);
      }

      // make some room for the "change" links
      int widestBackgroundTypeLabel = getMaxWidth(0.5f, Properties.Resources.doodlePropertiesDialog_msg_decorativeBackground, Properties.Resources.doodlePropertiesDialog_msg_autoDetectInkInBackground);

      // "Decorative" or "Auto-Detect Ink"
      mBackgroundTypeLink = new LiceGameClickableTextElem(" ", myGame.StandardFont, 0.5f, LiceGame.EMPHASIS_COLOR,
        () => {
          // The link flips between decorative and auto-detect and updates its label to match.
          // defineBackgroundImageText disables clicks when there is no image, so the label is a
          // blank " " in that case.
          try {
            mClickableElems.AllowClicks = true;
            mBackgroundIsDecorationOnly = !mBackgroundIsDecorationOnly;
            mBackgroundTypeLink.Text = mBackgroundIsDecorationOnly ? Properties.Resources.doodlePropertiesDialog_msg_decorativeBackground : Properties.Resources.doodlePropertiesDialog_msg_autoDetectInkInBackground;
          }
          catch {
          }
        },
        mButtonAnimator, mMyGame);
      mClickableElems.addClickableElem(mBackgroundTypeLink);

      mLines.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
      mLines.addText(Properties.Resources.doodlePropertiesDialog_msg_doodleBackground);
      // The padding pushes the link to a fixed column. It takes 730, subtracts the widest of the
      // two link labels at scale 0.5, and subtracts the width of the row label at scale 0.6.
      mLines.addHorzPadding(730 - widestBackgroundTypeLabel - myGame.StandardFont.Asset.MeasureString(Properties.Resources.doodlePropertiesDialog_msg_doodleBackground).X*0.6f);
      mLines.setTextAttributes(myGame.StandardFont, 0.5f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
      mLines.addElem(mBackgroundTypeLink);
      mLines.addVertPadding(5);

      mLines.addHorzPadding(20);
      // The background row starts as a placeholder. defineBackgroundImageText fills it after
      // layout with the file name or the white-canvas text.
      mTextElems[mLastControlIndex] = new TextElem(" ", myGame.StandardFont, LiceGame.TEXT_COLOR);
      mLines.addElem(mTextElems[mLastControlIndex]);

      mLines.addVertPadding(5);
      mLines.setTextAttributes(myGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR);
      mLines.addHorzPadding(20);
      mLines.addText(Properties.Resources.doodlePropertiesDialog_msg_change );
      mLines.addVertPadding(25);

      mLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.CENTER);
      // OK and Cancel get the same width, the wider of their two labels measured at scale 0.75.
      int buttonWidth = (int)(Math.Max(mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.msg_ok).X, mMyGame.StandardFont.Asset.MeasureString(Properties.Resources.msg_cancel).X)*0.75f);
      addButton(Properties.Resources.msg_ok, 0.75f, MAIN_BUTTON_COLOR, buttonWidth, closeOK);
      mLines.addHorzPadding(20);
      addButton(Properties.Resources.msg_cancel, 0.75f, MAIN_BUTTON_COLOR, buttonWidth, closeCancel);
      mLines.addBreak();
      mLines.addHorzPadding(740);

      calcBoundsAndPositions();

      // The base background is taken out and drawn first in draw(), so the row backgrounds can be
      // drawn over it and before base.draw().
      mDialogBackground = Background;
      Background = null;

      // create button backgrounds
      mBackgrounds = new ButtonBackground[mLastControlIndex + 1];
      for (int i = 0; i < mBackgrounds.Length; i++) {
        // Pos is treated as the element's centre, so subtracting half of Bounds gives the top-left
        // corner. Every row background is then 700 wide and as tall as its text.
        Vector2 backgroundTopLeft = new Vector2(mTextElems[i].Pos.X - mTextElems[i].Bounds.X/2, mTextElems[i].Pos.Y - mTextElems[i].Bounds.Y/2);

        // Row 0 starts in the focused colour, matching the initial mFocusedElemIndex of 0.
        // switchFocus swaps these two colours as focus moves.
        mBackgrounds[i] = new ButtonBackground(i == 0 ? LiceGameDialog.CLOSE_BUTTON_COLOR : BUTTON_COLOR_1, mMyGame);
        mBackgrounds[i].setDestination(backgroundTopLeft, new Vector2(700, mTextElems[i].Bounds.Y));
      }

      mBackgroundImageName = mDoodle.BackgroundImageName;
      mBackgroundIsDecorationOnly = mDoodle.BackgroundIsDecorationOnly;

      defineBackgroundImageText();
      // The keyboard filter is on from the start because focus begins on a text row. switchFocus
      // turns it off only on the background row.
      mMyGame.KeyboardFilter.Enabled = true;
    }

    public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds) {
      base.update(keyboard, mouse, elapsedSeconds);
      if ( mShowAnimation.isRunning() || mHideAnimation.isRunning() )
        return;

      if ( mEscKey.isTriggered ( keyboard, elapsedSeconds ) ) {
        closeCancel ();
        return;
      }
      else if ( mEnterKey.isTriggered ( keyboard, elapsedSeconds ) ) {
        // Enter moves down one row. On the background row it opens image selection instead of
        // wrapping back to the top.
        if ( mFocusedElemIndex < mLastControlIndex )
          switchFocus ( mFocusedElemIndex + 1 );
        else
          changeDoodleBackground ();
        return;
      }
      else if ( mTabKey.isTriggered ( keyboard, elapsedSeconds ) ) {
        // Tab moves forward and Shift+Tab moves back. switchFocus wraps at both ends, so Tab on
        // the last row goes to row 0.
        if ( keyboard.IsKeyUp(Keys.LeftShift) && keyboard.IsKeyUp(Keys.RightShift) )
          switchFocus ( mFocusedElemIndex + 1 );  // shift key is up, go forward
        else
          switchFocus ( mFocusedElemIndex - 1 );  // shift key is down, go backwards
        return;
      }

      else if ( mLeftMouseButton.isTriggered ( mouse, elapsedSeconds ) ) {
        // if user clicks on something, try to determine if it's a focusable element and give it focus
        for ( int i = 0; i < mBackgrounds.Length; i++ ) {
          var rect = mBackgrounds [ i ].Destination;
          // Inflate grows the hit area by 15 on the left and on the right and by 7 on top and
          // bottom, so clicks slightly outside a row still hit it.
          rect.Inflate ( 15, 7 );
          if ( rect.Contains ( mouse.X, mouse.Y ) ) {
            switchFocus ( i );
            // Clicking the background row both focuses it and opens image selection in one step.
            if ( i == mLastControlIndex )
              changeDoodleBackground ();

            return;
          }
        }
      }

      // only send input data to element that is in focus
      if ( mFocusedElemIndex == 0 )
        processKeyboardInputField ( mTextElems [ mFocusedElemIndex ], DoodleTOC.MAX_DOODLE_NAME_LEN );
      else if ( mFocusedElemIndex == 1 )
        processKeyboardInputField ( mTextElems [ mFocusedElemIndex ], DoodleTOC.MAX_PLAYER_NAME_LEN );
      else if ( mFocusedElemIndex < mLastControlIndex )
        processKeyboardInputField ( mTextElems[mFocusedElemIndex], 5, digitsOnlyInputCheck );
    }

    public override void draw() {
      // The order is the detached dialog background, then the row backgrounds, then base.draw().
      mDialogBackground.draw ( mMyGame.mSpriteBatch );
      for ( int i = 0; i < mBackgrounds.Length; i++ )
        mBackgrounds [ i ].draw ( mMyGame.mSpriteBatch );

      base.draw();
    }
    private bool digitsOnlyInputCheck ( char c ) {
      return c >= '0' && c <= '9'; // 0, 1, 2, ..., 8 and 9 only
    }
    /// <summary>
    /// Only -1 and mLastControlIndex + 1 are wrapped, which covers the single steps that update
    /// makes. For example, with mLastControlIndex 4, Tab on row 4 asks for 5 and lands on 0.
    /// </summary>
    private void switchFocus ( int newFocusedIndex ) {
      if ( newFocusedIndex == -1 )
        newFocusedIndex = mLastControlIndex;  // went back too far, wrap around to last
      else if ( newFocusedIndex == mLastControlIndex + 1 )
        newFocusedIndex = 0;  // went forward too far, wrap around to beginning

      if ( newFocusedIndex != mFocusedElemIndex ) {  // make sure we're actually shifting the focus
        // A cursor glyph is only shown on text rows, because mCursorElems has no entry for the
        // background row.
        if ( newFocusedIndex != mLastControlIndex ) {
          mCursorElems [ newFocusedIndex ].Text = "\u0084";
          startCursorAnimation ( mCursorElems [ newFocusedIndex ] );
        }

        if ( mFocusedElemIndex != mLastControlIndex )
          mCursorElems [ mFocusedElemIndex ].Text = "";

        // The old row's colours must be reset before mFocusedElemIndex changes, since both steps
        // use that field as their index.
        mTextElems [ mFocusedElemIndex ].Color = LiceGame.TEXT_COLOR;
        mBackgrounds [ mFocusedElemIndex ].Color = LiceGameDialog.BUTTON_COLOR_1;

        mFocusedElemIndex = newFocusedIndex;
        
        mTextElems [ mFocusedElemIndex ].Color = LiceGame.EMPHASIS_COLOR;
        mBackgrounds [ mFocusedElemIndex ].Color = LiceGameDialog.CLOSE_BUTTON_COLOR;
        // The filter is on only while a text row is focused, so typing on the background row is
        // not collected.
        mMyGame.KeyboardFilter.Enabled = mFocusedElemIndex != mLastControlIndex;

        MyGame.SoundBank.PlayCue("Keyboard Click");
      }
    }
    private void startCursorAnimation ( TextElem cursorElem ) {
      // The one shared animation is re-targeted to the given cursor and loops through four alpha
      // steps. As a result only one cursor blinks at a time.
      mCursorAnimation.init ( cursorElem, 1f );

      mCursorAnimation.addAlphas ( 0.75f, 1f, new float[] { float.PositiveInfinity });
      mCursorAnimation.addAlphas ( 0.0001f, 1f, new float[] { 0f });
      mCursorAnimation.addAlphas ( 0.5f, 1f, new float[] { float.PositiveInfinity });
      mCursorAnimation.addAlphas ( 0.0001f, 1f, new float[] { 1f });

      mCursorAnimation.Loop = true;

      mCursorAnimation.start();
    }

    protected override void processChoice() {
      switch ( (Choice) mChoice ) {
        case Choice.OK: case Choice.CANCEL:
          // Both OK and Cancel turn the keyboard filter off and call GetText, discarding what it
          // returns.
          mMyGame.KeyboardFilter.Enabled = false;
          mMyGame.KeyboardFilter.GetText();

          if ( mChoice == (int) Choice.OK ) {
            var name = mTextElems[0].Text;
            // Empty fields fall back to defaults: a default doodle name, an unknown player name,
            // and an ink limit of "0". The winning count also becomes "1" when it is "0".
            if (name == "")
              name = Properties.Resources.doodlePropertiesDialog_default_doodleName;

            var creator = mTextElems[1].Text;
            if (creator == "")
              creator = Properties.Resources.doodleCompleteDialog_msg_unknownPlayerName;

            var winningLiceCount = mTextElems[2].Text;
            if (winningLiceCount == "" || winningLiceCount == "0")
              winningLiceCount = "1";

            string inkLimit = null;
            if (mHasInkLimit) {
              inkLimit = mTextElems[3].Text;
              if (inkLimit == "")
                inkLimit = "0";
            }

            var creatorNameChanged = mDoodle.CreatorName != creator;

            mDoodle.DoodleName = name;
            mDoodle.CreatorName = creator;
            // int.Parse relies on these rows taking only digits, up to 5 of them, so the largest
            // value is 99999.
            mDoodle.WinningLiceCount = int.Parse(winningLiceCount);

            if (mHasInkLimit)
              mDoodle.InkLimit = int.Parse(inkLimit);

            if (mBackgroundImageChanged)
              mDoodle.setNewBackgroundImage(mBackgroundImageName);

            // The decorative flag is kept only when an image is set, so a white canvas is never
            // stored as decorative.
            mDoodle.BackgroundIsDecorationOnly = mBackgroundIsDecorationOnly && mBackgroundImageName != null;

            // save changes if player name changed (creator name is default player name)
            if (creatorNameChanged) {
              mMyGame.SaveGame.PlayerName = creator;
              mMyGame.SaveWorker.addSaveClient(mMyGame.SaveGame);
            }
          }

          // Both OK and Cancel end by resetting the studio cursor position and unpausing the game.
          mMyGame.Studio.initCursorPos();
          mMyGame.unpauseGame();
          break;

        case Choice.SELECT_IMAGE:
          // The filter is off while the nested dialog is open. Its callback turns it back on only
          // if a text row still has focus.
          mMyGame.KeyboardFilter.Enabled = false;
          mMyGame.Dialogs.showDialog(new DoodleBackgroundDialog(mMyGame, choice => {
            mMyGame.KeyboardFilter.Enabled = mFocusedElemIndex != mLastControlIndex;

            var doodle = (DoodleBackgroundDialog.Choice) choice;
            switch (doodle) {
              case DoodleBackgroundDialog.Choice.WHITE_CANVAS:
              // Choosing a white canvas clears the image and the decorative flag and marks the
              // background as changed, so OK will apply the removal.
              mBackgroundImageName = null;
              mBackgroundIsDecorationOnly = false;
              defineBackgroundImageText();
              mBackgroundImageChanged = true;
              break;

              case DoodleBackgroundDialog.Choice.LOAD_IMAGE:
              var saveData = mMyGame.LocalSaveData;
              var dialog = new FileSelectDialog(Properties.Resources.fileSelectDialog_title_backgroundImage, Properties.Resources.fileSelectDialog_filesTitle_backgroundImage, saveData.LastDoodleBackgroundPath, mMyGame,
                "*.png", "*.bmp", "*.tga", "*.jpg", "*.jpe", "*.jif");
              // A choice of 1 is treated as a file selection. The chosen path is stored, and its
              // parent folder is saved as the start folder for the next file selection.
              dialog.setChoiceProcessor(selectChoice => {
                if (selectChoice == 1) {
                  mBackgroundImageName = dialog.SelectedFile;
                  defineBackgroundImageText();
                  mBackgroundImageChanged = true;

                  saveData.LastDoodleBackgroundPath = System.IO.Directory.GetParent(mBackgroundImageName).FullName;
                  mMyGame.SaveWorker.addSaveClient(saveData);
                }
              });
              mMyGame.Dialogs.showDialog(dialog);
              break;
            }
          }));
          break;
      }
    }

    private void defineBackgroundImageText() {
      string filename;
      // With no image the link is blanked and its clicks are disabled, so the decorative toggle is
      // only reachable when an image is set.
      if (mBackgroundImageName == null) {
        filename = Properties.Resources.doodlePropertiesDialog_msg_whiteCanvas;
        mBackgroundTypeLink.Text = " ";
        mClickableElems.AllowClicks = false;
      }
      else {
        filename = mBackgroundImageName;

        // strip path if necessary
        var pathStart = filename.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
        if (pathStart > -1)
          filename = filename.Substring(pathStart + 1);

        // shorten filename if necessary
        var font = mMyGame.StandardFont;
        // The name is measured unscaled against 700. If it is too wide, characters are dropped
        // from the end until name plus "..." fits, and then "..." is appended.
        if (font.Asset.MeasureString(filename).X > 700) {
          for (; font.Asset.MeasureString(filename + "...").X > 700; )
            filename = filename.Substring(0, filename.Length-1);

          filename += "...";
        }

        mBackgroundTypeLink.Text = mBackgroundIsDecorationOnly ? Properties.Resources.doodlePropertiesDialog_msg_decorativeBackground : Properties.Resources.doodlePropertiesDialog_msg_autoDetectInkInBackground;
        mClickableElems.AllowClicks = true;
      }

      mTextElems [ mLastControlIndex ].Text = filename;
    }

    private void closeOK () {
      // Cancel and OK both clear mEndInDimState and remove the cursor glyph, unless the background
      // row is focused, before the choice is made.
      mEndInDimState = false;
      if ( mFocusedElemIndex != mLastControlIndex )
        mCursorElems [ mFocusedElemIndex ].Text = "";

      choiceSelected ( (int) Choice.OK );
    }
    private void closeCancel () {
      mEndInDimState = false;
      if ( mFocusedElemIndex != mLastControlIndex )
        mCursorElems [ mFocusedElemIndex ].Text = "";

      choiceSelected ( (int) Choice.CANCEL );
    }
    private void changeDoodleBackground () {
      // Image selection sets both dim flags and passes false as the second argument of
      // choiceSelected, unlike OK and Cancel.
      mStartInDimState = true;
      mEndInDimState = true;
      choiceSelected ( (int) Choice.SELECT_IMAGE, false );
    }
  }
}
