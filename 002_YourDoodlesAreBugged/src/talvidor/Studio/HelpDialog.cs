/*
 * Builds and runs a four-page help dialog for the studio. displayPage clears and refills the
 * shared mLines layout and clickable elements for whichever page mCurrentPageIndex names. Every
 * page gets the same header, a page-specific body, a grey footer hint and Next and Close buttons.
 * Page 1 records its laid-out height in mFirstPageHeight, and pages 2 to 4 pad up to that height,
 * so page 1 must be built before any other page; the constructor does this. Next advances the
 * index and rebuilds, wrapping from page 4 back to 1, while Close and the Escape key both end the
 * dialog through choiceSelected.
 */
using GameLib.Animation;
using GameLib.Input;
using GameLib.UI;
using talvidor.Properties;
using GameLib.SafeAsset;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using talvidor.UI;

namespace talvidor.Studio {
	public class HelpDialog : LiceGameDialog {
		/// <summary>
		/// Which page displayPage builds, from 1 to 4. nextOrBack keeps it in that range; any other
		/// value would match no case and give a page with only the header and the buttons.
		/// </summary>
		private int mCurrentPageIndex;
		/// <summary>
		/// Bounds.Y of mLines, measured on page 1 just before its footer hint is added. Pages 2 to
		/// 4 pad their bodies up to this value so their hints and buttons line up with page 1. It
		/// stays 0 until page 1 has been built.
		/// </summary>
		private float mFirstPageHeight;
		/// <summary>
		/// Escape binding, polled in update to close the dialog.
		/// </summary>
		private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

		/// <summary>
		/// Starts on page 1 and builds it at once, which also sets mFirstPageHeight before any
		/// later page needs it.
		/// </summary>
		public HelpDialog(LiceGame myGame, ChoiceProcessorDelegate processor)
		: base(25, false, myGame, processor) {
			mCurrentPageIndex = 1;
			displayPage();
		}

		/// <summary>
		/// Rebuilds the whole dialog content for mCurrentPageIndex. Both collections are cleared
		/// first because this runs again on every page change; without the clearing, old page
		/// content and duplicate buttons would pile up. calcBoundsAndPositions is called partway
		/// through each page to measure the body before the footer is added, and once more at the
		/// end to lay out the full page.
		/// </summary>
		private void displayPage() {
			mLines.clearLines();
			mClickableElems.clearElems();

			mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR, Align.CENTER);
			mLines.addElem(new ImageElem(SafeTexture2D.get("Images/Pen Without Ink Window", mMyGame.Content), Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White));
			mLines.addHorzPadding(30);
			mLines.addText(Resources.studioHelpDialog_title);
			mLines.addHorzPadding(30);

			// A horizontally mirrored copy of the first louse image, placed after the title.
			var mirroredLouse = new ImageElem(SafeTexture2D.get("Images/Pen Without Ink Window", mMyGame.Content), Doodle.LARGE_LOUSE_SOURCE_RECT, Color.White);
			mirroredLouse.SpriteEffects = SpriteEffects.FlipHorizontally;
			mLines.addElem(mirroredLouse);
			mLines.addVertPadding(10);

			// Each body section is a title at scale 0.75 in the emphasis color, a break, then a
			// body paragraph at scale 0.6 wrapped at 700, followed by 20 of vertical spacing.
			switch (mCurrentPageIndex) {
				case 1:
					mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_title_selectElements);
					mLines.addBreak();
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addParagraph(700, Resources.studioHelpDialog_msg_selectElements);
					mLines.addVertPadding(20);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_title_selectionRectangle);
					mLines.addBreak();
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addParagraph(700, Resources.studioHelpDialog_msg_selectionRectangle);
					mLines.addVertPadding(20);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_title_move);
					mLines.addBreak();
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addParagraph(700, Resources.studioHelpDialog_msg_move);
					mLines.addVertPadding(20);

					// Lay out the body now so that Bounds.Y reflects it before the footer is
					// added. That value becomes the common height that the later pages pad up to.
					calcBoundsAndPositions();
					mFirstPageHeight = mLines.Bounds.Y;
					mLines.setTextAttributes(mMyGame.StandardFont, 0.5f, Color.DarkGray, Align.RIGHT);
					// Right-aligned grey hint for the next page, smaller than the body text, with
					// a fixed trailing character appended after a space.
					mLines.addText(Resources.studioHelpDialog_msg_nextOnPage1 + " " + '\u0080');
					break;

				case 2:
					mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_title_rotate);
					mLines.addBreak();
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addParagraph(700, Resources.studioHelpDialog_msg_rotate);
					mLines.addVertPadding(20);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_title_zoom);
					mLines.addBreak();
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addParagraph(700, Resources.studioHelpDialog_msg_zoom);
					mLines.addVertPadding(20);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_title_panCanvas);
					mLines.addBreak();
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addParagraph(700, Resources.studioHelpDialog_msg_panCanvas);
					mLines.addVertPadding(20);

					calcBoundsAndPositions();
					// Pads by the difference from page 1. For example, if page 1 measured 520 and
					// this body measures 460, 60 is added, so the hint and buttons sit where they
					// did on page 1.
					mLines.addVertPadding(mFirstPageHeight - mLines.Bounds.Y);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.5f, Color.DarkGray, Align.RIGHT);
					mLines.addText(Resources.studioHelpDialog_msg_nextOnPage2 + " " + '\u0080');
					break;

				// Shortcuts for keys that are held down. Each key label is shown in the emphasis
				// color on its own line, with its explanation as a wrapped paragraph beneath it.
				case 3:
					mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_title_keyboardShortcuts);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_holdB);
					mLines.addBreak();
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addParagraph(700, Resources.studioHelpDialog_msg_keyboardB);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_holdE);
					mLines.addBreak();
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addParagraph(700, Resources.studioHelpDialog_msg_keyboardE);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_holdS);
					mLines.addBreak();
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addParagraph(700, Resources.studioHelpDialog_msg_keyboardS);

					calcBoundsAndPositions();
					// Same alignment to page 1 as on page 2.
					mLines.addVertPadding(mFirstPageHeight - mLines.Bounds.Y);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.5f, Color.DarkGray, Align.RIGHT);
					mLines.addText(Resources.studioHelpDialog_msg_nextOnPage3 + " " + '\u0080');
					break;

				// Shortcuts for single key presses. The key label and its explanation share one
				// line, separated by 10 of horizontal padding, with 10 of vertical spacing between
				// entries.
				case 4:
					mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addParagraph(700, Resources.studioHelpDialog_title_keyboardShortcuts);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_pressA);
					mLines.addHorzPadding(10);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_keyboardA);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_pressC);
					mLines.addHorzPadding(10);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_keyboardC);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_pressDel);
					mLines.addHorzPadding(10);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_keyboardDel);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_pressF);
					mLines.addHorzPadding(10);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_keyboardF);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_pressM);
					mLines.addHorzPadding(10);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_keyboardM);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_pressHome);
					mLines.addHorzPadding(10);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_keyboardHome);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_pressEnd);
					mLines.addHorzPadding(10);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_keyboardEnd);
					mLines.addVertPadding(10);

					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_pressP);
					mLines.addHorzPadding(10);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.6f, LiceGame.TEXT_COLOR, Align.LEFT);
					mLines.addText(Resources.studioHelpDialog_msg_keyboardP);

					calcBoundsAndPositions();
					// Same alignment to page 1 as on the other pages.
					mLines.addVertPadding(mFirstPageHeight - mLines.Bounds.Y);
					mLines.setTextAttributes(mMyGame.StandardFont, 0.5f, Color.DarkGray, Align.RIGHT);
					mLines.addText(Resources.studioHelpDialog_msg_nextOnPage4 + " " + '\u0080');
					break;
			}

			// Footer shared by every page. Next and Close both get the width returned for the two
			// labels, so the two buttons come out the same size.
			mLines.addVertPadding(20);
			mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.CENTER);
			var buttonWidth = getMaxWidth(0.75f, Resources.msg_next, Resources.msg_close);
			addButton(Resources.msg_next, 0.75f, MAIN_BUTTON_COLOR, buttonWidth, new ClickDelegate(nextOrBack));
			mLines.addHorzPadding(10);
			addButton(Resources.msg_close, 0.75f, MAIN_BUTTON_COLOR, buttonWidth, new ClickDelegate(closeDialog));
			calcBoundsAndPositions();
		}

		/// <summary>
		/// Runs the base update first. Escape is then ignored while the show or hide animation
		/// runs, so a close is only started once the dialog is at rest.
		/// </summary>
		public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds) {
			base.update(keyboard, mouse, elapsedSeconds);

			if (mShowAnimation.isRunning() || mHideAnimation.isRunning()) {
				return;
			}

			if (mEscKey.isTriggered(keyboard, elapsedSeconds)) {
				closeDialog();
			}
		}

		/// <summary>
		/// Reports choice 0 through choiceSelected; the Close button and the Escape key both take
		/// this path.
		/// </summary>
		private void closeDialog() {
			this.choiceSelected(0, true);
		}

		/// <summary>
		/// Moves to the next page and wraps 4 back to 1, so the index stays within 1 to 4. It then
		/// turns clicks back on for the clickable elements and rebuilds the page content.
		/// </summary>
		private void nextOrBack() {
			mCurrentPageIndex++;
			if (mCurrentPageIndex == 5) {
				mCurrentPageIndex = 1;
			}
			mClickableElems.AllowClicks = true;
			displayPage();
		}
	}
}
