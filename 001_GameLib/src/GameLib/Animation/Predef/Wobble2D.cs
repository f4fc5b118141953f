/*
 * Combines two loops on one target: scale swings between 1 and 1 + 0.05·strength, and rotation
 * swings between ±0.05·strength. A higher speed shortens the periods (0.2/speed and 0.3/speed).
 */
namespace GameLib.Animation.Predef
{
    public class Wobble2D<T> : ComboAnimation2D where T : UniformScaleAnimationTarget, RotateAnimationTarget2D
    {
        public Wobble2D(T target, float strength, float speed)
        {
            // scale
            addAnimation(new UniformScaleLoop(target, 1 + 0.05f * strength, 1, 1, 0.2f / speed));
            // rotation
            addAnimation(new RotateLoop2D(target, -0.05f * strength, 0.05f * strength, 0, 0.3f / speed));
        }
    }
}
