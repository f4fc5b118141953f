// GameLib.UI: tracks the mouse over a dialog's clickable elements and dispatches left clicks to them.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using GameLib.Input;

namespace GameLib.UI
{
	public interface IClickableElem
	{
		bool Enabled { get; }
		bool isUnderMouse(MouseState mouse);
		void onMouseOver();
		void onMouseOut();
		void click();
	}

	public class ClickableElemManager
	{
		private List<IClickableElem> mElems;
		private IClickableElem mMouseOverElem;
		private bool mAllowClicks;
		private MouseButtonControl mLeftMouseButton;
		
		// set to false on every click; the click handler allows clicks again when the dialog stays
		public bool AllowClicks {
			set {
				mAllowClicks = value;
			}
		}
		
		public ClickableElemManager()
		{
			mElems = new List<IClickableElem>();
			mAllowClicks = true;
			// getControl resets the shared left-button control to held, so a press already down
			// when the manager is made does not click.
			mLeftMouseButton = MouseButtonControl.getControl(MouseButtonControl.Bt.LEFT);
		}
		
		public void update(MouseState mouse, float elapsedSeconds)
		{
			IClickableElem elemUnderMouse = null;
			foreach (IClickableElem elem in mElems) {
				// The first enabled element under the mouse in add order wins; disabled ones are
				// skipped as if absent.
				if (elem.Enabled && elem.isUnderMouse(mouse)) {
					elemUnderMouse = elem;
					break;
				}
			}
			
			if (elemUnderMouse != mMouseOverElem) {
				// The old element gets onMouseOut before the new one gets onMouseOver.
				if (mMouseOverElem != null) {
					mMouseOverElem.onMouseOut();
				}
				mMouseOverElem = elemUnderMouse;
				if (elemUnderMouse != null) {
					elemUnderMouse.onMouseOver();
				}
			}
			
			// Because of short-circuiting, the button is polled only while clicks are allowed and
			// an element is under the mouse, so a button held down while the mouse moves onto an
			// element can trigger then.
			if (mAllowClicks && elemUnderMouse != null && mLeftMouseButton.isTriggered(mouse, elapsedSeconds)) {
				// Cleared before click runs so the handler can set AllowClicks back to true.
				mAllowClicks = false;
				elemUnderMouse.click();
			}
		}
		
		public void addClickableElem(IClickableElem elem)
		{
			mElems.Add(elem);
		}
		
		public void removeClickableElem(IClickableElem elem)
		{
			mElems.Remove(elem);
			// The removed element gets no onMouseOut call.
			if (elem == mMouseOverElem) {
				mMouseOverElem = null;
			}
		}
		
		public void clearElems()
		{
			mElems.Clear();
			mMouseOverElem = null;
		}
		
		public IEnumerator<IClickableElem> getElems()
		{
			return mElems.GetEnumerator();
		}
	}
}
