/*
 * Builds a looping scale animation that goes from initialScale up to scale2, down to scale1, then
 * back to initialScale, with each leg's time proportional to its distance.
 */
using Microsoft.Xna.Framework;

namespace GameLib.Animation.Predef {
  public class UniformScaleLoop : UniformScaleAnimation {
    public UniformScaleLoop(UniformScaleAnimationTarget target, float scale1, float scale2, float initialScale, float duration) {
      init(target, initialScale);
      // Time to cover initialScale→scale2 at the rate of a full scale1→scale2 swing per duration;
      // e.g. scale1=1, scale2=2, initial=1.5, duration=2 gives 1, leaving 1 for the final
      // scale1→1.5 leg.
      float ascendingDuration = (scale2 - initialScale) * duration / (scale2 - scale1);
      addScales(ascendingDuration, 1, scale2);
      addScales(duration, 1, scale1);
      addScales(duration - ascendingDuration, 1, initialScale);
      Loop = true;
    }
  }
}
