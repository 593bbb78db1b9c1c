// Stand-in for XNA Framework 3.1: SoundEffectInstance and SoundState. It keeps its state and
// makes no sound.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState
    {
        Playing,
        Paused,
        Stopped
    }

    public class SoundEffectInstance : IDisposable
    {
        internal SoundEffectInstance()
        {
            State = SoundState.Stopped;
            Volume = 1;
        }

        public SoundState State { get; private set; }
        public bool IsLooped { get; set; }
        public float Volume { get; set; }
        public bool IsDisposed { get; private set; }

        public void Play()
        {
            // Stays Playing until Stop or Dispose, looped or not, unlike XNA, where a sound that
            // is not looped becomes Stopped when it ends.
            State = SoundState.Playing;
        }

        public void Pause()
        {
            if (State == SoundState.Playing)
                State = SoundState.Paused;
        }

        public void Stop()
        {
            State = SoundState.Stopped;
        }

        public void Stop(bool immediate)
        {
            State = SoundState.Stopped;
        }

        public void Dispose()
        {
            State = SoundState.Stopped;
            IsDisposed = true;
        }
    }
}
