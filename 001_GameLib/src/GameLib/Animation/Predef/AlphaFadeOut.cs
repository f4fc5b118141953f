/*
 * Fades a target down to zero alpha, optionally after a delay frame. start takes the target's
 * current alpha as the starting value instead of the 1 given to init.
 */
namespace GameLib.Animation.Predef {
    public class AlphaFadeOut : AlphaAnimation {
        public AlphaFadeOut(AlphaAnimationTarget target, float duration) {
            init(target, 1);

            this.addAlphas(duration, 1, 0);
        }

        public AlphaFadeOut(AlphaAnimationTarget target, float duration, float initialDelay) {
            init(target, 1);

            this.addAlphas(initialDelay, 1, new float[] { AlphaAnimation.NO_ALPHA_CHANGE });
            this.addAlphas(duration, 1, new float[] { 0 });
        }
        
        public override void start() {
            this.mInitialAlpha = this.mTarget.Alpha;
            base.start();
        }
    }
}
