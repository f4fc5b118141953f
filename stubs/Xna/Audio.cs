// Stand-in for XNA Framework 3.1: XACT audio, silent; cues and categories keep their state.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio {
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine : IDisposable {
        internal class CategoryState {
            public float mVolume = 1f;
            public bool mPaused;
        }

        private Dictionary<string, CategoryState> mCategories = new Dictionary<string, CategoryState>();

        /// <summary>
        /// The settings file is ignored here; XNA's AudioEngine reads it in the constructor and
        /// throws when it cannot be loaded.
        /// </summary>
        public AudioEngine(string settingsFile) { }

        public AudioCategory GetCategory(string name) {
            CategoryState state;
            if (!mCategories.TryGetValue(name, out state)) {
                state = new CategoryState();
                mCategories.Add(name, state);
            }
            return new AudioCategory(state);
        }

        public void Update() { }
        public void Dispose() { }
    }

    public struct AudioCategory {
        private AudioEngine.CategoryState mState;

        internal AudioCategory(AudioEngine.CategoryState state) {
            mState = state;
        }

        public void SetVolume(float volume) { mState.mVolume = volume; }
        public void Pause() { mState.mPaused = true; }
        public void Resume() { mState.mPaused = false; }
    }

    public class WaveBank : IDisposable {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }
        public void Dispose() { }
    }

    public class SoundBank : IDisposable {
        public SoundBank(AudioEngine audioEngine, string filename) { }

        public Cue GetCue(string name) { return new Cue(); }
        public void PlayCue(string name) { GetCue(name).Play(); }
        public void Dispose() { }
    }

    // A played cue counts as playing for PLAY_TIME of wall time (paused time not counted), then as stopped.
    public class Cue : IDisposable {
        private static readonly TimeSpan PLAY_TIME = TimeSpan.FromSeconds(1);
        private DateTime mEnd;
        private TimeSpan mLeftWhenPaused;
        private bool mPlayed;
        private bool mPaused;
        private bool mStopped;

        internal Cue() { }

        public bool IsStopped { get { return mStopped || (mPlayed && !mPaused && DateTime.UtcNow >= mEnd); } }
        public bool IsPlaying { get { return mPlayed && !IsStopped; } }

        public void Play() { mPlayed = true; mEnd = DateTime.UtcNow + PLAY_TIME; }
        /// <summary>
        /// Both options stop the cue at once here; in XNA, AsAuthored lets the cue end as authored,
        /// for example through its release.
        /// </summary>
        public void Stop(AudioStopOptions options) { mStopped = true; }
        public void Pause() { if (IsPlaying && !mPaused) { mPaused = true; mLeftWhenPaused = mEnd - DateTime.UtcNow; } }
        public void Resume() { if (mPaused) { mPaused = false; mEnd = DateTime.UtcNow + mLeftWhenPaused; } }
        public void Apply3D(AudioListener listener, AudioEmitter emitter) { }
        public void Dispose() { }
    }

    public class AudioEmitter {
        public Vector3 Position { get; set; }
    }

    public class AudioListener { }
}
