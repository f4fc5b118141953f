// GameLib.Input: collects the characters typed into the game window ('\b' = backspace) while Enabled.
using System.Text;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Graphics;
using GameLib.SafeAsset;

namespace GameLib.Input
{
	public class KeyboardFilter
	{
		// GameLib keeps the running game in SafeAssetBase (GameBase's constructor registers it there)
		private abstract class RunningGame : SafeAssetBase<Texture2D>
		{
			private RunningGame() : base(null, null)
			{
			}
			
			public static GameBase Game {
				get {
					return sMyGame;
				}
			}
		}
		
		private StringBuilder mText = new StringBuilder();
		private bool mEnabled;
		
		public bool Enabled
		{
			set {
				lock (mText) {
					mEnabled = value;
				}
			}
		}
		
		// call after the game window exists (GameBase.Initialize)
		public KeyboardFilter()
		{
			Control.FromHandle(RunningGame.Game.Handle).KeyPress += onKeyPress;
		}
		
		// returns the characters typed since the last call and forgets them
		public string GetText()
		{
			lock (mText) {
				string text = mText.ToString();
				mText.Length = 0;
				return text;
			}
		}
		
		private void onKeyPress(object sender, KeyPressEventArgs e)
		{
			lock (mText) {
				if (mEnabled) {
					mText.Append(e.KeyChar);
				}
			}
		}
	}
}
