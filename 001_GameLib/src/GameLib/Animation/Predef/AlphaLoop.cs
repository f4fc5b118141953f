/*
 * Builds an endless alpha swing between alpha1 and alpha2 that starts and ends at initialAlpha.
 */
namespace GameLib.Animation.Predef {
	public class AlphaLoop : AlphaAnimation {
		public AlphaLoop(AlphaAnimationTarget target, float alpha1, float alpha2, float initialAlpha, float duration) {
			this.init(target, initialAlpha);
			// Scales the first leg so it moves at the same rate as a full leg. With alpha1 0,
			// alpha2 1, initial 0.25 and duration 2, it gives 1.5 s, and the final leg takes 0.5
			// s.
			float timeForStep1 = (alpha2 - initialAlpha) * duration / (alpha2 - alpha1);
			addAlphas(timeForStep1,            1f, alpha2);
			addAlphas(duration,                1f, alpha1);
			addAlphas(duration - timeForStep1, 1f, initialAlpha);
			this.Loop = true;
		}
	}
}
