/*
 * Base for input controls, holding the default minimum seconds between repeated triggers for keys,
 * buttons and sticks, and the seconds counter that subclasses accumulate.
 */
using Microsoft.Xna.Framework.Input;


namespace GameLib.Input
{
	public abstract class ControlBase
	{
		public const float DEFAULT_MINIMUM_WAIT_SINCE_LAST_KEY_TRIGGER = 0.6f;
		public const float DEFAULT_MINIMUM_WAIT_SINCE_LAST_BUTTON_TRIGGER = 0.4f;
		public const float DEFAULT_MINIMUM_WAIT_SINCE_LAST_STICK_TRIGGER = 0.2f;
		
		protected float mSecondsSinceTrigger;
		
		protected ControlBase()
		{
		}
	}
}
