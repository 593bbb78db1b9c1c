/*
 * Base light type that stores a color for derived lights; the constructor assigns it through the
 * Color property.
 */
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    public class Light : MovableObject
    {
        protected Color color;

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public Light(Color parColor)
        {
            Color = parColor;
        }
    }
}
