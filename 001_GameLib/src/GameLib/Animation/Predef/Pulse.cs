/*
 * Holds scale 1, grows to strength, then returns to 1; each step lasts 1/speed. The constructor
 * does not start it.
 */
namespace GameLib.Animation.Predef
{
   public class Pulse : UniformScaleAnimation
   {
      public Pulse(UniformScaleAnimationTarget target, float strength, float speed)
      {
         init(target, 1f);
         addScales(1f / speed, 1f, strength, 1f);
      }
   }
}
