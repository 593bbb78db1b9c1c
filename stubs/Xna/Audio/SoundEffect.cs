// Stand-in for XNA Framework 3.1: SoundEffect, read from a .wav file; it makes no sound.
namespace Microsoft.Xna.Framework.Audio
{
    public class SoundEffect
    {
        internal SoundEffect()
        {
        }

        /// <summary>
        /// Gives the instance that plays, at this volume and looped or not.
        /// </summary>
        public SoundEffectInstance Play(float volume, float pitch, float pan, bool loop)
        {
            SoundEffectInstance instance = new SoundEffectInstance();
            instance.Volume = volume;
            instance.IsLooped = loop;
            instance.Play();
            return instance;
        }
    }
}
