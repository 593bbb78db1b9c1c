/*
 * Adds a radius and an intensity to the base light color; the constructor hands the color to Light
 * and stores the other two values exactly as given, with no range checks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    public class PointLight : Light
    {
        private float lightRadius;
        private float lightIntensity;

        public float LightIntensity
        {
            get { return lightIntensity; }
            set { lightIntensity = value; }
        }

        public float LightRadius
        {
            get { return lightRadius; }
            set { lightRadius = value; }
        }

        public PointLight(Color parColor, float parRadius, float parIntensity) : base(parColor)
        {
            lightRadius = parRadius;
            lightIntensity = parIntensity;
        }
    }
}
