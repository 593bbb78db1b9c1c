/*
 * Holds the data for a drawable object: a model, a uniform scale and a texture, each read and
 * written through plain properties with no checks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    public class Entity : MovableObject
    {
        private Model mesh;
        private float scale;
        private Texture2D text;

        public Texture2D Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Sets scale to 1 so a default entity is unscaled; the mesh and the texture stay null
        /// until assigned.
        /// </summary>
        public Entity()
        {
            scale = 1.0f;
        }

        public Entity(float parScale, Texture2D parText)
        {
            scale = parScale;
            text = parText;
        }

        public Model Mesh
        {
            get { return mesh; }
            set { mesh = value; }
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        
    }
}
