/*
 * Fades an audio category from initialVolume down to zero over duration, in a single step.
 */
using Microsoft.Xna.Framework.Audio;

namespace GameLib.Animation.Predef
{
    public class VolumeFadeOut : VolumeAnimation
    {
        public VolumeFadeOut(AudioCategory target, float duration, float initialVolume)
        {
            init(target, initialVolume);
            addVolumes(duration, 1, 0);
        }
    }
}
