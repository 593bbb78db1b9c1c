/*
 * A Character with no added members. Its constructors forward to Character's, and the named one
 * passes the name along.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SteelEngine.Core;
using SteelEngine.Graphics;

namespace SteelLife
{
    public class NPC : Character
    {
        public NPC()
        {

        }

        public NPC(string name) : base(name)
        {

        }
    }
}
