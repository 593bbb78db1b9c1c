/*
 * Declares a light subtype that only forwards its color to the Light base constructor.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
 

namespace SteelEngine.Graphics
{
    public class DirectionalLight : Light
    {
        public DirectionalLight(Color parColor)
            : base(parColor)
        {

        }
    }
}
