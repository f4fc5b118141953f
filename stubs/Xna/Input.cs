// Stand-in for XNA Framework 3.1: keyboard and mouse, fed by the game window's Windows Forms events.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input {
    // Values are the Windows virtual-key codes, as in XNA.
    public enum Keys {
        None = 0, Tab = 9, Enter = 13, Escape = 27, Space = 32, End = 35, Home = 36,
        Left = 37, Up = 38, Right = 39, Down = 40, Delete = 46,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165
    }

    public enum ButtonState { Released, Pressed }

    public struct KeyboardState {
        private Keys[] mPressedKeys;

        internal KeyboardState(Keys[] pressedKeys) {
            mPressedKeys = pressedKeys;
        }

        public bool IsKeyDown(Keys key) { return mPressedKeys != null && Array.IndexOf(mPressedKeys, key) >= 0; }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
        public Keys[] GetPressedKeys() { return mPressedKeys == null ? new Keys[0] : (Keys[])mPressedKeys.Clone(); }
    }

    public static class Keyboard {
        private static readonly List<Keys> sPressedKeys = new List<Keys>();
        private static readonly List<Keys> sNewKeys = new List<Keys>();       // pressed since the last frame
        private static readonly List<Keys> sLateReleases = new List<Keys>();  // new keys already released

        public static KeyboardState GetState() {
            lock (sPressedKeys) {
                return new KeyboardState(sPressedKeys.ToArray());
            }
        }

        // Test hook and window events: presses or releases a key. A key released in the same frame it was
        // pressed in (a quick tap) stays down until that frame's Update has seen it.
        internal static void setKey(Keys key, bool down) {
            lock (sPressedKeys) {
                if (down) {
                    sLateReleases.Remove(key);
                    if (!sPressedKeys.Contains(key)) {
                        sPressedKeys.Add(key);
                        sNewKeys.Add(key);
                    }
                } else if (sNewKeys.Contains(key)) {
                    sLateReleases.Add(key);
                } else {
                    sPressedKeys.Remove(key);
                }
            }
        }

        internal static void setKey(System.Windows.Forms.Keys key, bool down) {
            switch (key) {
                case System.Windows.Forms.Keys.ShiftKey: setKey(Keys.LeftShift, down); break;
                case System.Windows.Forms.Keys.ControlKey: setKey(Keys.LeftControl, down); break;
                case System.Windows.Forms.Keys.Menu: setKey(Keys.LeftAlt, down); break;
                default: setKey((Keys)(int)key, down); break;
            }
        }

        // Called after each Update.
        internal static void endFrame() {
            lock (sPressedKeys) {
                sPressedKeys.RemoveAll(sLateReleases.Contains);
                sNewKeys.Clear();
                sLateReleases.Clear();
            }
        }

        internal static void clear() {
            lock (sPressedKeys) {
                sPressedKeys.Clear();
                sNewKeys.Clear();
                sLateReleases.Clear();
            }
        }
    }

    public struct MouseState {
        private int mX, mY, mScrollWheelValue;
        private ButtonState mLeftButton, mMiddleButton, mRightButton, mXButton1, mXButton2;

        public MouseState(int x, int y, int scrollWheel, ButtonState leftButton, ButtonState middleButton, ButtonState rightButton, ButtonState xButton1, ButtonState xButton2) {
            mX = x; mY = y; mScrollWheelValue = scrollWheel;
            mLeftButton = leftButton; mMiddleButton = middleButton; mRightButton = rightButton; mXButton1 = xButton1; mXButton2 = xButton2;
        }

        public int X { get { return mX; } }
        public int Y { get { return mY; } }
        public int ScrollWheelValue { get { return mScrollWheelValue; } }
        public ButtonState LeftButton { get { return mLeftButton; } }
        public ButtonState MiddleButton { get { return mMiddleButton; } }
        public ButtonState RightButton { get { return mRightButton; } }
        public ButtonState XButton1 { get { return mXButton1; } }
        public ButtonState XButton2 { get { return mXButton2; } }
    }

    public static class Mouse {
        internal static Form sForm;
        internal static MouseState sState;   // test hook: set it to feed the mouse
        private static MouseButtons sButtons;
        private static MouseButtons sNewButtons;    // pressed since the last frame
        private static MouseButtons sLateReleases;  // new buttons already released

        public static MouseState GetState() {
            return sState;
        }

        public static void SetPosition(int x, int y) {
            MouseState s = sState;
            sState = new MouseState(x, y, s.ScrollWheelValue, s.LeftButton, s.MiddleButton, s.RightButton, s.XButton1, s.XButton2);
            if (sForm != null && sForm.Visible) {
                Cursor.Position = sForm.PointToScreen(new System.Drawing.Point(x, y));
            }
        }

        // Window events: change is 1 for a button pressed, -1 for one released, 0 for a move or the wheel.
        // As with keys, a click within one frame keeps its button down until that frame's Update has seen it.
        internal static void update(MouseEventArgs e, int change) {
            if (change > 0) {
                sButtons |= e.Button;
                sNewButtons |= e.Button;
                sLateReleases &= ~e.Button;
            } else if (change < 0) {
                sLateReleases |= e.Button & sNewButtons;
                sButtons &= ~(e.Button & ~sNewButtons);
            }
            setState(e.X, e.Y, sState.ScrollWheelValue + (change == 0 ? e.Delta : 0));
        }

        // Called after each Update.
        internal static void endFrame() {
            if (sLateReleases != MouseButtons.None) {
                sButtons &= ~sLateReleases;
                setState(sState.X, sState.Y, sState.ScrollWheelValue);
            }
            sNewButtons = sLateReleases = MouseButtons.None;
        }

        private static void setState(int x, int y, int wheel) {
            sState = new MouseState(x, y, wheel, button(MouseButtons.Left), button(MouseButtons.Middle), button(MouseButtons.Right),
                                    button(MouseButtons.XButton1), button(MouseButtons.XButton2));
        }

        private static ButtonState button(MouseButtons b) {
            return (sButtons & b) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }
}
