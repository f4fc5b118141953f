/*
 * Fades an audio category's volume from a starting level to a final level over a duration; the
 * shorter constructor fades up to 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace GameLib.Animation.Predef {
  public class VolumeFadeIn : VolumeAnimation {
    public VolumeFadeIn(AudioCategory target, float duration, float initialVolume) : this(target, duration, initialVolume, 1) {
    }
    
    public VolumeFadeIn(AudioCategory target, float duration, float initialVolume, float finalVolume) {
      init(target, initialVolume);
      addVolumes(duration, 1, finalVolume);
    }
  }
}
