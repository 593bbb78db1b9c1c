/*
 * Camera derives from MovableObject and adds no fields or behaviour.
 */
using Microsoft.Xna.Framework;

namespace SteelEngine.Graphics
{
    class Camera : MovableObject
    {

        public Camera()
        {
        
        }

        
    }

}
