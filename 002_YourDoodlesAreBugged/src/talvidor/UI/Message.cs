/*
 * Builds dialog text from a small markup language and handles closing the dialog. The constructors
 * clear the line container and either parse the message with addFormattedText or add it verbatim,
 * then append padding; the public constructor also adds a confirm button. addFormattedText splits
 * the message into lines and each line into chunks at angle brackets, turning each chunk into a
 * colour or size change, a key or mouse image from addImage, an escaped bracket, or plain text.
 * Once a confirm button exists, update lets Enter or Escape close the dialog through the same
 * closeDialog path the button uses.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using GameLib.Input;
using GameLib.SafeAsset;
using GameLib.UI;

namespace talvidor.UI
    {
    /// <summary>
    /// A dialog that shows a formatted message, optionally with a confirm
    /// button.
    /// </summary>
    abstract public class Message : LiceGameDialog
        {
#region Static Members
        /// <summary>
        /// Source rectangles in the Images/Icons sheet, laid edge to edge on one 55-pixel-tall row
        /// starting at y 75: the left mouse button spans x 0 to 39, the right 39 to 78, the wheel
        /// 78 to 117, then the small, large and medium keys end at 159, 229 and 287.
        /// </summary>
        public static readonly Rectangle LEFT_BUTTON_MOUSE =
            new Rectangle (0,75,39,55);
        public static readonly Rectangle RIGHT_BUTTON_MOUSE =
            new Rectangle (39,75,39,55);
        public static readonly Rectangle WHEEL_MOUSE =
            new Rectangle (78,75,39,55);
        public static readonly Rectangle SMALL_KEY =
            new Rectangle (117,75,42,55);
        public static readonly Rectangle LARGE_KEY =
            new Rectangle (159,75,70,55);
        public static readonly Rectangle MEDIUM_KEY =
            new Rectangle (229,75,58,55);

        /// <summary>
        /// Source rectangles in the Images/Pen With Ink Window sheet; DOUBLE_SMALL_KEYS (x 339 to
        /// 379) lies inside the 124-wide KEY_BLOCK (x 297 to 421) and shares its y range.
        /// </summary>
        public static readonly Rectangle KEY_BLOCK = new Rectangle (297,839,124,80);
        public static readonly Rectangle DOUBLE_SMALL_KEYS =
            new Rectangle (339,839,40,80);
        
        /// <summary>
        /// Tag names as they appear between angle brackets; the split in addFormattedText removes
        /// the brackets before comparison, so "&lt;emp&gt;" matches EMPHASIS_COLOR_TOKEN and
        /// "&lt;/emp&gt;" matches TEXT_COLOR_TOKEN, which restores the normal text colour.
        /// VERTICAL_PADDING_TOKEN is compared against a whole line, brackets included.
        /// </summary>
        private const string TEXT_COLOR_TOKEN = "/emp";
        private const string EMPHASIS_COLOR_TOKEN = "emp";
        private const string VERTICAL_PADDING_TOKEN = "<empty/>";
        private const string SMALL_SIZE_TOKEN = "sml";
        private const string NORMAL_SIZE_TOKEN = "/sml";

        /// <summary>
        /// Escapes for literal brackets: writing &lt;lt&gt; or &lt;gt&gt; outputs &lt; or &gt;,
        /// since a bare bracket would be consumed as a chunk separator.
        /// </summary>
        protected const string LESS_THAN_TOKEN = "lt";
        protected const string GREATER_THAN_TOKEN = "gt";

#endregion

#region Fields
        /// <summary>
        /// Set only by addConfirm; while true, update closes the dialog on Enter or Escape.
        /// </summary>
        protected bool          mRequireConfirm;
#endregion

#region Properties
#endregion

#region Constructor
        /// <summary>
        /// Chains to the formatting constructor, then adds the confirm button and recalculates
        /// layout so the bounds include the button.
        /// </summary>
        public Message (string message, string choice, bool startInDimState,
        LiceGame myGame, ChoiceProcessorDelegate choiceDelegate)
        : this (message, true, startInDimState, myGame, choiceDelegate)
            {
            addConfirm (choice);
            calcBoundsAndPositions ();
            }

        /// <summary>
        /// Formats the message but adds no button, so mRequireConfirm stays false and keys do not
        /// close the dialog.
        /// </summary>
        protected Message (string message, bool startInDimState, LiceGame
        myGame, ChoiceProcessorDelegate choiceDelegate)
        : this (message, true, startInDimState, myGame, choiceDelegate)
            {}
        
        /// <summary>
        /// Field initializers, so both controls exist before any constructor body runs.
        /// </summary>
        private KeyControl mEnterKey = KeyControl.getControl (Keys.Enter);
        private KeyControl mEscKey = KeyControl.getControl (Keys.Escape);
        protected Message (
            string message, bool formatMessage, bool startInDimState,
            LiceGame myGame, ChoiceProcessorDelegate choiceDelegate)
        : base (25, startInDimState, myGame, choiceDelegate)
            {
            mLines.clearLines ();
            // With formatting off the whole string becomes one text entry; newlines and bracket
            // tags are not interpreted.
            if (formatMessage)
                addFormattedText (message);
            else
                {
                mLines.setTextAttributes (mMyGame.StandardFont, LiceGame.TEXT_COLOR);
                mLines.addText (new string[]{message});
                }
            mLines.addVertPadding (40);
            }

        public void addFormattedText (string message)
            {
            // Scale and colour live outside the line loop, so a tag opened on one line stays in
            // effect on following lines until closed.
            float scale = 1f;
            Color color = LiceGame.TEXT_COLOR;
            mLines.setTextAttributes (mMyGame.StandardFont, scale, color);

            // Splitting on both characters means a "\r\n" ending yields an empty entry between
            // them, which the empty check skips; so blank lines add no space, and <empty/> on its
            // own line is how to add 30 pixels of padding.
            string[] messageLines = message.Split (new char[]{'\n','\r'});
            foreach (string line in messageLines)
                {
                if (line == "") continue;
                if (line == VERTICAL_PADDING_TOKEN)
                    {
                    mLines.addVertPadding (30);
                    continue;
                    }
                // Example: "Press <emp>Enter</emp>" splits into "Press ", "emp", "Enter", "/emp"
                // and a trailing empty string; the tags switch colour around Enter and the empty
                // chunk is dropped by the last check.
                string[] textChunks = line.Split (new char[]{'<','>'});

                foreach (string txt in textChunks)
                    {
                    // Each tag updates one local and resends all three attributes, so the other
                    // setting carries over unchanged.
                    if (txt == TEXT_COLOR_TOKEN)
                        {
                        color = LiceGame.TEXT_COLOR;
                        mLines.setTextAttributes (mMyGame.StandardFont, scale, color);
                        }
                    else if (txt == EMPHASIS_COLOR_TOKEN)
                        {
                        color = LiceGame.EMPHASIS_COLOR;
                        mLines.setTextAttributes (mMyGame.StandardFont, scale, color);
                        }
                    else if (txt == SMALL_SIZE_TOKEN)
                        {
                        scale = .75f;
                        mLines.setTextAttributes (mMyGame.StandardFont, scale, color);
                        }
                    else if (txt == NORMAL_SIZE_TOKEN)
                        {
                        scale = 1f;
                        mLines.setTextAttributes (mMyGame.StandardFont, scale, color);
                        }
                    else if (txt == "CL" ||
                    txt == "CR" || 
                    txt == "CU" || 
                    txt == "CD" ||
                    txt == "ULDR" ||
                    txt == "WASD" ||
                    txt == "MW" ||
                    txt == "LM" ||
                    txt == "SPACE" ||
                    txt == "PAUSE" ||
                    txt == "FF" ||
                    txt == "UNDO"
                    )
                        {
                        // Only these twelve names are passed to addImage from markup; any other
                        // chunk reaching the final branch is added as plain text.
                        addImage (txt, mLines, mMyGame.StandardFont,
                        mMyGame.Content);
                        }
                    else if (txt == LESS_THAN_TOKEN)
                        {
                        mLines.addText (new string[]{"<"});
                        }
                    else if (txt == GREATER_THAN_TOKEN)
                        {
                        mLines.addText (new string[]{">"});
                        }
                    else if (txt != "")
                        mLines.addText (new string[]{txt});
                    }
                // Every non-empty line ends with a break, including a line that held only tags.
                mLines.addBreak ();

                }

            }
#endregion

#region Methods
        public override void update (KeyboardState keyboard, MouseState mouse,
        float elapsedSeconds)
            {
            base.update (keyboard, mouse, elapsedSeconds);

            // Key input is ignored while the dialog is animating in or out.
            if (mShowAnimation.isRunning () || mHideAnimation.isRunning ())
                return;

            // Enter and Escape both route to closeDialog, so an override there also covers
            // keyboard closing.
            if (mRequireConfirm)
                {
                if (mEscKey.isTriggered (keyboard,elapsedSeconds) ||
                    mEnterKey.isTriggered (keyboard,elapsedSeconds))
                    closeDialog ();
                }
            }

        /// <summary>
        /// Virtual so subclasses can change what closing does; the default reports choice 0 through
        /// choiceSelected.
        /// </summary>
        virtual public void closeDialog ()
            {
            choiceSelected (0, true);
            }
        
        /// <summary>
        /// Adds a scale-1 button whose click calls closeDialog and turns on keyboard closing; the
        /// public constructor recalculates layout afterwards.
        /// </summary>
        protected void addConfirm (string choice)
            {
            this.addButton (choice, 1.0f, MAIN_BUTTON_COLOR,
                new ClickDelegate (closeDialog));
            mRequireConfirm = true;
            }

        /// <summary>
        /// Same as above with an explicit scale and button width.
        /// </summary>
        protected void addConfirm (string choice, float scale, int width)
            {
            this.addButton (choice, scale, MAIN_BUTTON_COLOR,
                width,
                new ClickDelegate (closeDialog));
            mRequireConfirm = true;
            }

        public static void addImage (string image, LineContainer lines,
        SafeSpriteFont font, ContentManager content)
            {
            addImage (image, lines, font, 1f, content);
            }
        
        /// <summary>
        /// Builds one image element from a sprite sheet region, sets its scale, overlays any key
        /// labels and appends it to the line container; a name with no matching branch adds
        /// nothing.
        /// </summary>
        public static void addImage (string image, LineContainer lines,
        SafeSpriteFont font, float scale, ContentManager content)
            {
            if (image == "CR")
                {
                ImageElem elem = new ImageElem ("Images/Icons", SMALL_KEY, Color.White,content);
                elem.Scale = scale;
                // The label is a single font character drawn in black at 0.7 of the image scale;
                // the vertical keys use 0.6.
                elem.addText ('\u0080'.ToString(), new Vector2 ((elem.Bounds.X/2f),20), font, 0.7f *
                scale,Color.Black, Anchor.CENTER);
                lines.addElem (elem);
                }
            else if (image == "CL")
                {
                ImageElem elem = new ImageElem ("Images/Icons", SMALL_KEY, Color.White,content);
                elem.Scale = scale;
                elem.addText ('\u0081'.ToString(), new Vector2 ((elem.Bounds.X/2f),20
                ), font, 0.7f * scale, Color.Black, Anchor.CENTER);
                lines.addElem (elem);
                }
            else if (image == "CU")
                {
                ImageElem elem = new ImageElem ("Images/Icons", SMALL_KEY, Color.White,content);
                elem.Scale = scale;
                elem.addText ('\u0082'.ToString(), new Vector2 ((elem.Bounds.X/2f),20), font,
                    0.6f * scale, Color.Black, Anchor.CENTER);
                lines.addElem (elem);
                }
            else if (image == "CD")
                {
                ImageElem elem = new ImageElem ("Images/Icons", SMALL_KEY, Color.White,content);
                elem.Scale = scale;
                elem.addText ('\u0083'.ToString(), new Vector2 ((elem.Bounds.X/2f),20), font,
                    0.6f * scale, Color.Black, Anchor.CENTER);
                lines.addElem (elem);
                }
            else if (image == "ULDR")
                {
                // Four labels on the 124 by 80 key block: x 62 at y 15 for the top key, and x 22,
                // 62 and 104 near y 48 for the bottom row.
                ImageElem elem = new ImageElem ("Images/Pen With Ink Window", KEY_BLOCK, 
                Color.White,content);
                elem.Scale = scale;
                elem.addText ('\u0080'.ToString(), new Vector2 (104,48), font, 0.7f * scale,
                    Color.Black, Anchor.CENTER);
                elem.addText ('\u0081'.ToString(), new Vector2 (22,48), font, 0.7f * scale,
                    Color.Black, Anchor.CENTER);
                elem.addText ('\u0082'.ToString(), new Vector2 (62,15), font, 0.6f * scale,
                    Color.Black, Anchor.CENTER);
                elem.addText ('\u0083'.ToString(), new Vector2 (62,47), font, 0.6f * scale,
                    Color.Black, Anchor.CENTER);
                lines.addElem (elem);
                }
            else if (image == "WASD")
                {
                // Same four positions as ULDR with letter labels, all at 0.65 scale.
                ImageElem elem = new ImageElem ("Images/Pen With Ink Window", KEY_BLOCK,
                Color.White,content);
                elem.Scale = scale;
                elem.addText ("D", new Vector2 (104,48), font, 0.65f * scale,
                    Color.Black, Anchor.CENTER);
                elem.addText ("A", new Vector2 (22,48), font, 0.65f * scale,
                    Color.Black, Anchor.CENTER);
                elem.addText ("W", new Vector2 (62,15), font, 0.65f * scale,
                    Color.Black, Anchor.CENTER);
                elem.addText ("S", new Vector2 (62,48), font, 0.65f * scale,
                    Color.Black, Anchor.CENTER);
                lines.addElem (elem);
                }
            else if (image == "UD")
                {
                // Two labels stacked on the narrow key pair, at y 15 and y 47.
                ImageElem elem = new ImageElem ("Images/Pen With Ink Window",
                DOUBLE_SMALL_KEYS,Color.White,content);
                elem.Scale = scale;
                elem.addText ('\u0082'.ToString(), new Vector2
                (elem.Bounds.X/2f,15), font, 0.6f* scale, Color.Black, Anchor.CENTER);
                elem.addText ('\u0083'.ToString(), new Vector2
                (elem.Bounds.X/2f,47), font, 0.6f* scale, Color.Black, Anchor.CENTER);
                lines.addElem (elem);
                }
            else if (image == "SPACE")
                {
                ImageElem elem = new ImageElem ("Images/Icons", LARGE_KEY,Color.White,content);
                elem.Scale = scale;
                // Key names come from localized resources and are drawn at half the image scale.
                elem.addText (Properties.Resources.msg_space, new Vector2(elem.Bounds.X/2f,20),font,
                    .5f * scale, Color.Black,Anchor.CENTER);
                lines.addElem (elem);
                }
            else if (image == "SHIFT")
                {
                ImageElem elem = new ImageElem ("Images/Icons", LARGE_KEY,Color.White,content);
                elem.Scale = scale;
                elem.addText (Properties.Resources.msg_shift, new Vector2(elem.Bounds.X/2f,20),font,
                    .5f * scale, Color.Black,Anchor.CENTER);
                lines.addElem (elem);
                }
            else if (image == "CTRL")
                {
                ImageElem elem = new ImageElem ("Images/Icons", MEDIUM_KEY, Color.White,content);
                elem.Scale = scale;
                elem.addText (Properties.Resources.msg_ctrl, new Vector2(elem.Bounds.X/2f,20),font,
                    .5f * scale, Color.Black,Anchor.CENTER);
                lines.addElem (elem);
                }
            else if (image == "PAUSE")
                {
                // Reuses side button icons by index (3, 0 and 1 for PAUSE, FF and UNDO) tinted
                // with the emphasis colour, with no overlay text.
                ImageElem elem = new ImageElem ("Images/Icons",SideButton.ICON_SOURCE_RECTS[3],
                    LiceGame.EMPHASIS_COLOR, content);
                elem.Scale = scale;
                lines.addElem (elem);
                }
            else if (image == "FF")
                {
                ImageElem elem = new ImageElem ("Images/Icons",SideButton.ICON_SOURCE_RECTS[0],
                    LiceGame.EMPHASIS_COLOR, content);
                elem.Scale = scale;
                lines.addElem (elem);
                }
            else if (image == "UNDO")
                {
                ImageElem elem = new ImageElem ("Images/Icons", SideButton.ICON_SOURCE_RECTS[1],
                    LiceGame.EMPHASIS_COLOR, content);
                elem.Scale = scale;
                lines.addElem (elem);
                }
            else if (image == "MW")
                {
                // Mouse icons are drawn untinted and without labels.
                ImageElem elem = new ImageElem ("Images/Icons",
                WHEEL_MOUSE, Color.White, content);
                elem.Scale = scale;
                lines.addElem (elem);
                }
            else if (image == "LM")
                {
                ImageElem elem = new ImageElem ("Images/Icons",
                LEFT_BUTTON_MOUSE, Color.White, content);
                elem.Scale = scale;
                lines.addElem (elem);
                }
            else if (image == "RM")
                {
                ImageElem elem = new ImageElem ("Images/Icons",
                RIGHT_BUTTON_MOUSE, Color.White, content);
                elem.Scale = scale;
                lines.addElem (elem);
                }
            }
#endregion

#region Events
        #endregion
        }
    }
