/*
 * Turns a held keyboard key into repeated trigger events, one shared instance per key from
 * getControl. isTriggered must be called once per update with the elapsed seconds: it fires on the
 * press, again after the full wait, then every third of that wait while the key stays down.
 */
using Microsoft.Xna.Framework.Input;

using System.Collections.Generic;

namespace GameLib.Input
{
	public class KeyControl : ControlBase
	{
		private Keys mKey;
		private bool mDown, mIsFirstRetrigger;
		
		private KeyControl(Keys key)
		{
			mKey = key;
		}
		
		public bool isTriggered(KeyboardState keyboard, float elapsedSeconds)
		{
			return isTriggered(keyboard, elapsedSeconds, DEFAULT_MINIMUM_WAIT_SINCE_LAST_KEY_TRIGGER);
		}
		
		public bool isTriggered(KeyboardState keyboard, float elapsedSeconds, float minimumWaitSinceLastTrigger)
		{
			if (mDown) {
				mDown = keyboard.IsKeyDown(mKey);
				if (mDown) {
					mSecondsSinceTrigger += elapsedSeconds;
					
					// With the default 0.6 s, a held key fires at 0 s, 0.6 s, 0.8 s, 1.0 s and so
					// on.
					if (mSecondsSinceTrigger >= (mIsFirstRetrigger ? minimumWaitSinceLastTrigger : minimumWaitSinceLastTrigger / 3)) {
						mSecondsSinceTrigger = 0;
						mIsFirstRetrigger = false;
						
						return true;
					}
				}
			}
			else {
				mDown = keyboard.IsKeyDown(mKey);
				if (mDown) {
					mSecondsSinceTrigger = 0;
					mIsFirstRetrigger = true;

					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// One control per key, so all callers share its down state and timer.
		/// </summary>
		private static Dictionary<Keys, KeyControl> sControls = new Dictionary<Keys, KeyControl>();
		
		public static KeyControl getControl(Keys key)
		{
			KeyControl res;
			if (!sControls.ContainsKey(key)) {
				res = new KeyControl(key);
				sControls.Add(key, res);
			}
			else {
				res = sControls[key];
				// A reused control is treated as already held, so a key still down from earlier is
				// not taken as a fresh press; if the key is up, the next call only clears mDown
				// and a later press triggers.
				res.mDown = true;
				res.mSecondsSinceTrigger = 0;
			}
			
			return res;
		}
	}
}
