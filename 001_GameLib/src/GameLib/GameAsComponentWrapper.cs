// GameLib: the game's own update slot as a standard component (enabled and disabled with the others).
using Microsoft.Xna.Framework;

namespace GameLib
{
    public class GameAsComponentWrapper : GameComponent
    {
        public GameAsComponentWrapper(int updateOrder, GameBase myGame) : base(myGame)
        {
            UpdateOrder = updateOrder;
        }
    }
}
