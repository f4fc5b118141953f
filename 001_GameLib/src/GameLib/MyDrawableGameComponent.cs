// GameLib: base of the library's drawable components; keeps the owning GameBase.
using Microsoft.Xna.Framework;

namespace GameLib
{
    public class MyDrawableGameComponent : DrawableGameComponent
    {
        protected GameBase mMyGame;

        public MyDrawableGameComponent(GameBase myGame) : base(myGame)
        {
            mMyGame = myGame;
        }
    }
}
