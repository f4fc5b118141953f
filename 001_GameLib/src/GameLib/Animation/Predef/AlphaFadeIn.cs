/*
 * Fades a target up to full alpha, optionally after a delay frame that repeats the stored alpha.
 * start replaces the initial alpha with the target's current alpha, so the fade begins wherever
 * the target already is.
 */
namespace GameLib.Animation.Predef {
    public class AlphaFadeIn : AlphaAnimation {
        public AlphaFadeIn(AlphaAnimationTarget target, float duration, float startDelay) {
            init(target, 0);

            if (startDelay > 0) {
                this.addAlphas(startDelay, 1, new float[] {AlphaAnimation.NO_ALPHA_CHANGE});
            }
            this.addAlphas(duration, 1, new float[] {1});
        }

        public AlphaFadeIn(AlphaAnimationTarget target, float duration) : this(target, duration, 0) {
        }
        
        public override void start() {
            this.mInitialAlpha = this.mTarget.Alpha;
            base.start();
        }
    }
}
