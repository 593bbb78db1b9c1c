/*
 * Shared base for cameras, entities, lights and primitives; it holds no state and only nests an
 * AXIS enum.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    public class MovableObject
    {
        public MovableObject()
        {

        }

        public enum AXIS
        {
            X,
            Y,
            Z,
        }

        
    }
}
