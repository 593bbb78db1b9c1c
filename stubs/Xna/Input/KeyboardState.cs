// Stand-in for XNA Framework 3.1: KeyboardState, the keys held in one frame.
using System;

namespace Microsoft.Xna.Framework.Input
{
    public struct KeyboardState
    {
        private readonly Keys[] keys;

        /// <summary>
        /// Internal here, where XNA's constructor is public.
        /// </summary>
        internal KeyboardState(params Keys[] keys)
        {
            this.keys = (Keys[])keys.Clone();
        }

        public bool IsKeyDown(Keys key)
        {
            return keys != null && Array.IndexOf(keys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }

        public Keys[] GetPressedKeys()
        {
            return keys == null ? new Keys[0] : (Keys[])keys.Clone();
        }
    }
}
