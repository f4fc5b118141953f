/*
 * Keeps registered frames in either a hidden or a visible list, and only visible frames get
 * animation updates and get drawn, all in one SpriteBatch Begin/End. A frame must be registered
 * before it can be shown or hidden.
 */
using System.Collections.Generic;

namespace GameLib.UI
{
	public class FrameContainer : MyDrawableGameComponent
	{
		private List<Frame> mVisibleFrames, mHiddenFrames;
		
		public FrameContainer(GameBase myGame) : base(myGame)
		{
			mVisibleFrames = new List<Frame>();
			mHiddenFrames = new List<Frame>();
			
			// A high order makes these frames update and draw after components with lower order
			// values.
			DrawOrder = 10000;
			UpdateOrder = 10000;
		}
		
		public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
		{
			float secs = (float)gameTime.ElapsedGameTime.TotalSeconds;
			foreach (var obj in mVisibleFrames) {
				obj.updateAnimations(secs);
			}
		}
		
		public override void Draw(Microsoft.Xna.Framework.GameTime gameTime)
		{
			mMyGame.mSpriteBatch.Begin();
			foreach (var obj in mVisibleFrames) {
				obj.draw();
			}
			mMyGame.mSpriteBatch.End();
		}
		
		/// <summary>
		/// New frames start hidden; there is no duplicate check.
		/// </summary>
		public void registerFrame(Frame frame)
		{
			mHiddenFrames.Add(frame);
		}
		
		public void showFrame(Frame frame)
		{
			int index = mHiddenFrames.IndexOf(frame);
			if (index > -1) {
				mHiddenFrames.RemoveAt(index);
				mVisibleFrames.Add(frame);
				// Animations restart each time a frame goes from hidden to visible.
				frame.startAnimations(true);
				return;
			}
			
			// Showing a frame that is already visible does nothing; only a frame in neither list
			// throws.
			if (mVisibleFrames.IndexOf(frame) == -1) {
				throw new System.Exception("Trying to show frame that has never been registered");
			}
		}
		
		public void hideFrame(Frame frame)
		{
			int index = mVisibleFrames.IndexOf(frame);
			if (index > -1) {
				mVisibleFrames.RemoveAt(index);
				mHiddenFrames.Add(frame);
				return;
			}
			
			if (mHiddenFrames.IndexOf(frame) == -1) {
				throw new System.Exception("Trying to hide frame that has never been registered");
			}
		}
		
		public void removeFrame(Frame frame)
		{
			// Removing a frame that is in neither list does nothing.
			mVisibleFrames.Remove(frame);
			mHiddenFrames.Remove(frame);
		}
		
		public bool isVisible(Frame frame)
		{
			return mVisibleFrames.Contains(frame);
		}
	}
}
