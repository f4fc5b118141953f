using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLib;
using GameLib.Animation;
using GameLib.Animation.Predef;
using GameLib.Scene;
using GameLib.UI;
using talvidor.Properties;
namespace talvidor.UI {
	
	
	/// <summary>
	/// Shows one leaderboard per completed level, one page of PAGE_SIZE rows at a time. Pages are
	/// fetched on a worker thread, handed to update through mNextPageState, and slid in with a
	/// browse animation.
	/// </summary>
	public class LeaderboardDialog : LiceGameDialog {
		
		/// <summary>
		/// Static, so the last viewed level survives between dialog instances. It is clamped to the
		/// visible range in the constructor.
		/// </summary>
		private static int sCurrentListIndex;
		
		/// <summary>
		/// Rows per page. Page p starts at rank p * 10 + 1.
		/// </summary>
		public const int PAGE_SIZE = 10;
		
		// Vertical space between the groups of buttons
		private const int GAP = 10;
		/// <summary>
		/// Board width and height are the distances a board slides left/right and up/down while
		/// browsing.
		/// </summary>
		private const int BOARD_WIDTH = 510;
		private const int BOARD_HEIGHT = 380;
		private const float LEFT_X = 395f;
		private const float RIGHT_X = 885f;
		private const float VERT_PADDING_BETWEEN_ROWS = 2;
		private const float BROWSE_SPEED = 0.25f;
		private const float BROWSE_ANIMATION_FACTOR = 0.5f;
		private IDataProducer mDataProducer;
		private Type mListType;
		private int mVisibleLevelCount;
		/// <summary>
		/// Page numbers per level: A for the list type shown, B for the other type. toggleList
		/// swaps them.
		/// </summary>
		private int[] mPageNumberA;
		private int[] mPageNumberB;
		private Content mCurrentContent;
		private Content mPreviousContent;
		private int mCurrentListSize;
		private int mCurrentPlayerPosInList;
		private string mCurrentPlayerRankInList;
		private string mCurrentPlayerTimeInList;
		private int mNextListIndex;
		private int mNextListSize;
		private int mNextPlayerPosInList;
		private string mNextPlayerRankInList;
		private string mNextPlayerTimeInList;
		private LeaderboardDialog.Representation mNextPage;
		/// <summary>
		/// These two are written by the loader thread and read by update on the main thread.
		/// </summary>
		private volatile PageState mNextPageState;
		private volatile bool mLoadingNextPage;
		private BrowseDir mAfterPageLoadBrowseDir;
		private Frame mLoadingMessage;
		private LineElem mCloseCtrl;
		private LineElem mBackCtrl;
		private LineElem mNextCtrl;
		private LineContainer mUpDownCtrl;
		private LiceGameClickableTextElem mCloseButton;
		private LiceGameClickableTextElem mToggleButton;
		private LiceGameClickableTextElem mUpButton;
		private LiceGameClickableTextElem mDownButton;
		private LiceGameClickableTextElem mTopRankButton;
		private LiceGameClickableTextElem mMyRankButton;
		private Frame mPleaseWaitMessage;
		private GenericAnimation mBrowseAnimation;
		private BrowseDir mBrowseDir;
		private Vector3 mCurrentOffset;
		private Vector3 mPreviousOffset;
		private Rectangle mScissorRectForLeftRight;
		private Rectangle mScissorRectForUpDown;
		private UniformScaleLoop mPulseAnimation;
		
		public LeaderboardDialog(LiceGame myGame) : 
				base(15, true, myGame, null) {
			mDataProducer = new talvidor.TopScore.SteamLeaderboardData(myGame);
			// List indices are 0-based; the data producer is always given index + 1.
			if ((mMyGame.Phase == Phase.PLAY)) {
				// Start by showing the the leaderboard for the current level
				sCurrentListIndex = (mMyGame.Doodle.Index - 1);
			}
			mListType = LeaderboardDialog.Type.GLOBAL;
			this.Anchor = Anchor.TOP_CENTER;
			this.mEndInDimState = true;
			this.mPadding = 90;
			// Only show the leaderboards for levels the player has already completed
			this.mVisibleLevelCount = System.Math.Min(25, (mMyGame.SaveGame.LastCompleteLevel + 1));
			if (((this.mVisibleLevelCount == 25) 
						&& (mMyGame.SaveGame.BonusLevelEnabled == false))) {
				this.mVisibleLevelCount = 24;
			}
			this.mPageNumberA = new int[this.mVisibleLevelCount];
			this.mPageNumberB = new int[this.mVisibleLevelCount];
			// Clamps the remembered index into the lists this player can see.
			sCurrentListIndex = System.Math.Max(0, System.Math.Min(sCurrentListIndex, (this.mVisibleLevelCount - 1)));
			Sprite background = new Sprite("Images/Speed Run Dialog", GameBase.SCREEN_CENTER, Color.White, mMyGame.Content);
			this.Background.addSprite(background);
			this.mCurrentContent = new LeaderboardDialog.Content();
			this.mPreviousContent = new LeaderboardDialog.Content();
			// Initialize the scissor rect to crop text outside the dialog. Loaded and 
			// stored once here to prevent repeated loading every frame every time used.
			this.mBrowseAnimation = new GameLib.Animation.GenericAnimation();
			// Left/right clipping is a 511 px band starting at x 384 plus the viewport X. Up/down
			// clipping is a full-width band from y 200, 374 px tall.
			this.mScissorRectForLeftRight = new Rectangle(128 + 256 + mMyGame.GraphicsDevice.Viewport.X, 0, 511, mMyGame.GraphicsDevice.Viewport.Height);
			this.mScissorRectForUpDown = new Rectangle(0, 200 + mMyGame.GraphicsDevice.Viewport.Y, mMyGame.GraphicsDevice.Viewport.Width, (680 - 306));
			// Create stuff for the "Loading..." screen-over as it is shown while loading next page
			// from the leaderboards. The screen-over is always in the middle of the screen so it
			// can be used both when browsing forwards/backwards and up/down.
			this.mLoadingMessage = new Frame(mMyGame);
			this.mLoadingMessage.Anchor = Anchor.CENTER;
			this.mLoadingMessage.Background = LiceGameDialog.createBackground(25, mMyGame);
			this.mLoadingMessage.Lines.setTextAttributes(mMyGame.StandardFont, LiceGame.TEXT_COLOR);
			this.mLoadingMessage.Lines.addText(new string[] {
							Resources.leaderboardDialog_msg_loading});
			this.mLoadingMessage.calcBoundsAndPositions();
			// This pulse loops for the dialog's lifetime. It only advances while a page is
			// loading.
			AnimationBase pulseAnimation = new UniformScaleLoop(this.mLoadingMessage.Lines.getLastLine().getLastText(), 1f, 0.9f, 1f, 0.75f);
			pulseAnimation.Loop = true;
			pulseAnimation.start();
			this.mLoadingMessage.addAnimation(pulseAnimation, true);
			int maxWidth = this.getMaxWidth(0.6f, new string[] {
							Resources.leaderboardDialog_msg_previousDoodle,
							Resources.loaderboardDialog_msg_nextDoodle});
			// Previous/next controls exist only with more than one level. Every later use of
			// mBackCtrl and mNextCtrl checks the same count.
			if ((this.mVisibleLevelCount > 1)) {
				this.mBackCtrl = new LineElem();
				this.addButton(this.mBackCtrl, Resources.leaderboardDialog_msg_previousDoodle, 0.6f, BUTTON_COLOR_6, maxWidth, this.previousPage);
				this.mBackCtrl.setPosInfo(new Vector2(385, 590), 0f, Align.LEFT);
				this.mBackCtrl.updateBounds();
				this.mBackCtrl.updatePos();
				this.mNextCtrl = new LineElem();
				this.addButton(this.mNextCtrl, Resources.loaderboardDialog_msg_nextDoodle, 0.6f, BUTTON_COLOR_6, maxWidth, this.nextPage);
				this.mNextCtrl.setPosInfo(new Vector2(895, 590), 0f, Align.RIGHT);
				this.mNextCtrl.updateBounds();
				this.mNextCtrl.updatePos();
			}
			maxWidth = this.getMaxWidth(0.6f, new string[] {
							Resources.leaderboardDialog_msg_showFriends,
							Resources.leaderboardDialog_msg_showGlobal,
							Resources.leaderboardDialog_msg_pageUp,
							Resources.leaderboardDialog_msg_pageDown,
							Resources.leaderboardDialog_msg_showTopRank,
							Resources.leaderboardDialog_msg_showMyRank,
							Resources.msg_close});
			this.mUpDownCtrl = new LineContainer();
			this.mToggleButton = this.addButton(this.mUpDownCtrl, Resources.leaderboardDialog_msg_showFriends, 0.6f, BUTTON_COLOR_1, maxWidth, this.toggleList);
			this.mUpDownCtrl.addVertPadding(GAP);
			this.mUpButton = this.addButton(this.mUpDownCtrl, Resources.leaderboardDialog_msg_pageUp, 0.6f, BUTTON_COLOR_2, maxWidth, this.pageUp);
			this.mUpDownCtrl.addBreak();
			this.mDownButton = this.addButton(this.mUpDownCtrl, Resources.leaderboardDialog_msg_pageDown, 0.6f, BUTTON_COLOR_3, maxWidth, this.pageDown);
			this.mUpDownCtrl.addVertPadding(GAP);
			this.mTopRankButton = this.addButton(this.mUpDownCtrl, Resources.leaderboardDialog_msg_showTopRank, 0.6f, BUTTON_COLOR_4, maxWidth, this.showTopRank);
			this.mUpDownCtrl.addBreak();
			this.mMyRankButton = this.addButton(this.mUpDownCtrl, Resources.leaderboardDialog_msg_showMyRank, 0.6f, BUTTON_COLOR_5, maxWidth, this.showMyRank);
			this.mUpDownCtrl.calcBounds();
			this.mCloseCtrl = new LineElem();
			this.mCloseButton = this.addButton(this.mCloseCtrl, Resources.msg_close, 0.6f, CLOSE_BUTTON_COLOR, maxWidth, this.closeDialog);
			// This must run after all buttons exist, because loading disables them. It must also
			// run before the close control is placed, because it sets the background destination.
			this.initDialog(true);
			this.mCloseCtrl.setPosInfo(new Vector2(this.Background.Destination.X + this.Background.Destination.Width - 20, 590), 0f, Align.RIGHT);
			this.mCloseCtrl.updateBounds();
			this.mCloseCtrl.updatePos();
			this.mUpDownCtrl.setPos(new Vector2(this.Background.Destination.X + 20, (590 - this.mUpDownCtrl.Bounds.Y) + this.mCloseButton.Bounds.Y));
			this.mPleaseWaitMessage = new Frame(mMyGame);
			this.mPleaseWaitMessage.Anchor = Anchor.CENTER;
			this.mPleaseWaitMessage.Background = LiceGameDialog.createBackground(15, mMyGame);
			this.mPleaseWaitMessage.Lines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR, Align.CENTER);
			this.mPleaseWaitMessage.Lines.addText(new string[] {
							Resources.leaderboardDialog_msg_pleaseWait});
			this.mPleaseWaitMessage.calcBoundsAndPositions();
		}
		
		public override float Alpha {
			set {
				// Also pushes the fade into every sub-element.
				base.Alpha = value;
				// Also blend all subelements to show the fade-in to the end user
				this.setFadeValue(value);
			}
		}
		
		public override void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds) {
			base.update(keyboard, mouse, elapsedSeconds);
			// If the dialog is currently showing or hiding we should not progress any other 
			// animation in it, nor allow the user to browse between levels. Besides this we also need
			// nothing of the below code (that for instance check for when the new page was loaded)
			// until the fade has ended
			if ((this.mShowAnimation.isRunning() || (this.mHideAnimation.isRunning() == true))) {
				return;
			}
			if ((this.mPulseAnimation != null)) {
				this.mPulseAnimation.update(elapsedSeconds);
			}
			// While a browse runs, the page state is not checked. A page that becomes READY
			// meanwhile is applied after the animation ends.
			if ((this.mBrowseAnimation.isRunning() == true)) {
				this.mBrowseAnimation.update(elapsedSeconds);
				return;
			}
			// do things depending on the state of the next page
			switch (mNextPageState) {
				case PageState.NONE:
					// we don't need to do anything while a page is being loaded
					// (except for animating the text message saying it is loading)
					if (this.mLoadingNextPage) {
						this.mLoadingMessage.updateAnimations(elapsedSeconds);
					}
					break;
				// The state stays WRONG_VERSION. The choice closes the dialog.
				case PageState.WRONG_VERSION:
					// Show a dialog informing the user we could not load the data
					this.choiceSelected(((int)(Choice.WRONG_VERSION)), true);
					break;
				// ERROR is reset before choiceSelected so it is handled once. close is false, so
				// the dialog stays open behind the retry prompt.
				case PageState.ERROR:
					this.mLoadingNextPage = false;
					this.mNextPageState = PageState.NONE;
					this.choiceSelected(((int)(Choice.ERROR)), false);
					break;
				case PageState.READY:
					// Compared before sCurrentListIndex is overwritten. The same level swaps only
					// the columns; a different level also swaps the subtitle.
					bool sameListAsRequested = (sCurrentListIndex == mNextListIndex);
					this.mNextPageState = PageState.NONE;
					// Signal that a new page is ready to be shown and switch to it
					sCurrentListIndex = mNextListIndex;
					this.mCurrentListSize = this.mNextListSize;
					this.mCurrentPlayerPosInList = this.mNextPlayerPosInList;
					this.mCurrentPlayerRankInList = this.mNextPlayerRankInList;
					this.mCurrentPlayerTimeInList = this.mNextPlayerTimeInList;
					// Texts are set before browsing, so mPreviousContent still holds the outgoing
					// page for the slide.
					this.setDisplayTexts(!sameListAsRequested);
					this.browse(mAfterPageLoadBrowseDir);
					IEnumerator<IClickableElem> e = this.mClickableElems.getElems();
					while (e.MoveNext()) {
						// Paging needs more than 10 entries. My-rank also needs a known position;
						// -1 means none. Toggle follows isUsingLeaderboard. Close is never
						// touched.
						if (((object.ReferenceEquals(e.Current, this.mUpButton) || object.ReferenceEquals(e.Current, this.mDownButton)) 
									|| object.ReferenceEquals(e.Current, this.mTopRankButton))) {
							((LiceGameClickableTextElem)(e.Current)).Enabled = (this.mCurrentListSize > PAGE_SIZE);
						}
						else {
							if (object.ReferenceEquals(e.Current, this.mMyRankButton)) {
								((LiceGameClickableTextElem)(e.Current)).Enabled = ((this.mCurrentListSize > PAGE_SIZE) 
											&& (this.mCurrentPlayerPosInList > -1));
							}
							else {
								if (object.ReferenceEquals(e.Current, this.mToggleButton)) {
									((LiceGameClickableTextElem)(e.Current)).Enabled = this.mDataProducer.isUsingLeaderboard();
								}
								else {
									// always enable the close button so the user can close the dialog
									// even while the current page is being loaded
									if ((object.ReferenceEquals(e.Current, this.mCloseButton) == false)) {
										((LiceGameClickableTextElem)(e.Current)).Enabled = true;
									}
								}
							}
						}
					}
					break;
			}
		}
		
		public override void draw() {
			base.draw();
			if (this.mBrowseAnimation.isRunning()) {
				bool upDown = ((this.mBrowseDir == BrowseDir.UP) 
							|| (this.mBrowseDir == BrowseDir.DOWN));
				// Set up a scissor rect to not draw any text outside the dialog while browsing
				// A SpriteBatch is required to use a custom scissor rect and a SpriteBatch in turn
				// doesn't support a custom transformation matrix to set the offset of the text,
				// so we must do a lot of calcualtions for exactly where to put the text to reach the
				// correct end result. 
				// 
				// NOTE: This will also add some performance overhead as it is not possible to change
				// the scissor rect mid a sprite batch draw, so we will need to toggle it between drawing
				// the screen-overs and the text quite often...
				this.mMyGame.mSpriteBatch.End();
				if (upDown) {
					mMyGame.GraphicsDevice.ScissorRectangle = this.mScissorRectForUpDown;
				}
				else {
					mMyGame.GraphicsDevice.ScissorRectangle = this.mScissorRectForLeftRight;
				}
				this.mMyGame.GraphicsDevice.RenderState.ScissorTestEnable = true;
				// The outgoing page is drawn at mPreviousOffset and the incoming page at
				// mCurrentOffset, both clipped to the board.
				this.mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState, Matrix.CreateTranslation(mPreviousOffset));
				// Left/right slides move the subtitle with its board. Up/down keeps the subtitle
				// fixed, so it is drawn unclipped after the slide.
				if ((upDown == false)) {
					this.mPreviousContent.mSubTitle.draw(this.mMyGame.mSpriteBatch);
				}
				this.mPreviousContent.mRankColumn.draw(this.mMyGame.mSpriteBatch);
				this.mPreviousContent.mPlayerNameColumn.draw(this.mMyGame.mSpriteBatch);
				this.mPreviousContent.mTimeColumn.draw(this.mMyGame.mSpriteBatch);
				this.mMyGame.mSpriteBatch.End();
				this.mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState, Matrix.CreateTranslation(mCurrentOffset));
				if ((upDown == false)) {
					this.mCurrentContent.mSubTitle.draw(this.mMyGame.mSpriteBatch);
				}
				this.mCurrentContent.mRankColumn.draw(this.mMyGame.mSpriteBatch);
				this.mCurrentContent.mPlayerNameColumn.draw(this.mMyGame.mSpriteBatch);
				this.mCurrentContent.mTimeColumn.draw(this.mMyGame.mSpriteBatch);
				this.mMyGame.mSpriteBatch.End();
				this.mMyGame.GraphicsDevice.RenderState.ScissorTestEnable = false;
				mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState, getTransformMatrix());
				if (upDown) {
					this.mCurrentContent.mSubTitle.draw(this.mMyGame.mSpriteBatch);
				}
			}
			else {
				this.mCurrentContent.mSubTitle.draw(this.mMyGame.mSpriteBatch);
				this.mCurrentContent.mRankColumn.draw(this.mMyGame.mSpriteBatch);
				this.mCurrentContent.mPlayerNameColumn.draw(this.mMyGame.mSpriteBatch);
				this.mCurrentContent.mTimeColumn.draw(this.mMyGame.mSpriteBatch);
				// The loading overlay is drawn only when no browse is running.
				if (mLoadingNextPage) {
					mLoadingMessage.draw();
				}
			}
			this.mCloseCtrl.draw(this.mMyGame.mSpriteBatch);
			this.mUpDownCtrl.draw(this.mMyGame.mSpriteBatch);
			if (mVisibleLevelCount > 1) {
				this.mBackCtrl.draw(this.mMyGame.mSpriteBatch);
				this.mNextCtrl.draw(this.mMyGame.mSpriteBatch);
			}
		}
		
		protected override void processChoice() {
			switch (mChoice) {
				case ((int)(Choice.ERROR)):
					// Try again reloads the current level as a new list. Cancel closes the
					// leaderboard.
					this.mMyGame.Dialogs.showDialog(new LiceGameYesNoDialog(Resources.leaderboardDialog_title_errorLoadingData, Resources.leaderboardDialog_msg_errorLoadingData, Resources.leaderboardDialog_msg_tryAgain, Resources.msg_cancel, true, false, this.mMyGame, new ChoiceProcessorDelegate(delegate(int choice) {
								if ((choice == 0)) {
									this.loadNextPage(sCurrentListIndex, true, false);
								}
								else {
									this.closeDialog();
								}
							})));
					break;
				case ((int)(Choice.WRONG_VERSION)):
					// Something went wrong reading leaderboard data as we aren't using the same
					// game version anymore. Show an information message about this.
					this.mMyGame.Dialogs.showDialog(new LiceGameConfirmDialog(Resources.leaderboardDialog_title_outdatedGameVersion, Resources.leaderboardDialog_msg_outdatedGameVersion, true, true, this.mMyGame, null));
					// The outdated-version notice is shown, then the base choice handling runs.
					base.processChoice();
					break;
				default:
					base.processChoice();
					break;
			}
		}
		
		public void closeDialog() {
			this.choiceSelected(((int)(Choice.CLOSE)), true);
		}
		
		private void previousPage() {
			if (this.mVisibleLevelCount > 1) {
				this.mMyGame.SoundBank.PlayCue("Dialog Change");
				this.mAfterPageLoadBrowseDir = BrowseDir.LEFT;
				// Wraps around: previous from the first level goes to the last, and next from the
				// last goes to the first.
				int listIndex = (sCurrentListIndex - 1);
				if ((listIndex < 0)) {
					listIndex = (this.mVisibleLevelCount - 1);
				}
				this.loadNextPage(listIndex, true, false);
			}
			this.mClickableElems.AllowClicks = true;
		}
		
		private void nextPage() {
			if (this.mVisibleLevelCount > 1) {
				this.mMyGame.SoundBank.PlayCue("Dialog Change");
				this.mAfterPageLoadBrowseDir = BrowseDir.RIGHT;
				int listIndex = (sCurrentListIndex + 1);
				if ((listIndex >= this.mVisibleLevelCount)) {
					listIndex = 0;
				}
				this.loadNextPage(listIndex, true, false);
			}
			this.mClickableElems.AllowClicks = true;
		}
		
		private void pageUp() {
			if ((this.mCurrentListSize > PAGE_SIZE)) {
				this.mMyGame.SoundBank.PlayCue("Dialog Change");
				this.mAfterPageLoadBrowseDir = BrowseDir.UP;
				this.mPageNumberA[sCurrentListIndex]--;
				if ((this.mPageNumberA[sCurrentListIndex] < 0)) {
					// Wraps to the last page. For example, 25 entries give (25 - 1) / 10 = 2, so
					// pages are 0 to 2.
					this.mPageNumberA[sCurrentListIndex] = (((this.mCurrentListSize - 1)) / PAGE_SIZE);
				}
				this.loadNextPage(sCurrentListIndex, false, false);
			}
			this.mClickableElems.AllowClicks = true;
		}
		
		private void pageDown() {
			if ((this.mCurrentListSize > PAGE_SIZE)) {
				this.mMyGame.SoundBank.PlayCue("Dialog Change");
				this.mAfterPageLoadBrowseDir = BrowseDir.DOWN;
				this.mPageNumberA[sCurrentListIndex]++;
				if ((this.mPageNumberA[sCurrentListIndex] > (((this.mCurrentListSize - 1)) / PAGE_SIZE))) {
					this.mPageNumberA[sCurrentListIndex] = 0;
				}
				this.loadNextPage(sCurrentListIndex, false, false);
			}
			this.mClickableElems.AllowClicks = true;
		}
		
		private void showTopRank() {
			if ((this.mCurrentListSize > PAGE_SIZE)) {
				this.mMyGame.SoundBank.PlayCue("Dialog Change");
				this.mAfterPageLoadBrowseDir = BrowseDir.UP;
				this.mPageNumberA[sCurrentListIndex] = 0;
				this.loadNextPage(sCurrentListIndex, false, false);
			}
			this.mClickableElems.AllowClicks = true;
		}
		
		private void showMyRank() {
			// -1 means the player has no entry in this list.
			if (((this.mCurrentListSize > PAGE_SIZE) 
						&& (this.mCurrentPlayerPosInList != -1))) {
				this.mMyGame.SoundBank.PlayCue("Dialog Change");
				this.loadNextPage(sCurrentListIndex, false, true);
			}
			this.mClickableElems.AllowClicks = true;
		}
		
		private void toggleList() {
			// swap scoreboards so we can keep track of what page we were on on all scoreboards
			int[] pageNumberTemp = this.mPageNumberA;
			this.mPageNumberA = this.mPageNumberB;
			this.mPageNumberB = pageNumberTemp;
			if ((this.mListType == Type.GLOBAL)) {
				this.mListType = Type.FRIENDS;
			}
			else {
				this.mListType = Type.GLOBAL;
			}
			this.initDialog(false);
			this.mToggleButton.Text = ((mListType == Type.FRIENDS) ? Resources.leaderboardDialog_msg_showGlobal : Resources.leaderboardDialog_msg_showFriends);
			this.mMyGame.SoundBank.PlayCue("Dialog Change");
			this.mClickableElems.AllowClicks = true;
		}
		
		// This method will kick off the browsing animation and will set up remaining animation
		// details, such as the path of the animation etc.
		private void browse(BrowseDir browseDir) {
			if ((browseDir != BrowseDir.NONE)) {
				this.mBrowseDir = browseDir;
				this.mPreviousOffset = Vector3.Zero;
				this.mCurrentOffset = Vector3.Zero;
				// Both boards start at zero offset. The animation drives the value from 0 to 1 and
				// calls setBrowseAnimationValue each step.
				this.mBrowseAnimation.change(this.setBrowseAnimationValue, BROWSE_SPEED, BROWSE_ANIMATION_FACTOR, 0f, new float[] {
									1});
			}
		}
		
		// Callback whenever a browse animation value is read, to update the actual x/y position
		// of the two scoreboards that will be drawn in a nice animated way this frame.
		public void setBrowseAnimationValue(float currentValue) {
			switch (mBrowseDir) {
				case BrowseDir.LEFT:
					// The current list flies in from the left while the previous one leaves to the right
					this.mPreviousOffset.X = (currentValue * BOARD_WIDTH);
					this.mCurrentOffset.X = ((currentValue - 1) * BOARD_WIDTH);
					break;
				case BrowseDir.RIGHT:
					this.mPreviousOffset.X = (-(currentValue) * BOARD_WIDTH);
					this.mCurrentOffset.X = ((1 - currentValue) * BOARD_WIDTH);
					break;
				case BrowseDir.UP:
					// The current list will be drawn starting at the top, and fly in from top to bottom
					this.mPreviousOffset.Y = (currentValue * BOARD_HEIGHT);
					this.mCurrentOffset.Y = ((currentValue - 1) * BOARD_HEIGHT);
					break;
				case BrowseDir.DOWN:
					this.mPreviousOffset.Y = (-(currentValue) * BOARD_HEIGHT);
					this.mCurrentOffset.Y = ((1 - currentValue) * BOARD_HEIGHT);
					break;
			}
		}
		
		public void setFadeValue(float currentValue) {
			this.mLines.Alpha = currentValue;
			this.mCurrentContent.mSubTitle.Alpha = currentValue;
			this.mCurrentContent.mRankColumn.Alpha = currentValue;
			this.mCurrentContent.mPlayerNameColumn.Alpha = currentValue;
			this.mCurrentContent.mTimeColumn.Alpha = currentValue;
			this.mLoadingMessage.Alpha = currentValue;
			this.mCloseCtrl.Alpha = currentValue;
			this.mUpDownCtrl.Alpha = currentValue;
			if ((this.mVisibleLevelCount > 1)) {
				this.mBackCtrl.Alpha = currentValue;
				this.mNextCtrl.Alpha = currentValue;
			}
		}
		
		private void initDialog(bool firstInit) {
			this.mLines.setTextAttributes(mMyGame.StandardFont, LiceGame.EMPHASIS_COLOR);
			this.mLines.clearLines();
			this.mLines.addText(new string[] {
							((mListType == Type.GLOBAL) ? Resources.leaderboardDialog_title_globalSteam : Resources.leaderboardDialog_title_friendsSteam)});
			this.calcBoundsAndPositions();
			this.Background.setDestination(128, 72, 1024, 576);
			// in case this is the first time the dialog is being shown build up an empty "next list"
			// so that it can be updated in another thread in the first call of previousPage/nextPage/pageUp etc.
			// and thus ensuring the right size of the list we are attempting to load
			if (firstInit) {
				// The placeholder is PAGE_SIZE rows of " " joined by "\n". A single-space first
				// row is what setDisplayTexts reads as an empty board.
				this.mNextPage = new LeaderboardDialog.Representation();
				for (int i = 0; (i < PAGE_SIZE); i++) {
					if ((i > 0)) {
						this.mNextPage.mRankColumn += "\n";
						this.mNextPage.mPlayerNameColumn += "\n";
						this.mNextPage.mTimeColumn += "\n";
					}
					this.mNextPage.mRankColumn += " ";
					this.mNextPage.mPlayerNameColumn += " ";
					this.mNextPage.mTimeColumn += " ";
				}
				this.setDisplayTexts(true);
			}
			// The first load and toggles show no slide.
			this.mAfterPageLoadBrowseDir = BrowseDir.NONE;
			// This will kick off the loading of the current list in the background,
			// signalling through mNextPageState when it is done
			this.loadNextPage(sCurrentListIndex, true, false);
		}
		
		// This starts up a new thread and goes and fetches the next scoreboard and continues to browse 
		// to it if page changed, or just update the current page of the current scoreboard
		//
		// While the page is loading all buttons except the close button are disabled; they are
		// enabled again once the new page has been shown.
		//
		// Below is a state diagram for consiceness:
		//mLoadingNextPage: false
		//  - user clicks [prev|next]Page/[up|down]Level	
		//    AND mLoadingNextPage is set to true
		//
		//mLoadingNextPage: true
		//  - thread loading calls back to mark load as done
		//    AND mNextPageState is set to READY
		//
		//mNextPageState: READY
		//  - main thread catches knowledge that result is
		//    available and 
		//      a) if requested a different level, loads this
		//         and browse next/previous
		//      b) if requested same level loads requested names
		//         and scores for page up/down
		//    BOTH states below:
		//    use the new results as current results and resets 
		//    the two records.
		private void loadNextPage(int listIndex, bool newList, bool showForPlayer) {
			// The next-page fields are reset before the worker starts. Clicks stay disabled until
			// READY is handled.
			this.mNextListIndex = listIndex;
			this.mNextPlayerRankInList = "";
			this.mNextPageState = PageState.NONE;
			this.mLoadingNextPage = true;
			// Disable all buttons while loading next page, until finsihed, excluding the close button so
			// the user can close the dialog at any time
			IEnumerator<IClickableElem> e = mClickableElems.getElems();
			while (e.MoveNext()) {
				if ((object.ReferenceEquals(e.Current, this.mCloseButton) == false)) {
					((LiceGameClickableTextElem)(e.Current)).Enabled = false;
				}
			}
			// The worker writes the list size, the player position, the page numbers, the browse
			// direction and mNextPage. update reads them only after READY, which is written last.
			new Thread((ThreadStart)delegate {
							try {
								if (newList) {
									mNextListSize = mDataProducer.getListSize((mNextListIndex + 1), this.mListType);
									// Only need to get this stuff if there is at least one highscore for the
									// requested level
									if (((mNextListSize > 0) 
												&& mDataProducer.isUsingLeaderboard())) {
										mNextPlayerPosInList = mDataProducer.getPlayerPosInList((mNextListIndex + 1), this.mListType);
									}
									else {
										mNextPlayerPosInList = -1;
									}
								}
								// If want the player's position on the scoreboard, update the current page to 
								// make it visible 
								if (showForPlayer) {
									int oldPageNo = mPageNumberA[mNextListIndex];
									// Positions are 1-based. For example, position 23 gives page
									// (23 - 1) / 10 = 2.
									mPageNumberA[mNextListIndex] = ((mNextPlayerPosInList - 1) 
												/ PAGE_SIZE);
									// The slide goes up when the player's page lies before the old
									// one. Otherwise it goes down, including when the page is the
									// same.
									if ((oldPageNo > mPageNumberA[mNextListIndex])) {
										mAfterPageLoadBrowseDir = BrowseDir.UP;
									}
									else {
										mAfterPageLoadBrowseDir = BrowseDir.DOWN;
									}
								}
								// The first rank on the page is 1-based. For example, page 2 gives
								// 21.
								mNextPage = mDataProducer.loadNextPage(out mNextPlayerRankInList, out mNextPlayerTimeInList,
										mPageNumberA[mNextListIndex] * PAGE_SIZE + 1, mNextListIndex + 1, newList, mListType);
								mLoadingNextPage = false;
								mNextPageState = PageState.READY;
							}
							catch (WrongVersionException) {
								mNextPageState = PageState.WRONG_VERSION;
							}
							catch (ErrorReadingPageException) {
								mNextPageState = PageState.ERROR;
							}
						}).Start();
		}
		
		/// <summary>
		/// A new level swaps whole Content objects, subtitle included. The same level swaps only
		/// the three columns and keeps the subtitle.
		/// </summary>
		private void setDisplayTexts(bool scoreListChanged) {
			if (scoreListChanged) {
				Content t = this.mPreviousContent;
				this.mPreviousContent = this.mCurrentContent;
				this.mCurrentContent = t;
				this.mCurrentContent.mSubTitle.clearLines();
				this.mCurrentContent.mSubTitle.setTextAttributes(mMyGame.StandardFont, LiceGame.TEXT_COLOR);
				this.mCurrentContent.mSubTitle.addText(new string[] {
								sCurrentListIndex + 1 + ": " + Resources.ResourceManager.GetString("levelTitle_" + (sCurrentListIndex + 1), Resources.Culture) });
				this.mCurrentContent.mSubTitle.calcBounds();
				// Centres the subtitle on x 640 using its measured width.
				this.mCurrentContent.mSubTitle.setPos(new Vector2(((640 - (this.mCurrentContent.mSubTitle.Bounds.X / 2))), (this.mLines.Bounds.Y + 5 + this.mPadding)));
				this.mPulseAnimation = new UniformScaleLoop(this.mCurrentContent.mSubTitle.getLastLine().getLastText(), 0.95f, 1.05f, 1f, 1.3f);
				this.mPulseAnimation.start();
			}
			else {
				LineContainer temp = this.mCurrentContent.mRankColumn;
				this.mCurrentContent.mRankColumn = this.mPreviousContent.mRankColumn;
				this.mPreviousContent.mRankColumn = temp;
				temp = this.mCurrentContent.mPlayerNameColumn;
				this.mCurrentContent.mPlayerNameColumn = this.mPreviousContent.mPlayerNameColumn;
				this.mPreviousContent.mPlayerNameColumn = temp;
				temp = this.mCurrentContent.mTimeColumn;
				this.mCurrentContent.mTimeColumn = this.mPreviousContent.mTimeColumn;
				this.mPreviousContent.mTimeColumn = temp;
			}
			float  rowY = this.mPadding + mLines.Bounds.Y + 25 + this.mCurrentContent.mSubTitle.Bounds.Y;
			string[] rows = mNextPage.mRankColumn.Split('\n');
			string[] names = mNextPage.mPlayerNameColumn.Split('\n');
			string[] times = mNextPage.mTimeColumn.Split('\n');
			// If first item is a space this means there were no rows in this particular
			// scoreboard.
			bool entries_exist = rows[0] != " ";
			this.mCurrentContent.mRankColumn.clearLines();
			this.mCurrentContent.mRankColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
			if (entries_exist) {
				this.mCurrentContent.mRankColumn.addText(new string[] {
									"#"});
			}
			else {
				this.mCurrentContent.mRankColumn.addText(new string[] {
									" "});
			}
			this.mCurrentContent.mRankColumn.addVertPadding(VERT_PADDING_BETWEEN_ROWS);
			// Names may be at most the width of 15 'M's at 0.75 scale.
			Vector2  nameMaxMeasure = this.mMyGame.StandardFont.Asset.MeasureString("MMMMMMMMMMMMMMM") * 0.75f;
			this.mCurrentContent.mPlayerNameColumn.clearLines();
			this.mCurrentContent.mPlayerNameColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
			if (entries_exist) {
				this.mCurrentContent.mPlayerNameColumn.addText(new string[] {
									Resources.leaderboardDialog_msg_player});
			}
			else {
				this.mCurrentContent.mPlayerNameColumn.addText(new string[] {
									"                 " + Resources.leaderboardDialog_msg_noEntries});
			}
			this.mCurrentContent.mPlayerNameColumn.addVertPadding(VERT_PADDING_BETWEEN_ROWS);
			Vector2  timeMaxMeasure = this.mMyGame.StandardFont.Asset.MeasureString("99:99:99") * 0.75f;
			this.mCurrentContent.mTimeColumn.clearLines();
			this.mCurrentContent.mTimeColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.RIGHT);
			if (entries_exist) {
				this.mCurrentContent.mTimeColumn.addText(new string[] {
									Resources.leaderboardDialog_msg_time});
			}
			else {
				this.mCurrentContent.mTimeColumn.addText(new string[] {
									" "});
			}
			this.mCurrentContent.mTimeColumn.addVertPadding(VERT_PADDING_BETWEEN_ROWS);
			bool playerOnCurrentRow;
			// names and times must have at least as many lines as rows.
			for (int i = 0; (i < rows.Length); i++) {
				// highlight ourselves :)
				playerOnCurrentRow = names[i] == this.mDataProducer.PlayerName;
				if (playerOnCurrentRow) {
					this.mCurrentContent.mRankColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.EMPHASIS_COLOR, Align.LEFT);
				}
				else {
					this.mCurrentContent.mRankColumn.setTextAttributes(mMyGame.StandardFont, 0.75f, LiceGame.TEXT_COLOR, Align.LEFT);
				}
				this.mCurrentContent.mRankColumn.addText(new string[] {
									rows[i]});
				this.mCurrentContent.mRankColumn.addVertPadding(VERT_PADDING_BETWEEN_ROWS);
				string nametmp = names[i];
				// Names over 30 characters are cut to 30 plus "..." and shrunk further if still
				// too wide.
				if ((nametmp.Length > 30)) {
					nametmp = nametmp.Substring(0, 30) + "...";
				}
				this.addTextInsideOfMaxLen(this.mCurrentContent.mPlayerNameColumn, nametmp, nameMaxMeasure, (playerOnCurrentRow ? LiceGame.EMPHASIS_COLOR : LiceGame.TEXT_COLOR));
				this.addTextInsideOfMaxLen(this.mCurrentContent.mTimeColumn, times[i], timeMaxMeasure, (playerOnCurrentRow ? LiceGame.EMPHASIS_COLOR : LiceGame.TEXT_COLOR));
			}
			this.mCurrentContent.mRankColumn.calcBounds();
			this.mCurrentContent.mRankColumn.setPos(new Vector2(LEFT_X, rowY));
			this.mCurrentContent.mPlayerNameColumn.calcBounds();
			this.mCurrentContent.mPlayerNameColumn.setPos(new Vector2((LEFT_X + this.mCurrentContent.mRankColumn.Bounds.X + 10), rowY));
			this.mCurrentContent.mTimeColumn.calcBounds();
			// Times are right-aligned against RIGHT_X.
			this.mCurrentContent.mTimeColumn.setPos(new Vector2((RIGHT_X - this.mCurrentContent.mTimeColumn.Bounds.X), rowY));
		}
		
		private void addTextInsideOfMaxLen(LineContainer container, string text, Vector2 maxMeasure, Color col) {
			float scale = 1f;
			// Shrinks 1% per step until the text fits. For example, 400 px text against 250 px
			// stops near scale 0.83, since 400 * 0.75 * 0.83 is about 249.
			while ((((mMyGame.StandardFont.Asset.MeasureString(text).X 
						* scale) 
						* 0.75f) 
						> maxMeasure.X)) {
				scale -= 0.01f;
			}
			float padding = VERT_PADDING_BETWEEN_ROWS;
			// Half of the lost height goes above and half below, so the shrunk row keeps full
			// height and stays level with the other columns.
			if ((scale < 1)) {
				float extra = (maxMeasure.Y 
							* ((1f - scale) / 2f));
				container.addVertPadding(extra);
				padding += extra;
			}
			container.setTextAttributes(mMyGame.StandardFont, scale * 0.75f, col);
			container.addText(new string[] {
							text});
			container.addVertPadding(padding);
		}
		
		private enum BrowseDir {
			LEFT,
			
			RIGHT,
			
			UP,
			
			DOWN,
			
			NONE,
		}
		
		private class Content {
			
			public LineContainer mSubTitle;
			
			public LineContainer mRankColumn;
			
			public LineContainer mPlayerNameColumn;
			
			public LineContainer mTimeColumn;
			
			public Content() {
				this.mSubTitle = new LineContainer();
				this.mRankColumn = new LineContainer();
				this.mPlayerNameColumn = new LineContainer();
				this.mTimeColumn = new LineContainer();
			}
		}
		
		private class EmptyAnimation : GenericAnimation {
			
			public EmptyAnimation() {
				this.init(new SetValueDelegate(delegate(float currentValue) { return; }), 0f);
				this.add(0f, 1f, new float[1]);
			}
		}
		
		public class WrongVersionException : Exception {
			public WrongVersionException() {
			}
		}
		
		public class ErrorReadingPageException : Exception {
			public ErrorReadingPageException() {
			}
		}
		
		private enum PageState {
			NONE,
			
			READY,
			
			WRONG_VERSION,
			
			ERROR,
		}
		
		public enum Type {
			GLOBAL,
			
			FRIENDS,
		}
		
		/// <summary>
		/// Level indices are 1-based. Player positions are 1-based, with -1 for none. firstOnPage
		/// is a 1-based rank.
		/// </summary>
		public interface IDataProducer {
			
			string PlayerName {
				get;
			}
			
			bool isUsingLeaderboard();
			int getListSize(int index, Type type);
			int getPlayerPosInList(int index, Type type);
			LeaderboardDialog.Representation loadNextPage(out string nextPlayerRankInList,
					out string nextPlayerTimeInList, int firstOnPage, int index, bool newList, 
					Type type);
		}
		
		/// <summary>
		/// Three newline-joined columns that must have the same line count.
		/// </summary>
		public struct Representation {
			public string mRankColumn;
			public string mPlayerNameColumn;
			public string mTimeColumn;
		}
		
		private enum Choice {
			CLOSE,
			WRONG_VERSION,
			ERROR,
		}
	}
}
