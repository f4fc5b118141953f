// GameLib.Input: triggers once per mouse button press and repeats while held (the mouse twin of KeyControl).
using Microsoft.Xna.Framework.Input;

using System.Collections.Generic;

namespace GameLib.Input
{
	public class MouseButtonControl : ControlBase
	{
		public enum Bt
		{
			LEFT,
			RIGHT
		}
		
		private Bt mButton;
		private bool mDown, mIsFirstRetrigger;
		
		private MouseButtonControl(Bt button)
		{
			mButton = button;
		}
		
		/// <summary>
		/// Fires on the frame the button goes down, then while held fires again after the full wait
		/// and every third of it after that; with wait W: at 0, W, 4W/3, 5W/3 and so on. A release
		/// clears mDown so the next press fires at once.
		/// </summary>
		public bool isTriggered(MouseState mouse, float elapsedSeconds)
		{
			float minimumWaitSinceLastTrigger = DEFAULT_MINIMUM_WAIT_SINCE_LAST_BUTTON_TRIGGER;
			bool down = (mButton == Bt.LEFT ? mouse.LeftButton : mouse.RightButton) == ButtonState.Pressed;
			if (mDown) {
				mDown = down;
				if (mDown) {
					mSecondsSinceTrigger += elapsedSeconds;
					
					if (mSecondsSinceTrigger >= (mIsFirstRetrigger ? minimumWaitSinceLastTrigger : minimumWaitSinceLastTrigger / 3)) {
						mSecondsSinceTrigger = 0;
						mIsFirstRetrigger = false;
						
						return true;
					}
				}
			}
			else {
				mDown = down;
				if (mDown) {
					mSecondsSinceTrigger = 0;
					mIsFirstRetrigger = true;

					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// One shared instance per button, so every caller of getControl sees and changes the same
		/// state.
		/// </summary>
		private static Dictionary<Bt, MouseButtonControl> sControls = new Dictionary<Bt, MouseButtonControl>();
		
		public static MouseButtonControl getControl(Bt button)
		{
			MouseButtonControl res;
			if (!sControls.ContainsKey(button)) {
				res = new MouseButtonControl(button);
				sControls.Add(button, res);
			}
			else {
				res = sControls[button];
				// Fetching an existing control marks it as held with no time elapsed, so a button
				// already down is not taken as a new press; while it stays held it only repeats
				// after the wait.
				res.mDown = true;
				res.mSecondsSinceTrigger = 0;
			}
			
			return res;
		}
	}
}
