// GameLib.Animation.Predef: endless rotation between two angles (sibling of AlphaLoop).
namespace GameLib.Animation.Predef {
	public class RotateLoop2D : RotateAnimation2D {
		public RotateLoop2D(RotateAnimationTarget2D target, float rotation1, float rotation2, float initialRotation, float duration) {
			this.init(target, initialRotation);
			// The first leg's time is its share of the full swing: rotation1 0, rotation2 1,
			// initial 0.5 and duration 2 give 1, then 2 for the swing back and 1 to return to 0.5.
			float timeForStep1 = (rotation2 - initialRotation) * duration / (rotation2 - rotation1);
			addRotateBy(timeForStep1,            1f, rotation2 - initialRotation);
			addRotateBy(duration,                1f, rotation1 - rotation2);
			addRotateBy(duration - timeForStep1, 1f, initialRotation - rotation1);
			this.Loop = true;
		}
	}
}
