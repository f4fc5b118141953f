// GameLib.Animation: what frames, dialogs and containers call on any animation.
namespace GameLib.Animation {
    // totalProgress is 1 when the animation ended, else the progress at which it was stopped
    public delegate void AnimationEndDelegate(float totalProgress);

    public interface IAnimation {
        void start();
        void stop();
        void update(float elapsedSeconds);
        bool isRunning();
    }
}
