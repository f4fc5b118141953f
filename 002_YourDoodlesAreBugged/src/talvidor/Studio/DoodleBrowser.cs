/*
 * Shows a two-panel browser over the game's DoodleTOC. The left panel lists twelve doodles per
 * page, paged by buttons or the mouse wheel. The right panel shows the selected doodle's name,
 * creator, record, thumbnail and action buttons. The selection is held in mDoodleIndex and
 * mFirstDoodleInListIndex, and displaySelectedDoodle and displayDoodleList rebuild the text,
 * colors and enabled states from the TOC after every change. Play, edit, new and close report
 * through choiceSelected with true; delete, export and import pass false and are carried out by
 * processChoice, which opens further dialogs. Export and import run on background threads over a
 * zip archive whose "data" entry holds the 16-byte guid followed by the doodle file, and the
 * import thread flags mMustRefreshDialog so the next update redraws the panels.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GameLib;
using GameLib.Input;
using GameLib.IO;
using GameLib.UI;
using GameLib.SafeAsset;
using ICSharpCode.SharpZipLib.Zip;
using talvidor.Properties;
using talvidor.UI;

namespace talvidor.Studio
{
	public class DoodleBrowser : LiceGameDialog
	{
		/// <summary>
		/// Values are passed as ints to choiceSelected and cast back in processChoice, so the
		/// numbers must stay in step with the cases handled there.
		/// </summary>
		public enum Choice {
			CANCEL = 0,
			EDIT = 1,
			PLAY = 2,
			DELETE = 3,
			EXPORT = 4,
			IMPORT = 5,
		};
		
		private const int RIGHT_SIDE_WIDTH = 500;
		private const int GAP = 30;
		
		/// <summary>
		/// Slots in mActionButtons, in the order the constructor adds the Play, Edit, Copy, Export
		/// and Delete buttons.
		/// </summary>
		private const int PLAY_BUTTON_INDEX = 0;
		private const int EDIT_BUTTON_INDEX = 1;
		private const int COPY_BUTTON_INDEX = 2;
		private const int EXPORT_BUTTON_INDEX = 3;
		private const int DELETE_BUTTON_INDEX = 4;

		/// <summary>
		/// Right-hand panel, kept apart from the base class's mLines and drawn separately in draw,
		/// so it also needs its own Alpha forwarding.
		/// </summary>
		private GameLib.UI.LineContainer mCurrentDoodleLines;
		/// <summary>
		/// One button per visible list row; its Length (12) is the page size used to round indices
		/// down to the start of a page.
		/// </summary>
		private TextElem[] mDoodleButtons = new TextElem[12];
		private TextElem[] mActionButtons = new TextElem[5];
		private TextElem mDoodleUpButton;
		private TextElem mDoodleDownButton;
		
		private TextElem mDoodleName;
		private TextElem mDoodleCreator;
		private TextElem mDoodleRecord;
		private TextElem mThumbnailText;
		private SafeTexture2D mThumbnailTexture;
		
		private DoodleTOC mDoodleTOC;
		/// <summary>
		/// Absolute TOC index of the selected doodle, or -1 when nothing is selected (empty TOC or
		/// after the last doodle is deleted).
		/// </summary>
		private int mDoodleIndex;
		/// <summary>
		/// True when the selected doodle is not DLC and needs a higher level than
		/// mLastCompleteLevel; DLC doodles are never locked.
		/// </summary>
		private bool mDoodleIsLocked;
		/// <summary>
		/// TOC index shown on the first list row; always a multiple of the page size, e.g.
		/// selecting index 27 gives 27 / 12 * 12 = 24.
		/// </summary>
		private int mFirstDoodleInListIndex;
		/// <summary>
		/// Set by the delete callback and by postProcessAfterImport, which runs on the import
		/// thread, and consumed by update, which then calls displaySelectedDoodle.
		/// </summary>
		private bool mMustRefreshDialog;
		private int mLastCompleteLevel;
		
		/// <summary>
		/// Wheel value seen in the previous update; only the direction of a change is used, not its
		/// size.
		/// </summary>
		private int mScrollWheelValue;
		private Guid mSelectedDoodleGuid;
		
		private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);
		
		/// <summary>
		/// Forwards the fade value to the right panel, which the base class does not know about.
		/// </summary>
		public override float Alpha {
			set {
				base.Alpha = value;
				mCurrentDoodleLines.Alpha = value;
			}
		}

		public Guid SelectedDoodleGuid
		{
			get { return mSelectedDoodleGuid; } 
		}
		
		public DoodleBrowser (SafeTexture2D thumbnailTexture, LiceGame myGame)
			: base(15, false, myGame, null)
		{
			mThumbnailTexture = thumbnailTexture;
			
			mLastCompleteLevel = myGame.SaveGame.LastCompleteLevel;
			
			mDoodleTOC = myGame.DoodleTOC;
			// getIndex yields -1 when the last selected guid is not in the TOC; the next line then
			// falls back to the first doodle if there is one.
			mDoodleIndex = mDoodleTOC.getIndex(myGame.LocalSaveData.LastSelectedStudioDoodle);
			
			if (mDoodleIndex == -1 && mDoodleTOC.Count > 0)  mDoodleIndex = 0;
			
			if (mDoodleIndex == -1) {
				mFirstDoodleInListIndex = 0;
			}
			else {
				// Opens the list on the page that contains the restored selection.
				mFirstDoodleInListIndex = mDoodleIndex / mDoodleButtons.Length * mDoodleButtons.Length;
				
				DoodleTOCEntry selectedDoodleEntry = mDoodleTOC.getEntry(mDoodleIndex);
				mDoodleIsLocked = ! selectedDoodleEntry.mIsDLC && selectedDoodleEntry.mMinLevelRequired > mLastCompleteLevel;
			}
					
			// separate Line Container for the right side of the dialog
			//
			mCurrentDoodleLines = new LineContainer();
			mCurrentDoodleLines.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.CENTER);
			mCurrentDoodleLines.addText( Resources.doodleBrowser_msg_currentlySelected );
			mCurrentDoodleLines.addVertPadding(14);
			
			mCurrentDoodleLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.CENTER);
			mCurrentDoodleLines.addText( "-" );
			// Each "-" placeholder is kept as a TextElem so displaySelectedDoodle can replace its
			// text later without rebuilding the layout.
			mDoodleName = mCurrentDoodleLines.getLastLine().getLastText();
			mCurrentDoodleLines.addVertPadding(5);
			
			mCurrentDoodleLines.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.CENTER);
			mCurrentDoodleLines.addText( "-" );
			mDoodleCreator = mCurrentDoodleLines.getLastLine().getLastText();
			mCurrentDoodleLines.addVertPadding(12);
			
			mCurrentDoodleLines.addText( "-" );
			mDoodleRecord = mCurrentDoodleLines.getLastLine().getLastText();
			mCurrentDoodleLines.addVertPadding(15);
			
			ImageElem thumbnail = new ImageElem(mThumbnailTexture, Microsoft.Xna.Framework.Graphics.Color.White);
			
			LineContainer tmp = new LineContainer();
			tmp.setTextAttributes(myGame.StandardFont, 0.6f, Microsoft.Xna.Framework.Graphics.Color.LightGray);
			tmp.addText( Resources.doodleBrowser_msg_noPreview );
			mThumbnailText = tmp.getLastLine().getLastText();
			
			// The "no preview" caption is centered on the thumbnail image; displaySelectedDoodle
			// blanks it when a thumbnail was loaded.
			thumbnail.addText(tmp, new Vector2(mThumbnailTexture.Asset.Width / 2, mThumbnailTexture.Asset.Height / 2), Anchor.CENTER);
			
			mCurrentDoodleLines.addElem(thumbnail);
			mCurrentDoodleLines.addVertPadding(18);
			
			// Each action button is captured right after it is added, so the slots of
			// mActionButtons follow the order of these calls.
			addButtonForDoodle(Resources.doodleBrowser_msg_play, 0.6f, LiceGame.EMPHASIS_COLOR, BUTTON_COLOR_5, 145, new ClickDelegate(onPlay));
			mActionButtons[0] = mCurrentDoodleLines.getLastLine().getLastText();
			
			addButtonForDoodle(Resources.doodleBrowser_msg_edit, 0.6f, LiceGame.TEXT_COLOR, BUTTON_COLOR_5, 145, new ClickDelegate(onEdit));
			mActionButtons[1] = mCurrentDoodleLines.getLastLine().getLastText();
			
			mCurrentDoodleLines.addBreak();
			
			addButtonForDoodle(Resources.doodleBrowser_msg_copy, 0.6f, LiceGame.TEXT_COLOR, BUTTON_COLOR_5, 86, new ClickDelegate(onCopy));
			mActionButtons[2] = mCurrentDoodleLines.getLastLine().getLastText();
			
			addButtonForDoodle(Resources.doodleBrowser_msg_export, 0.6f, LiceGame.TEXT_COLOR, BUTTON_COLOR_5, 86, new ClickDelegate(onExport));
			mActionButtons[3] = mCurrentDoodleLines.getLastLine().getLastText();
			
			addButtonForDoodle(Resources.doodleBrowser_msg_delete, 0.6f, LiceGame.TEXT_COLOR, BUTTON_COLOR_5, 86, new ClickDelegate(onDelete));
			mActionButtons[4] = mCurrentDoodleLines.getLastLine().getLastText();
			
			mCurrentDoodleLines.addVertPadding(25);
			
			mCurrentDoodleLines.setTextAttributes(myGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.CENTER);
			// The Close button is twice the unscaled width of the word "Close".
			addButtonForDoodle(Resources.msg_close, 0.75f, LiceGame.TEXT_COLOR, CLOSE_BUTTON_COLOR, (int) (myGame.StandardFont.Asset.MeasureString("Close").X * 2), new ClickDelegate(onClose));
			
			mCurrentDoodleLines.addBreak();
			mCurrentDoodleLines.addHorzPadding(530);		// ad-hoc width of the doodle thumbnail
			
			// Bounds must be computed here, because the left panel's padding below reads
			// mCurrentDoodleLines.Bounds.X.
			mCurrentDoodleLines.calcBounds();
			
			
			// Line Container for the left side of the dialog
			//
			mLines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR, Align.CENTER);
			mLines.addText( Resources.doodleBrowser_title );
			mLines.addVertPadding(15);
			
			// Width of 25 'M' characters at scale 0.6, a fixed width for the list buttons.
			int buttonWidth = (int) (myGame.StandardFont.Asset.MeasureString("MMMMMMMMMMMMMMMMMMMMMMMMM").X * 0.6f);
			
			mLines.setTextAttributes(myGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
			mLines.addHorzPadding(20);
			mLines.addText( Resources.doodleBrowser_msg_userCreatedDoodles );
			TextElem userCreatedDoodlesText = mLines.getLastLine().getLastText();
			mLines.addBreak();
			
			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle0));
			mDoodleButtons[0] = mLines.getLastLine().getLastText();
			mLines.addBreak();
			
			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle1));
			mDoodleButtons[1] = mLines.getLastLine().getLastText();
			mLines.addBreak();

			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle2));
			mDoodleButtons[2] = mLines.getLastLine().getLastText();
			mLines.addBreak();
			
			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle3));
			mDoodleButtons[3] = mLines.getLastLine().getLastText();
			mLines.addBreak();

			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle4));
			mDoodleButtons[4] = mLines.getLastLine().getLastText();
			mLines.addBreak();

			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle5));
			mDoodleButtons[5] = mLines.getLastLine().getLastText();
			mLines.addBreak();

			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle6));
			mDoodleButtons[6] = mLines.getLastLine().getLastText();
			mLines.addBreak();

			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle7));
			mDoodleButtons[7] = mLines.getLastLine().getLastText();
			mLines.addBreak();

			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle8));
			mDoodleButtons[8] = mLines.getLastLine().getLastText();
			mLines.addBreak();

			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle9));
			mDoodleButtons[9] = mLines.getLastLine().getLastText();
			mLines.addBreak();

			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle10));
			mDoodleButtons[10] = mLines.getLastLine().getLastText();
			mLines.addBreak();
			
			addButton("-", 0.6f, BUTTON_COLOR_1, buttonWidth, new ClickDelegate(onSelectDoodle11));
			mDoodleButtons[11] = mLines.getLastLine().getLastText();
			
			// Pads the last list row by the right panel's width plus GAP, so the base dialog is
			// sized to hold both panels even though the right one is drawn separately.
			mLines.addHorzPadding(GAP + mCurrentDoodleLines.Bounds.X);
			
			mLines.addBreak();

			
			// Replaces the estimate with the list button's laid-out width, which the navigation
			// padding and the right panel position depend on.
			buttonWidth = (int) mDoodleButtons[0].Bounds.X;
			
			int widthForNavigationButtons = getMaxWidth(0.6f, Resources.msg_up, Resources.msg_down);
			mLines.addHorzPadding(20);
			addButton(Resources.msg_up, 0.6f, BUTTON_COLOR_2, widthForNavigationButtons, new ClickDelegate(onDoodleUp));
			mDoodleUpButton = mLines.getLastLine().getLastText();
			
			// Fills the remaining width of a list button after the two navigation buttons and the
			// fixed margins, to space the Up and Down buttons apart.
			mLines.addHorzPadding(buttonWidth - widthForNavigationButtons * 2 - 60 - 20 - 20);
			addButton(Resources.msg_down, 0.6f, BUTTON_COLOR_2, widthForNavigationButtons, new ClickDelegate(onDoodleDown));
			mDoodleDownButton = mLines.getLastLine().getLastText();
			
			mLines.addVertPadding(10);

			int widthForImportButtons = getMaxWidth(0.6f, Resources.doodleBrowser_msg_newDoodle, Resources.doodleBrowser_msg_importDoodle);
			addButton(Resources.doodleBrowser_msg_newDoodle, 0.6f, BUTTON_COLOR_4, widthForImportButtons, new ClickDelegate(onNew));
			// Binds to the parameterless importDoodle overload, so the Import button opens the
			// file dialog directly instead of going through processChoice.
			addButton(Resources.doodleBrowser_msg_importDoodle, 0.6f, BUTTON_COLOR_4, widthForImportButtons, new ClickDelegate(importDoodle));
			
			mLines.addHorzPadding(20);
			addButton(Resources.doodleBrowser_msg_onlineDoodleLibrary, 0.6f, BUTTON_COLOR_4, new ClickDelegate(onOpenOnlineLibrary));
			
			// Positions must be final before the right panel is placed relative to the first list
			// button and the heading text.
			calcBoundsAndPositions();
			
			// Horizontally the right panel starts from the first list button's X plus half its
			// width plus GAP; vertically it starts from the heading's Y minus half its height.
			mCurrentDoodleLines.setPos(new Vector2(
				mDoodleButtons[0].Pos.X + buttonWidth / 2 + GAP,
				userCreatedDoodlesText.Pos.Y - userCreatedDoodlesText.Bounds.Y / 2
				));
			
			// Fills both panels for the initial selection; the placeholders above stay visible
			// until this call.
			displaySelectedDoodle();	
		}

		public void setChoiceProcessor(ChoiceProcessorDelegate choiceDelegate)
		{
			mChoiceDelegate = choiceDelegate;
		}

		/// <summary>
		/// Records the current wheel value as a baseline, so wheel movement made before the dialog
		/// opened does not page the list.
		/// </summary>
		public override void showDialog ()
		{
			base.showDialog ();
			
			MouseState mouse = GameBase.getMouse();
			mScrollWheelValue = mouse.ScrollWheelValue;
		}
		
		/// <summary>
		/// Delete, export and import are started with choiceSelected(..., false) and handled here
		/// inside the browser; every other choice goes to the base class.
		/// </summary>
		protected override void processChoice()
		{
			switch ((Choice) mChoice) {
				case Choice.DELETE:
					deleteSelectedDoodle();
					break;
					
				case Choice.EXPORT:
					exportSelectedDoodle();
					break;
					
				case Choice.IMPORT:
					importDoodle();
					break;
					
				default:
					base.processChoice();
					break;
			}
		}
		
		/// <summary>
		/// Like addButton, but adds the button to the right panel and still registers it with the
		/// shared clickable list, so it takes input along with the left-panel buttons.
		/// </summary>
		private void addButtonForDoodle(String text, float size, Color textColor, Color buttonColor, int? width, ClickDelegate clickDelegate)
		{
			LiceGameClickableTextElem button = new LiceGameClickableTextElem(text, mMyGame.StandardFont, size,
				textColor, buttonColor, width, clickDelegate, mButtonAnimator, mMyGame);
			mCurrentDoodleLines.addElem(button);
			mClickableElems.addClickableElem(button);
		}
		
		public override void update (KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
		{
			base.update (keyboard, mouse, elapsedSeconds);
			
			// Input and refresh are ignored while the dialog fades in or out.
			if (mShowAnimation.isRunning() || mHideAnimation.isRunning()) {
				return;			
			}
			
			// Deferred refresh, so that changes made from dialog callbacks or the import thread
			// are applied to the UI here in update.
			if (mMustRefreshDialog) {
				mMustRefreshDialog = false;
				displaySelectedDoodle();
			}
			
			if (mEscKey.isTriggered(keyboard, elapsedSeconds)) {
				onClose();
			}
			
			// Each update in which the wheel moved pages by exactly one page, whatever the size of
			// the movement: a value below the baseline pages down, one above pages up.
			if (mouse.ScrollWheelValue < mScrollWheelValue) {
				onDoodleDown();
			}
			else if (mouse.ScrollWheelValue > mScrollWheelValue) {
				onDoodleUp();
			}
			mScrollWheelValue = mouse.ScrollWheelValue;
		}
		
		public override void draw ()
		{
			base.draw ();
			mCurrentDoodleLines.draw(mMyGame.mSpriteBatch);
		}
		
		/// <summary>
		/// Rebuilds the twelve list buttons for the current page, then the navigation and action
		/// button states for the current selection.
		/// </summary>
		private void displayDoodleList()
		{
			DoodleTOCEntry entry;
			for (int i = 0; i < mDoodleButtons.Length; ++ i) {
				entry = null;
				// Rows past the end of the TOC get a null entry and become disabled "-" buttons.
				if (mDoodleTOC.Count > mFirstDoodleInListIndex + i) {
					entry = mDoodleTOC.getEntry(mFirstDoodleInListIndex + i);
				}
				
				// set color and state of the button
				//
				if (mDoodleIndex > -1 && mFirstDoodleInListIndex + i == mDoodleIndex) {
					((LiceGameClickableTextElem)mDoodleButtons[i]).setTextColor(LiceGame.EMPHASIS_COLOR);
					((LiceGameClickableTextElem)mDoodleButtons[i]).setButtonColor(BUTTON_COLOR_6);
				}
				else {
					// Locked non-DLC doodles get gray text; the selected row is handled above and
					// keeps the emphasis color even when locked.
					if (entry != null && ! entry.mIsDLC && entry.mMinLevelRequired > mLastCompleteLevel) {
						((LiceGameClickableTextElem)mDoodleButtons[i]).setTextColor(Microsoft.Xna.Framework.Graphics.Color.DarkGray);
					}
					else {
						((LiceGameClickableTextElem)mDoodleButtons[i]).setTextColor(LiceGame.TEXT_COLOR);
					}
					((LiceGameClickableTextElem)mDoodleButtons[i]).stopMouseOutColorAnimation();
					
					if (entry == null) {
						((LiceGameClickableTextElem)mDoodleButtons[i]).setButtonColor(Microsoft.Xna.Framework.Graphics.Color.LightGray);
					}
					else if (entry.mIsDLC) {
						((LiceGameClickableTextElem)mDoodleButtons[i]).setButtonColor(BUTTON_COLOR_2);
					}
					else {
						((LiceGameClickableTextElem)mDoodleButtons[i]).setButtonColor(BUTTON_COLOR_1);
					}
				}
				
				// set the button text and enable the button
				//
				if (entry != null) {
					// add symbol for locked Doodles and for DLC Doodles
					//
					if (entry.mIsDLC) {
						// DLC entries get a leading symbol and a DLC label; locked ones get a
						// trailing symbol instead.
						mDoodleButtons[i].Text = '\u0086' + " " + Resources.doodleBrowser_msg_DLC + ": " + entry.mDoodleName;
					}
					else if (entry.mMinLevelRequired <= mLastCompleteLevel) {
						mDoodleButtons[i].Text = entry.mDoodleName;
					}
					else {
						mDoodleButtons[i].Text = entry.mDoodleName + " " + '\u0085';
					}
					((LiceGameClickableTextElem)mDoodleButtons[i]).Enabled = true;
				}
				else {
					mDoodleButtons[i].Text = "-";
					((LiceGameClickableTextElem)mDoodleButtons[i]).Enabled = false;
				}
				
			}
			
			((LiceGameClickableTextElem)mDoodleUpButton).Enabled = mFirstDoodleInListIndex > 0;
			((LiceGameClickableTextElem)mDoodleDownButton).Enabled = mFirstDoodleInListIndex + mDoodleButtons.Length < mDoodleTOC.Count;
			
			// Reads the entry again for the selection, which may lie on a different page than the
			// one shown; Play needs an unlocked doodle, Edit, Copy and Export also need a non-DLC
			// one, and Delete is refused only for doodles loaded from the DLC folder.
			entry = mDoodleTOC.getEntry(mDoodleIndex);
			((LiceGameClickableTextElem)mActionButtons[PLAY_BUTTON_INDEX]).Enabled = entry != null && ! mDoodleIsLocked;
			((LiceGameClickableTextElem)mActionButtons[EDIT_BUTTON_INDEX]).Enabled = entry != null && ! mDoodleIsLocked && ! entry.mIsDLC;
			((LiceGameClickableTextElem)mActionButtons[COPY_BUTTON_INDEX]).Enabled = entry != null && ! mDoodleIsLocked && ! entry.mIsDLC;
			((LiceGameClickableTextElem)mActionButtons[EXPORT_BUTTON_INDEX]).Enabled = entry != null && ! mDoodleIsLocked && ! entry.mIsDLC;
			((LiceGameClickableTextElem)mActionButtons[DELETE_BUTTON_INDEX]).Enabled = entry != null && ! entry.mIsDoodleFromDLCFolder;
		}

		/// <summary>
		/// Fills the right panel from the selected entry and copies its thumbnail pixels into the
		/// shared texture, then refreshes the list.
		/// </summary>
		private void displaySelectedDoodle()
		{
			// Left at default (all-zero) colors when no thumbnail is read, so SetData then clears
			// the thumbnail area.
			Color[] pixel = new Color[UserDoodle.THUMBNAIL_WIDTH * UserDoodle.THUMBNAIL_HEIGHT];
			FileStream doodleFile = null;
			bool thumbnailAvailable = false;
			
			if (mDoodleIndex > -1) {
				DoodleTOCEntry entry = mDoodleTOC.getEntry(mDoodleIndex);
				if (entry.mIsDLC) {
					mDoodleName.Text = '\u0086' + " " + Resources.doodleBrowser_msg_DLC + ": " + entry.mDoodleName;
				}
				else {
					mDoodleName.Text = entry.mDoodleName;
				}
				mDoodleCreator.Text = string.Format(Resources.doodleBrowser_msg_by, entry.mCreatorName);
				
				if (mDoodleIsLocked) {
					// A locked doodle shows the symbol and its required level in place of the
					// record.
					mDoodleRecord.Text = string.Format(Resources.doodleBrowser_msg_locked, '\u0085', entry.mMinLevelRequired);
				}
				else if (entry.mRecordTime < TimeSpan.MaxValue) {
					mDoodleRecord.Text = string.Format(Resources.doodleBrowser_msg_record, TopScoresDialog.timeToText( entry.mRecordTime ), entry.mRecordHolder);
				}
				else {
					mDoodleRecord.Text = Resources.doodleBrowser_msg_noRecord;
				}
				
				try {
					String saveFolder;
					// Doodles from the DLC folder are read from the title's content location, all
					// others from the save worker's folder.
					if (entry.mIsDoodleFromDLCFolder) {
						saveFolder = getDLCDoodleFolder();
					}
					else {
						saveFolder = mMyGame.SaveWorker.SaveFolder;
					}
					
					if (saveFolder != null) {
						String fileSpec = Path.Combine(saveFolder, UserDoodle.createFileName( entry.mGuid ));
						if (File.Exists(fileSpec)) {
							doodleFile = File.Open(fileSpec, FileMode.Open, FileAccess.Read);
							TypedReader reader = new TypedReader(doodleFile);
							// Only the leading thumbnail pixels of the doodle file are read.
							reader.readColors(pixel);
							
							// if the Doodle is locked, make the colors gray
							//
							if (mDoodleIsLocked) {
								for (int i = 0; i < pixel.Length; ++ i) {
									// Converts to gray with the standard luma weights
									// 0.3/0.59/0.11, e.g. pure red (255,0,0) gives 76.5, stored as
									// 76; alpha 128 also makes the thumbnail half transparent.
									byte value = (byte) (pixel[i].R * 0.3f + pixel[i].G * 0.59f + pixel[i].B * 0.11f);
									pixel[i].R = pixel[i].G = pixel[i].B = value;
									pixel[i].A = 128;
								}
							}
							
							thumbnailAvailable = true;
						}
					}
				}
				finally {
					// When no file was opened doodleFile is still null, and the empty catch
					// swallows the resulting exception.
					try { doodleFile.Close(); } catch (Exception) {}
				}			
			}
			else {
				mDoodleName.Text = Resources.doodleBrowser_msg_none;
				mDoodleCreator.Text = "";
				mDoodleRecord.Text = "";
			}
			
			mThumbnailText.Text = thumbnailAvailable ? "" : Resources.doodleBrowser_msg_noPreview;
			// Writes into a fixed rectangle of the shared texture, overwriting any previous
			// doodle's thumbnail.
			mThumbnailTexture.Asset.SetData<Microsoft.Xna.Framework.Graphics.Color>(0, new Rectangle(29, 35, UserDoodle.THUMBNAIL_WIDTH, UserDoodle.THUMBNAIL_HEIGHT), pixel, 0, pixel.Length, SetDataOptions.None);
			
			displayDoodleList();
		}
		
		/// <summary>
		/// Asks for confirmation; on "yes" it deletes the entry, moves the selection to the first
		/// doodle or to -1, and defers the redraw to update.
		/// </summary>
		private void deleteSelectedDoodle()
		{
			String msg;
			if (mDoodleTOC.getEntry(mDoodleIndex).mIsDLC) {
				msg = string.Format(Resources.doodleBrowser_msg_reallyDeleteDLCDoodle, mDoodleTOC.getEntry(mDoodleIndex).mDoodleName, '\u0086');
			}
			else {
				msg = string.Format(Resources.doodleBrowser_msg_reallyDeleteDoodle, mDoodleTOC.getEntry(mDoodleIndex).mDoodleName);
			}
			
			mMyGame.Dialogs.showDialog(new LiceGameYesNoDialog(Resources.doodleBrowser_title_reallyDeleteDoodle, msg, Resources.doodleBrowser_msg_yesDeleteDoodle, Resources.doodleBrowser_msg_noDeleteDoodle, true, false, mMyGame, delegate(int choice)
			{
				// Clicks are re-enabled on every answer, including "no".
				mClickableElems.AllowClicks = true;
				// Choice 0 is the confirm button of the yes/no dialog.
				if (choice == 0) {
					mDoodleTOC.delete( mDoodleTOC.getEntry(mDoodleIndex).mGuid );
					
					if (mDoodleTOC.Count > 0) {
						mDoodleIndex = 0;
						mFirstDoodleInListIndex = mDoodleIndex / mDoodleButtons.Length * mDoodleButtons.Length;
						
						DoodleTOCEntry selectedDoodleEntry = mDoodleTOC.getEntry(mDoodleIndex);
						mDoodleIsLocked = ! selectedDoodleEntry.mIsDLC && selectedDoodleEntry.mMinLevelRequired > mLastCompleteLevel;
					}
					else {
						mDoodleIndex = -1;
						mFirstDoodleInListIndex = 0;
					}
					mMustRefreshDialog = true;
				}
			}));
		}

		/// <summary>
		/// Asks for a target folder, resolves name clashes, then writes the archive on a background
		/// thread while an ImportExportMessage is shown.
		/// </summary>
		private void exportSelectedDoodle()
		{
			LocalSaveData saveData = mMyGame.LocalSaveData;
			FileSaveDialog dialog = new FileSaveDialog(Resources.exportDialog_title, 
				Resources.exportDialog_msg, saveData.LastImportExportPath, mMyGame);
			
			dialog.setChoiceProcessor(delegate (int selectChoice) {
				// 1 is the folder dialog's accept choice; the folder and the current selection are
				// saved for the next session.
				if (selectChoice == 1) {
					saveData.LastSelectedStudioDoodle = mDoodleTOC.getEntry(mDoodleIndex).mGuid;
					saveData.LastImportExportPath = dialog.SelectedFolder;
					mMyGame.SaveWorker.addSaveClient(saveData);
					
					DoodleTOCEntry entry = mDoodleTOC.getEntry(mDoodleIndex);
					// The file name comes from the doodle's name, made file-system safe, plus
					// ".ydab.zip", the pattern the import dialog filters on.
					String filename = Path.Combine(dialog.SelectedFolder, Util.makeFilenameSafe(entry.mDoodleName) + ".ydab.zip");
					
					ChoiceProcessorDelegate choiceDelegate = delegate (int myChoice) {
						// Choice 1 from the file-exists dialog keeps both files by numbering the
						// new one, e.g. "Name.ydab.zip" becomes "Name (2).ydab.zip", or "(3)" if
						// that exists too; any other choice reuses the name, and FileMode.Create
						// then overwrites the file.
						if (myChoice == 1) {
							// find the next free index
							// 
							int index = 2;
							String testFilename;
							do {
								testFilename = filename.Substring(0, filename.Length - ".ydab.zip".Length) + " (" + (index ++) + ").ydab.zip";
							} while (File.Exists(testFilename));
							
							filename = testFilename;
						}
						
						ImportExportMessage exportMessage = new ImportExportMessage(ImportExportMessage.Type.EXPORT, Resources.importExportMessage_title_export, mMyGame, null);
						exportMessage.setName(filename);

						Thread exportThread = new Thread( delegate () { 
							exportDoodle(entry, filename, mMyGame.SaveWorker.SaveFolder, mThumbnailTexture, exportMessage, mMyGame);
						});
						// The message box receives the thread so it can track the export; errors
						// come back through its mException field instead of being thrown.
						exportMessage.setThread(exportThread);
						exportThread.Start();
						mMyGame.Dialogs.showDialog(exportMessage);
					};
					
					if (File.Exists(filename)) {
						mMyGame.Dialogs.showDialog(new ExportFileExistsDialog(ExportFileExistsDialog.Type.EXPORT, mMyGame, filename, choiceDelegate));
					}
					else {
						// No clash, so the path goes straight to the export with a value other
						// than 1.
						choiceDelegate(2);
					}
				}
			});
			
			mMyGame.Dialogs.showDialog(dialog);
		}

		/// <summary>
		/// Reads the guid and data version from the chosen archive, rejects newer versions, offers
		/// a new guid when the doodle already exists, then copies the file on a background thread.
		/// </summary>
		private void importDoodle()
		{
			LocalSaveData saveData = mMyGame.LocalSaveData;
			FileSelectDialog dialog = new FileSelectDialog(Resources.importDoodleDialog_title,
				Resources.importDoodleDialog_title_files, saveData.LastImportExportPath, mMyGame, new String[] {"*.ydab.zip"});

			dialog.setChoiceProcessor( delegate (int selectChoice) {
				if (selectChoice == 1) {
					Guid guid;
					String filename = dialog.SelectedFile;
					// Remembers the folder of the picked file for the next import or export.
					saveData.LastImportExportPath = Directory.GetParent(filename).FullName;
					
					int doodleFileVersion;
					FileStream input = null;
					ZipInputStream zipInput = null;
					try {
						byte[] guidBuffer = new byte[16];
						input = new FileStream(filename, FileMode.Open);
						zipInput = new ZipInputStream(input);
						ZipEntry zipEntry;
						while ((zipEntry = zipInput.GetNextEntry()) != null && zipEntry.Name != "data") ;
						if (zipEntry == null)  return;
						
						// The first 16 bytes of "data" are the guid written by exportDoodle; the
						// version is read from the TypedReader header that follows.
						zipInput.Read(guidBuffer, 0, 16);
						guid = new Guid(guidBuffer);
						TypedReader reader = new TypedReader(zipInput);
						doodleFileVersion = reader.Version;
					}
					finally {
						try { zipInput.Close(); } catch {}
						try { input.Close(); } catch {}
					}

					// Doodles saved with a newer data format than this build reads are refused
					// with a message.
					if (doodleFileVersion > UserDoodle.DATA_VERSION) {
						mMyGame.Dialogs.showDialog(new LiceGameConfirmDialog(Resources.importDoodleHasNewerVersionDialog_title, Resources.importDoodleHasNewerVersionDialog_msg, 
							true, true, mMyGame, null));
						return;
					}
					
					ChoiceProcessorDelegate choiceDelegate = delegate (int myChoice) {
						if (myChoice == 1) {
							// Choice 1 stores the import under a fresh guid, so it does not
							// replace the existing doodle; any other value keeps the archive's
							// guid, and the import then overwrites the file for that guid.
							guid = Guid.NewGuid();
						}
						
						ImportExportMessage importMessage = new ImportExportMessage(ImportExportMessage.Type.IMPORT, Resources.importExportMessage_title_import, mMyGame, null);
						Thread importThread = new Thread( delegate () { 
							importDoodle(guid, filename, mMyGame.SaveWorker.SaveFolder, importMessage, this);
						});
						importMessage.setThread(importThread);
						importThread.Start();
						mMyGame.Dialogs.showDialog(importMessage);
					};
					
					// A doodle with the same guid already in the TOC triggers the clash dialog.
					DoodleTOCEntry entry = mDoodleTOC.getEntry(guid);
					if (entry != null) {
						mMyGame.Dialogs.showDialog(new ExportFileExistsDialog(ExportFileExistsDialog.Type.IMPORT, mMyGame, entry.mDoodleName, choiceDelegate));
					}
					else {
						choiceDelegate(2);
					}
				}
			});
			
			mMyGame.Dialogs.showDialog(dialog);
		}
		
		/// <summary>
		/// Runs on the import thread after the file has been written: it registers the file in the
		/// TOC, selects the new doodle, and sets mMustRefreshDialog so update redraws the panels.
		/// </summary>
		private void postProcessAfterImport(Guid guid, String importedFileName, ImportExportMessage importMessage)
		{
			// update the info of the TOC Entry
			//
			mDoodleTOC.refreshEntry(guid, importedFileName, false);
			
			// set the name of the Doodle in the currently displayed Import message box 
			//
			importMessage.setName(mDoodleTOC.getEntry(guid).mDoodleName);
			
			// select the new doodle 
			//
			mDoodleIndex = mDoodleTOC.getIndex(guid);
			mFirstDoodleInListIndex = mDoodleIndex / mDoodleButtons.Length * mDoodleButtons.Length;
			
			DoodleTOCEntry entry = mDoodleTOC.getEntry(mDoodleIndex);
			mDoodleIsLocked = ! entry.mIsDLC && entry.mMinLevelRequired > mLastCompleteLevel;
			
			mMustRefreshDialog = true;
			
			// ensure that the selected Doodle will be saved
			//
			LocalSaveData saveData = mMyGame.LocalSaveData;
			saveData.LastSelectedStudioDoodle = guid;
			mMyGame.SaveWorker.addSaveClient(saveData);
			
			// The import achievement counts only doodles by another creator that are not DLC; the
			// save game is queued only when achievementUnlocked returns true.
			if (entry.mCreatorGuid != mMyGame.SaveGame.PlayerGuid && ! entry.mIsDLC && mMyGame.SaveGame.achievementUnlocked(Achievement.IMPORT_DOODLE, 1)) {
				mMyGame.SaveWorker.addSaveClient(mMyGame.SaveGame);
			}
		}
		
		/// <summary>
		/// Maps a list row to its TOC index on the current page; disabled empty rows keep this from
		/// being reached for rows past the TOC end.
		/// </summary>
		private void selectDoodle(int index)
		{
			mDoodleIndex = mFirstDoodleInListIndex + index;
			
			DoodleTOCEntry entry = mDoodleTOC.getEntry(mDoodleIndex);
			mDoodleIsLocked = ! entry.mIsDLC && entry.mMinLevelRequired > mLastCompleteLevel;
			
			displaySelectedDoodle();
			mClickableElems.AllowClicks = true;
			
			MyGame.SoundBank.PlayCue("Dialog Select");
		}
		

		private void onDoodleUp()
		{
			if (mFirstDoodleInListIndex > 0) {
				// Pages by 12, the length of mDoodleButtons; the guard keeps the first index from
				// going below 0.
				mFirstDoodleInListIndex -= 12;
				displayDoodleList();
				
				MyGame.SoundBank.PlayCue("Dialog Change");
			}
			// Clicks are re-enabled even when the list is already at the edge and nothing changes.
			mClickableElems.AllowClicks = true;
		}
		
		private void onDoodleDown()
		{
			// Pages down only if the next page would start inside the TOC.
			if (mFirstDoodleInListIndex + 12 < mDoodleTOC.Count) {
				mFirstDoodleInListIndex += 12;
				displayDoodleList();
				
				MyGame.SoundBank.PlayCue("Dialog Change");
			}
			mClickableElems.AllowClicks = true;
		}
		
		private void onClose()
		{
			mEndInDimState = false;
			base.choiceSelected(0, true);
		}
		
		/// <summary>
		/// Remembers the selection both for the caller, through SelectedDoodleGuid, and for the
		/// next session, through LocalSaveData.
		/// </summary>
		private void onPlay()
		{
			mEndInDimState = false;
			mSelectedDoodleGuid = mDoodleTOC.getEntry(mDoodleIndex).mGuid;
			mMyGame.LocalSaveData.LastSelectedStudioDoodle = mSelectedDoodleGuid;
			mMyGame.SaveWorker.addSaveClient(mMyGame.LocalSaveData);
			
			base.choiceSelected((int) Choice.PLAY, true);
		}
		
		private void onEdit()
		{
			mEndInDimState = false;
			mSelectedDoodleGuid = mDoodleTOC.getEntry(mDoodleIndex).mGuid;
			mMyGame.LocalSaveData.LastSelectedStudioDoodle = mSelectedDoodleGuid;
			mMyGame.SaveWorker.addSaveClient(mMyGame.LocalSaveData);
			
			base.choiceSelected((int) Choice.EDIT, true);
		}
		
		private void onCopy()
		{
			// The copy is selected at once, and the list jumps to the page that holds it.
			Guid newGuid = mDoodleTOC.copy( mDoodleTOC.getEntry(mDoodleIndex).mGuid );
			mDoodleIndex = mDoodleTOC.getIndex(newGuid);
			mFirstDoodleInListIndex = mDoodleIndex / mDoodleButtons.Length * mDoodleButtons.Length;
			while (mMyGame.SaveWorker.isSavingActive()) Thread.Sleep(100);
			
			displaySelectedDoodle();
			mClickableElems.AllowClicks = true;
			
			mMyGame.SoundBank.PlayCue("Dialog Select");
		}
		
		private void onExport()
		{
			// Export, import and delete keep the dialog dim, because a follow-up dialog opens over
			// it from processChoice.
			mEndInDimState = true;
			mStartInDimState = true;
			mClickableElems.AllowClicks = true;
			base.choiceSelected((int) Choice.EXPORT, false);
		}
		
		private void onImport()
		{
			mEndInDimState = true;
			mStartInDimState = true;
			mClickableElems.AllowClicks = true;
			base.choiceSelected((int) Choice.IMPORT, false);
		}
		
		private void onDelete()
		{
			mStartInDimState = true;
			mEndInDimState = true;
			base.choiceSelected((int) Choice.DELETE, false);
		}
		
		private void onNew()
		{
			mEndInDimState = false;
			// A fresh guid stands for a doodle not yet in the TOC; it is reported as an EDIT
			// choice.
			mSelectedDoodleGuid = Guid.NewGuid();
			mMyGame.LocalSaveData.LastSelectedStudioDoodle = mSelectedDoodleGuid;
			mMyGame.SaveWorker.addSaveClient(mMyGame.LocalSaveData);
			
			base.choiceSelected((int) Choice.EDIT, true);
		}
		
		private void onOpenOnlineLibrary ()
		{
			mMyGame.SoundBank.PlayCue("Dialog Select");
			mClickableElems.AllowClicks = true;
			// Opens the URL from the resources in the system's default handler; a failure to start
			// it is ignored.
			try { Process.Start(Resources.doodleBrowser_msg_onlineDoodleLibraryUrl); } catch (Exception) { }
		}
		
		private void onSelectDoodle0 ()
		{
			selectDoodle(0);
		}
		
		private void onSelectDoodle1 ()
		{
			selectDoodle(1);
		}
		
		private void onSelectDoodle2 ()
		{
			selectDoodle(2);
		}
		
		private void onSelectDoodle3 ()
		{
			selectDoodle(3);
		}
		
		private void onSelectDoodle4 ()
		{
			selectDoodle(4);
		}
		
		private void onSelectDoodle5 ()
		{
			selectDoodle(5);
		}
		
		private void onSelectDoodle6 ()
		{
			selectDoodle(6);
		}
		
		private void onSelectDoodle7 ()
		{
			selectDoodle(7);
		}
		
		private void onSelectDoodle8 ()
		{
			selectDoodle(8);
		}
		
		private void onSelectDoodle9 ()
		{
			selectDoodle(9);
		}
		
		private void onSelectDoodle10 ()
		{
			selectDoodle(10);
		}
		
		private void onSelectDoodle11 ()
		{
			selectDoodle(11);
		}
		
		/// <summary>
		/// Runs on the export thread. The archive holds "data" (the 16-byte guid and then the raw
		/// doodle file), "thumbnail.jpg" and "readme.txt"; any exception is stored in
		/// exportMessage.mException.
		/// </summary>
		private static void exportDoodle(DoodleTOCEntry entry, String filename, String userDoodleSaveFolder, SafeTexture2D thumbnailTexture, ImportExportMessage exportMessage, LiceGame myGame)
		{
			ZipOutputStream output = null;
			FileStream outputStream = null, inputStream = null;
			
			try {
				// save thumbnail ans display texture and read the data
				//
				thumbnailTexture.Asset.Save(filename, ImageFileFormat.Jpg);
				byte[] thumbnailBytes = File.ReadAllBytes(filename);
				File.Delete(filename);
				
				// set up output Zip file
				//
				outputStream = new FileStream(filename, FileMode.Create);
				output = new ZipOutputStream(outputStream);
				// Level 9 is the highest deflate compression.
				output.SetLevel(9);
				
				// write the guid 
				//
				output.PutNextEntry(new ZipEntry("data"));
				// The guid must come first in "data", because both import paths read 16 bytes
				// before the doodle contents.
				output.Write(entry.mGuid.ToByteArray(), 0, 16);

				// write the doodle 
				//
				inputStream = new FileStream(Path.Combine(userDoodleSaveFolder, UserDoodle.createFileName(entry.mGuid)), FileMode.Open);
				
				int length;
				byte[] buffer = new byte[10240];
				while (true) {
					length = inputStream.Read(buffer, 0, buffer.Length);
					if (length == 0)  break;
					output.Write(buffer, 0, length);
				}
				
				
				// write the thumbnail 
				//
				output.PutNextEntry(new ZipEntry("thumbnail.jpg"));
				output.Write(thumbnailBytes, 0, thumbnailBytes.Length);
				
				DateTime now = DateTime.Now;

				// write a readme file with info about the doodle
				// 
				output.PutNextEntry(new ZipEntry("readme.txt"));
				// The writer is flushed but not closed, so Finish and the Close in the finally
				// block still work on an open zip stream.
				StreamWriter writer = new StreamWriter(output);
				writer.Write("This ZIP file contains a user created doodle for the game\r\n\r\n"
					+ "                 Your Doodles Are Bugged!\r\n\r\n"
					+ "by Example Games - http://games.example/doodles/\r\n"
					+ "---------------------------------------------------------\r\n"
					+ (entry.mIsDLC ? "DLC\r\n" : "")
					+ "\r\nDoodle Name:   " + entry.mDoodleName
					+ "\r\n\r\nCreator:       " + entry.mCreatorName
					+ "\r\n\r\nMinimum Level: " + entry.mMinLevelRequired
					+ "\r\n\r\nExported at:   " + now.ToString("d-MMM-yyyy, HH:mm", CultureInfo.InvariantCulture)
				);
				writer.Flush();
				output.Finish();
			}
			catch (Exception e) {
				exportMessage.mException = e;
			}
			finally {
				try { inputStream.Close(); } catch {}
				try { output.Close(); } catch {}
				try { outputStream.Close(); } catch {}
			}
		}
		
		/// <summary>
		/// Runs on the import thread; it copies the archive's "data" payload, minus the 16-byte
		/// guid, to the file named for the chosen guid, then updates the browser.
		/// </summary>
		private static void importDoodle(Guid guid, String filename, String userDoodleSaveFolder, ImportExportMessage importMessage, DoodleBrowser doodleBrowser)
		{
			ZipInputStream input = null;
			FileStream outputStream = null, inputStream = null;
			
			// The target name comes from the chosen guid, which can differ from the one stored in
			// the archive.
			String outputFilename = Path.Combine(userDoodleSaveFolder, UserDoodle.createFileName(guid));
			
			try {
				// read the guid and the doodle
				//
				inputStream = new FileStream(filename, FileMode.Open);
				input = new ZipInputStream(inputStream);
				while (input.GetNextEntry().Name != "data") ;
				
				byte[] guidBuffer = new byte[16];
				input.Read(guidBuffer, 0, 16);
				
				// read the doodle and write it to a file
				//
				outputStream = new FileStream(outputFilename, FileMode.Create);
				
				int length;
				byte[] buffer = new byte[10240];
				while (true) {
					length = input.Read(buffer, 0, buffer.Length);
					if (length == 0)  break;
					outputStream.Write(buffer, 0, length);
				}
			}
			catch (Exception e) {
				importMessage.mException = e;
				// Returns before postProcessAfterImport, so a failed import leaves the TOC and the
				// selection unchanged.
				return;
			}
			finally {
				try { inputStream.Close(); } catch {}
				try { input.Close(); } catch {}
				try { outputStream.Close(); } catch {}
			}
			
			// Called only after all streams are closed, so refreshEntry sees the complete file.
			doodleBrowser.postProcessAfterImport(guid, outputFilename, importMessage);
		}
		
		public static String getSampleDoodleFolder()
		{
			return Path.Combine(Path.Combine(StorageContainer.TitleLocation, "Content"), "Sample Doodles");
		}

		/// <summary>
		/// Folder under the title's content location that holds doodles flagged
		/// mIsDoodleFromDLCFolder; those cannot be deleted from the browser.
		/// </summary>
		public static String getDLCDoodleFolder()
		{
			return Path.Combine(Path.Combine(StorageContainer.TitleLocation, "Content"), "DLC Doodles");
		}
	}
}
