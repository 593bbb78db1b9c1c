using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace SteelEngine.Audio
{
    /// <summary>
    /// Keeps one SoundEffectInstance per sound name, loaded through the content the first time
    /// the name is asked for.
    /// </summary>
    public static class AudioEngine
    {
        private static Dictionary<string, SoundEffectInstance> instances = new Dictionary<string, SoundEffectInstance>();

        /// <summary>
        /// The instance loops and is stopped until the caller plays it.
        /// </summary>
        public static SoundEffectInstance GetSoundInstance(string name)
        {
            if (!instances.ContainsKey(name))
            {
                SoundEffect sound = AssetManager.ContentManager.Load<SoundEffect>(name);
                SoundEffectInstance instance = sound.Play(1.0f, 0.0f, 0.0f, true);
                instance.Stop(true);
                instances.Add(name, instance);
            }

            return instances[name];
        }
    }
}
