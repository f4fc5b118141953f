/*
 * Shows a cycle of credit pages in a speech bubble, with More and Close buttons drawn below the
 * page text. showCurrentPage rebuilds mLines for mPageIndex from scratch each time. Before that,
 * it unregisters the previous page's clickable links so that only the current page's links stay in
 * mClickableElems. more advances the index, wrapping from the last page to 0, and replaces
 * mPageTimer, so the countdown restarts whether the page turned by timer or by button. A private
 * ContentManager loads the logo images, and processChoice unloads and disposes it when the
 * dialog's choice is handled.
 */
using System.Collections.Generic;
using GameLib;
using GameLib.Animation;
using GameLib.Animation.Predef;
using GameLib.Input;
using GameLib.SafeAsset;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace talvidor.UI
{
    public class CreditsDialog : SpeechBubbleDialog
    {
        #region Member Variables

        /// <summary>
        /// Index of the shown page, 0 through 6; read by showCurrentPage's switch and by draw's
        /// logo check.
        /// </summary>
        private int mPageIndex;

        /// <summary>
        /// The buttons live in their own line element outside mLines, so clearing mLines on each
        /// page change leaves them in place; draw has to draw them itself.
        /// </summary>
        private LineElem mControls;

        /// <summary>
        /// Links registered for the current page, kept so the next showCurrentPage removes exactly
        /// these from mClickableElems.
        /// </summary>
        private List<IClickableElem> mClickableLinksOnCurrentPage;

        private KeyControl mEscKey = KeyControl.getControl(Keys.Escape);

        /// <summary>
        /// Kept apart from the game's content manager so the images loaded here can be released
        /// together in processChoice.
        /// </summary>
        private ContentManager mContent;
        private SafeTexture2D mBlitz1UPLogo;

        /// <summary>
        /// Built with 7 and more as its callback. It advances only in update while no show or hide
        /// animation runs, and is replaced on every page change.
        /// </summary>
        private GameTimer mPageTimer;

        #endregion

        #region Construction

        public CreditsDialog(LiceGame myGame)
            : base(true, myGame, null)
        {
            mContent = new ContentManager(myGame.Services, "Content");
            mBlitz1UPLogo = SafeTexture2D.get("Images/Blitz 1UP Logo", mContent);
            
            mEndInDimState = true;

            mLines.LineKerning = 5;

            mClickableLinksOnCurrentPage = new List<IClickableElem>();

            // showCurrentPage runs before the controls and timer exist; it touches neither, so
            // this order works.
            showCurrentPage();

            //create controls
            mControls = new LineElem();
            // Both buttons share the width of the wider label at scale 0.6.
            int buttonWidth = getMaxWidth(0.6f,
                                          Properties.Resources.creditsDialog_msg_more,
                                          Properties.Resources.msg_close);
            addButton(mControls,
                      Properties.Resources.creditsDialog_msg_more,
                      0.6f,
                      MAIN_BUTTON_COLOR,
                      buttonWidth,
                      more);
            mControls.addElems(new PaddingElem(10, 0));
            addButton(mControls,
                      Properties.Resources.msg_close,
                      0.6f,
                      MAIN_BUTTON_COLOR,
                      buttonWidth,
                      closeDialog);
            // The x position is 521 - buttonWidth - 35, so a button width of 100 puts the row's
            // left edge at 386, at a fixed y of 510. Wider labels move the row left.
            mControls.setPosInfo(new Vector2(521 - buttonWidth - 30 - 5, 510), 1000f, Align.LEFT);

            // When this timer fires it calls more, which builds the next timer, so pages keep
            // advancing on their own.
            mPageTimer = new GameTimer(7, more);
        }

        #endregion

        #region Updating

        public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds)
        {
            base.update(keyboard, mouse, elapsedSeconds);

            //don't allow selection while showing or hiding
            if (mShowAnimation.isRunning() || mHideAnimation.isRunning())
                return;
            // The timer is updated only after the show/hide check, so pages never turn while the
            // dialog animates in or out.
            mPageTimer.update(elapsedSeconds);

            if (mEscKey.isTriggered(keyboard, elapsedSeconds))
                closeDialog();
        }

        protected override void processChoice()
        {
            // The base runs first; after that, everything loaded through mContent, including the
            // logo texture, is unloaded and the manager is disposed.
            base.processChoice();

            mContent.Unload();
            mContent.Dispose();
        }

        public void more()
        {
            mPageIndex++;
            // Seven pages, indices 0 to 6: from 6 the increment gives 7, which wraps back to 0.
            if (mPageIndex == 7)
                mPageIndex = 0;
            showCurrentPage();
            // Re-enables clicks after the More button. When the timer calls more instead, this
            // just sets it again.
            mClickableElems.AllowClicks = true;
            // The change cue plays on every page turn, timed or clicked.
            mMyGame.SoundBank.PlayCue("Dialog Change");

            mPageTimer = new GameTimer(7, more);
        }

        public void closeDialog()
        {
            choiceSelected(0, true);
        }

        #endregion

        #region Drawing

        public override void draw()
        {
            base.draw();

            mControls.draw(mMyGame.mSpriteBatch);
            // Pages 1 and 2 draw the logo at a fixed screen position outside mLines, so page
            // layout never moves it.
            if (mPageIndex == 1 || mPageIndex == 2)
            {
                mMyGame.mSpriteBatch.Draw(mBlitz1UPLogo.Asset, new Vector2(815, 250), Color.White);
            }
        }

        #endregion

        #region Helpers

        private void showCurrentPage()
        {
            //remove clickable links
            foreach (IClickableElem link in mClickableLinksOnCurrentPage)
                mClickableElems.removeClickableElem(link);
            //show elems
            mClickableLinksOnCurrentPage.Clear();
            // Every page starts with the same top padding and the centered game title; the switch
            // then appends the page body.
            mLines.clearLines();
            mLines.addVertPadding(185);
            mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR, Align.CENTER);
            mLines.addText(Properties.Resources.gameName);
            mLines.addVertPadding(5);
            // Only page 0 assigns image. It stays null on the other pages, so the shift after
            // layout is skipped.
            ImageElem image = null;
            switch (mPageIndex)
            {
                case 0:
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                    mLines.addParagraph(550, Properties.Resources.creditsDialog_msg_gameBy);
                    mLines.addVertPadding(5);
                    mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);
                    mLines.addText("Alex Marlowe");
                    mLines.addVertPadding(5);
                    mLines.addElem(createClickableLink("info@quillpoint-games.example",
                                                       "mailto:info@quillpoint-games.example",
                                                       mMyGame.StandardFont,
                                                       0.75f,
                                                       LiceGame.TEXT_COLOR));
                    mLines.addBreak();
                    // The page 0 image loads through mContent and is scaled to 0.75.
                    image = new ImageElem("Images/braneviaDoctorLogo", Color.White, mContent);
                    image.Scale = 0.75f;
                    mLines.addElem(image);
                    break;
                case 1:
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.85f, LiceGame.TEXT_COLOR);
                    mLines.addText("Launchpad Team");
                    mLines.addVertPadding(5);
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                    mLines.addText("Business Development");
                    mLines.addBreak();
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.85f, LiceGame.EMPHASIS_COLOR);
                    mLines.addText("Dana Pike");
                    mLines.addBreak();
                    mLines.addText("Owen Hale");
                    mLines.addVertPadding(5);
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                    mLines.addText("Production");
                    mLines.addBreak();
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.85f, LiceGame.EMPHASIS_COLOR);
                    mLines.addText("Ivy Brandt");
                    break;
                case 2:
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.85f, LiceGame.TEXT_COLOR);
                    mLines.addText("Launchpad Team");
                    mLines.addVertPadding(5);
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                    mLines.addText("Assistant Producer");
                    mLines.addBreak();
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.85f, LiceGame.EMPHASIS_COLOR);
                    mLines.addText("Milo Carter");
                    mLines.addVertPadding(5);
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                    mLines.addText("PR");
                    mLines.addBreak();
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.85f, LiceGame.EMPHASIS_COLOR);
                    mLines.addText("Rhea Lind");
                    break;
                case 3:
                    mLines.addVertPadding(5);
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                    mLines.addText(Properties.Resources.creditsDialog_msg_musicBy);
                    mLines.addBreak();
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.85f, LiceGame.EMPHASIS_COLOR);
                    mLines.addText("Sam Orwell");
                    mLines.addBreak();
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                    mLines.addText("tunes-site.example");
                    mLines.addVertPadding(15);
                    mLines.addParagraph(550, Properties.Resources.creditsDialog_msg_soundFX);
                    break;
                case 4:
                    mLines.addVertPadding(5);
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                    mLines.addText(Properties.Resources.creditsDialog_msg_visitHomepage);
                    mLines.addBreak();
                    mLines.addElem(createClickableLink("http://www.quillpoint-games.example/doodles/",
                                                       "http://www.quillpoint-games.example/doodles/",
                                                       mMyGame.StandardFont,
                                                       0.75f,
                                                       LiceGame.EMPHASIS_COLOR));
                    mLines.addVertPadding(15);

                    // Page 4 builds two lines that each mix plain text with a link, added with
                    // addLine so the text and the link share one line.
                    LineElem facebookLine = new LineElem();
                    facebookLine.addElems(mMyGame.StandardFont,
                                          0.75f,
                                          LiceGame.TEXT_COLOR,
                                          Properties.Resources.creditsDialog_msg_facebook + " ");
                    facebookLine.addElems(createClickableLink("Facebook",
                                                              "http://social.quillpoint-games.example/doodles",
                                                              mMyGame.StandardFont,
                                                              0.75f, 
                                                              LiceGame.EMPHASIS_COLOR));
                    mLines.addLine(facebookLine);

                    mLines.addBreak();

                    LineElem twitterLine = new LineElem();
                    twitterLine.addElems(mMyGame.StandardFont,
                                          0.75f,
                                          LiceGame.TEXT_COLOR,
                                          Properties.Resources.creditsDialog_msg_twitter + " ");
                    twitterLine.addElems(createClickableLink("Twitter",
                                  "http://news.quillpoint-games.example/",
                                  mMyGame.StandardFont,
                                  0.75f, 
                                  LiceGame.EMPHASIS_COLOR));

                    mLines.addLine(twitterLine);
                    break;
                case 5:
                    // This image loads through the game's shared content manager rather than
                    // mContent, so processChoice's Unload does not release it. It is also not
                    // assigned to image, so it gets no shift.
                    mLines.addElem(new ImageElem("Images/braneviaDoctorLogo", Color.White, mMyGame.Content));
                    mLines.addVertPadding(5);
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                    mLines.addText("©2011 Quillpoint Games");
                    mLines.addBreak();
                    mLines.addElem(createClickableLink("www.quillpoint-games.example",
                                                       "http://www.quillpoint-games.example/",
                                                       mMyGame.StandardFont,
                                                       0.75f,
                                                       LiceGame.EMPHASIS_COLOR));
                    mLines.addBreak();
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR);
                    mLines.addText(Properties.Resources.creditsDialog_msg_allRightsReserved);
                    break;
                case 6:
                    // Page 6 switches to left alignment at scale 0.5 for a series of 550-wide
                    // paragraphs separated by 3 pixels of padding.
                    mLines.setTextAttributes(mMyGame.StandardFont, 0.5f, LiceGame.TEXT_COLOR, Align.LEFT);
                    mLines.addParagraph(550,
                                        "©2011 Quillpoint Games, Your Doodles Are Bugged!, its logo and all related logos and slogans are copyright Quillpoint Games.");
                    mLines.addVertPadding(3);
                    mLines.addParagraph(550,
                                        "Launchpad is an initiative from Northwind Interactive.");
                    mLines.addVertPadding(3);
                    mLines.addParagraph(550,
                                        "Northwind Interactive, its logo and slogans are copyright Northwind Interactive Limited.");
                    mLines.addVertPadding(3);
                    mLines.addParagraph(550,
                                        "All other logos are copyright of their respective owners.");
                    mLines.addVertPadding(3);
                    mLines.addParagraph(550,
                                        "ALL RIGHTS RESERVED");
                    break;
            }
            //calculate positions
            base.calcBoundsAndPositions();
            // setBackgroundSize runs after layout, which has just given the lines their bounds.
            setBackgroundSize();
            // This shift has to follow calcBoundsAndPositions, which sets the image position. It
            // moves the page 0 image up by 20.
            if (image != null)
                image.setPos(image.Pos.X, image.Pos.Y - 20);
        }

        /// <summary>
        /// Builds a link whose click turns clicks back on and opens url through Process.Start. Any
        /// exception from that is swallowed, so a failed open does nothing visible. The link is
        /// registered in mClickableElems and in the per-page list, which is how showCurrentPage
        /// finds it to remove on the next page.
        /// </summary>
        private LiceGameClickableTextElem createClickableLink(string text,
                                                              string url,
                                                              SafeSpriteFont font,
                                                              float scale,
                                                              Color color)
        {
            LiceGameClickableTextElem link =
               new LiceGameClickableTextElem(text,
                                                  font,
                                                  scale,
                                                  color, 
               () =>
               {
                   try
                   {
                       // AllowClicks is set before Process.Start, so it takes effect even when the
                       // start throws.
                       mClickableElems.AllowClicks = true;
                       System.Diagnostics.Process.Start(url);
                   }
                   catch { }

               }, mButtonAnimator, mMyGame);

            mClickableElems.addClickableElem(link);
            mClickableLinksOnCurrentPage.Add(link);

            return link;
        }

        #endregion
    }
}
