namespace talvidor.Studio
{
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    

    /// <summary>
    /// Base class for objects in UserDoodle - namely Line's, Louse's and Emitter's.
    /// </summary>
    /// 
    public abstract class ElemBase
    {
        
        /* ============ */
        /* Datamembers. */
        /* ============ */

        protected Vector2 mPos;          // "middle" position of element
        protected bool mSelected;        // flags whether element is selected
        protected bool mHighlighted;     // flags whether element is highlighted (being hovered over) - used in playback

        protected Vector2 mOrigin;   // coordinate about which to apply transformations

        protected Rectangle mPosRect;    // (pretty inaccurate) rectangle describing element boundaries
        //Note: Moving pretty much has to be done via Pos property, not by setting mPos directly, so Pos and PosRect stay synchronized.

        /* ================== */
        /* Accessors methods. */
        /* ================== */

        /// <summary>
        /// This flag is set when the element is selected to be moved - only one element should have this flag set at a time.
        /// </summary>
        public bool Selected
        {
            get { return mSelected; }
            set { mSelected = value; }
        }

        /// <summary>
        /// This flag is set when the element is "highlighted" (hovered over) in playback - only one element should have this flag set at a time.
        /// </summary>
        public bool Highlighted
        {
            get { return mHighlighted; }
            set { mHighlighted = value; }
        }

        /// <summary>
        /// The element's middle position.
        /// </summary>
        public virtual Vector2 Pos
        {
            get { return mPos; }
            set
            {
                // Equal values are ignored, so reassigning the same position neither moves PosRect
                // nor records a change. PosRect's corner is Pos minus Origin, truncated: Pos
                // (100.7, 50) with Origin (30, 30) gives X 70, Y 20.
                if (value != mPos)
                {
                    mPos = value;
                    mPosRect.X = (int)(mPos.X - mOrigin.X);
                    mPosRect.Y = (int)(mPos.Y - mOrigin.Y);

                    UserDoodle.sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
                }
            }
        }

        /// <summary>
        /// The origin may denote the center of the element.
        /// </summary>
        public Vector2 Origin
        {
            get { return mOrigin; }
        }

        /// <summary>
        /// Fixed rectangle describing PosRect.
        /// </summary>
        public Rectangle PosRect
        {
            get { return mPosRect; }
        }

        /* ============ */
        /* Constructor. */
        /* ============ */

        public ElemBase(Rectangle posRect, Vector2? pos)
        {
            // Origin is half the rectangle's size, so a 60x60 rectangle gets origin (30, 30).
            // Without pos, Pos becomes the rectangle's center.
            mOrigin = new Vector2(posRect.Width / 2f, posRect.Height / 2f);
            mPosRect = posRect;

            // Going through Pos recenters PosRect on pos and records a change. Since mPos starts
            // at zero, a pos of (0, 0) leaves PosRect as passed.
            if (pos != null)    //whether we are setting position
                Pos = (Vector2)pos;
            else
                mPos = new Vector2(posRect.X, posRect.Y) + mOrigin;
        }

        /// <summary>
        /// Values are stored as given, with no syncing between them and no change notification, so
        /// callers must pass a consistent set.
        /// </summary>
        public ElemBase(Vector2 pos, Vector2 origin, Rectangle posRect)
        {
            mPos = pos;
            mOrigin = origin;
            mPosRect = posRect;
        }
        
        /* ================== */
        /* Modifiers methods. */
        /* ================== */

        public virtual void flip(float originPos, bool horizontal)
        {
            //Move x (y) to same distance from originPos as it was before, but on the opposite side.
            if (horizontal)
                Pos = new Vector2(originPos - (mPos.X - originPos), mPos.Y);
            else
                Pos = new Vector2(mPos.X, originPos - (mPos.Y - originPos));

            // Notifies even when the mirrored position equals the old one, as for an element lying
            // on the flip axis. With originPos 100, X 130 becomes 70.
            UserDoodle.sChangeWatcher.notifyDoodleChange(ChangeWatcher.Flag.RECORD_RESET);
        }

        /// <summary>
        /// Per axis, 1 means the moved position stays within 0..3840 (X) or 0..2160 (Y), bounds
        /// inclusive, and 0 means it would leave them.
        /// </summary>
        public virtual Point getMoveRestrictionsForDelta(Vector2 delta)
        {
            Vector2 newPos = mPos + delta;
            return new Point((newPos.X >= 0) && (newPos.X <= 3840) ? 1 : 0,
                (newPos.Y >= 0) && (newPos.Y <= 2160) ? 1 : 0);
        }

    }
}
