// Stand-in for XNA Framework 3.1: Keyboard. The keys come from standard input (Console.In), one
// line a frame at most: a line names keys by their Keys name, separated by spaces (for example
// "Down", "Enter", "Left Space"), and may end with a number of frames (default 1); those keys are
// held for that many frames, then the next line is read. An empty line is one frame with no key.
// At the end of input no key is held. Game.Tick calls NextFrame once a frame, so GetState gives
// the same keys all through a frame; a test without a Game may call NextFrame itself.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        private static KeyboardState current = new KeyboardState();
        private static int framesLeft;

        public static KeyboardState GetState()
        {
            return current;
        }

        /// <summary>
        /// Moves on to the next frame: the held keys stay while frames of their line are left,
        /// otherwise the next line of standard input is read.
        /// </summary>
        public static void NextFrame()
        {
            if (framesLeft > 0)
            {
                framesLeft--;
                return;
            }

            string line = Console.In.ReadLine();
            if (line == null)
            {
                current = new KeyboardState();
                return;
            }

            List<Keys> keys = new List<Keys>();
            int frames = 1;
            string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                Keys key;
                int count;
                if (i == words.Length - 1 && int.TryParse(words[i], out count))
                    frames = count;
                else if (char.IsLetter(words[i][0]) && Enum.TryParse(words[i], true, out key))
                    keys.Add(key);
                else
                    Console.Error.WriteLine("Keyboard: no key named '" + words[i] + "'");
            }
            current = new KeyboardState(keys.ToArray());
            framesLeft = Math.Max(frames, 1) - 1;
        }

        /// <summary>
        /// No key held and no frame of a line left; Game.Run starts from here.
        /// </summary>
        internal static void Reset()
        {
            current = new KeyboardState();
            framesLeft = 0;
        }
    }
}
