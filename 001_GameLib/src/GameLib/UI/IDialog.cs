// GameLib.UI: what DialogContainer calls on the dialog it shows.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameLib.UI
{
	public interface IDialog
	{
		void update(KeyboardState keyboard, MouseState mouse, float elapsedSeconds);
		void updateAnimations(float elapsedSeconds);
		void preDraw();
		Matrix getTransformMatrix();
		void draw();
		void dialogWasHidden();
		/// <summary>
		/// Frame has public methods with the same signatures as startAnimations, updateAnimations
		/// and draw, so a Frame subclass gets those three from it.
		/// </summary>
		void startAnimations(bool startWithFrame);
		void showDialog();
		void languageWasChanged();
	}
}
