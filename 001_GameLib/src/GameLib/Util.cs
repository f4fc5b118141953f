/*
 * Static helpers shared across the library: 2D geometry, time formatting, volume index mapping,
 * text cleanup for file names and URLs, and Win32 calls through P/Invoke for window control and
 * known-folder lookup. runGame wraps a game's lifetime and, when asked, runs a CrashDebugGame
 * after an unhandled exception. determineOptimalScreenSize picks a resolution from the adapter's
 * modes or the desktop working area. Geometric queries that find no answer return NOT_A_POINT
 * instead of throwing.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using System.Windows.Forms;

namespace GameLib
{
    public class Util
    {
        #region Fields

        /// <summary>
        /// calcLineIntersectionPoint returns this value when there is no single crossing; both
        /// components are positive infinity, so it lies outside any finite area.
        /// </summary>
        public static readonly Vector2 NOT_A_POINT = new Vector2(float.PositiveInfinity, float.PositiveInfinity);

        public static readonly Guid KNOWN_FOLDER_SAVED_GAMES = new Guid("{4C5C32FF-BB9D-43b0-B5B4-2D72E54EAAA4}");

        public const double MILLIS_IN_SECOND = 1000;
        public const double MILLIS_IN_MINUTE = MILLIS_IN_SECOND * 60;
        public const double MILLIS_IN_HOUR = MILLIS_IN_MINUTE * 60;

        public const long TICKS_IN_SECOND = 10000000;
        public const long TICKS_IN_MINUTE = TICKS_IN_SECOND * 60;
        public const long TICKS_IN_HOUR = TICKS_IN_MINUTE * 60;

        #endregion

        #region Methods

        [DllImport("user32")]
        private static extern int ShowWindow(int hwnd, int nCmdShow);
        [DllImport("user32")]
        private static extern int SendMessage(IntPtr hWnd, uint uMsg, int wParam, int lParam);

        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath(ref Guid rfid,
                                                       int dwFlags,
                                                       int hToken,
                                                       [Out] out IntPtr path);
        [DllImport("ole32.dll")]
        private static extern void CoTaskMemFree(IntPtr pv);

        public static Vector2 calcLineIntersectionPoint(Vector2 p1, Vector2 p2, Vector2 u1, Vector2 u2)
        {
            return calcLineIntersectionPoint(p1.X, p1.Y, p2.X, p2.Y, u1.X, u1.Y, u2.X, u2.Y);
        }

        // Intersection of the segments (x1, y1)-(x2, y2) and (x3, y3)-(x4, y4)
        public static Vector2 calcLineIntersectionPoint(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
        {
            // Line through the first segment: a1 * x + b1 * y + c1 = 0
            float a1 = y2 - y1;
            float b1 = x1 - x2;
            float c1 = x2 * y1 - x1 * y2;

            // Both ends of the second segment on the same side of the first line -> no intersection
            float side3 = a1 * x3 + b1 * y3 + c1;
            float side4 = a1 * x4 + b1 * y4 + c1;
            // The sign of the expression tells which side of the line a point is on. A zero means
            // the end point lies on the line, and that case is allowed through as touching.
            if(side3 != 0f && side4 != 0f && Math.Sign(side3) == Math.Sign(side4))
            {
                return NOT_A_POINT;
            }

            // Line through the second segment: a2 * x + b2 * y + c2 = 0
            float a2 = y4 - y3;
            float b2 = x3 - x4;
            float c2 = x4 * y3 - x3 * y4;

            // Both ends of the first segment on the same side of the second line -> no intersection
            float side1 = a2 * x1 + b2 * y1 + c2;
            float side2 = a2 * x2 + b2 * y2 + c2;
            if(side1 != 0f && side2 != 0f && Math.Sign(side1) == Math.Sign(side2))
            {
                return NOT_A_POINT;
            }

            // Parallel lines
            float denom = a1 * b2 - a2 * b1;
            // Collinear segments also end up here: all four side values are zero, so both tests
            // above pass and only this check rejects them.
            if(denom == 0f)
            {
                return NOT_A_POINT;
            }

            // Cramer's rule on the two line equations. Example: (0,0)-(2,2) against (0,2)-(2,0)
            // gives a1 = 2, b1 = -2, c1 = 0, a2 = -2, b2 = -2, c2 = 4, denom = -8 and numX = numY
            // = -8, so the result is (1, 1).
            float numX = b1 * c2 - b2 * c1;
            float numY = a2 * c1 - a1 * c2;

            return new Vector2(numX / denom, numY / denom);
        }

        public static float calcRotationZAsRad(Vector3 vector)
        {
            // Only X and Y are used, so this is the angle of the projection onto the XY plane,
            // which is the rotation about Z.
            return calcRotationAsRad(vector.X, vector.Y);
        }

        /// <summary>
        /// Returns the counterclockwise angle of (x, y) from the positive X axis, kept non-negative
        /// by adding π in the left half-plane and 2π in the lower right quadrant. Example: (-1, 1)
        /// gives π + atan(-1) = 3π/4.
        /// </summary>
        public static float calcRotationAsRad(float x, float y)
        {
            if (x == 0f)
            {
                // atan(y / x) cannot be used on the Y axis, so straight up returns π/2 and every
                // other case there returns 3π/2.
                return y > 0 ?
                    (float)Math.PI / 2 :
                    3f / 2 * (float)Math.PI;
            }

            if (x < 0f) return (float)Math.PI + (float)Math.Atan(y / x);

            return y > 0 ?
                (float)Math.Atan(y / x) :
                2 * (float)Math.PI + (float)Math.Atan(y / x);
        }

        // http://stackoverflow.com/questions/19729831/angle-between-3-points-in-3d-space
        public static float getAngleBetweenVectors(float x1, float y1, float x2, float y2)
        {
            float rot1 = calcRotationAsRad(x1, y1);
            float rot2 = calcRotationAsRad(x2, y2);

            // The plain difference can exceed π when the two angles lie on either side of the
            // positive X axis; 2π minus it gives the shorter way round, so results lie in [0, π].
            // Example: 0.1 and 6.0 differ by 5.9, which gives about 0.383.
            float result = Math.Abs(rot1 - rot2);
            if(result <= MathHelper.Pi)
            {
                return result;
            }

            return MathHelper.TwoPi - result;
        }

        public static string millisToTimeString(double millis)
        {
            // Takes off whole hours, then whole minutes from the rest, then whole seconds;
            // leftover milliseconds are dropped. Example: 3,725,400 ms gives 1 h, 2 min, 5 s and
            // the string 01:02:05.
            int hours = (int)Math.Floor(millis / MILLIS_IN_HOUR);
            millis -= hours * MILLIS_IN_HOUR;

            int minutes = (int)Math.Floor(millis / MILLIS_IN_MINUTE);
            millis -= minutes * MILLIS_IN_MINUTE;

            int seconds = (int)Math.Floor(millis / MILLIS_IN_SECOND);

            return (hours < 10 ? "0" : "") + hours + ":"
                + (minutes < 10 ? "0" : "") + minutes + ":"
                + (seconds < 10 ? "0" : "") + seconds;
        }

        public static int timeInSeconds(double millis)
        {
            return (int)Math.Floor(millis / MILLIS_IN_SECOND);
        }

        public static string getGamertag(int playerIndex, string defaultGamertag)
        {
            SignedInGamerCollection signedInGamers = Gamer.SignedInGamers;
            // Returns defaultGamertag when fewer gamers are signed in than playerIndex + 1.
            if (signedInGamers.Count > playerIndex)
            {
                return signedInGamers[playerIndex].Gamertag;
            }
            return defaultGamertag;
        }

        public static int volumeValueToIndex(float volume)
        {
            // Volumes from 0 to 1 map to indices 0 to 6 in steps of one sixth; from 1 upward the
            // index rises by one for each whole unit, so 1 gives 6 and 2 gives 7. Example: 0.5
            // times 6 rounds to index 3.
            if (volume >= 1) return (int)volume + 5;
            return (int)Math.Round(volume * 6);
        }

        public static float volumeIndexToValue(int index)
        {
            // Reverses volumeValueToIndex: indices of 7 and up give index - 5, lower ones give
            // index / 6, so 3 gives 0.5 and 6 gives 1.
            if (index >= 7) return index - 5;
            return (float)index * 1 / 6;
        }

        public static bool canPurchaseOnlineContent(SignedInGamer player)
        {
            return player != null;
        }

        public static bool canSendFriendMessage(SignedInGamer player)
        {
            return true;
        }

        public static void runGame<T>(string fontName, float fontZoom, bool showStackTraceOnException) where T : GameBase, new()
        {
            // If the crash screen is not wanted, or a debugger is attached, the game runs in a
            // plain using block so exceptions reach the caller or debugger unhandled.
            if(!showStackTraceOnException || Debugger.IsAttached)
            {
                using(GameBase game = new T())
                {
                    game.Run();
                }
            }
            else
            {
                GameBase game = null;

                try
                {
                    game = new T();
                    game.Run();
                }
                catch(Exception ex)
                {
                    // The crashed game can clean up first. The finally disposes it even if
                    // cleanupAfterCrash throws, and clearing the variable stops the outer finally
                    // from disposing it a second time.
                    if(game != null)
                    {
                        try
                        {
                            game.cleanupAfterCrash();
                        }
                        finally
                        {
                            game.Dispose();
                            game = null;
                        }
                    }

                    // A separate CrashDebugGame is then run with the caught exception and the
                    // given font name and zoom.
                    using(CrashDebugGame crashDebugGame = new CrashDebugGame(ex, fontName, fontZoom))
                    {
                        crashDebugGame.Run();
                    }
                }
                finally
                {
                    if(game != null)
                    {
                        game.Dispose();
                    }
                }
            }
        }

        public static Point determineOptimalScreenSize(int desiredWidth, int desiredHeight, bool fullScreen)
        {
            // In fullscreen the method picks from the adapter's supported modes that have the
            // current display's aspect ratio; in a window it fits the desired size to the desktop
            // working area.
            float desiredRatio = (float)desiredWidth / (float)desiredHeight;

            if(fullScreen)
            {
                DisplayMode defaultMode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
                float desiredScreenRatio = defaultMode.AspectRatio;

                DisplayModeCollection modes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;
                // A display no wider than the desired ratio (within 0.001) is limited by width, so
                // modes are compared by width; otherwise they are compared by height. Modes are
                // matched against the display's own aspect ratio, not the desired one.
                if(desiredScreenRatio <= desiredRatio + 0.001f)
                {
                    // Find non-smallest mode at the desired aspect ratio with the width >= desired width
                    int minWidth = int.MaxValue, minHeight = 0;
                    foreach(DisplayMode mode in modes)
                    {
                        if(areFloatsAlmostSame(mode.AspectRatio, desiredScreenRatio, 0.001f) &&
                            mode.Width >= desiredWidth && mode.Width < minWidth)
                        {
                            minWidth = mode.Width;
                            minHeight = mode.Height;
                        }
                    }

                    if(minWidth < int.MaxValue)
                    {
                        return new Point(minWidth, minHeight);
                    }

                    // Desired mode was not found, return the largest one with desired aspect ratio
                    minWidth = 0;

                    foreach(DisplayMode mode in modes)
                    {
                        if(areFloatsAlmostSame(mode.AspectRatio, desiredScreenRatio, 0.001f) &&
                            mode.Width > minWidth)
                        {
                            minWidth = mode.Width;
                            minHeight = mode.Height;
                        }
                    }

                    if(minWidth > 0)
                    {
                        return new Point(minWidth, minHeight);
                    }
                }
                else
                {
                    // Find non-smallest mode at the desired aspect ratio with the height >= desired height
                    int minWidth = 0, minHeight = int.MaxValue;
                    foreach(DisplayMode mode in modes)
                    {
                        if(areFloatsAlmostSame(mode.AspectRatio, desiredScreenRatio, 0.001f) &&
                            mode.Height >= desiredHeight && mode.Height < minHeight)
                        {
                            minWidth = mode.Width;
                            minHeight = mode.Height;
                        }
                    }

                    if(minHeight < int.MaxValue)
                    {
                        return new Point(minWidth, minHeight);
                    }

                    // Desired mode was not found, return the largest one with desired aspect ratio
                    minHeight = 0;

                    foreach(DisplayMode mode in modes)
                    {
                        if(areFloatsAlmostSame(mode.AspectRatio, desiredScreenRatio, 0.001f) &&
                            mode.Height > minHeight)
                        {
                            minWidth = mode.Width;
                            minHeight = mode.Height;
                        }
                    }

                    if(minHeight > 0)
                    {
                        return new Point(minWidth, minHeight);
                    }
                }

                // Desired mode was not found, return the default one
                DisplayMode def = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;

                // Reached only when no supported mode has the current display's aspect ratio.
                return new Point(def.Width, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height);
            }
            else
            {
                // Screen width, taking taskbar into account
                int screenWidth = SystemInformation.WorkingArea.Width, screenHeight = SystemInformation.WorkingArea.Height;

                // Check if resolution fits the screen
                if(screenWidth >= desiredWidth && screenHeight >= desiredHeight)
                {
                    return new Point(desiredWidth, desiredHeight);
                }

                // Find the largest fitting resolution in the same aspect ratio
                int div = greatestCommonDivisor(desiredWidth, desiredHeight);
                int aspectWidth = desiredWidth / div, aspectHeight = desiredHeight / div;

                int multiplier;

                // Whichever side runs out first limits the multiplier, after fixed margins are
                // taken off the working area. Example: a 1366x728 area is wider than 16:9, so (728
                // - 32 - 10) / 9 = 76 and the result is 1216x684.
                if((float)screenWidth / (float)screenHeight <= desiredRatio + 0.001f)
                {
                    multiplier = (screenWidth - 10 - 10) / aspectWidth;
                }
                else
                {
                    multiplier = (screenHeight - 32 - 10) /
                        aspectHeight;
                }

                return new Point(multiplier * aspectWidth, multiplier * aspectHeight);
            }
        }

        public static Color colorWithPremultipliedAlpha(Color ori, byte alpha)
        {
            // Scales each colour channel by alpha / 255 with integer division, which truncates;
            // the alpha of ori is discarded. Example: red 200 with alpha 128 becomes 25600 / 255 =
            // 100.
            return new Color((byte)(ori.R * alpha / 255), (byte)(ori.G * alpha / 255), (byte)(ori.B * alpha / 255), alpha);
        }

        /// <param name="rotation">Rotation in radians.</param>
        public static bool rectContainsRotatedRect(Rectangle rect, Rectangle rotatedRect, float rotation, Vector2? clipMin, Vector2? clipMax)
        {
            Vector2 topLeft = new Vector2(rotatedRect.X, rotatedRect.Y), topRight = new Vector2(rotatedRect.Right, rotatedRect.Y),
                bottomLeft = new Vector2(rotatedRect.X, rotatedRect.Bottom), bottomRight = new Vector2(rotatedRect.Right, rotatedRect.Bottom);

            if(rotation != 0)
            {
                // Move to origin and then rotate
                Point center = rotatedRect.Center;
                // Translating back after the rotation makes the corners turn about the rectangle's
                // centre rather than the origin; the angle is negated before the rotation matrix
                // is built.
                Matrix rotMat = Matrix.CreateTranslation(-center.X, -center.Y, 0) *
                    Matrix.CreateRotationZ(-rotation) *
                    Matrix.CreateTranslation(center.X, center.Y, 0);

                topLeft = Vector2.Transform(topLeft, rotMat);
                topRight = Vector2.Transform(topRight, rotMat);
                bottomLeft = Vector2.Transform(bottomLeft, rotMat);
                bottomRight = Vector2.Transform(bottomRight, rotMat);
            }

            // When clipMin is given, clipMax must be given too, or reading its Value throws.
            // Corners outside the clip box are pulled onto its edge before the test.
            if(clipMin.HasValue)
            {
                topLeft = Vector2.Clamp(topLeft, clipMin.Value, clipMax.Value);
                topRight = Vector2.Clamp(topRight, clipMin.Value, clipMax.Value);
                bottomLeft = Vector2.Clamp(bottomLeft, clipMin.Value, clipMax.Value);
                bottomRight = Vector2.Clamp(bottomRight, clipMin.Value, clipMax.Value);
            }

            // Corners are truncated to int and tested with Rectangle.Contains; the result is true
            // only when all four lie inside rect.
            return rect.Contains((int)topLeft.X, (int)topLeft.Y) && rect.Contains((int)topRight.X, (int)topRight.Y) &&
                rect.Contains((int)bottomLeft.X, (int)bottomLeft.Y) && rect.Contains((int)bottomRight.X, (int)bottomRight.Y);
        }

        // Remove all "dangerous" characters from a string so the string can be used as a filename
        public static string makeFilenameSafe(string name)
        {
            StringBuilder sb = new StringBuilder();

            foreach(char c in name)
            {
                // Drops control characters (code 31 and below) and each character listed here,
                // copying the rest in order, so an empty input or one made only of dropped
                // characters returns an empty string.
                if(c > 31 && c != '<' && c != '>' && c != ':' && c != '"' && c != '/' && c != '\\' && c != '|' && c != '?' && c != '*')
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        // Encodes some text to UTF-8 and uses url-encoding for all symbols except letters and digits
        public static string urlEncodeToUTF8(string text)
        {
            StringBuilder sb = new StringBuilder();

            byte[] bytes = Encoding.UTF8.GetBytes(text);

            foreach(byte b in bytes)
            {
                // Bytes inside the three tested ranges are appended as single characters. Every
                // other byte, including each byte of a multi-byte UTF-8 sequence, becomes '%'
                // followed by two uppercase hex digits.
                if(b >= 48 && b < 57 || b >= 65 && b <= 90 || b >= 97 && b <= 122)
                {
                    sb.Append((char)b);
                }
                else
                {
                    sb.Append('%').Append(b.ToString("X2"));
                }
            }

            return sb.ToString();
        }

        public static void minimizeWindow(IntPtr handle)
        {
            #pragma warning disable
            ShowWindow(handle.ToInt32(), 6);
            #pragma warning restore
        }

        public static void restoreWindow(IntPtr handle)
        {
            #pragma warning disable
            ShowWindow(handle.ToInt32(), 9);
            #pragma warning restore
        }

        public static void closeWindow(IntPtr handle)
        {
            #pragma warning disable
            // SendMessage does not return until the window has handled the message.
            SendMessage(handle, 0x0010, 0, 0);
            #pragma warning restore
        }

        public static bool areFloatsAlmostSame(float value1, float value2, float margin)
        {
            // The range is inclusive at both ends, so values exactly margin apart count as the
            // same.
            return value1 >= value2 - margin && value1 <= value2 + margin;
        }

        // For some reason .NET won't read the Saved Games directory, so do it manually
        // See http://www.pinvoke.net/default.aspx/shell32.SHGetKnownFolderPath
        public static string getKnownFolderPath(Guid folderGuid)
        {
            IntPtr pPath;

            #pragma warning disable
            // The shell allocates the path string. It is copied into a managed string before
            // CoTaskMemFree frees the native buffer, so these calls must stay in this order.
            SHGetKnownFolderPath(ref folderGuid, 0, 0, out pPath);
            #pragma warning restore

            string path = Marshal.PtrToStringUni(pPath);
            CoTaskMemFree(pPath);

            return path;
        }

        // http://en.wikipedia.org/wiki/Euclidean_algorithm
        public static int greatestCommonDivisor(int a, int b)
        {
            // Example: (1280, 720) -> (720, 560) -> (560, 160) -> (160, 80) -> (80, 0) gives 80;
            // equal arguments return at once.
            if(a == b || b == 0) return a;

            return greatestCommonDivisor(b, a % b);
        }

        // Windows Phone doesn't have Math.Clamp
        public static int clamp(int value, int min, int max)
        {
            // If min is greater than max, max wins because Math.Min is applied last: clamp(5, 10,
            // 3) returns 3.
            return Math.Min(max, Math.Max(min, value));
        }

        #endregion
    }
}
