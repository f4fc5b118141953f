/*
 * Runs the level editor screen in which the user arranges a doodle. Each frame, Update reads the
 * keyboard and mouse and converts the mouse into canvas coordinates. It lets the side buttons take
 * clicks; otherwise it routes input to selecting, moving, rotating, rubber-band selection or
 * placing lice. Draw renders the doodle, the side buttons, the cursor and the fade. Most actions
 * work on the shared mSelectedElems list, which is kept in step with each element's Selected flag.
 * Dialogs pause the game, and their callbacks unpause it and call initCursorPos so that stale
 * mouse state is not read as a fresh press. startStudio must run before the studio is updated or
 * drawn, and Play hands the doodle to a preparer that Draw drives until the doodle can run.
 */
using GameLib;
using GameLib.Animation;
using GameLib.Input;
using GameLib.SafeAsset;
using GameLib.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using talvidor.Properties;
using talvidor.UI;

namespace talvidor.Studio
{

    /// <summary>
    /// Screen component that holds the editor state: current tool, the mouse action in progress,
    /// selection and highlight lists, rotation bookkeeping, the zoom matrix and the side buttons.
    /// mZoom, mViewPos, mCursorPos, mLastMouse and the fade helpers come from the base class.
    /// </summary>
    public class DoodleStudio : PlayfieldBase
    {
        /// <summary>
        /// The doodle currently being edited; it stays null until startStudio has run.
        /// </summary>
        public UserDoodle Doodle
        {
            get { return mDoodle; }
        }

        /// <summary>
        /// Source rectangles in the louse pen sprite sheet for the louse-tool cursor, indexed by
        /// the zoom level that Draw computes (0, 1 or 2).
        /// </summary>
        public static readonly Rectangle[] LOUSE_CURSOR_SOURCES = {
            new Rectangle(369, 324, 178, 212),  // Fast
	        new Rectangle(373, 6, 268, 316),    // Slow
	        new Rectangle(9, 10, 358, 421)      // Super Slow
        };
        /// <summary>
        /// Source rectangles in the same sheet for the 32 by 32 forbidden mark drawn when a louse
        /// cannot be placed, indexed by the same zoom level as LOUSE_CURSOR_SOURCES.
        /// </summary>
        public static readonly Rectangle[] LOUSE_FORBIDDEN_SOURCES = {
            new Rectangle(157, 431, 32, 32),    // Fast
	        new Rectangle(189, 431, 32, 32),    // Slow
	        new Rectangle(221, 431, 32, 32)     // Super Slow
        };

        /// <summary>
        /// State machine for a mouse drag. The START_MOVE variants wait for the first mouse
        /// movement, which turns them into MOVE; the two OR variants decide on button release what
        /// happens if the mouse did not move.
        /// </summary>
        private enum Action
        {
            NONE, START_MOVE, START_MOVE_OR_SELECT, START_MOVE_OR_UNSELECT, MOVE, ROTATE, RUBBER_SELECT
        }
        /// <summary>
        /// Order must match the slots of mSideButtons, because Update casts a button's array index
        /// straight to this enum. NONE sits past the last slot and means no button was clicked.
        /// </summary>
        private enum ButtonIndex
        {
            PLAY, PEN, LOUSE, PALETTE, TELEPORT, DELETE, COPY,
            FLIP_H, FLIP_V, TO_TOP, TO_BOTTOM, PROPERTIES, SAVE, HELP, EXIT,
            ARROW_UP_DOWN, NONE
        }
        /// <summary>
        /// Filter for what a click or rubber band may pick: BUGS limits it to lice, ELEMENTS
        /// excludes lice, and ALL takes everything.
        /// </summary>
        public enum SelectMode
        {
            ALL, BUGS, ELEMENTS
        };
        /// <summary>
        /// SELECT edits existing elements, and LOUSE places a new louse with each left click.
        /// </summary>
        private enum Tool
        {
            SELECT, LOUSE
        }

        /// <summary>
        /// Alpha step applied per frame to the side buttons, so a full fade from 0 to 1 takes 15
        /// frames.
        /// </summary>
        private const float SIDE_BUTTON_FADE_SPEED = 1f / 15f;

        /// <summary>
        /// Clip bounds handed to GameLib.Util.rectContainsRotatedRect for every rubber-band test
        /// against a rotated rectangle.
        /// </summary>
        private static readonly Vector2 RUBBER_SELECT_CLIP_MIN = Vector2.Zero;
        private static readonly Vector2 RUBBER_SELECT_CLIP_MAX = new Vector2(3836, 2156);

        /// <summary>
        /// Scale of mZoom / 3 that maps canvas units onto the screen. Canvas coordinates are three
        /// times screen coordinates at zoom 1, so the whole canvas fits on screen there.
        /// </summary>
        private Matrix mZoomShrinkMatrix;

        /// <summary>
        /// Current tool and current drag action. Update and Draw both branch on them, and Draw
        /// hides element highlighting while the action is MOVE.
        /// </summary>
        private Tool mTool;
        private Action mAction;
        private SelectMode mSelectMode;

        /// <summary>
        /// Canvas-space corner where the rubber band started, that is the cursor position times 3
        /// at the moment of the press.
        /// </summary>
        private Vector2 mRubberSelectStartPos;

        // All selected elements
        private List<ElemBase> mSelectedElems;
        /// <summary>
        /// Elements whose Highlighted flag this class set, kept so they can be cleared again before
        /// the next highlight.
        /// </summary>
        private List<ElemBase> mHighlightedElems;

        // Stuff for rotation
        // The elements' original positions (before the rotation started)
        private List<Vector2> mElemPositionsBeforeRotation;

        /// <summary>
        /// Total angle in radians applied since prepareForRotation. Each rotation step rotates the
        /// saved original positions by this total plus the new step, so drift does not build up.
        /// </summary>
        private float mAccumulatedRotation;
        /// <summary>
        /// Centre of the bounding box of the selected positions, computed once per rotation in
        /// prepareForRotation.
        /// </summary>
        private Vector2 mRotationOrigin;

        // Louse stuff
        private Louse.Dir mNewLouseDir;     // The direction a new louse that is created by the user directly in the studio will take

        // Sprites
        private SafeTexture2D mLouseSprite;                 // The louse sprite
        /// <summary>
        /// Sprite sheet that both LOUSE_CURSOR_SOURCES and LOUSE_FORBIDDEN_SOURCES index into.
        /// </summary>
        private SafeTexture2D mLousePenTexture;             // The louse pen cursor sprite sheet
        /// <summary>
        /// Stretched into 3-pixel bars to form the rubber selection border.
        /// </summary>
        private SafeTexture2D mLineTexture;                 // The texture used for the selection rectangle

        // The user doodle currenty edited by the studio
        private UserDoodle mDoodle;

        /// <summary>
        /// Non-null only between starting Play and the doodle being ready. While it is set, Update
        /// does nothing and Draw only advances the preparer.
        /// </summary>
        private UserDoodlePreparer mUserDoodlePreparer;

        // Side buttons
        private SideButton[] mSideButtons;
        /// <summary>
        /// Whether the buttons sit at the TOP or BOTTOM. It survives restarts of the studio because
        /// startStudio rebuilds the buttons with this value.
        /// </summary>
        private SideButton.Type mSideButtonType;
        /// <summary>
        /// Ranges from 0 to 3. Values above 1 draw as fully opaque, and Draw shows tool tips only
        /// when the clamped value is exactly 1.
        /// </summary>
        private float mSideButtonsAlpha;

        private bool mButtonPosToggled;    // Flags whether the side buttons were just toggled between TOP and BOTTOM (in the
                                           // last frame). If so suppress clicking on them once

        // Key binding
        private KeyControl mZoomInKey1 = KeyControl.getControl(Keys.Up);
        /// <summary>
        /// Each key is polled through isTriggered with the frame's elapsed time; the zoom pairs
        /// (Up/W and Down/S) act the same.
        /// </summary>
        private KeyControl mZoomInKey2 = KeyControl.getControl(Keys.W);
        private KeyControl mZoomOutKey1 = KeyControl.getControl(Keys.Down);
        private KeyControl mZoomOutKey2 = KeyControl.getControl(Keys.S);
        private KeyControl mEscapeKey = KeyControl.getControl(Keys.Escape);
        private KeyControl mDeleteKey = KeyControl.getControl(Keys.Delete);
        private KeyControl mAKey = KeyControl.getControl(Keys.A);
        private KeyControl mCKey = KeyControl.getControl(Keys.C);
        private KeyControl mFKey = KeyControl.getControl(Keys.F);
        private KeyControl mMKey = KeyControl.getControl(Keys.M);
        private KeyControl mPKey = KeyControl.getControl(Keys.P);
        private KeyControl mToTopKey = KeyControl.getControl(Keys.Home);
        private KeyControl mToBottomKey = KeyControl.getControl(Keys.End);
        /// <summary>
        /// Used only for louse placement, where isTriggered decides when a left click places a
        /// louse.
        /// </summary>
        private MouseButtonControl mLeftMouseButton = MouseButtonControl.getControl(MouseButtonControl.Bt.LEFT);

        /// <summary>
        /// Loads the three studio textures and creates the lists once. The side buttons and the
        /// doodle are set up later, in startStudio.
        /// </summary>
        public DoodleStudio(LiceGame myGame) : base(myGame)
        {
            mLouseSprite = SafeTexture2D.get("Images/Pen Without Ink Window", myGame.Content);
            mLousePenTexture = SafeTexture2D.get("Images/Studio/Pen Sprite Sheet - Louse-Pen", myGame.Content);
            mLineTexture = SafeTexture2D.get("Images/white", myGame.Content);

            mSelectedElems = new List<ElemBase>();
            mHighlightedElems = new List<ElemBase>();
            mElemPositionsBeforeRotation = new List<Vector2>();
            mSideButtonType = SideButton.Type.TOP;
        }

        /// <summary>
        /// Resets the view to the top-left at zoom 1 and builds the side buttons. Building the
        /// buttons must happen before show, because show calls setTool, which indexes mSideButtons.
        /// The doodle is created last, and Update skips every frame while mDoodle is still null.
        /// </summary>
        public void startStudio(Guid doodleGuid)
        {

            // Init canvas
            mViewPos = Vector3.Zero;
            mViewTranslateMatrix = Matrix.CreateTranslation(mViewPos);

            // Init zoom
            mZoom = 1;
            // mZoom is 1 here, so the canvas is drawn at one third scale.
            mZoomShrinkMatrix = Matrix.CreateScale(mZoom / 3f);

            initSideButtons(mSideButtonType);
            show(true);

            mDoodle = new UserDoodle(doodleGuid, false, mMyGame);
        }

        /// <summary>
        /// Makes the studio active again and resets the transient editing state: no action, fully
        /// visible buttons, select mode ALL, and the SELECT tool. With unselectCurrentSelection
        /// false, the existing selection survives the return to the studio.
        /// </summary>
        public void show(bool unselectCurrentSelection)
        {
            Visible = true;
            Enabled = true;

            initCursorPos();
            if (unselectCurrentSelection)
            {
                // A null element with unselectPrevious true just clears the whole selection.
                select(null, true);
            }
            highlight(null);
            // Auto-scroll speed comes from the local save data, so a change made elsewhere is
            // picked up on each show.
            setAutoScrollSpeed(mMyGame.LocalSaveData.AutoScrollSpeed);

            mAction = Action.NONE;
            mSideButtonsAlpha = 1;
            mSelectMode = SelectMode.ALL;

            setTool(Tool.SELECT);

            startFadeIn();
        }

        /// <summary>
        /// Stops both Update and Draw for this component without touching the doodle or the
        /// selection.
        /// </summary>
        public void hide()
        {
            Visible = false;
            Enabled = false;
        }

        /// <summary>
        /// Syncs mLastMouse and the stored scroll wheel value with the current mouse. A press or
        /// scroll that happened while a dialog was open is then not seen as a new edge or zoom
        /// step. mCursorPos is set to raw screen coordinates here, and the next Update converts it
        /// to canvas space.
        /// </summary>
        public void initCursorPos()
        {
            MouseState mouse = GameBase.getMouse();
            mLastMouse = mouse;

            mCursorPos = new Vector2(mouse.X, mouse.Y);
            mScrollWheelValue = mouse.ScrollWheelValue;
        }

        /// <summary>
        /// Per-frame input handling. Button hits are tested only while no drag is running.
        /// Otherwise the frame goes to one of four places, in priority order: the click-suppression
        /// after toggling the bar, a button action, space-drag panning, or auto-scroll plus tool
        /// handling plus key shortcuts.
        /// </summary>
        override public void Update(GameTime gameTime)
        {
            if (mUserDoodlePreparer != null)
            {
                // While the doodle is being prepared for play, all editing input is ignored.
                return;
            }

            if (updateFadeInOut())
            {
                // The game / level is still fading in or out
                return;
            }
            else if (mMyGame.isPaused() || mDoodle == null)
            {
                // The game is paused or we currently show a dialog
                return;
            }

            KeyboardState keyboard = Keyboard.GetState();
            MouseState mouse = GameBase.getMouse();
            // Taken before the zoom branch. While a zoom animation runs, zoom keys and wheel
            // movement are not read, but the wheel value is still stored below, so scrolling
            // during the animation is dropped.
            bool wasZooming = mZoomAnimation.isRunning();

            // The elapsed time drives the doodle, the zoom animation, the button updates and the
            // key repeat checks in isTriggered.
            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Do doodle stuff
            mDoodle.update(elapsedSeconds, mMyGame);

            // Update the select mode
            if (keyboard.IsKeyDown(Keys.B))
            {
                // The select mode is re-read every frame from held keys. Holding B limits picking
                // to lice, holding E excludes lice, and releasing both returns to ALL.
                mSelectMode = SelectMode.BUGS;
            }
            else if (keyboard.IsKeyDown(Keys.E))
            {
                mSelectMode = SelectMode.ELEMENTS;
            }
            else
            {
                mSelectMode = SelectMode.ALL;
            }

            // Check for zooming
            if (wasZooming)
            {
                // Update the zoom animation
                mZoomAnimation.update(elapsedSeconds);
            }
            else
            {
                // Check for zooming keys
                if (mZoomOutKey1.isTriggered(keyboard, elapsedSeconds) ||
                    mZoomOutKey2.isTriggered(keyboard, elapsedSeconds) ||
                    mouse.ScrollWheelValue < mScrollWheelValue)
                {
                    // Zoom out
                    changeZoom(-1); // 1 zoom step
                }
                else if (mZoomInKey1.isTriggered(keyboard, elapsedSeconds) ||
                         mZoomInKey2.isTriggered(keyboard, elapsedSeconds) ||
                         mouse.ScrollWheelValue > mScrollWheelValue)
                {
                    // Zoom in
                    changeZoom(+1); // 1 zoom step
                }
            }

            // Update the scroll wheel value
            mScrollWheelValue = mouse.ScrollWheelValue;

            // Update cursor position
            Vector2 lastCursorPos = mCursorPos;
            // Converts the screen mouse into canvas units at zoom 1. For example, with mViewPos
            // (-200, -100), zoom 2 and the mouse at (100, 50), mCursorPos becomes (150, 75), and
            // times 3 that is canvas point (450, 225).
            mCursorPos.X = (-mViewPos.X + mouse.X) / mZoom;
            mCursorPos.Y = (-mViewPos.Y + mouse.Y) / mZoom;

            // Check if a gui button was clicked
            ButtonIndex clickedButton = ButtonIndex.NONE;
            // Set when the mouse is over any button, hovering or clicking. It keeps tool handling
            // from also acting on a click meant for the bar.
            bool foundButton = false;
            // Buttons are not tested during a rubber band, move or rotation, so dragging across
            // the bar does not trigger them.
            if ((mAction != Action.RUBBER_SELECT) &&
                (mAction != Action.MOVE) &&
                (mAction != Action.ROTATE))
            {
                // Every button is updated even after one reports a click, so their hover states
                // stay current; if several report CLICKED, the last one wins.
                for (int i = 0; i < mSideButtons.Length; ++i)
                {
                    // Slots can be null, for example TELEPORT before level 12 is completed.
                    if (mSideButtons[i] != null)
                    {
                        SideButton.State state = mSideButtons[i].update(mouse, elapsedSeconds);
                        foundButton |= (state != SideButton.State.OUTSIDE);

                        if (state == SideButton.State.CLICKED)
                        {
                            clickedButton = (ButtonIndex)i;
                        }
                    }
                }

                // Update the side button's alpha
                if (mSideButtonsAlpha < 3)
                {
                    // Once the alpha passes 1 it jumps to 3, which stops further increments. Draw
                    // clamps it back to 1.
                    mSideButtonsAlpha += SIDE_BUTTON_FADE_SPEED;

                    if (mSideButtonsAlpha > 1)
                    {
                        mSideButtonsAlpha = 3;
                    }
                }
            }
            else
            {
                // Make the buttons disappear on top (for rotation)
                if (mSideButtonsAlpha > 0)
                {
                    // While dragging, the buttons fade out at the same rate and stop at 0.
                    mSideButtonsAlpha = Math.Max(0, mSideButtonsAlpha - SIDE_BUTTON_FADE_SPEED);
                }
            }

            // After the bar was toggled, everything else is skipped for as long as the left button
            // stays down. The frame after the release clears the flag, so the click that toggled
            // the bar cannot also land on the new layout.
            if (mButtonPosToggled)
            {
                mButtonPosToggled = (mouse.LeftButton == ButtonState.Pressed);
            }
            else if (clickedButton != ButtonIndex.NONE)
            {
                // Button clicked
                buttonClicked(clickedButton, keyboard);
            }
            // Don't scroll or allow editing while a button is (or was recently) down
            else if (keyboard.IsKeyDown(Keys.Space) &&
                      ((mouse.LeftButton == ButtonState.Pressed) ||
                       (mouse.RightButton == ButtonState.Pressed)))
            {
                // Check for view scrolling
                if (mZoom > 1)
                {
                    // Scroll by mouse
                    panCanvas(mouse.X - mLastMouse.X,
                               mouse.Y - mLastMouse.Y);
                    // mLastMouse advances only here while panning, so the next frame's delta is
                    // measured from this position.
                    mLastMouse = mouse;
                }
            }
            else
            {
                // Scrolling happens only above zoom 1. The factor (int)(mZoom - 1) is 1 at zoom 2
                // and 2 at zoom 3, and it is 0 while an animation is between 1 and 2, so there is
                // no auto-scroll then.
                if (mZoom > 1)
                {
                    float autoScrollX = 0;
                    float autoScrollY = 0;

                    // Auto scroll if mouse is at the border
                    if (mouse.X < AUTO_SCROLL_BORDER)
                    {
                        // A mouse near the left edge moves the view one way and a mouse near the
                        // right edge moves it the opposite way. The step is scaled by the user's
                        // auto-scroll speed.
                        autoScrollX = (AUTO_SCROLL_STEP*mAutoScrollSpeed)*(int)(mZoom-1);
                    }
                    else if (mouse.X > WIDTH - AUTO_SCROLL_BORDER)
                    {
                        autoScrollX = (-AUTO_SCROLL_STEP*mAutoScrollSpeed)*(int)(mZoom-1);
                    }
                    // Over the buttons, a separate top border width is used, so pointing at the
                    // bar does not have to scroll the view upward.
                    if (mouse.Y < (foundButton ? AUTO_SCROLL_BORDER_IN_BUTTONS : AUTO_SCROLL_BORDER))
                    {
                        autoScrollY = (AUTO_SCROLL_STEP*mAutoScrollSpeed)*(int)(mZoom-1);
                    }
                    else if (mouse.Y > HEIGHT - AUTO_SCROLL_BORDER)
                    {
                        autoScrollY = (-AUTO_SCROLL_STEP*mAutoScrollSpeed)*(int)(mZoom-1);
                    }
                    // The scroll amounts are truncated to whole pixels before panning.
                    panCanvas((int)autoScrollX, (int)autoScrollY);
                }

                // Tool actions and key shortcuts run only when the mouse is off the button bar.
                if (!foundButton)
                {
                    switch (mTool)
                    {
                        case Tool.SELECT: // User wants to select an element
                            handleSelect(keyboard, mouse, lastCursorPos);
                            break;

                        case Tool.LOUSE: // User wants to create a new louse in the studio
                            handleCreateLouse(mouse, elapsedSeconds);
                            break;
                    }

                    // Key inputs
                    if (mEscapeKey.isTriggered(keyboard, elapsedSeconds)) // Esc key
                    {
                        // The shortcuts form an else-if chain, so at most one of them acts per
                        // frame.
                        exitStudio();
                    }
                    else if (mDeleteKey.isTriggered(keyboard, elapsedSeconds)) // Delete key
                    {
                        deleteSelectedElems();
                    }
                    else if (mAKey.isTriggered(keyboard, elapsedSeconds)) // A key (for select all)
                    {
                        mMyGame.SoundBank.PlayCue("Dialog Change");
                        // Passing a null rectangle selects everything that matches the current
                        // select mode.
                        selectAll(true, null);
                    }
                    else if (mCKey.isTriggered(keyboard, elapsedSeconds)) // C key (for copy + paste)
                    {
                        copySelectedElems();
                    }
                    else if (mFKey.isTriggered(keyboard, elapsedSeconds)) // F key (for vertical flip)
                    {
                        flipSelectedElems(false);
                    }
                    else if (mMKey.isTriggered(keyboard, elapsedSeconds)) // M key (for horizontal flip)
                    {
                        flipSelectedElems(true);
                    }
                    else if (mPKey.isTriggered(keyboard, elapsedSeconds)) // P key (for palette)
                    {
                        // P opens the palette, just as the palette button does.
                        showPalette();
                    }
                    else if (mToTopKey.isTriggered(keyboard, elapsedSeconds)) // Home key (for changing z order)
                    {
                        mMyGame.SoundBank.PlayCue("Dialog Change");
                        mDoodle.changeZOrder(1);
                    }
                    else if (mToBottomKey.isTriggered(keyboard, elapsedSeconds)) // End key (for changing z order)
                    {
                        mMyGame.SoundBank.PlayCue("Dialog Change");
                        mDoodle.changeZOrder(-1);
                    }

                    // Update the old mouse state
                    mLastMouse = mouse;
                }
            }
        }

        /// <summary>
        /// Decides what a mouse press, drag or release does in the select tool. The decision
        /// depends on the previous frame's button state in mLastMouse, the element under the cursor
        /// and the held modifiers: Ctrl adds to the selection, Shift rotates, and S forces a rubber
        /// band. Left-button handling takes priority; the right button is read only when the left
        /// one is neither held nor just released.
        /// </summary>
        public void handleSelect(KeyboardState keyboard, MouseState mouse, Vector2 lastCursorPos)
        {
            bool addToSelection = keyboard.IsKeyDown(Keys.LeftControl) || keyboard.IsKeyDown(Keys.RightControl);
            // Shift turns a left-button drag into a rotation, and releasing Shift mid-drag turns
            // it back into a move.
            bool rotateSelection = keyboard.IsKeyDown(Keys.LeftShift) || keyboard.IsKeyDown(Keys.RightShift);

            // Get an element under the mouse
            ElemBase elem = mDoodle.getUppermostElemUnderMouse(mCursorPos * 3f);

            // Highlight an element under the mouse
            if (mAction != Action.RUBBER_SELECT)
            {
                // Hover highlighting is skipped while a rubber band is active, because the rubber
                // band manages the highlight list itself.
                highlight(elem);
            }

            // Element picking uses canvas coordinates, so mCursorPos is multiplied by 3 first.
            if (mouse.LeftButton == ButtonState.Pressed) // Left mouse button
            {
                // A left press this frame after a release last frame is the press edge.
                if (mLastMouse.LeftButton == ButtonState.Released)
                {
                    // Left mouse button was just pressed
                    if ((elem == null) || !elemMatchesSelectMode(elem) ||
                         keyboard.IsKeyDown(Keys.S))
                    {
                        // Deselect all
                        select(null, !addToSelection);

                        // Start rubber band selection
                        mAction = Action.RUBBER_SELECT;
                        // The press point is stored in canvas units, matching the rubber rectangle
                        // built later from mCursorPos * 3.
                        mRubberSelectStartPos = mCursorPos * 3f;
                    }
                    else if (rotateSelection)
                    {
                        // Select (and unselect other elems, if ctrl is not pressed)
                        select(elem, (!addToSelection) && (!elem.Selected));

                        // Start rotation
                        mAction = Action.ROTATE;
                        // Rotation positions are recorded only after the selection is final,
                        // because the saved positions are matched to mSelectedElems by index.
                        prepareForRotation();
                    }
                    else if (addToSelection)
                    {
                        // With Ctrl held, clicking an already selected element waits for the
                        // release: a click without movement unselects it, and a drag moves the
                        // whole selection.
                        if (elem.Selected)
                        {
                            // Do move on left button release if the element is allready selected
                            mAction = Action.START_MOVE_OR_UNSELECT;
                        }
                        else
                        {
                            // Select
                            select(elem, false);

                            // Do move immediately
                            mAction = Action.START_MOVE;
                        }
                    }
                    else
                    {
                        // Without Ctrl, clicking an already selected element keeps the group so it
                        // can be dragged together. Only a click without movement narrows the
                        // selection to this element.
                        if (elem.Selected)
                        {
                            // Do move on left button release if the element is allready selected
                            mAction = Action.START_MOVE_OR_SELECT;
                        }
                        else
                        {
                            // Select (and unselect other elems)
                            select(elem, true);

                            // Do move immediately
                            mAction = Action.START_MOVE;
                        }
                    }
                }
                else
                {
                    // Left mouse button is still pressed

                    Vector2 mouseDelta = mCursorPos - lastCursorPos;

                    // Only a real cursor change advances the state machine, so holding still does
                    // not turn a START action into MOVE.
                    if (mouseDelta.Length() > 0)
                    {
                        switch (mAction)
                        {
                            case Action.RUBBER_SELECT: // Update the rubber band selection
                                highlightAllInRubberRect();
                                break;

                            case Action.START_MOVE:
                            case Action.START_MOVE_OR_SELECT:
                            case Action.START_MOVE_OR_UNSELECT:
                                // The first movement commits the drag as a move, which cancels any
                                // pending select or unselect that would happen on release.
                                mAction = Action.MOVE;
                                moveSelectedElems(mouseDelta);
                                break;

                            case Action.MOVE: // Move elem(s)
                                moveSelectedElems(mouseDelta);
                                break;

                            case Action.ROTATE: // Rotate elem(s) (for left mouse button)
                                // Shift is re-checked every frame. Releasing it switches the drag
                                // to MOVE, and the next movement then translates the selection.
                                if (!rotateSelection)
                                {
                                    // The user revoked his op, so don't rotate
                                    mAction = Action.MOVE;
                                }
                                else
                                {
                                    // The rotation angle is the change since the previous cursor
                                    // position, measured around mRotationOrigin.
                                    rotateSelectedElems(lastCursorPos);
                                }
                                break;
                        }
                    }
                }
            }
            else if (mLastMouse.LeftButton == ButtonState.Pressed)
            {
                // Left mouse button was just released
                switch (mAction)
                {
                    // On release the band's content is selected. Without Ctrl it replaces the
                    // selection; with Ctrl it adds to it.
                    case Action.RUBBER_SELECT: // Select everything in the rectangle (for left mouse button)
                        selectAllInRubberRect(!addToSelection);
                        break;

                    // Reached only if the mouse never moved after pressing on an already selected
                    // element; the selection is reduced to that element.
                    case Action.START_MOVE_OR_SELECT:
                        select(elem, true);
                        break;
                    // This uses the element under the cursor at release time, which is the one
                    // clicked when the mouse did not move.
                    case Action.START_MOVE_OR_UNSELECT:
                        elem.Selected = false;
                        mSelectedElems.Remove(elem);
                        break;
                }

                // Every left release ends the current action, whatever it was.
                mAction = Action.NONE;
            }
            else if (mouse.RightButton == ButtonState.Pressed) // Right mouse button
            {
                // A right press on a matching element starts a rotation, and any other right press
                // clears the selection unless Ctrl is held. Rotation with the right button needs
                // no Shift.
                if (mLastMouse.RightButton == ButtonState.Released)
                {
                    // Right mouse button was just pressed
                    if ((elem != null) && elemMatchesSelectMode(elem))
                    {
                        // Clicked on an elem

                        // Select (and unselect other elems, if ctrl is not pressed)
                        select(elem, (!addToSelection) && (!elem.Selected));

                        // Start rotation
                        mAction = Action.ROTATE;
                        // As with the left button, the selection is settled before the original
                        // positions are captured.
                        prepareForRotation();
                    }
                    else
                    {
                        // Clicked not on an elem, deselect all
                        select(null, !addToSelection);
                    }
                }
                else
                {
                    // Right mouse button is still pressed
                    Vector2 mouseDelta = mCursorPos - lastCursorPos;

                    // Right-button rotation runs only while the action is still ROTATE; there is
                    // no move fallback for this button.
                    if ((mouseDelta.Length() > 0) && (mAction == Action.ROTATE))
                    {
                        rotateSelectedElems(lastCursorPos); // Rotate elem(s) (for right mouse button)
                    }
                }
            }
            else if (mLastMouse.RightButton == ButtonState.Pressed)
            {
                // Right mouse button was just released
                mAction = Action.NONE;
            }
        }

        /// <summary>
        /// Places a louse at the click point if it lies at least 10 canvas units inside the canvas.
        /// Draw uses the same bounds to choose between the louse preview and the forbidden mark.
        /// </summary>
        private void handleCreateLouse(MouseState mouse, float elapsedSeconds)
        {
            if (mLeftMouseButton.isTriggered(mouse, elapsedSeconds))
            {
                // The stored position is offset by the cursor origin. For example, at zoom 1 with
                // the mouse at (100, 50) and no pan, the louse goes to (300, 150) plus
                // CURSOR_ORIGIN.
                Vector2 effectivePos = mCursorPos * 3f + DrawableLiceGameComponent.CURSOR_ORIGIN;

                // The canvas is WIDTH * 3 by HEIGHT * 3 units, and a 10-unit margin on every side
                // is refused.
                if ((effectivePos.X < 10) || (effectivePos.X > WIDTH * 3 - 10) ||
                    (effectivePos.Y < 10) || (effectivePos.Y > HEIGHT * 3 - 10))
                {
                    return;
                }

                // addLouse returns null when the doodle's louse limit is reached; the notification
                // then explains which limit applies.
                if (mDoodle.addLouse(effectivePos, mNewLouseDir, mMyGame) != null)
                {
                    // New louse created
                    mNewLouseDir = (LiceGame.sRandom.NextDouble() > 0.5) ? Louse.Dir.RIGHT : Louse.Dir.LEFT;
                    // Each new louse picks a random facing for the next one, and Draw mirrors the
                    // preview to match it.
                    mMyGame.SoundBank.PlayCue("New Studio Louse");
                }
                else
                {
                    // Too many louses already in level
                    notifyTooManyLice(false);
                }
            }
        }

        /// <summary>
        /// Draws the studio in this order: the doodle, the rubber band, the side buttons with tool
        /// tips, the cursor, and the fade. While a preparer exists, only the preparer runs.
        /// </summary>
        override public void Draw(GameTime gameTime)
        {
            if (mUserDoodlePreparer != null)
            {
                // prepare is called once per frame until it returns true. Only then is the studio
                // hidden and the doodle started in play mode.
                if (mUserDoodlePreparer.prepare(mMyGame.mSpriteBatch))
                {
                    mUserDoodlePreparer = null;

                    // Start user doodle
                    hide();
                    // The false argument here matches the false passed to UserDoodle's constructor
                    // in startStudio; its meaning comes from those classes.
                    mMyGame.Doodle.startUserDoodle(mDoodle, false);
                }

                return;
            }

            // Draw the user doodle
            if (!mDoodle.draw(mMyGame.mSpriteBatch, mZoomShrinkMatrix, mViewTranslateMatrix,
                                (mTool == Tool.SELECT) && (mAction != Action.MOVE), mZoom, mSelectMode))
            {
                // User doodle is not done loading yet
                return;
            }

            // Draw the Rubber Selection rectangle
            if (mAction == Action.RUBBER_SELECT)
            {
                // The rubber band is drawn after the doodle, so it appears on top of the elements.
                drawRubberSelectRect();
            }

            // Draw the side buttons
            mMyGame.mSpriteBatch.Begin();

            // Clamps the 0 to 3 alpha range to a drawable opacity.
            float buttonAlpha = Math.Min(1, mSideButtonsAlpha);

            foreach (SideButton button in mSideButtons)
            {
                if (button != null)
                {
                    button.draw(mMyGame.mSpriteBatch, buttonAlpha);
                }
            }

            // Draw the tool tips
            if (buttonAlpha == 1)
            {
                // Tool tips are drawn in a second pass after all buttons, so no button covers a
                // tip; they are shown only when the bar is fully opaque.
                foreach (SideButton button in mSideButtons)
                {
                    if (button != null)
                    {
                        button.drawToolTip(mMyGame.mSpriteBatch);
                    }
                }
            }

            mMyGame.mSpriteBatch.End();

            // Draw the cursor
            mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate,
                                        SaveStateMode.None, mViewTranslateMatrix);
            {
                // The cursor is hidden while any dialog shows.
                if (!mMyGame.Dialogs.isCurrentlyShowingAny())
                {
                    // Don't show the cursor stuff while a dialog is visible

                    // Correct sizes caused by the zoom
                    Vector2 cursorPos = new Vector2((int)(mCursorPos.X) * mZoom, (int)(mCursorPos.Y) * mZoom);
                    // The zoom is mapped to the sprite index: 1 gives 0, 2 gives 1 and 3 gives 2.
                    // Both the louse pen and the normal cursor pick their sprite with this index.
                    int zoomLevel = (int)(mZoom + 0.5f) - 1;
                    float cursorScale = 1;
                    float zoomRemainder = mZoom - (int)mZoom;
                    // During a zoom animation mZoom is fractional. The largest sprite is then
                    // used, scaled down; for example, mZoom 1.5 gives scale 0.5 + 0.5 * 0.25 =
                    // 0.625.
                    if (zoomRemainder > 0)
                    {
                        zoomLevel = 2;
                        cursorScale = 0.5f + (mZoom - 1) * 0.25f;
                    }

                    if (mTool == Tool.LOUSE)
                    {
                        Vector2 effectivePos = mCursorPos * 3f + DrawableLiceGameComponent.CURSOR_ORIGIN;

                        // This is the same 10-unit margin test as in handleCreateLouse, so the
                        // preview appears only where a click would place a louse.
                        if ((effectivePos.X >= 10) && (effectivePos.X <= WIDTH * 3 - 10) &&
                            (effectivePos.Y >= 10) && (effectivePos.Y <= HEIGHT * 3 - 10))
                        {
                            // Draw the static (semi-transparent) louse window sprite with correct orientation
                            StudioLouse.drawLouseSprite(mMyGame.mSpriteBatch, mLouseSprite, effectivePos,
                                                         mNewLouseDir == Louse.Dir.RIGHT ? SpriteEffects.None : SpriteEffects.FlipHorizontally,
                                                         mDoodle.getLiceCount() == 0 ? Color.Blue : Color.Red, 100, mZoom);
                        }
                        else
                        {
                            // Draw a forbidden mark
                            mMyGame.mSpriteBatch.Draw(mLousePenTexture.Asset, cursorPos, LOUSE_FORBIDDEN_SOURCES[zoomLevel],
                                                       Color.White, 0, new Vector2(16, 16), 1, SpriteEffects.None, 0);
                        }

                        // Draw a louse pen as the studio cursor
                        mMyGame.mSpriteBatch.Draw(mLousePenTexture.Asset, cursorPos, LOUSE_CURSOR_SOURCES[zoomLevel],
                                                   Color.White, 0, DrawableLiceGameComponent.CURSOR_ORIGIN, cursorScale,
                                                   SpriteEffects.None, 0);
                    }
                    else
                    {
                        // The normal cursor uses the entries from index 3 onward of the shared
                        // cursor source table, one for each zoom level.
                        mMyGame.mSpriteBatch.Draw(mCursorTexture[0].Asset, cursorPos,
                                                   DrawableLiceGameComponent.CURSOR_SOURCES[3 + zoomLevel], Color.White,
                                                   0, DrawableLiceGameComponent.CURSOR_ORIGIN, cursorScale,
                                                   SpriteEffects.None, 0);
                    }
                }
            }
            mMyGame.mSpriteBatch.End();

            // Draw the fade in / fade out effect
            mMyGame.mSpriteBatch.Begin();
            {
                drawFadeInOut();
            }
            mMyGame.mSpriteBatch.End();
        }

        /// <summary>
        /// Draws the rubber band as two nested 3-unit frames, dark gray outside and light gray
        /// inside, in canvas space.
        /// </summary>
        private void drawRubberSelectRect()
        {
            // Canvas coordinates are mapped through the same zoom and view matrices as the doodle,
            // so the frame lines up with the elements.
            mMyGame.mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate,
                                        SaveStateMode.None, mZoomShrinkMatrix * mViewTranslateMatrix);

            // The rectangle is normalised so a drag in any direction gives a positive size. For
            // example, start (300, 150) and cursor canvas (120, 450) give x 120, y 150, w 180 and
            // h 300.
            int x = Math.Min((int)mRubberSelectStartPos.X, (int)(mCursorPos.X * 3f));
            int y = Math.Min((int)mRubberSelectStartPos.Y, (int)(mCursorPos.Y * 3f));
            int w = Math.Abs((int)mRubberSelectStartPos.X - (int)(mCursorPos.X * 3f));
            int h = Math.Abs((int)mRubberSelectStartPos.Y - (int)(mCursorPos.Y * 3f));


            // Draw dark gray border
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(x, y, w, 3), Color.DarkGray);
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(x, y, 3, h), Color.DarkGray);
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(x, y + h - 3, w, 3), Color.DarkGray);
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(x + w - 3, y, 3, h), Color.DarkGray);

            // The inner frame is inset by one bar width on each side, which reduces the width and
            // height by 6.
            x += 3;
            y += 3;
            w -= 6;
            h -= 6;

            // Draw light gray border
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(x, y, w, 3), Color.LightGray);
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(x, y, 3, h), Color.LightGray);
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(x, y + h - 3, w, 3), Color.LightGray);
            mMyGame.mSpriteBatch.Draw(mLineTexture.Asset, new Rectangle(x + w - 3, y, 3, h), Color.LightGray);

            mMyGame.mSpriteBatch.End();
        }

        /// <summary>
        /// Stores the tool and recolors the PEN and LOUSE buttons to mark the active one. It must
        /// be called again whenever the buttons are rebuilt, because new buttons start with their
        /// default colors.
        /// </summary>
        private void setTool(Tool tool)
        {
            // Mark the button of the chosen tool and unmark the other one
            mTool = tool;
            mSideButtons[(int)ButtonIndex.PEN].setBackgroundColor(
                mTool == Tool.SELECT ? LiceGameDialog.CLOSE_BUTTON_COLOR : LiceGameDialog.BUTTON_COLOR_1);
            mSideButtons[(int)ButtonIndex.PEN].setUnfocusedForgroundColor(
                mTool == Tool.SELECT ? LiceGame.EMPHASIS_COLOR : Color.Black);
            mSideButtons[(int)ButtonIndex.LOUSE].setBackgroundColor(
                mTool == Tool.LOUSE ? LiceGameDialog.CLOSE_BUTTON_COLOR : LiceGameDialog.BUTTON_COLOR_2);
            mSideButtons[(int)ButtonIndex.LOUSE].setUnfocusedForgroundColor(
                mTool == Tool.LOUSE ? LiceGame.EMPHASIS_COLOR : Color.Black);
        }

        /// <summary>
        /// Maps a clicked side button to its action. Several actions share their handler with the
        /// keyboard shortcuts in Update.
        /// </summary>
        private void buttonClicked(ButtonIndex index, KeyboardState keyboard)
        {
            switch (index)
            {
                case ButtonIndex.PLAY:
                    // Holding Alt, Ctrl and Shift together while pressing Play runs the doodle
                    // with ShowDebugInk set.
                    bool showDebugInk = (keyboard.IsKeyDown(Keys.LeftAlt) || keyboard.IsKeyDown(Keys.RightAlt)) &&
                                         (keyboard.IsKeyDown(Keys.LeftControl) || keyboard.IsKeyDown(Keys.RightControl)) &&
                                         (keyboard.IsKeyDown(Keys.LeftShift) || keyboard.IsKeyDown(Keys.RightShift));
                    // Play/Pause button
                    play(showDebugInk);
                    break;
                case ButtonIndex.PEN:
                    // Pen button
                    mMyGame.SoundBank.PlayCue("Dialog Change");
                    setTool(Tool.SELECT);
                    break;
                case ButtonIndex.LOUSE:
                    // Bug button
                    mMyGame.SoundBank.PlayCue("Dialog Change");
                    setTool(Tool.LOUSE);
                    break;
                case ButtonIndex.PALETTE:
                    // Palette button
                    showPalette();
                    break;
                case ButtonIndex.TELEPORT:
                    // Teleport button
                    createTeleport();
                    break;
                case ButtonIndex.DELETE:
                    // Delete button
                    deleteSelectedElems();
                    break;
                case ButtonIndex.COPY:
                    // Copy button
                    copySelectedElems();
                    break;
                case ButtonIndex.FLIP_H:
                    // Flip horizontally button
                    flipSelectedElems(true);
                    break;
                case ButtonIndex.FLIP_V:
                    // Flip vertically button
                    flipSelectedElems(false);
                    break;
                case ButtonIndex.TO_TOP:
                    // Move to top button
                    mMyGame.SoundBank.PlayCue("Dialog Change");
                    mDoodle.changeZOrder(1);
                    break;
                case ButtonIndex.TO_BOTTOM:
                    // Move to bottom button
                    mMyGame.SoundBank.PlayCue("Dialog Change");
                    mDoodle.changeZOrder(-1);
                    break;
                case ButtonIndex.PROPERTIES:
                    // Doodle properties button
                    showProperties();
                    break;
                case ButtonIndex.SAVE:
                    // Save button
                    save();
                    break;
                case ButtonIndex.HELP:
                    // Help button
                    showHelp();
                    break;
                case ButtonIndex.EXIT:
                    // Exit button
                    exitStudio();
                    break;
                case ButtonIndex.ARROW_UP_DOWN:
                    // Arrow up / down (left / right button)
                    toggleSideButtonPos();
                    break;
            }
        }

        /// <summary>
        /// Leaves the studio along one of three paths, depending on what the change watcher
        /// recorded. A changed doodle gets the exit dialog, a changed record only is saved first
        /// and then fades out, and an unchanged doodle fades straight out to level select.
        /// </summary>
        private void exitStudio()
        {
            mMyGame.SoundBank.PlayCue("Dialog Select");

            if (UserDoodle.sChangeWatcher.DoodleChanged)
            {
                // The doodle was changed

                // Show the exit studio dialog
                mMyGame.pauseGame();
                // The game stays paused here; the exit dialog itself decides how to continue.
                mMyGame.Dialogs.showDialog(new ExitStudioDialog(mDoodle, mMyGame));
            }
            else if (UserDoodle.sChangeWatcher.RecordChanged)
            {
                // Only the record was changed
                mMyGame.pauseGame();
                // The save message is built with a callback that fades the studio out once the
                // user confirms. The cursor is re-synced first so the fade does not start with
                // stale input.
                mMyGame.Dialogs.showDialog(new SavingDoodleMessage(
                    string.Format(talvidor.Properties.Resources.savingUserDoodle_msg_savingRecord, mDoodle.DoodleName),
                    mDoodle, true, false, mMyGame, (int choice) =>
                    {
                        mMyGame.unpauseGame();
                        mMyGame.Studio.initCursorPos();
                        mMyGame.Studio.startFadeOut(new FadeOutEndProcessor(() =>
                        {
                            mMyGame.LevelSelect.initCursorPos();
                            mMyGame.switchPhase(Phase.LEVEL_SELECT);
                        }));
                    }));
            }
            else
            {
                // Nothing was changed
                startFadeOut(new FadeOutEndProcessor(() =>
                {
                    // The level select phase starts only when the fade-out ends.
                    mMyGame.switchPhase(Phase.LEVEL_SELECT);
                }));
            }
        }

        /// <summary>
        /// Shows the saving message while the game is paused. Its callback unpauses and re-syncs
        /// the cursor so the studio resumes editing.
        /// </summary>
        private void save()
        {
            mMyGame.SoundBank.PlayCue("Dialog Select");

            mMyGame.pauseGame();
            mMyGame.Dialogs.showDialog(new SavingDoodleMessage(
                string.Format(talvidor.Properties.Resources.savingUserDoodle_msg, mDoodle.DoodleName),
                mDoodle, false, false, mMyGame, (int choice) =>
                {
                    mMyGame.unpauseGame();
                    initCursorPos();
                }));
            
        }

        private void play(bool showDebugInk)
        {
            mMyGame.SoundBank.PlayCue("Dialog Select");

            // The static check shows a dialog when the doodle cannot be played yet. Its callback
            // restores the cursor and unpauses, and the studio stays open.
            if (DoodleStudio.play(showDebugInk, mDoodle, mMyGame, (int choice) =>
                                  { initCursorPos(); mMyGame.unpauseGame(); }))
            {
                startFadeOut(new FadeOutEndProcessor(() =>
                {
                    // Start the user doodle
                    mDoodle.ShowDebugInk = showDebugInk;
                    // The preparer is created only after the fade-out ends. From then on Update
                    // returns at once and Draw drives the preparation.
                    mUserDoodlePreparer = new UserDoodlePreparer(mDoodle, mMyGame);
                }));
            }
        }

        /// <summary>
        /// Checks whether a doodle can be played. It returns false after showing a dialog when
        /// there is no honey or fewer lice than WinningLiceCount; the dialog calls the given
        /// delegate when closed. It is static so other screens can run the same check.
        /// </summary>
        public static bool play(bool showDebugInk, UserDoodle doodle, LiceGame myGame,
                                ChoiceProcessorDelegate delegateAfterNotPossibleDialog)
        {
            if (!doodle.hasHoney())
            {
                myGame.pauseGame();
                myGame.Dialogs.showDialog(new LiceGameConfirmDialog(
                    talvidor.Properties.Resources.noHoneyDialog_title, talvidor.Properties.Resources.noHoneyDialog_msg,
                    false, false, myGame, delegateAfterNotPossibleDialog));
                return false;
            }
            else if (doodle.WinningLiceCount > doodle.getLiceCount())
            {
                int liceCount = doodle.getLiceCount();
                int winLiceCount = doodle.WinningLiceCount;
                // Fills the message with singular or plural words. For example, 3 lice with 5
                // needed gives "are", 3, "bugs", 5, "bugs", 2 and "bugs".
                int minusLice = winLiceCount - liceCount;

                myGame.pauseGame();
                myGame.Dialogs.showDialog(new LiceGameConfirmDialog(
                    talvidor.Properties.Resources.notEnoughBugsDialog_title,
                    string.Format(talvidor.Properties.Resources.notEnoughBugsDialog_msg,
                                  new object[] { liceCount == 1 ? talvidor.Properties.Resources.notEnoughBugsDialog_msg_is : talvidor.Properties.Resources.notEnoughBugsDialog_msg_are,
                                      liceCount, liceCount == 1 ? talvidor.Properties.Resources.notEnoughBugsDialog_msg_bug : talvidor.Properties.Resources.notEnoughBugsDialog_msg_bugs,
                                      winLiceCount, winLiceCount == 1 ? talvidor.Properties.Resources.notEnoughBugsDialog_msg_bug : talvidor.Properties.Resources.notEnoughBugsDialog_msg_bugs,
                                      minusLice, minusLice == 1 ? talvidor.Properties.Resources.notEnoughBugsDialog_msg_bug : talvidor.Properties.Resources.notEnoughBugsDialog_msg_bugs }),
                    false, false, myGame, delegateAfterNotPossibleDialog));
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Hides the studio only after the fade-out ends and then shows the palette.
        /// </summary>
        private void showPalette()
        {
            mMyGame.SoundBank.PlayCue("Dialog Select");

            startFadeOut(new FadeOutEndProcessor(() =>
            {
                hide();
                mMyGame.Palette.show();
            }));
        }

        private void showProperties()
        {
            mMyGame.SoundBank.PlayCue("Dialog Select");

            // Show properties dialog
            mMyGame.pauseGame();
            mMyGame.Dialogs.showDialog(new PropertiesDialog(mDoodle, mMyGame));
        }

        private void showHelp()
        {
            mMyGame.SoundBank.PlayCue("Dialog Select");

            mMyGame.pauseGame();
            mMyGame.Dialogs.showDialog(new HelpDialog(mMyGame, (int choice) =>
            {
                mMyGame.unpauseGame();
                initCursorPos();
            }));
        }

        /// <summary>
        /// Creates a teleporter pair near the centre of the visible area, selects its first
        /// teleporter and switches to the select tool.
        /// </summary>
        private void createTeleport()
        {
            // Converts the screen centre to canvas units. With no pan at zoom 1 this is (CENTER_X
            // * 3, CENTER_Y * 3).
            Vector2 pos1 = new Vector2((-mViewPos.X + CENTER_X) * 3f / mZoom,
                                        (-mViewPos.Y + CENTER_Y) * 3f / mZoom);

            // A null result means the teleporter limit was reached.
            StudioTeleporter[] teleporters = mDoodle.addTeleporterPair(pos1, mMyGame);

            if (teleporters != null)
            {
                // New teleporters created
                select(teleporters[0], true);
                setTool(Tool.SELECT);

                mMyGame.SoundBank.PlayCue("Dialog Change");
            }
            else
            {
                // Too many teleporters already in level
                notifyTooManyTeleports(false);
            }
        }

        /// <summary>
        /// Mirrors the selection about the midpoint of its element positions along one axis: X when
        /// horizontal is true, Y otherwise. Each element does its own flip around that line.
        /// </summary>
        private void flipSelectedElems(bool horizontal)
        {
            mMyGame.SoundBank.PlayCue("Dialog Change");

            float biggestCoord = -1;
            float smallestCoord = 10000;

            foreach (ElemBase elem in mSelectedElems)
            {
                Vector2 pos = elem.Pos;

                biggestCoord = Math.Max(biggestCoord, (horizontal ? pos.X : pos.Y));
                smallestCoord = Math.Min(smallestCoord, (horizontal ? pos.X : pos.Y));
            }

            // For example, selected X positions of 100 and 300 give a mirror line at 200.
            float middle = smallestCoord + (biggestCoord - smallestCoord) / 2f;

            foreach (ElemBase elem in mSelectedElems)
            {
                elem.flip(middle, horizontal);
            }
        }

        /// <summary>
        /// Duplicates the selection, shifted by 40 canvas units, and leaves only the copies
        /// selected. The teleporter buddies are pulled in first, and the element, louse and
        /// teleporter limits are checked before anything is created.
        /// </summary>
        private void copySelectedElems()
        {
            // First of all, add to each selected teleporter its buddy if it's no in the selection list
            for (int i = 0; i < mSelectedElems.Count; i++)
            {
                // The loop re-reads Count, so buddies appended here are visited as well. They are
                // already selected by then and are not added twice.
                ElemBase elem = mSelectedElems[i];

                if ((elem is StudioTeleporter) && !((StudioTeleporter)elem).Buddy.Selected)
                {
                    mSelectedElems.Add(((StudioTeleporter)elem).Buddy);
                    ((StudioTeleporter)elem).Buddy.Selected = true;
                }
            }

            Vector2 maxPos = new Vector2(float.MinValue, float.MinValue); // The highest x and y of a selected elem. on the canvas
            Vector2 minPos = new Vector2(float.MaxValue, float.MaxValue); // The smallest x and y of a selected elem. on the canvas

            // Elements are counted by kind so that each doodle limit can be checked against the
            // copies before any are made.
            int normalCount = 0;
            int louseCount = 0;
            int teleporterCount = 0;
            for (int i = 0; i < mSelectedElems.Count; i++)
            {
                ElemBase elem = mSelectedElems[i];
                if (elem is StudioLouse)
                {
                    ++louseCount;
                }
                else if (elem is StudioTeleporter)
                {
                    ++teleporterCount;
                }
                else
                {
                    ++normalCount;
                }

                maxPos = Vector2.Max(maxPos, elem.Pos);
                minPos = Vector2.Min(minPos, elem.Pos);
            }

            // Check element count
            if (mDoodle.getTotalElemCount() + normalCount > UserDoodle.MAX_ELEM_COUNT)
            {
                // If any one limit would be exceeded, nothing is copied and the selection stays as
                // it was.
                mMyGame.SoundBank.PlayCue("Select Locked Palette Item");
                showNotification(talvidor.Properties.Resources.tooManyElements_title,
                                 string.Format(talvidor.Properties.Resources.tooManyElements_msg_afterCopy, UserDoodle.MAX_ELEM_COUNT));
                return;
            }

            // Check louse count
            if (mDoodle.getLiceCount() + louseCount > mDoodle.getMaxLouseCount())
            {
                notifyTooManyLice(true);
                return;
            }

            // Check teleport count
            if (mDoodle.getTeleporterPairCount() + teleporterCount/2 > mDoodle.getMaxTeleportCount())
            {
                // Selected teleporters come in pairs after the buddy step, so half their count is
                // the number of new pairs.
                notifyTooManyTeleports(true);
                return;
            }

            mMyGame.SoundBank.PlayCue("Dialog Change");

            // We don't copy right on top of the selected elements, but we shift them by 40 on x or y
            Vector2 add;
            // The first direction with room is used: right, then left, then down, then up. For
            // example, maxPos.X 3810 with minPos.X 500 shifts the copies 40 to the left; if no
            // direction fits, the copies land on top of the originals.
            if (maxPos.X < 3800)
            {
                // Copy them to the right
                add = new Vector2(40, 0);
            }
            else if (minPos.X > 40)
            {
                // Copy them to the left
                add = new Vector2(-40, 0);
            }
            else if (maxPos.Y < 2120)
            {
                // Copy them to the bottom
                add = new Vector2(0, 40);
            }
            else if (minPos.Y > 40)
            {
                // Copy them to the top
                add = new Vector2(0, -40);
            }
            else
            {
                // Copy them on top of each other
                add = Vector2.Zero;
            }

            // The count is fixed before the loop. Each step takes the front element, removes it
            // and appends its copy at the back, so after count steps only copies remain in the
            // list.
            for (int count = mSelectedElems.Count, i = 0; i < count; ++i)
            {
                ElemBase selectedElem = mSelectedElems[0];

                // Unselect the old selected elem
                selectedElem.Selected = false;
                // The original stays in the doodle; only its selection is dropped.
                mSelectedElems.RemoveAt(0);

                ElemBase newElem = null;
                if (selectedElem is DoodleElem)
                {
                    newElem = new DoodleElem((DoodleElem)selectedElem, selectedElem.Pos + add);
                    mDoodle.addElem((DoodleElemBase)newElem);
                }
                else if (selectedElem is LineElem)
                {
                    newElem = new LineElem((LineElem)selectedElem, selectedElem.Pos + add, mMyGame.Palette);
                    mDoodle.addElem((DoodleElemBase)newElem);
                }
                else if (selectedElem is StudioOilPaint)
                {
                    newElem = new StudioOilPaint((StudioOilPaint)selectedElem, selectedElem.Pos + add, mMyGame.Palette);
                    mDoodle.addElem((StudioOilPaint)newElem);
                }

                else if (selectedElem is StudioLouse)
                {
                    newElem = mDoodle.addLouse(selectedElem.Pos + add,
                                               (LiceGame.sRandom.NextDouble() > 0.5) ? Louse.Dir.RIGHT : Louse.Dir.LEFT,
                                               mMyGame);
                }
                else if ((selectedElem is StudioTeleporter) && (((StudioTeleporter)selectedElem).MyType == StudioTeleporter.Type.ENTRY))
                {
                    // A pair is created only from the ENTRY teleporter, with both ends shifted. An
                    // exit teleporter matches no branch here, so it is only unselected.
                    StudioTeleporter[] newTeleporters = mDoodle.addTeleporterPair(selectedElem.Pos + add,
                                                                                  ((StudioTeleporter)selectedElem).Buddy.Pos + add, mMyGame);
                    newElem = newTeleporters[0];
                    newTeleporters[1].Selected = true;
                    // The copied exit is selected alongside the copied entry, so the new pair
                    // stays together.
                    mSelectedElems.Add(newTeleporters[1]);
                }

                // Select the new selected elem
                if (newElem != null)
                {
                    newElem.Selected = true;
                    mSelectedElems.Add(newElem);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation before deleting. Choice 0 deletes every selected element, louse or
        /// teleporter from the doodle and empties the selection; any choice unpauses and re-syncs
        /// the cursor.
        /// </summary>
        private void deleteSelectedElems()
        {
            mMyGame.SoundBank.PlayCue("Dialog Select");

            mMyGame.pauseGame();
            mMyGame.Dialogs.showDialog(new LiceGameYesNoDialog(
                talvidor.Properties.Resources.reallyDeleteSelectedElements_title, talvidor.Properties.Resources.reallyDeleteSelectedElements_msg,
                talvidor.Properties.Resources.reallyDeleteSelectedElements_msg_yes, talvidor.Properties.Resources.reallyDeleteSelectedElements_msg_no, mMyGame,
                (int choice) =>
                {
                    if (choice == 0)
                    {
                        foreach (ElemBase elem in mSelectedElems)
                        {
                            mDoodle.deleteElemOrLouseOrTeleporter(elem);
                        }

                        mSelectedElems.Clear();
                    }
                    initCursorPos();
                    mMyGame.unpauseGame();
                }));

        }

        /// <summary>
        /// Moves the bar between the top and bottom by rebuilding all buttons with the other type.
        /// </summary>
        private void toggleSideButtonPos()
        {
            mMyGame.SoundBank.PlayCue("Dialog Change");

            // Reinit side buttons
            if (mSideButtonType == SideButton.Type.TOP)
            {
                mSideButtonType = SideButton.Type.BOTTOM;
            }
            else
            {
                mSideButtonType = SideButton.Type.TOP;
            }
            initSideButtons(mSideButtonType);
            // Reapplies the tool colors, which the rebuilt buttons have lost.
            setTool(mTool);

            // Suppress first click once
            mButtonPosToggled = true;

        }

        /// <summary>
        /// Starts an animated zoom by one step, clamped to the range 1 to 3. For example, at zoom 3
        /// a zoom-in gives an end value of 3, and no animation starts.
        /// </summary>
        private void changeZoom(int changeBy)
        {
            // The range for mZoom is 1 to 3
            float endValue = Math.Max(1, Math.Min(3, mZoom + changeBy));
            if (endValue != mZoom)
            {
                mZoomAnimation.change(new SetValueDelegate(this.zoomAnimationDelegate), 0.3f, 0.3f, mZoom, endValue);
            }
        }

        /// <summary>
        /// Called for every animation step. The shrink matrix is rebuilt from the updated mZoom so
        /// drawing follows the intermediate zoom values.
        /// </summary>
        protected override void zoomAnimationDelegate(float currentValue)
        {
            // Update the zoom
            base.zoomAnimationDelegate(currentValue);

            // Update the zoom matrix
            mZoomShrinkMatrix = Matrix.CreateScale(mZoom / 3f);
        }

        /// <summary>
        /// Adds a palette element to the doodle, places it at the centre of the visible area in
        /// canvas units and makes it the only selection. It returns false and changes nothing when
        /// the doodle refuses the element.
        /// </summary>
        public bool addDoodleElem(DoodleElemBase elem)
        {
            if (mDoodle.addElem(elem))
            {
                // Correctly position it (0, 0 of its rect will be its new pos)
                elem.Pos = new Vector2((-mViewPos.X + CENTER_X) * 3f / mZoom,
                                        (-mViewPos.Y + CENTER_Y) * 3f / mZoom);

                // Select it
                select(elem, true);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps mSelectedElems and each element's Selected flag in step. With unselectPrevious
        /// set, all current selections are cleared first. A null or already selected element adds
        /// nothing, so there are no duplicates.
        /// </summary>
        private void select(ElemBase elem, bool unselectPrevious)
        {
            if (unselectPrevious)
            {
                foreach (ElemBase selectedElem in mSelectedElems)
                {
                    selectedElem.Selected = false;
                }

                mSelectedElems.Clear();
            }

            if ((elem != null) && !elem.Selected)
            {
                mSelectedElems.Add(elem);
                elem.Selected = true;
            }
        }

        /// <summary>
        /// Used for clicks only; the rubber band and select-all apply the same filter inside their
        /// own loops.
        /// </summary>
        private bool elemMatchesSelectMode(ElemBase elem)
        {
            switch (mSelectMode)
            {
                // An unknown mode falls through to ALL and allows everything.
                default:
                case SelectMode.ALL:
                    return true;
                case SelectMode.BUGS:
                    return elem is StudioLouse;
                case SelectMode.ELEMENTS:
                    return !(elem is StudioLouse);
            }
        }

        /// <summary>
        /// Builds the normalised canvas rectangle between the band start and the current cursor and
        /// selects what lies inside it.
        /// </summary>
        private void selectAllInRubberRect(bool unselectPrevious)
        {
            Rectangle rubberRect = new Rectangle(Math.Min((int)mRubberSelectStartPos.X, (int)(mCursorPos.X * 3f)),
                                                Math.Min((int)mRubberSelectStartPos.Y, (int)(mCursorPos.Y * 3f)),
                                                Math.Abs((int)mRubberSelectStartPos.X - (int)(mCursorPos.X * 3f)),
                                                Math.Abs((int)mRubberSelectStartPos.Y - (int)(mCursorPos.Y * 3f)));
            selectAll(unselectPrevious, rubberRect);
        }

        /// <summary>
        /// Selects every element of the doodle that matches the select mode, or, with a rectangle,
        /// only those lying inside it. Lice are skipped in ELEMENTS mode and all other kinds in
        /// BUGS mode; elements already selected are not added again.
        /// </summary>
        private void selectAll(bool unselectPrevious, Rectangle? rubberRect)
        {
            if (unselectPrevious)
            {
                foreach (ElemBase selectedElem in mSelectedElems)
                {
                    selectedElem.Selected = false;
                }

                mSelectedElems.Clear();
            }

            // Rotated elements are tested with their rotation so the band must enclose the turned
            // shape.
            foreach (DoodleElemBase elem in mDoodle.getElems())
            {
                if (!elem.Selected && !(mSelectMode == SelectMode.BUGS) &&
                    (!rubberRect.HasValue || GameLib.Util.rectContainsRotatedRect(rubberRect.Value, elem.PosRect,
                                                                    elem.Rotation, RUBBER_SELECT_CLIP_MIN,
                                                                    RUBBER_SELECT_CLIP_MAX)))
                {
                    mSelectedElems.Add(elem);
                    elem.Selected = true;
                }
            }

            foreach (LineElem elem in mDoodle.getPoisonElems())
            {
                if (!elem.Selected && !(mSelectMode == SelectMode.BUGS) &&
                    (!rubberRect.HasValue || GameLib.Util.rectContainsRotatedRect(rubberRect.Value, elem.PosRect,
                                                                          elem.Rotation, RUBBER_SELECT_CLIP_MIN,
                                                                          RUBBER_SELECT_CLIP_MAX)))
                {
                    mSelectedElems.Add(elem);
                    elem.Selected = true;
                }
            }

            foreach (LineElem elem in mDoodle.getGravityInvertElems())
            {
                if (!elem.Selected && !(mSelectMode == SelectMode.BUGS) &&
                    (!rubberRect.HasValue || GameLib.Util.rectContainsRotatedRect(rubberRect.Value, elem.PosRect,
                                                                          elem.Rotation, RUBBER_SELECT_CLIP_MIN,
                                                                          RUBBER_SELECT_CLIP_MAX)))
                {
                    mSelectedElems.Add(elem);
                    elem.Selected = true;
                }
            }

            // Oil paint and lice are tested as unrotated rectangles.
            foreach (StudioOilPaint elem in mDoodle.getOilPaint())
            {
                if (!elem.Selected && !(mSelectMode == SelectMode.BUGS) &&
                    (!rubberRect.HasValue || GameLib.Util.rectContainsRotatedRect(rubberRect.Value, elem.PosRect, 0,
                                                                        RUBBER_SELECT_CLIP_MIN,
                                                                        RUBBER_SELECT_CLIP_MAX)))
                {
                    mSelectedElems.Add(elem);
                    elem.Selected = true;
                }
            }

            foreach (StudioLouse elem in mDoodle.getLice())
            {
                if (!elem.Selected && !(mSelectMode == SelectMode.ELEMENTS) &&
                    (!rubberRect.HasValue || GameLib.Util.rectContainsRotatedRect(rubberRect.Value, elem.PosRect, 0,
                                                                        RUBBER_SELECT_CLIP_MIN,
                                                                        RUBBER_SELECT_CLIP_MAX)))
                {
                    mSelectedElems.Add(elem);
                    elem.Selected = true;
                }
            }

            // Teleporters use a plain rectangle containment with no clipping.
            foreach (StudioTeleporter elem in mDoodle.getTeleporters())
            {
                if (!elem.Selected && !(mSelectMode == SelectMode.BUGS) &&
                    (!rubberRect.HasValue || rubberRect.Value.Contains(elem.PosRect)))
                {
                    mSelectedElems.Add(elem);
                    elem.Selected = true;
                }
            }
        }

        /// <summary>
        /// Clears the previous highlights and highlights at most one element; passing null only
        /// clears them.
        /// </summary>
        private void highlight(ElemBase elem)
        {
            // First of all, unhighlight the previous highlit items
            foreach (ElemBase highlitElem in mHighlightedElems)
            {
                highlitElem.Highlighted = false;
            }
            mHighlightedElems.Clear();

            // Add the new highligh item
            if ((elem != null) && !elem.Highlighted)
            {
                mHighlightedElems.Add(elem);
                elem.Highlighted = true;
            }
        }

        /// <summary>
        /// Highlights everything the current band would select, using the same kinds, filters and
        /// tests as selectAll, so the user sees the result before releasing.
        /// </summary>
        private void highlightAllInRubberRect()
        {
            // First of all, unhighlight the previous highlit items
            foreach (ElemBase highlitElem in mHighlightedElems)
            {
                highlitElem.Highlighted = false;
            }

            // This is the same normalised rectangle that selectAllInRubberRect will use on
            // release.
            Rectangle rubberRect = new Rectangle(Math.Min((int)mRubberSelectStartPos.X, (int)(mCursorPos.X * 3f)),
                                                Math.Min((int)mRubberSelectStartPos.Y, (int)(mCursorPos.Y * 3f)),
                                                Math.Abs((int)mRubberSelectStartPos.X - (int)(mCursorPos.X * 3f)),
                                                Math.Abs((int)mRubberSelectStartPos.Y - (int)(mCursorPos.Y * 3f)));

            foreach (DoodleElemBase elem in mDoodle.getElems())
            {
                if (!elem.Highlighted && !(mSelectMode == SelectMode.BUGS) &&
                    GameLib.Util.rectContainsRotatedRect(rubberRect, elem.PosRect,
                                                    elem.Rotation, RUBBER_SELECT_CLIP_MIN,
                                                    RUBBER_SELECT_CLIP_MAX))
                {
                    mHighlightedElems.Add(elem);
                    elem.Highlighted = true;
                }
            }

            foreach (LineElem elem in mDoodle.getPoisonElems())
            {
                if (!elem.Highlighted && !(mSelectMode == SelectMode.BUGS) &&
                    GameLib.Util.rectContainsRotatedRect(rubberRect, elem.PosRect,
                                                    elem.Rotation, RUBBER_SELECT_CLIP_MIN,
                                                    RUBBER_SELECT_CLIP_MAX))
                {
                    mHighlightedElems.Add(elem);
                    elem.Highlighted = true;
                }
            }

            foreach (LineElem elem in mDoodle.getGravityInvertElems())
            {
                if (!elem.Highlighted && !(mSelectMode == SelectMode.BUGS) &&
                    GameLib.Util.rectContainsRotatedRect(rubberRect, elem.PosRect,
                                                    elem.Rotation, RUBBER_SELECT_CLIP_MIN,
                                                    RUBBER_SELECT_CLIP_MAX))
                {
                    mHighlightedElems.Add(elem);
                    elem.Highlighted = true;
                }
            }

            foreach (StudioOilPaint elem in mDoodle.getOilPaint())
            {
                if (!elem.Highlighted && !(mSelectMode == SelectMode.BUGS) &&
                    GameLib.Util.rectContainsRotatedRect(rubberRect, elem.PosRect, 0,
                                                    RUBBER_SELECT_CLIP_MIN,
                                                    RUBBER_SELECT_CLIP_MAX))
                {
                    mHighlightedElems.Add(elem);
                    elem.Highlighted = true;
                }
            }

            foreach (StudioLouse elem in mDoodle.getLice())
            {
                if (!elem.Highlighted && !(mSelectMode == SelectMode.ELEMENTS) &&
                    GameLib.Util.rectContainsRotatedRect(rubberRect, elem.PosRect, 0,
                                                    RUBBER_SELECT_CLIP_MIN,
                                                    RUBBER_SELECT_CLIP_MAX))
                {
                    mHighlightedElems.Add(elem);
                    elem.Highlighted = true;
                }
            }

            foreach (StudioTeleporter elem in mDoodle.getTeleporters())
            {
                if (!elem.Highlighted && !(mSelectMode == SelectMode.BUGS) &&
                    rubberRect.Contains(elem.PosRect))
                {
                    mHighlightedElems.Add(elem);
                    elem.Highlighted = true;
                }
            }
        }

        /// <summary>
        /// Starts a rotation by resetting the accumulated angle and saving each selected element's
        /// position. The saved positions are in the same order as mSelectedElems, so the selection
        /// must not change until the rotation ends.
        /// </summary>
        private void prepareForRotation()
        {
            mAccumulatedRotation = 0;
            mElemPositionsBeforeRotation.Clear();
            // These start values bound the search; a position beyond plus or minus 10000 would not
            // widen the box.
            Vector2 maxPos = new Vector2(-10000, -10000);
            Vector2 minPos = new Vector2(10000, 10000);
            foreach (ElemBase elem in mSelectedElems)
            {
                Vector2 pos = elem.Pos;
                maxPos = Vector2.Max(maxPos, pos);
                minPos = Vector2.Min(minPos, pos);
                mElemPositionsBeforeRotation.Add(pos);
            }

            // The origin is the centre of the bounding box of the positions. For example, (100,
            // 100) and (300, 500) give (200, 300).
            mRotationOrigin = minPos + (maxPos - minPos) / 2f;
        }

        /// <summary>
        /// Rotates the selection by the angle the cursor swept around mRotationOrigin since the
        /// last frame. The step is applied to the saved original positions together with the
        /// earlier steps, and it is applied only if no element's move restriction blocks it.
        /// </summary>
        private void rotateSelectedElems(Vector2 lastCursorPos)
        {
            Vector2 direction = mCursorPos * 3f - mRotationOrigin;
            Vector2 lastDirection = lastCursorPos * 3f - mRotationOrigin;
            // The angle step is the difference of the two cursor angles, both measured in canvas
            // units around the origin.
            float rotation = GameLib.Util.calcRotationAsRad(direction.X, direction.Y) - GameLib.Util.calcRotationAsRad(lastDirection.X, lastDirection.Y);

            Matrix matrix;
            // A single element keeps its position and only its own Rotation changes.
            if (mSelectedElems.Count == 1)
            {
                matrix = Matrix.Identity;
            }
            else
            {
                // The matrix moves the origin to zero, rotates by the total angle and moves back,
                // so positions orbit mRotationOrigin.
                matrix = Matrix.CreateTranslation(-mRotationOrigin.X, -mRotationOrigin.Y, 0)
                            * Matrix.CreateRotationZ(mAccumulatedRotation + rotation)
                            * Matrix.CreateTranslation(mRotationOrigin.X, mRotationOrigin.Y, 0);
            }

            // One blocked element rejects the whole step. The group then stays as it was, and
            // mAccumulatedRotation is not increased.
            bool validRotation = true;
            for (int count = mSelectedElems.Count, i = 0; i < count; ++i)
            {
                ElemBase elem = mSelectedElems[i];
                Vector2 newPos = Vector2.Transform(mElemPositionsBeforeRotation[i], matrix);
                Vector2 delta = newPos - elem.Pos;
                Point restriction = elem.getMoveRestrictionsForDelta(delta);

                // A zero on either axis from getMoveRestrictionsForDelta counts as blocked.
                if ((restriction.X == 0) || (restriction.Y == 0))
                {
                    validRotation = false;
                    break;
                }
            }

            // If the rotation is valid, apply it to all elements
            if (validRotation)
            {
                for (int count = mSelectedElems.Count, i = 0; i < count; ++i)
                {
                    ElemBase elem = mSelectedElems[i];
                    elem.Pos = Vector2.Transform(mElemPositionsBeforeRotation[i], matrix);

                    // Honey elements and non-doodle elements such as lice and teleporters only
                    // change position; their own orientation is left as it is.
                    if ((elem is DoodleElemBase) && !((DoodleElemBase)elem).IsHoney)
                    {
                        ((DoodleElemBase)elem).Rotation += rotation;
                        elem.Pos = Vector2.Transform(mElemPositionsBeforeRotation[i], matrix);
                    }
                }

                mAccumulatedRotation += rotation;
            }
        }

        /// <summary>
        /// Moves every selected element by the cursor delta scaled to canvas units, for example (2,
        /// 1) becomes (6, 3). The most restrictive element decides: both axes blocked cancels the
        /// move, and one blocked axis is zeroed for the whole group.
        /// </summary>
        private void moveSelectedElems(Vector2 mouseDelta)
        {
            // Starts at (1, 1), and each element can only lower it.
            Point restriction = new Point(1, 1);
            mouseDelta *= 3f;

            // Calculate and apply a movement restriction
            foreach (ElemBase selectedElem in mSelectedElems)
            {
                // Each element reports for the same delta, and the minimum per axis is kept.
                Point p = selectedElem.getMoveRestrictionsForDelta(mouseDelta);

                restriction.X = Math.Min(restriction.X, p.X);
                restriction.Y = Math.Min(restriction.Y, p.Y);

                // Once both axes are blocked, no later element can unblock them, so the scan
                // stops.
                if (restriction == Point.Zero)
                {
                    break;
                }
            }

            // Check if we are allowed to move the selected elems on a specific axis
            if (restriction != Point.Zero)
            {
                // Only one axis is zeroed. If X is blocked, Y is not checked further here.
                if (restriction.X == 0)
                {
                    // Move not allowed on the horizontal plane
                    mouseDelta.X = 0;
                }
                else if (restriction.Y == 0)
                {
                    // Move not allowed on the vertical plane
                    mouseDelta.Y = 0;
                }

                // Apply the movement
                foreach (ElemBase selectedElem in mSelectedElems)
                {
                    selectedElem.Pos += mouseDelta;
                }
            }
        }

        /// <summary>
        /// Creates the button bar left to right at a shared position type. Slots follow
        /// ButtonIndex, and each button gets a fixed x step with wider gaps between groups.
        /// </summary>
        private void initSideButtons(SideButton.Type type)
        {
            // The teleport button exists only after level 12 is completed; otherwise its slot
            // stays null.
            bool twelveLevelsCompleted = (mMyGame.SaveGame.LastCompleteLevel >= 12);

            // There are 16 slots, one for each ButtonIndex value before NONE.
            mSideButtons = new SideButton[16];

            // Centres a bar of 14 standard widths plus 75 on CENTER_X. With integer division this
            // is CENTER_X - 1083 / 2, or CENTER_X - 541.
            int x = CENTER_X - ((mSideButtons.Length - 2) * 72 + 75) / 2;

            // Play/Pause button
            mSideButtons[(int)ButtonIndex.PLAY] = new SideButton(SideButton.Icon.PLAY, talvidor.Properties.Resources.doodleStudio_toolTip_play, type, SideButton.Size.LARGE,
                                                                  x, LiceGameDialog.BUTTON_COLOR_6, mMyGame);
            // The wider step after Play leaves a gap before the tool group.
            x += 97;

            // Pen button
            mSideButtons[(int)ButtonIndex.PEN] = new SideButton(SideButton.Icon.PEN, talvidor.Properties.Resources.doodleStudio_toolTip_pen, type, SideButton.Size.LARGE,
                                                                 x, LiceGameDialog.BUTTON_COLOR_1, mMyGame);
            x += 72;

            // Bug button
            mSideButtons[(int)ButtonIndex.LOUSE] = new SideButton(SideButton.Icon.LOUSE, talvidor.Properties.Resources.doodleStudio_toolTip_louse, type, SideButton.Size.LARGE,
                                                                   x, LiceGameDialog.BUTTON_COLOR_2, mMyGame);
            x += 72;

            // Paint button
            mSideButtons[(int)ButtonIndex.PALETTE] = new SideButton(SideButton.Icon.PALETTE, talvidor.Properties.Resources.doodleStudio_toolTip_palette, type, SideButton.Size.LARGE,
                                                                     x, LiceGameDialog.BUTTON_COLOR_3, mMyGame);
            x += 72;

            // Teleport button (only when the 12th level was completed)
            if (twelveLevelsCompleted)
            {
                // The x position advances only when this button exists, so without it the later
                // buttons shift 72 to the left.
                mSideButtons[(int)ButtonIndex.TELEPORT] = new SideButton(SideButton.Icon.TELEPORT, talvidor.Properties.Resources.doodleStudio_toolTip_teleport, type, SideButton.Size.LARGE,
                                                                          x, LiceGameDialog.BUTTON_COLOR_4, mMyGame);
                x += 72;
            }

            // Adds an extra 25 units of gap before the editing group.
            x += 25;

            // Delete button
            mSideButtons[(int)ButtonIndex.DELETE] = new SideButton(SideButton.Icon.DELETE, talvidor.Properties.Resources.doodleStudio_toolTip_delete, type, SideButton.Size.LARGE,
                                                                    x, LiceGameDialog.BUTTON_COLOR_1, mMyGame);
            x += 72;

            // Copy button
            mSideButtons[(int)ButtonIndex.COPY] = new SideButton(SideButton.Icon.COPY, talvidor.Properties.Resources.doodleStudio_toolTip_copy, type, SideButton.Size.LARGE,
                                                                  x, LiceGameDialog.BUTTON_COLOR_2, mMyGame);
            x += 72;

            // Flip horizontally button
            mSideButtons[(int)ButtonIndex.FLIP_H] = new SideButton(SideButton.Icon.FLIP_H, talvidor.Properties.Resources.doodleStudio_toolTip_flipH, type, SideButton.Size.LARGE,
                                                                    x, LiceGameDialog.BUTTON_COLOR_3, mMyGame);
            x += 72;

            // Flip vertically button
            mSideButtons[(int)ButtonIndex.FLIP_V] = new SideButton(SideButton.Icon.FLIP_V, talvidor.Properties.Resources.doodleStudio_toolTip_flipV, type, SideButton.Size.LARGE,
                                                                    x, LiceGameDialog.BUTTON_COLOR_4, mMyGame);
            x += 72;

            // Move to top button
            mSideButtons[(int)ButtonIndex.TO_TOP] = new SideButton(SideButton.Icon.TO_TOP, talvidor.Properties.Resources.doodleStudio_toolTip_toTop, type, SideButton.Size.LARGE,
                                                                    x, LiceGameDialog.BUTTON_COLOR_5, mMyGame);
            x += 72;

            // Move to bottom button
            mSideButtons[(int)ButtonIndex.TO_BOTTOM] = new SideButton(SideButton.Icon.TO_BOTTOM, talvidor.Properties.Resources.doodleStudio_toolTip_toBottom, type, SideButton.Size.LARGE,
                                                                       x, LiceGameDialog.BUTTON_COLOR_6, mMyGame);
            x += 97;

            // Properties button
            mSideButtons[(int)ButtonIndex.PROPERTIES] = new SideButton(SideButton.Icon.PROPERTIES, talvidor.Properties.Resources.doodleStudio_toolTip_properties, type, SideButton.Size.LARGE,
                                                                        x, LiceGameDialog.BUTTON_COLOR_1, mMyGame);
            x += 72;

            // Save button
            mSideButtons[(int)ButtonIndex.SAVE] = new SideButton(SideButton.Icon.SAVE, talvidor.Properties.Resources.doodleStudio_toolTip_save, type, SideButton.Size.LARGE,
                                                                  x, LiceGameDialog.BUTTON_COLOR_2, mMyGame);
            x += 72;

            // Help button
            mSideButtons[(int)ButtonIndex.HELP] = new SideButton(SideButton.Icon.HELP, talvidor.Properties.Resources.doodleStudio_toolTip_help, type, SideButton.Size.LARGE,
                                                                  x, LiceGameDialog.BUTTON_COLOR_3, mMyGame);
            x += 72;

            // Exit studio button
            mSideButtons[(int)ButtonIndex.EXIT] = new SideButton(SideButton.Icon.PAUSE, talvidor.Properties.Resources.doodleStudio_toolTip_exit, type, SideButton.Size.LARGE,
                                                                  x, LiceGameDialog.BUTTON_COLOR_4, mMyGame);
            // The small arrow shows the direction the bar will move: down while it is at the top
            // and up while it is at the bottom.
            x += 54;

            // Arrow up / down (left / right button)
            mSideButtons[(int)ButtonIndex.ARROW_UP_DOWN] = new SideButton(type == SideButton.Type.TOP ? SideButton.Icon.ARROW_DOWN : SideButton.Icon.ARROW_UP,
                                                                           null, type, SideButton.Size.SMALL, x,
                                                                           LiceGameDialog.CLOSE_BUTTON_COLOR, mMyGame);
        }

        /// <summary>
        /// Explains a refused louse. If the doodle's maximum equals the overall cap, the message
        /// names that limit; otherwise it names the teleporter count threshold that would allow
        /// more lice. afterCopy picks the wording used after a copy.
        /// </summary>
        private void notifyTooManyLice(bool afterCopy)
        {
            // Show notification, telling the user he cannot put more bugs in the studio;
            int maxLice = mDoodle.getMaxLouseCount();
            if (maxLice == UserDoodle.MAX_OVERALL_LOUSE_COUNT)
            {
                showNotification(talvidor.Properties.Resources.tooManyBugs_title,
                                 string.Format(afterCopy ? talvidor.Properties.Resources.tooManyBugs_msg_totalLimit_afterCopy : talvidor.Properties.Resources.tooManyBugs_msg_totalLimit,
                                               maxLice));
            }
            else
            {
                int teleportThreshold = mDoodle.getTeleportCountThresholdForMoreLice();
                showNotification(talvidor.Properties.Resources.tooManyBugs_title,
                                 string.Format(afterCopy ? talvidor.Properties.Resources.tooManyBugs_msg_limitedByTeleportCount_afterCopy : talvidor.Properties.Resources.tooManyBugs_msg_limitedByTeleportCount,
                                               maxLice, teleportThreshold));
            }

            mMyGame.SoundBank.PlayCue("Select Locked Palette Item");
        }

        /// <summary>
        /// Mirrors notifyTooManyLice for teleporters. The message either names the overall cap or
        /// the louse count threshold that would allow more teleporters.
        /// </summary>
        private void notifyTooManyTeleports(bool afterCopy)
        {
            int maxTeleports = mDoodle.getMaxTeleportCount();
            if (maxTeleports == UserDoodle.MAX_OVERALL_TELEPORT_COUNT)
            {
                showNotification(talvidor.Properties.Resources.tooManyTeleports_title,
                                 string.Format(afterCopy ? talvidor.Properties.Resources.tooManyTeleports_msg_totalLimit_afterCopy : talvidor.Properties.Resources.tooManyTeleports_msg_totalLimit,
                                               maxTeleports));
            }
            else
            {
                int liceThreshold = mDoodle.getLiceCountThresholdForMoreTeleports();
                showNotification(talvidor.Properties.Resources.tooManyTeleports_title,
                                 string.Format(afterCopy ? talvidor.Properties.Resources.tooManyTeleports_msg_limitedByBugCount_afterCopy : talvidor.Properties.Resources.tooManyTeleports_msg_limitedByBugCount,
                                               maxTeleports, liceThreshold));
            }

            mMyGame.SoundBank.PlayCue("Select Locked Palette Item");
        }

        /// <summary>
        /// Shows a one-button message while paused. Closing it unpauses and re-syncs the cursor so
        /// the click that closed it is not read as an edit.
        /// </summary>
        private void showNotification(string title, string message)
        {
            mMyGame.pauseGame();
            mMyGame.Dialogs.showDialog(new LiceGameConfirmDialog(title, message, false, false,
                                                                 mMyGame, (int choice) =>
                                                                 {
                                                                     mMyGame.unpauseGame();
                                                                     initCursorPos();
                                                                 }));
        }
    }
}
