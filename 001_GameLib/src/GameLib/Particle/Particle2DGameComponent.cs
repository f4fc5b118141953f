/*
 * Hosts a Particle2DContainer as a drawable game component: Update advances it by the frame's
 * elapsed seconds, and Draw draws its particles inside the game's shared SpriteBatch.
 */
using Microsoft.Xna.Framework;

namespace GameLib.Particle
{
	public class Particle2DGameComponent : MyDrawableGameComponent
	{
		private Particle2DContainer mParticleContainer;
		
		public Particle2DContainer ParticleContainer {
			get {
				return mParticleContainer;
			}
		}
		
		public Particle2DGameComponent(int drawOrder, GameBase myGame) : base(myGame)
		{
			mParticleContainer = new Particle2DContainer(myGame);
			
			DrawOrder = drawOrder;
		}

		public override void Update(GameTime gameTime)
		{
			// no use of Enabled because you shouldn't have to disable/enable this component
			mParticleContainer.update((float)gameTime.ElapsedGameTime.TotalSeconds);
		}

		public override void Draw(GameTime gameTime)
		{
			// Begin and End are skipped when there is nothing to draw.
			if (mParticleContainer.hasActiveParticles()) {
				mMyGame.mSpriteBatch.Begin();
				mParticleContainer.draw(mMyGame.mSpriteBatch);
				mMyGame.mSpriteBatch.End();
			}
		}
	}
}
