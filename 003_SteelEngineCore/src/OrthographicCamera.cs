using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SteelEngine.Core
{
    /// <summary>
    /// Orthographic camera
    /// </summary>
    internal class OrthographicCamera : Camera
    {
        /// <summary>
        /// Camera width
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// Camera height
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// Camera near plane distance
        /// </summary>
        public float NearPlaneDistance { get; set; }

        /// <summary>
        /// Camera far plane distance
        /// </summary>
        public float FarPlaneDistance { get; set; }

        /// <summary>
        /// Creates camera from all parameters
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="nearPlaneDistance"></param>
        /// <param name="farPlaneDistance"></param>
        public OrthographicCamera(float width, float height, 
            float nearPlaneDistance, float farPlaneDistance)
            :base(width / height)
        {
            // Aspect ratio passed to the base is width / height, so a zero height gives an
            // infinite or NaN ratio.
            CameraType = ECameraType.Orthographic;
            Width = width;
            Height = height;
            NearPlaneDistance = nearPlaneDistance;
            FarPlaneDistance = farPlaneDistance;
            // Projection is built once here, so later changes to Width, Height or the plane
            // distances have no effect on it.
            ProjectionMatrix = Microsoft.Xna.Framework.Matrix.CreateOrthographic(Width, Height, NearPlaneDistance, FarPlaneDistance);
        }

        /// <summary>
        /// Updates camera
        /// </summary>
        public override void Update()
        {
            // Only the view matrix follows Position, Target and Up; the projection stays as built
            // in the constructor.
            ViewMatrix = Microsoft.Xna.Framework.Matrix.CreateLookAt(Position, Target, Up);
        }
    }
}
