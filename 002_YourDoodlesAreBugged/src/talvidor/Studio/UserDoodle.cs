/*
 * Holds one user-made doodle level in the studio: its elements, poison and gravity-invert lines,
 * oil paint, lice and paired teleporters, along with its name, creator, record and background
 * image. loadData and saveData move these fields through TypedReader and TypedWriter in one fixed
 * order, gated by the file's data version. The add, delete and reorder methods keep each piece in
 * the list for its kind and notify the shared static change watcher. draw renders the editing
 * view; prepareForPlay renders the playable image into the shared render target and copies it into
 * DoodleData, and drawThumbnail then reuses that target for the thumbnail pixels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using talvidor.UI;
using GameLib;
using GameLib.IO;
using GameLib.SafeAsset;
using GameLib.UI;

namespace talvidor.Studio {
	/// <summary>
	/// Stored through SavedDataBase: the constructor hands the base a name from createFileName and
	/// a storage folder, and the base drives loadData, saveData and initFreshData.
	/// </summary>
	public class UserDoodle : SavedDataBase {
		/// <summary>
		/// Prefix for the save file name; createFileName appends the guid and a suffix, for example
		/// "UserDoodle_" + guid + ".sav".
		/// </summary>
		public const string FILENAME = "UserDoodle_";
		/// <summary>
		/// Stamped into every saved file. loadData reads oil paint only from version 1 on, the
		/// creator guid from version 2, and the DLC and decoration-only flags from version 3, so a
		/// new field needs a new version and a matching gate in loadData.
		/// </summary>
		public const int DATA_VERSION = 3;

		/// <summary>
		/// Plain-alpha tints are used for teleporter and louse highlights; the premultiplied pair
		/// below is used by drawElem for doodle elements.
		/// </summary>
		private static readonly Color SELECTED_COLOR = new Color(Color.Magenta, 50);
		private static readonly Color HIGHLIGHT_COLOR = new Color(Color.Yellow, 100);
		private static readonly Color SELECTED_COLOR_PREMUL = Util.colorWithPremultipliedAlpha(Color.Magenta, 50);
		private static readonly Color HIGHLIGHT_COLOR_PREMUL = Util.colorWithPremultipliedAlpha(Color.Yellow, 100);

		//! info for drawing the teleport line arrow
		private static readonly Rectangle TELEPORT_ARROW_SOURCE_RECT = new Rectangle(0, 130, 21, 38);
		/// <summary>
		/// The centre of the 21x38 source rectangle, so the arrow rotates about its middle.
		/// </summary>
		private static readonly Vector2 TELEPORT_ARROW_ORIGIN = new Vector2(10.5f, 19);

		//! info for drawing the teleport connection line
		private const float TELEPORT_LINE_SCALE_FACTOR = 1 / 64.0f;
		/// <summary>
		/// Combined with TELEPORT_LINE_SCALE_FACTOR, a thickness of 6 and a length of L pixels
		/// become scales of 6/64 and L/64 on the highlight texture, which is drawn with origin (32,
		/// 32).
		/// </summary>
		private const int TELEPORT_LINE_THICKNESS = 6;
		private static readonly Color TELEPORT_LINE_COLOR = new Color(Color.CornflowerBlue, 150);
		private static readonly Color TELEPORT_ARROW_COLOR = Color.CornflowerBlue;

		public const int THUMBNAIL_WIDTH = 320;
		public const int THUMBNAIL_HEIGHT = 180;
		/// <summary>
		/// Studio coordinates are shrunk by 1/12 for the 320x180 thumbnail and by 1/3 for play, so
		/// a 3840x2160 studio area lands on the 320x180 thumbnail and on the 1280x720 frame that
		/// prepareForPlay borders.
		/// </summary>
		private const float THUMBNAIL_SCALE_FACTOR = 1 / 12.0f;

		/// <summary>
		/// Shared cap over the four element lists combined; lice and teleporters are not counted.
		/// Only addElem checks it.
		/// </summary>
		public const int MAX_ELEM_COUNT = 4000;
		/// <summary>
		/// Equals the largest lice value in MAX_LOUSE_AND_TELEPORT_COUNTS.
		/// </summary>
		public const int MAX_OVERALL_LOUSE_COUNT = 2000;
		/// <summary>
		/// Equals the largest teleporter-pair value in MAX_LOUSE_AND_TELEPORT_COUNTS.
		/// </summary>
		public const int MAX_OVERALL_TELEPORT_COUNT = 50;
		//! pairs of max lice count : max teleport pair count
		private static readonly Pair<int, int>[] MAX_LOUSE_AND_TELEPORT_COUNTS = new Pair<int, int>[] { new Pair<int, int>(2000, 2), new Pair<int, int>(1800, 3), new Pair<int, int>(1600, 4), new Pair<int, int>(1400, 5), new Pair<int, int>(1200, 6), new Pair<int, int>(1000, 7), new Pair<int, int>(900, 8), new Pair<int, int>(850, 11), new Pair<int, int>(800, 14), new Pair<int, int>(750, 18), new Pair<int, int>(700, 22), new Pair<int, int>(650, 26), new Pair<int, int>(600, 30), new Pair<int, int>(550, 33), new Pair<int, int>(500, 37), new Pair<int, int>(450, 40), new Pair<int, int>(400, 43), new Pair<int, int>(350, 47), new Pair<int, int>(300, 50) };
 
		/// <summary>
		/// Holds DoodleElem items and STANDARD LineElems together in draw order, so a later item is
		/// drawn on top and is hit-tested first.
		/// </summary>
		private List<DoodleElemBase> mElems;
		private List<LineElem>       mPoisonElems;
		private List<LineElem>       mGravityInvertElems;
		/// <summary>
		/// The last louse in this list is always the one marked blue; addLouse,
		/// deleteElemOrLouseOrTeleporter and loadData all keep that rule.
		/// </summary>
		private List<StudioLouse>    mLice;
		/// <summary>
		/// Entry and exit alternate, entry first, so Count / 2 is the pair count and the save order
		/// equals the load order.
		/// </summary>
		private List<StudioTeleporter> mTeleporters;
		private List<StudioOilPaint> mOilPaint;

		private SafeTexture2D mHighlightTexture;
		private SafeTexture2D mHoneyPotsTexture;
		private SafeTexture2D mIconTexture;
		private SafeEffect mInkEffect;

		private Frame mLoadingMessage;
		/// <summary>
		/// mHasBackground is true only once LargeTexture.sUserDoodleBackground has been built from
		/// the current image.
		/// </summary>
		private bool mHasBackground;
		/// <summary>
		/// When set, the next draw call only shows the loading screen and returns false, and the
		/// call after that builds the background.
		/// </summary>
		private bool mMustLoadBackground;
		/// <summary>
		/// Set by draw when the image cannot be decoded; update consumes it and shows the dialog.
		/// </summary>
		private bool mMustShowInvalidImageMessage;

		/// <summary>
		/// Raw image bytes as read from a file. setNewBackgroundImage leaves this null, so saveData
		/// writes the bytes from the shared background texture instead of this field.
		/// </summary>
		private byte[] mBackgroundImageData;

		/// <summary>
		/// Null until initFreshData allocates 320x180 colours or loadData reads them; the current
		/// array is passed to readColors.
		/// </summary>
		private Color[] mThumbnailData = null;
		private Guid mGuid;
		private Guid mCreatorGuid;
		/// <summary>
		/// Sized to PlayfieldBase.COUNT once in the constructor and overwritten in place by each
		/// prepareForPlay.
		/// </summary>
		private Color[] mDoodleData;
		private string mDoodleName;
		private string mCreatorName;

		/// <summary>
		/// TimeSpan.MaxValue on a fresh doodle, where no record exists yet.
		/// </summary>
		private TimeSpan mRecordTime;
		private string mRecordHolder;
		private int mWinningLiceCount;
		/// <summary>
		/// Zero means no ink limit as far as getMinLevelRequired is concerned.
		/// </summary>
		private int mInkLimit;
		private bool mShowDebugInk;
		private string mBackgroundImageName;
		private bool mBackgroundIsDecorationOnly;
		private bool mIsDLC;
		private bool mIsDoodleFromDLCFolder;

		//! Drawing the doodle data to a file uses this render target.  It needs to use a
		//! stencil buffer for the stencil tests for drawing honey.
		public static Texture2D sDoodleDataTexture;
		/// <summary>
		/// Created by initDepthBuffer (2048x2048, Depth24Stencil8). It must exist before
		/// prepareForPlay, which attaches it for the honey stencil pass.
		/// </summary>
		private static DepthStencilBuffer sDoodleDataStencilBuffer;

		//! the change watcher that notifies the studio gui when something in the doodle changes
		public static ChangeWatcher sChangeWatcher = new ChangeWatcher(null);

		public Guid Guid {
			get { return mGuid; }
		}

		public Guid CreatorGuid {
			get { return mCreatorGuid; }
			set { mCreatorGuid = value; }
		}

		public Color[] DoodleData {
			get { return mDoodleData; }
		}

		/// <summary>
		/// Each setter here notifies only when the value actually changes. Name and creator report
		/// NO_RECORD_RESET, while the gameplay settings below report RECORD_RESET.
		/// </summary>
		public string DoodleName {
			get {
				return mDoodleName;
			}
			set {
				if (mDoodleName != value) {
					mDoodleName = value;
					sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.NO_RECORD_RESET);
				}
			}
		}

		public string CreatorName {
			get {
				return mCreatorName;
			}
			set {
				if (mCreatorName != value) {
					mCreatorName = value;
					sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.NO_RECORD_RESET);
				}
			}
		}

		public TimeSpan RecordTime {
			get { return mRecordTime; }
		}

		public string RecordHolder {
			get { return mRecordHolder; }
		}

		public int WinningLiceCount {
			get {
				return mWinningLiceCount;
			}
			set {
				if (mWinningLiceCount != value) {
					mWinningLiceCount = value;
					sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
				}
			}
		}

		public int InkLimit {
			get {
				return mInkLimit;
			}
			set {
				if (mInkLimit != value) {
					mInkLimit = value;
					sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
				}
			}
		}

		/// <summary>
		/// Not reported to the change watcher. When true, prepareForPlay copies the rendered doodle
		/// data into sDoodleDataTexture.
		/// </summary>
		public bool ShowDebugInk {
			get {
				return mShowDebugInk;
			}
			set {
				mShowDebugInk = value;
			}
		}

		public string BackgroundImageName {
			get { return mBackgroundImageName; }
		}

		public bool BackgroundIsDecorationOnly {
			get {
				return mBackgroundIsDecorationOnly;
			}
			set {
				if (mBackgroundIsDecorationOnly != value) {
					mBackgroundIsDecorationOnly = value;
					sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
				}
			}
		}

		public bool IsDLC {
			get { return mIsDLC; }
		}
		public bool IsDoodleFromDLCFolder {
			get { return mIsDoodleFromDLCFolder; }
		}

		/// <summary>
		/// The storage folder is the DLC doodle folder when isDoodleFromDLCFolder is set, and the
		/// normal save folder otherwise.
		/// </summary>
		public UserDoodle(Guid guid, bool isDoodleFromDLCFolder, LiceGame myGame)
			: base(createFileName(guid), Properties.Resources.saveDataDisplayName_userDoodle, myGame, new FileStorageProcessor(isDoodleFromDLCFolder ? DoodleBrowser.getDLCDoodleFolder() : myGame.SaveWorker.SaveFolder)) {
			mGuid = guid;
			mIsDoodleFromDLCFolder = isDoodleFromDLCFolder;

			if (mIsDLC) {
				//! for DLC doodles, we get the record from the TOC entry.  The doodle contents don't have the new record info
				//! (it is saved into a separate file)
				DoodleTOCEntry toc = ((LiceGame)mMyGame).DoodleTOC.getEntry(mGuid);
				mRecordTime = toc.mRecordTime;
				mRecordHolder = toc.mRecordHolder;
			}

			// Replaces the shared watcher, so any earlier doodle no longer receives change
			// notifications.
			sChangeWatcher = new ChangeWatcher(this);

			mHighlightTexture = SafeTexture2D.get("Images/white", myGame.Content);
			mHoneyPotsTexture = SafeTexture2D.get("Images/Studio/HoneyPots", myGame.Content);
			mIconTexture = SafeTexture2D.get("Images/Icons", myGame.Content);

			mDoodleData = new Color[PlayfieldBase.COUNT];

			mInkEffect = SafeEffect.get("FX/Ink", myGame.Content);

			mLoadingMessage = new Frame(myGame);
			mLoadingMessage.Anchor = Anchor.CENTER;
			mLoadingMessage.Lines.setTextAttributes(myGame.StandardFont, LiceGame.EMPHASIS_COLOR);
			mLoadingMessage.Lines.addText(new string[] { Properties.Resources.studio_msg_loadingDoodle });
			// Bounds are computed for the default loading text; setNewBackgroundImage later swaps
			// the last text run in this frame.
			mLoadingMessage.calcBoundsAndPositions();
		}

		/// <summary>
		/// Reads fields in exactly the order saveData writes them; any change on one side must be
		/// mirrored on the other.
		/// </summary>
		public override void loadData(Stream sin) {
			TypedReader reader = new TypedReader(sin);

			mThumbnailData = reader.readColors(mThumbnailData);
			mDoodleName = reader.readString();
			mCreatorName = reader.readString();
			if (reader.Version >= 2) {
				mCreatorGuid = new Guid(reader.readBytes());
			} else {
				mCreatorGuid = Guid.Empty;
			}
			if (reader.Version >= 3) {
				mIsDLC = reader.readBool();
			} else {
				mIsDLC = false;
			}
			// Read and discarded, because saveData writes a value recomputed by
			// getMinLevelRequired.
			reader.readInt();		//! Level required -- auto-computed from other things, so we don't need to store it separately.
			mRecordTime = reader.readTimeSpan();
			mRecordHolder = reader.readString();

			mElems = new List<DoodleElemBase>();
			int count = reader.readInt();
			// Each element is prefixed with a type byte: 0 builds a DoodleElem, and any other
			// value builds a LineElem. saveData only ever writes 0 or 1.
			for (; count > 0; count--) {
				if (reader.readByte() == 0) {
					mElems.Add(new DoodleElem(reader));
				} else {
					mElems.Add(new LineElem(reader, ((LiceGame)mMyGame).Palette));
				}
			}

			mPoisonElems = new List<LineElem>();
			count = reader.readInt();
			for (; count > 0; count--) {
				mPoisonElems.Add(new LineElem(reader, ((LiceGame)mMyGame).Palette));
			}

			mGravityInvertElems = new List<LineElem>();
			count = reader.readInt();
			for (; count > 0; count--) {
				mGravityInvertElems.Add(new LineElem(reader, ((LiceGame)mMyGame).Palette));
			}

			mOilPaint = new List<StudioOilPaint>();
			if (reader.Version >= 1) {
				count = reader.readInt();
				for (; count > 0; count--) {
					mOilPaint.Add(new StudioOilPaint(reader, ((LiceGame)mMyGame).Palette));
				}
			}

			mLice = new List<StudioLouse>();
			count = reader.readInt();
			for (; count > 0; count--) {
				mLice.Add(new StudioLouse(reader.readVector2(), (SpriteEffects)reader.readInt() == SpriteEffects.None ? Louse.Dir.RIGHT : Louse.Dir.LEFT, (LiceGame)mMyGame));
			}
			// Restores the blue-louse rule, since only positions and facing are stored.
			if (mLice.Count > 0) {
				mLice[mLice.Count - 1].setIsBlueLouse();
			}

			mTeleporters = new List<StudioTeleporter>();
			count = reader.readInt();
			// The stored count is teleporters, not pairs, so each pass consumes one entry and one
			// exit and links them as buddies; a count of 4 yields two pairs.
			for (; count > 0; count -= 2) {
				StudioTeleporter entry = new StudioTeleporter(reader, (LiceGame)mMyGame);
				StudioTeleporter exit = new StudioTeleporter(reader, (LiceGame)mMyGame);
				entry.Buddy = exit;
				exit.Buddy = entry;
				mTeleporters.Add(entry);
				mTeleporters.Add(exit);
			}

			mWinningLiceCount = reader.readInt();
			mInkLimit = reader.readInt();

			mBackgroundImageName = reader.readString();
			// Image bytes follow only when a name was written, mirroring saveData.
			if (mBackgroundImageName != null) {
				mBackgroundImageData = reader.readBytes();
			} else {
				mBackgroundImageData = null;
			}

			mHasBackground = false;
			// Makes the next draw show the loading screen before the background is decoded.
			mMustLoadBackground = true;

			if (reader.Version >= 3) {
				mBackgroundIsDecorationOnly = reader.readBool();
			} else {
				mBackgroundIsDecorationOnly = false;
			}
		}

		/// <summary>
		/// The writer is stamped with DATA_VERSION, which loadData uses for its version gates.
		/// </summary>
		public override void saveData(Stream sout) {
			TypedWriter writer = new TypedWriter(sout, DATA_VERSION);

			writer.write(mThumbnailData);
			writer.write(mDoodleName);
			writer.write(mCreatorName);
			writer.write(mCreatorGuid.ToByteArray());
			writer.write(mIsDLC);
			// Written only for other readers of the file; loadData skips it.
			writer.write(getMinLevelRequired());
			writer.write(mRecordTime);
			writer.write(mRecordHolder);

			writer.write(mElems.Count);
			foreach (DoodleElemBase elem in mElems) {
				// Type tag: 0 for DoodleElem, 1 for any other element in mElems.
				if (elem is DoodleElem) {
					writer.write((byte) 0);
				}
				else {
					writer.write((byte) 1);
				}
				elem.write(writer);
			}
			writer.write(mPoisonElems.Count);
			foreach (LineElem elem in mPoisonElems) {
				elem.write(writer);
			}
			writer.write(mGravityInvertElems.Count);
			foreach (LineElem elem in mGravityInvertElems) {
				elem.write(writer);
			}
			writer.write(mOilPaint.Count);
			foreach (StudioOilPaint elem in mOilPaint) {
				elem.write(writer);
			}

			// List order is preserved, so the blue louse is still last after reload.
			writer.write(mLice.Count);
			foreach (StudioLouse louse in mLice) {
				louse.write(writer);
			}

			writer.write(mTeleporters.Count);
			// Written entry, exit, entry, exit in list order, which is the pairing loadData relies
			// on.
			foreach (StudioTeleporter tele in mTeleporters) {
				tele.write(writer);
			}

			writer.write(mWinningLiceCount);
			writer.write(mInkLimit);

			writer.write(mBackgroundImageName);
			if (mBackgroundImageName != null) {
				// The bytes come from the shared background texture, so the image must have been
				// loaded into it before saving.
				LargeTexture.sUserDoodleBackground.write(writer);
			}
			writer.write(mBackgroundIsDecorationOnly);
		}

		/// <summary>
		/// Defaults for a new doodle: the player as creator, no record, one winning louse, no ink
		/// limit and no background.
		/// </summary>
		protected override void initFreshData() {
			mThumbnailData = new Color[THUMBNAIL_WIDTH * THUMBNAIL_HEIGHT];
			mDoodleName = Properties.Resources.doodlePropertiesDialog_default_doodleName;
			mCreatorName = ((LiceGame) mMyGame).SaveGame.PlayerName;
			mCreatorGuid = ((LiceGame) mMyGame).SaveGame.PlayerGuid;
			mIsDLC = false;
			// Marks "no record", the same value a fresh record starts from.
			mRecordTime = TimeSpan.MaxValue;
			mRecordHolder = null;

			mElems = new List<DoodleElemBase>();
			mPoisonElems = new List<LineElem>();
			mGravityInvertElems = new List<LineElem>();
			mOilPaint = new List<StudioOilPaint>();
			mLice = new List<StudioLouse>();
			mTeleporters = new List<StudioTeleporter>();

			mWinningLiceCount = 1;
			mInkLimit = 0;

			mBackgroundImageName = null;
			mBackgroundImageData = null;
			mHasBackground = false;
			mMustLoadBackground = true;
			mBackgroundIsDecorationOnly = false;
		}

		protected override bool showMessageOnLoadError() {
			return true;
		}

		//! This is responsible for playing sound effects and anything else that needs updating while the studio is running
		public void update(float elapsedSeconds, LiceGame myGame) {
			foreach (StudioTeleporter tele in mTeleporters) {
				tele.update(elapsedSeconds);
			}
			if (mMustShowInvalidImageMessage) {
				mMustShowInvalidImageMessage = false;
				// The game is paused before the dialog opens, and the dialog callback unpauses it
				// and re-centres the studio cursor.
				myGame.pauseGame();

				myGame.Dialogs.showDialog(
					new LiceGameConfirmDialog(Properties.Resources.invalidImageDialog_title, Properties.Resources.invalidImageDialog_msg, false, false, myGame, delegate(int choice) {
						//! Note that we intentionally don't unpause the game while the dialog is up!  We can unpause it when the dialog closes...
						myGame.unpauseGame();
						myGame.Studio.initCursorPos();
						return;
					}
				));
			}
		}

		//! This will return false if the thumbnail data has not been initialized yet, and we're loading
		//! a background image for a freshly loaded doodle.
		public bool draw(SpriteBatch spriteBatch, Matrix zoomShrinkMatrix, Matrix viewTranslateMatrix, bool showHighlights, float zoom, DoodleStudio.SelectMode selectMode) {
			if (mMustLoadBackground) { //! let the drawn loading message bypass this check
				mMustLoadBackground = false;

				//! draw a "loading screen"
				spriteBatch.GraphicsDevice.Clear(Color.White);
				if (mBackgroundImageName != null) {
					spriteBatch.Begin();
					mLoadingMessage.draw();
					spriteBatch.End();
				}

				return false;
			}

			// Builds the background lazily, with the full viewport backed up before
			// LargeTexture.init and restored after it.
			if (!mHasBackground && mBackgroundImageName != null) {
				try {
					Texture2D oldBackbufferTexture = mMyGame.backupFullViewport();
					LargeTexture.sUserDoodleBackground.init(mBackgroundImageData, mBackgroundImageName, (LiceGame)mMyGame);
					mMyGame.restoreFullViewport(oldBackbufferTexture);
					mHasBackground = true;
				} catch (LargeTexture.InvalidImageException) {
					mBackgroundImageName = null;
					mBackgroundImageData = null;
					mHasBackground = false;
					mMustShowInvalidImageMessage = true;
				}
			}

			// Background, elements and teleporters use zoom and translation together. Lice use
			// only the translation and get zoom as an argument, so they are sized by
			// getShrunkPosRect and their own draw code.
			Matrix matrix = zoomShrinkMatrix * viewTranslateMatrix;
			drawBackgroundAndElems(spriteBatch, matrix, showHighlights, selectMode);

			// BUGS mode hides teleporters and elements, ELEMENTS mode hides lice, and any other
			// mode such as ALL shows both.
			if (selectMode != DoodleStudio.SelectMode.BUGS) {
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, matrix);
				spriteBatch.GraphicsDevice.SamplerStates[0].MipMapLevelOfDetailBias = -0.5f;
				foreach (StudioTeleporter tele in mTeleporters) {
					if (showHighlights) {
						if (tele.Selected) {
							spriteBatch.Draw(mHighlightTexture.Asset, tele.PosRect, SELECTED_COLOR);
						}
						else if (tele.Highlighted) {
							spriteBatch.Draw(mHighlightTexture.Asset, tele.PosRect, HIGHLIGHT_COLOR);
						}
					}
					if (tele.MyType == StudioTeleporter.Type.ENTRY) {
						// The connection is drawn only from the entry side, so each pair gets one
						// line, drawn when either end is selected.
						if (tele.Selected || tele.Buddy.Selected) {
							//! draw the connection line from the entry to the exit
							Vector2 pos = tele.Pos;
							Vector2 connectLine = tele.Buddy.Pos - pos;
							float connectLength = connectLine.Length();
							// The scale puts the length on the texture's Y axis, so the rotation
							// is offset by -PiOver2 to lay that axis along the connection. With
							// the entry at (0,0) and the exit at (300,0), the line is centred at
							// (150,0) and is 300 long, and the arrow sits at (80,0).
							float angle = Util.calcRotationAsRad(connectLine.X, connectLine.Y);

							//! draw a line from this part to the buddy part
							spriteBatch.Draw(mHighlightTexture.Asset,
								pos + (connectLine / 2),
								null,
								TELEPORT_LINE_COLOR,
								angle - MathHelper.PiOver2,
								new Vector2(32, 32),
								new Vector2(TELEPORT_LINE_THICKNESS, connectLength) * TELEPORT_LINE_SCALE_FACTOR,
								SpriteEffects.None,
								0);

							//! draw an arrow pointing from the teleport entry to the teleport exit
							if (connectLength > 100) {
								// Only for connections longer than 100 pixels; the arrow is placed
								// 80 pixels from the entry along the unit direction.
								Vector2 arrowPos = pos + ((connectLine / connectLength) * 80);
								spriteBatch.Draw(mIconTexture.Asset, arrowPos, TELEPORT_ARROW_SOURCE_RECT, TELEPORT_ARROW_COLOR, angle, TELEPORT_ARROW_ORIGIN, 1, SpriteEffects.None, 0);
							}
						}
					}
					tele.draw(spriteBatch);
				}
				spriteBatch.End();
			}
			if (selectMode != DoodleStudio.SelectMode.ELEMENTS) {
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, viewTranslateMatrix);
				foreach (StudioLouse louse in mLice) {
					if (showHighlights) {
						if (louse.Selected) {
							spriteBatch.Draw(mHighlightTexture.Asset, louse.getShrunkPosRect(zoom), SELECTED_COLOR);
						} else if (louse.Highlighted) {
							spriteBatch.Draw(mHighlightTexture.Asset, louse.getShrunkPosRect(zoom), HIGHLIGHT_COLOR);
						}
					}
					louse.draw(spriteBatch, zoom);
				}
				spriteBatch.End();
			}

			return true;
		}

		/// <summary>
		/// Shared by the studio view and by drawThumbnail. The screen is cleared to black under a
		/// background image and to white without one, and the element groups are drawn in z-order
		/// (oil paint, elements, gravity invert, poison), which getUppermostElemUnderMouse checks
		/// in reverse.
		/// </summary>
		public void drawBackgroundAndElems(SpriteBatch spriteBatch, Matrix drawMatrix, bool showHighlights, DoodleStudio.SelectMode selectMode) {
			spriteBatch.GraphicsDevice.Clear(mHasBackground ? Color.Black : Color.White);

			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, drawMatrix);
			spriteBatch.GraphicsDevice.RenderState.SourceBlend = Blend.One;		//! Strictly speaking, this doesn't need to be set here, since it's the default state, but we set it back to
																				//! One after the gravity invert drawing code draws the doodle elements anyway, and if we don't set it back
																				//! to it here, gravity invert elements get COMPLETELY INVISIBLE after drawing them once, which is not what we
																				//! want.
			spriteBatch.GraphicsDevice.SamplerStates[0].MipMapLevelOfDetailBias = -0.5f;

			if (mHasBackground) {
				LargeTexture.sUserDoodleBackground.draw(spriteBatch);
			}

			if (selectMode != DoodleStudio.SelectMode.BUGS) {
				foreach (StudioOilPaint elem in mOilPaint) {
					drawElem(spriteBatch, elem, showHighlights);
				}
				foreach (DoodleElemBase elem in mElems) {
					drawElem(spriteBatch, elem, showHighlights);
				}
				foreach (LineElem elem in mGravityInvertElems) {
					drawElem(spriteBatch, elem, showHighlights);
				}

				//! we draw the poison elements last so they appear on top of other doodle elements 
				//! like other poison elements, honey, and gravity invert lines.
				foreach (LineElem elem in mPoisonElems) {
					drawElem(spriteBatch, elem, showHighlights);
				}
			}

			spriteBatch.End();
		}

		/// <summary>
		/// The highlight quad is drawn before the element, so it sits underneath it, and it uses
		/// the element's position and rotation with the texture centre (32,32) as origin, scaled by
		/// getHighlightScale.
		/// </summary>
		private void drawElem(SpriteBatch spriteBatch, DoodleElemBase elem, bool showHighlights) {
			if (showHighlights) {
				if (elem.Selected) {
					spriteBatch.Draw(mHighlightTexture.Asset, elem.Pos, null, SELECTED_COLOR_PREMUL, elem.Rotation, new Vector2(32, 32),
									 elem.getHighlightScale(), SpriteEffects.None, 0);
				}
				else if (elem.Highlighted) {
					spriteBatch.Draw(mHighlightTexture.Asset, elem.Pos, null, HIGHLIGHT_COLOR_PREMUL, elem.Rotation, new Vector2(32, 32),
									 elem.getHighlightScale(), SpriteEffects.None, 0);
				}
			}

			elem.draw(spriteBatch, Vector2.Zero);
		}

		/// <summary>
		/// Drops the old bytes and flags a reload, so the next draw shows the loading screen with
		/// the background-image text and then decodes the new file.
		/// </summary>
		public void setNewBackgroundImage(String backgroundImageName) {
			mBackgroundImageName = backgroundImageName;
			mHasBackground = false;
			mBackgroundImageData = null;
			mMustLoadBackground = true;
			mLoadingMessage.Lines.getLastLine().getLastText().Text = Properties.Resources.studio_msg_loadingBackgroundImage;
			sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
		}

		//! returns false if too many elements
		public bool addElem(DoodleElemBase elem) {
			if (mElems.Count + mPoisonElems.Count + mGravityInvertElems.Count + mOilPaint.Count >= MAX_ELEM_COUNT) {
				return false;
			}

			if (elem is DoodleElem || (elem is LineElem && ((LineElem)elem).MyType == LineElem.Type.STANDARD)) {
				mElems.Add(elem);
			} else if (elem is StudioOilPaint) {
				mOilPaint.Add((StudioOilPaint) elem);
			} else if (((LineElem)elem).MyType == LineElem.Type.POISON) {
				mPoisonElems.Add((LineElem)elem);
			} else {
				mGravityInvertElems.Add((LineElem)elem);
			}
			sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);

			return true;
		}

		/// <summary>
		/// The cap depends on the current teleporter pairs through getMaxLouseCount. The first
		/// louse becomes blue; later ones are inserted just before the last entry so the blue louse
		/// stays at the end. For example, [A(blue)] plus B gives [B, A(blue)]. Returns null when
		/// full.
		/// </summary>
		public StudioLouse addLouse(Vector2 pos, Louse.Dir dir, LiceGame myGame) {
			if (mLice.Count < getMaxLouseCount()) {
				StudioLouse louse = new StudioLouse(pos, dir, myGame);
				if (mLice.Count == 0) {
					louse.setIsBlueLouse();
					mLice.Add(louse);
				} else {
					mLice.Insert(mLice.Count - 1, louse);
				}

				sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
				return louse;
			}
			return null;
		}

		//! if there's not room for the teleporters, just return null
		public StudioTeleporter[] addTeleporterPair(Vector2 centerPos, LiceGame myGame) {
			// Places the pair 200 pixels apart around the centre; a centre of (500,300) gives an
			// entry at (400,300) and an exit at (600,300).
			return addTeleporterPair(new Vector2(centerPos.X - 100, centerPos.Y), new Vector2(centerPos.X + 100, centerPos.Y), myGame);
		}

		public StudioTeleporter[] addTeleporterPair(Vector2 entryPos, Vector2 exitPos, LiceGame myGame) {
			// The pair cap depends on the current lice count through getMaxTeleportCount; the
			// entry is always stored before its exit.
			if (mTeleporters.Count / 2 < getMaxTeleportCount()) {
				StudioTeleporter[] teles = new StudioTeleporter[2];
				teles[0] = new StudioTeleporter(StudioTeleporter.Type.ENTRY, entryPos, myGame);
				teles[1] = new StudioTeleporter(StudioTeleporter.Type.EXIT, exitPos, myGame);

				teles[0].Buddy = teles[1];
				teles[1].Buddy = teles[0];

				//! for easier outputting at run-time, we put in the teleporter pairs sequentially.
				mTeleporters.Add(teles[0]);
				mTeleporters.Add(teles[1]);

				sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
				return teles;
				
			}
			return null;
		}

		/// <summary>
		/// Deleting either teleporter also deletes its buddy, so pairs are never split. After any
		/// deletion the last louse is re-marked blue, so removing the blue louse promotes the new
		/// last one. The change is reported even when nothing matched.
		/// </summary>
		public void deleteElemOrLouseOrTeleporter(ElemBase elem) {
			if (elem is DoodleElem) {
				mElems.Remove(((DoodleElem) elem));
			} else if (elem is StudioOilPaint) {
				mOilPaint.Remove((StudioOilPaint)elem);
			} else if (elem is LineElem) {
				if (((LineElem) elem).MyType == LineElem.Type.STANDARD) {
					mElems.Remove(((DoodleElemBase)elem));
				} else if (((LineElem) elem).MyType == LineElem.Type.POISON) {
					mPoisonElems.Remove(((LineElem) elem));
				} else {
					mGravityInvertElems.Remove(((LineElem) elem));
				}
			} else if (elem is StudioLouse) {
				mLice.Remove(((StudioLouse) elem));
			} else if (elem is StudioTeleporter) {
				mTeleporters.Remove(((StudioTeleporter) elem));
				mTeleporters.Remove(((StudioTeleporter)elem).Buddy);
			}

			if (mLice.Count > 0) {
				mLice[mLice.Count - 1].setIsBlueLouse();
			}
			sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
		}

		public ElemBase getUppermostElemUnderMouse(Vector2 cursorPos) {
			//! we need to examine the elements in REVERSE order, since they are drawn in "forward" order and we
			//! want the one on top!
			//
			//! first check lice
			for (int i = mLice.Count - 1; i >= 0; i--) {
				StudioLouse louse = mLice[i];
				if (louse.PosRect.Contains((int) cursorPos.X, (int) cursorPos.Y)) {
					return louse;
				}
			}

			//! then teleporters
			for (int i = mTeleporters.Count - 1; i >= 0; i--) {
				StudioTeleporter tele = mTeleporters[i];
				if (tele.PosRect.Contains((int)cursorPos.X, (int)cursorPos.Y)) {
					return tele;
				}
			}

			//! then poison elements
			for (int i = mPoisonElems.Count - 1; i >= 0; i--) {
				LineElem elem = mPoisonElems[i];
				// Moves the cursor into the element's unrotated frame around Pos before the
				// axis-aligned PosRect test. With rotation 0, a cursor 10 pixels right of Pos
				// tests the point 10 pixels left of Pos.
				Vector2 transPos = elem.Pos + Vector2.Transform(elem.Pos - cursorPos, Matrix.CreateRotationZ(-elem.Rotation));
				if (elem.PosRect.Contains((int) transPos.X, (int) transPos.Y)) {
					return elem;
				}
			}

			//! then gravity invert elements
			for (int i = mGravityInvertElems.Count - 1; i >= 0; i--) {
				LineElem elem = mGravityInvertElems[i];
				Vector2 transPos = elem.Pos + Vector2.Transform(elem.Pos - cursorPos, Matrix.CreateRotationZ(-elem.Rotation));
				if (elem.PosRect.Contains((int)transPos.X, (int)transPos.Y)) {
					return elem;
				}

			}

			//! next are doodle elements
			for (int i = mElems.Count - 1; i >= 0; i--) {
				DoodleElemBase elem = mElems[i];
				Vector2 transPos = elem.Pos + Vector2.Transform(elem.Pos - cursorPos, Matrix.CreateRotationZ(-elem.Rotation));
				if (elem.PosRect.Contains((int) transPos.X, (int) transPos.Y)) {
					return elem;
				}
			}

			//! finally, oil paint
			for (int i = mOilPaint.Count - 1; i >= 0; i--) {
				StudioOilPaint elem = mOilPaint[i];
				Vector2 transPos = elem.Pos + Vector2.Transform(elem.Pos - cursorPos, Matrix.CreateRotationZ(-elem.Rotation));
				if (elem.PosRect.Contains((int)transPos.X, (int)transPos.Y)) {
					return elem;
				}
			}

			return null;
		}

		/// <summary>
		/// These return struct enumerators rather than the lists; EnumeratorForeach lets callers
		/// run foreach over them.
		/// </summary>
		public List<DoodleElemBase>.Enumerator getElems() {
			return mElems.GetEnumerator();
		}

		public List<LineElem>.Enumerator getPoisonElems() {
			return mPoisonElems.GetEnumerator();
		}

		public List<LineElem>.Enumerator getGravityInvertElems() {
			return mGravityInvertElems.GetEnumerator();
		}

		public List<StudioOilPaint>.Enumerator getOilPaint() {
			return mOilPaint.GetEnumerator();
		}

		/// <summary>
		/// Counts the same four lists that addElem caps at MAX_ELEM_COUNT.
		/// </summary>
		public int getTotalElemCount() {
			return mElems.Count + mPoisonElems.Count + mGravityInvertElems.Count + mOilPaint.Count;
		}

		public List<StudioLouse>.Enumerator getLice() {
			return mLice.GetEnumerator();
		}

		public int getLiceCount() {
			return mLice.Count;
		}

		public List<StudioTeleporter>.Enumerator getTeleporters() {
			return mTeleporters.GetEnumerator();
		}

		/// <summary>
		/// Pairs, because mTeleporters holds both halves of each pair.
		/// </summary>
		public int getTeleporterPairCount() {
			return mTeleporters.Count / 2;
		}

		public bool supportsSimpleUpdate() {
			/// For purposes of the DLC, simple update is from the point of view of
			/// the doodle urgency.  Essentially, we are worried about whether this
			/// doodle does anything that we can't handle on iPod.  1) poison doesn't work
			/// on iPod, and 2) teleport contents appear in a strange order, which breaks
			/// the DLC storyline.
			return mTeleporters.Count == 0 && mPoisonElems.Count == 0;
		}

		/// <summary>
		/// Only mElems is scanned, since honey is only ever a DoodleElem.
		/// </summary>
		public bool hasHoney() {
			foreach (DoodleElemBase elem in mElems) {
				if (elem.IsHoney) {
					return true;
				}
			}
			return false;
		}

		//! This does the work of initializing the render target, and drawing the background texture
		//! into it.
		//! The buffer that comes out of this is passed to the active LiceWorld in order to draw
		//! the normal play of the doodle.
		public void prepareForPlay(SpriteBatch spriteBatch) {
			if (!mHasBackground && mBackgroundImageName != null) {
				try {
					LargeTexture.sUserDoodleBackground.init(mBackgroundImageData, mBackgroundImageName, (LiceGame) mMyGame);
					mHasBackground = true;
				} catch (LargeTexture.InvalidImageException) {
					mBackgroundImageName = null;
					mBackgroundImageData = null;
					mHasBackground = false;
				}
			}

			// A decoration-only background is hidden while sDoodleTexture is built for play, and
			// the texture is rebuilt with it at the end.
			bool oldHasBackground = mHasBackground;
			if (mBackgroundIsDecorationOnly) {
				mHasBackground = false;
			}

			LargeTexture.sDoodleTexture.init(this, (LiceGame) mMyGame);

			// Scales studio coordinates by 1/3 down to the playfield.
			Matrix viewTranslateMatrix = Matrix.CreateScale(1 / 3.0f);

			GraphicsDevice graphics = spriteBatch.GraphicsDevice;
#pragma warning disable 168
			//! Render the honey drop-shapes into the honey render target texture
			graphics.SetRenderTarget(0, LiceGame.sRenderTarget);
			graphics.DepthStencilBuffer = sDoodleDataStencilBuffer;
			graphics.Clear(Color.TransparentBlack);
			graphics.RenderState.StencilEnable = true;

			mInkEffect.Asset.CurrentTechnique = mInkEffect.Asset.Techniques["Honey"];
			mInkEffect.Asset.Begin();

			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
			graphics.SamplerStates[0].MipFilter = TextureFilter.None;
			// Pixels pass only while their stencil value is 0 and are incremented when drawn, so
			// each pixel takes honey once and overlapping honey shapes do not stack.
			graphics.RenderState.StencilFunction = CompareFunction.Equal;
			graphics.RenderState.ReferenceStencil = 0;
			graphics.RenderState.StencilPass = StencilOperation.Increment;

			mInkEffect.Asset.CurrentTechnique.Passes[0].Begin();

			foreach (DoodleElemBase elem in mElems) {
				//! we need to draw the honey before the honey pot
				if (elem.IsHoney) {
					Rectangle sourceRect = ((DoodleElem) elem).HoneyRect;
					Vector2 pos = elem.Pos / 3.0f;

					// Converts to playfield pixels, centres the honey source rectangle, rounds to
					// whole pixels, then shifts 1 pixel by flip direction and 1 pixel up. For
					// example, Pos (300,150) with a 20x10 rectangle gives (90 ± 1, 44).
					int offsetAdjust = elem.SpriteEffects == SpriteEffects.FlipHorizontally ? 1 : -1;
					pos.X = (int) Math.Round(pos.X - (sourceRect.Width / 2)) + offsetAdjust;
					pos.Y = (int) Math.Round(pos.Y - (sourceRect.Height / 2)) - 1;

					//! do everything with pixel shader 2.0 / DX9

					spriteBatch.Draw(mHoneyPotsTexture.Asset, pos, sourceRect,
									 Color.White, 0, Vector2.Zero, 1, elem.SpriteEffects, 0);
				}
			}
			mInkEffect.Asset.CurrentTechnique.Passes[0].End();
			spriteBatch.End();
			mInkEffect.Asset.End();

			// Oil paint is drawn with the NoDraw technique under the same equal-to-0 and increment
			// stencil rule, so it only reaches pixels honey has not already claimed.
			if (mOilPaint.Count > 0) {
				mInkEffect.Asset.CurrentTechnique = mInkEffect.Asset.Techniques["NoDraw"];
				mInkEffect.Asset.Begin();

				spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);
				graphics.RenderState.SourceBlend = Blend.One;
				graphics.SamplerStates[0].MipMapLevelOfDetailBias = -0.5f;
				graphics.RenderState.StencilFunction = CompareFunction.Equal;
				graphics.RenderState.ReferenceStencil = 0;
				graphics.RenderState.StencilPass = StencilOperation.Increment;

				mInkEffect.Asset.CurrentTechnique.Passes[0].Begin();

				foreach (StudioOilPaint elem in mOilPaint) {
					elem.drawForPlay(spriteBatch);
				}
				mInkEffect.Asset.CurrentTechnique.Passes[0].End();
				spriteBatch.End();
				mInkEffect.Asset.End();
			}

			// Stencil testing is switched off and the buffer detached before the ink pass, so
			// later drawing ignores the honey marks.
			graphics.RenderState.StencilEnable = false;
			graphics.DepthStencilBuffer = null;

			//! Render the other doodle elements
			mInkEffect.Asset.CurrentTechnique = mInkEffect.Asset.Techniques["Ink"];
			mInkEffect.Asset.Begin();
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, viewTranslateMatrix);

			graphics.SamplerStates[0].MipFilter = TextureFilter.None;

			mInkEffect.Asset.CurrentTechnique.Passes[0].Begin();
			LargeTexture.sDoodleTexture.draw(spriteBatch);
			mInkEffect.Asset.CurrentTechnique.Passes[0].End();
			spriteBatch.End();
			mInkEffect.Asset.End();

			// Drawn with normal sprite blending after the ink; gravity-invert lines come first so
			// poison ends up on top.
			if (mPoisonElems.Count > 0 || mGravityInvertElems.Count > 0) {
				spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, viewTranslateMatrix);

				graphics.SamplerStates[0].MipFilter = TextureFilter.None;
				foreach (LineElem elem in mGravityInvertElems) {
					elem.draw(spriteBatch, Vector2.Zero);
				}
				foreach (LineElem elem in mPoisonElems) {
					elem.draw(spriteBatch, Vector2.Zero);
				}
				spriteBatch.End();
			}

			//! put a black line around the outside
			spriteBatch.Begin();
			// A 1-pixel black frame on the edges of the 1280x720 area.
			spriteBatch.Draw(mHighlightTexture.Asset, new Rectangle(0, 0, 1, 720), Color.Black);
			spriteBatch.Draw(mHighlightTexture.Asset, new Rectangle(1279, 0, 1, 720), Color.Black);
			spriteBatch.Draw(mHighlightTexture.Asset, new Rectangle(0, 0, 1280, 1), Color.Black);
			spriteBatch.Draw(mHighlightTexture.Asset, new Rectangle(0, 719, 1280, 1), Color.Black);
			spriteBatch.End();

#pragma warning restore 168

			// The back buffer must be restored before reading the render target's texture.
			mMyGame.restoreOriginalBackbufferRenderTarget();

			// Copies the WIDTH x HEIGHT corner of the render target into mDoodleData.
			LiceGame.sRenderTarget.GetTexture().GetData(0, new Rectangle(0, 0, PlayfieldBase.WIDTH, PlayfieldBase.HEIGHT), mDoodleData, 0, mDoodleData.Length);

			//! the mDoodleData field is now initialized with pre-multiplied alpha data in the array, for
			//! writing the doodle file.

			if (mShowDebugInk) {
				// Created lazily here; reInitAfterDeviceReset disposes it and sets it to null, so
				// it is rebuilt on the next debug render.
				if (sDoodleDataTexture == null) {
					sDoodleDataTexture = new Texture2D(mMyGame.GraphicsDevice, PlayfieldBase.WIDTH, PlayfieldBase.HEIGHT);
				}
				sDoodleDataTexture.SetData(mDoodleData);
			}

			if (mBackgroundIsDecorationOnly) {
				// Puts the background flag back and rebuilds sDoodleTexture so the studio view
				// shows the decoration again.
				mHasBackground = oldHasBackground;
				LargeTexture.sDoodleTexture.init(this, (LiceGame) mMyGame);
			}
		}

		//! This must be called after prepareForPlay
		public void drawThumbnail(SpriteBatch spriteBatch) {
			GraphicsDevice graphics = spriteBatch.GraphicsDevice;

			// Reuses the shared render target without a stencil buffer and draws everything at
			// 1/12 scale with no highlights; lice get a zoom of 3.
			graphics.SetRenderTarget(0, LiceGame.sRenderTarget);
			graphics.DepthStencilBuffer = null;

			Matrix viewTranslateMatrix = Matrix.CreateScale(THUMBNAIL_SCALE_FACTOR);

			drawBackgroundAndElems(spriteBatch, viewTranslateMatrix, false, DoodleStudio.SelectMode.ALL);

			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, viewTranslateMatrix);

			foreach (StudioTeleporter tele in mTeleporters) {
				tele.draw(spriteBatch);
			}

			foreach (StudioLouse louse in mLice) {
				louse.draw(spriteBatch, 3f);
			}
			
			spriteBatch.End();

			mMyGame.restoreOriginalBackbufferRenderTarget();

			// Reads the 320x180 corner into mThumbnailData, which saveData writes first in the
			// file.
			LiceGame.sRenderTarget.GetTexture().GetData(0, new Rectangle(0, 0, THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT), mThumbnailData, 0, mThumbnailData.Length);
		}

		/// <summary>
		/// Applies to mElems and mOilPaint only. Selected items are pulled out scanning backwards,
		/// so they are collected in reverse. A positive dir moves them to the top in their original
		/// order; any other dir moves them to the bottom. For [A,B,C,D] with B and D selected, a
		/// positive dir gives [A,C,B,D] and a negative one gives [B,D,A,C].
		/// </summary>
		public void changeZOrder(int dir) {
			List<ElemBase> selectedElems = new List<ElemBase>();
			for (int i = mElems.Count - 1; i >= 0; i--) {
				if (mElems[i].Selected) {
					selectedElems.Add(mElems[i]);
					mElems.RemoveAt(i);
				}
			}

			if (selectedElems.Count > 0) {
				//! change the z-order
				if (dir > 0) {
					//! extremely clumsy remove and insert.
					for (int i = selectedElems.Count - 1; i >= 0; i--) {
						mElems.Add((DoodleElemBase) selectedElems[i]);
					}
				}
				else {
					for (int i = 0; i < selectedElems.Count; i++) {
						mElems.Insert(0, (DoodleElemBase) selectedElems[i]);
					}
				}
				// Reported whenever anything was selected, even if the order ends up the same.
				sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
			}
			
			selectedElems.Clear();
			for (int i = mOilPaint.Count - 1; i >= 0; i--) {
				if (mOilPaint[i].Selected) {
					selectedElems.Add(mOilPaint[i]);
					mOilPaint.RemoveAt(i);
				}
			}

			if (selectedElems.Count > 0) {
				//! change the z-order
				if (dir > 0) {
					//! extremely clumsy remove and insert.
					for (int i = selectedElems.Count - 1; i >= 0; i--) {
						mOilPaint.Add((StudioOilPaint)selectedElems[i]);
					}
				}
				else {
					for (int i = 0; i < selectedElems.Count; i++) {
						mOilPaint.Insert(0, (StudioOilPaint)selectedElems[i]);
					}
				}
				sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
			}
		}

		/// <summary>
		/// Starts from the value for the single highest-ranked feature present, in the precedence
		/// gravity invert, oil paint, teleporters, poison, ink limit. It is then raised to the
		/// largest DoodleIndex among DoodleElems; for example, teleporters plus a DoodleIndex of 15
		/// give max(12,15) = 15.
		/// </summary>
		public int getMinLevelRequired() {
			int levelRequired;
			if (mGravityInvertElems.Count > 0) {
				levelRequired = 16;
			} else if (mOilPaint.Count > 0) {
				levelRequired = 14;
			} else if (mTeleporters.Count > 0) {
				levelRequired = 12;
			} else if (mPoisonElems.Count > 0) {
				levelRequired = 10;
			} else if (mInkLimit > 0) {
				levelRequired = 8;
			} else {
				levelRequired = 0;
			}
			foreach (DoodleElemBase elem in mElems) {
				if (elem is DoodleElem) {
					levelRequired = Math.Max(levelRequired, ((DoodleElem)elem).DoodleIndex);
				}
			}

			return levelRequired;
		}
		
		/// <summary>
		/// Updates the table-of-contents entry, then queues saving. A DLC doodle queues only a
		/// separate record save object, not the doodle itself. The watcher is reset once saving is
		/// queued.
		/// </summary>
		public void saveDoodle() {
			((LiceGame) mMyGame).DoodleTOC.updateEntry(mGuid, this);
			if (mIsDLC) {
				//! We must save the record info in a new DLCDoodleRecordSaveData instance, because
				//! we don't save it when the DLC doodle is uploaded.
				DLCDoodleRecordSaveData record = new DLCDoodleRecordSaveData(mGuid, (LiceGame) mMyGame);
				record.initRecords(this);
				mMyGame.SaveWorker.addSaveClient(record);
			} else {
				mMyGame.SaveWorker.addSaveClient(this);
			}
			sChangeWatcher.reset();
		}

		/// <summary>
		/// Reports a record change only when the time or the holder actually differs.
		/// </summary>
		public void setNewRecord(TimeSpan time, string name) {
			if (mRecordTime != time || mRecordHolder != name) {
				mRecordTime = time;
				mRecordHolder = name;
				sChangeWatcher.notifyRecordChange();
			}
		}

		/// <summary>
		/// Uses the first table row whose pair count is at least the current pair count: 0 pairs
		/// allow 2000 lice, 5 pairs allow 1400, and 9 pairs fall in the (850, 11) row and allow
		/// 850. Past the table, it uses the last row.
		/// </summary>
		public int getMaxLouseCount() {
			int teleportCount = mTeleporters.Count / 2;
			for (int i = 0; i < MAX_LOUSE_AND_TELEPORT_COUNTS.Length; i++) {
				if (teleportCount <= MAX_LOUSE_AND_TELEPORT_COUNTS[i].Right) {
					return MAX_LOUSE_AND_TELEPORT_COUNTS[i].Left;
				}
			}
			return MAX_LOUSE_AND_TELEPORT_COUNTS[MAX_LOUSE_AND_TELEPORT_COUNTS.Length - 1].Left;
		}
		/// <summary>
		/// Returns the pair count of the row before the matching one, that is, the count to get
		/// down to for the next larger lice cap. With 5 pairs the match is (1400, 5), so it returns
		/// 4, where 1600 lice are allowed. The first row returns its own value, 2.
		/// </summary>
		public int getTeleportCountThresholdForMoreLice() {
			int teleportCount = mTeleporters.Count / 2;
			for (int i = 0; i < MAX_LOUSE_AND_TELEPORT_COUNTS.Length; i++) {
				if (teleportCount <= MAX_LOUSE_AND_TELEPORT_COUNTS[i].Right) {
					return i > 0 ? MAX_LOUSE_AND_TELEPORT_COUNTS[i - 1].Right : MAX_LOUSE_AND_TELEPORT_COUNTS[0].Right;
				}
			}
			return MAX_LOUSE_AND_TELEPORT_COUNTS[MAX_LOUSE_AND_TELEPORT_COUNTS.Length - 1].Right;
		}

		/// <summary>
		/// Scans from the end for the last row whose lice count is at least the current count: 1000
		/// lice allow 7 pairs, 1001 allow 6, and 250 allow 50. More than 2000 lice fall back to the
		/// first row's 2.
		/// </summary>
		public int getMaxTeleportCount() {
			int liceCount = mLice.Count;
			for (int i = MAX_LOUSE_AND_TELEPORT_COUNTS.Length - 1; i >= 0; i--) {
				if (liceCount <= MAX_LOUSE_AND_TELEPORT_COUNTS[i].Left) {
					return MAX_LOUSE_AND_TELEPORT_COUNTS[i].Right;
				}
			}
			return MAX_LOUSE_AND_TELEPORT_COUNTS[0].Right;
		}

		/// <summary>
		/// Returns the next row's lice count, the count to get down to for more pairs. With 1000
		/// lice the match is (1000, 7), so it returns 900, where 8 pairs are allowed. The last row
		/// returns its own 300.
		/// </summary>
		public int getLiceCountThresholdForMoreTeleports() {
			int liceCount = mLice.Count;
			for (int i = MAX_LOUSE_AND_TELEPORT_COUNTS.Length - 1; i >= 0; i--) {
				if (liceCount <= MAX_LOUSE_AND_TELEPORT_COUNTS[i].Left) {
					return i < MAX_LOUSE_AND_TELEPORT_COUNTS.Length - 1 ? MAX_LOUSE_AND_TELEPORT_COUNTS[i + 1].Left : MAX_LOUSE_AND_TELEPORT_COUNTS[MAX_LOUSE_AND_TELEPORT_COUNTS.Length - 1].Left;
				}
			}
			return MAX_LOUSE_AND_TELEPORT_COUNTS[0].Left;
		}

		public void restoreBackgroundImageTextureAfterDeviceReset(LargeTexture backgroundTexture, LiceGame myGame) {
			// Does nothing when no stored bytes exist, as after setNewBackgroundImage or for a
			// doodle without a background.
			if (mBackgroundImageData != null) {
				//! Re-init the background texture
				backgroundTexture.init(mBackgroundImageData, null, myGame);
			}
		}

		public static string createFileName(Guid guid) {
			return createFileName(guid, ".sav");
		}

		public static string createFileName(Guid guid, string suffix) {
			return FILENAME + guid + suffix;
		}

		public static void initDepthBuffer(GraphicsDevice graphics) {
			sDoodleDataStencilBuffer = new DepthStencilBuffer(graphics, 2048, 2048, DepthFormat.Depth24Stencil8);
		}

		//! The depth buffers need to be reinitialized onDeviceReset
		public static void reInitAfterDeviceReset(GraphicsDevice graphics) {
			if (sDoodleDataTexture != null) {
				sDoodleDataTexture.Dispose();
			}
			sDoodleDataTexture = null;
			if (sDoodleDataStencilBuffer != null) {
				sDoodleDataStencilBuffer.Dispose();
			}
			initDepthBuffer(graphics);
		}
	}

	// lets foreach run over the List<T>.Enumerator that the get...() methods above return
	static class EnumeratorForeach {
		/// <summary>
		/// Returns its argument, so foreach walks that enumerator copy from its current position.
		/// </summary>
		public static List<T>.Enumerator GetEnumerator<T>(this List<T>.Enumerator e) { return e; }
	}
}
