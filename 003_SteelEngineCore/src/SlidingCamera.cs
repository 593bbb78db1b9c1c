using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace SteelEngine.Core
{
    /// <summary>
    /// Camera that supports horizontal and vertical way of viewing
    /// </summary>
    public class SlidingCamera : PerspectiveCamera
    {
        /// <summary>
        /// Distance from target point
        /// </summary>
        private Vector3 distance;

        /// <summary>
        /// Whether camera is on side of a plane or flying up top
        /// </summary>
        public bool IsOnSide { get; protected set; }

        /// <summary>
        /// Moving speed, in units per second
        /// </summary>
        public float Speed { get; set; }

        /// <summary>
        /// Fight distance from target point
        /// </summary>
        public Vector3 Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        /// <summary>
        /// Creates camera from all parameters
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="distance"></param>
        /// <param name="aspectRatio"></param>
        /// <param name="fieldOfView"></param>
        /// <param name="nearPlaneDistance"></param>
        /// <param name="farPlaneDistance"></param>
        public SlidingCamera(float speed, Vector3 distance, float aspectRatio, 
                float fieldOfView, float nearPlaneDistance,
                float farPlaneDistance)
            : base(aspectRatio, fieldOfView, nearPlaneDistance, farPlaneDistance)
        {
            // Starts in side view with the target at the origin until Update or SetPosition moves
            // it.
            IsOnSide = true;
            Distance = distance;
            Speed = speed;
            target = Vector3.Zero;
        }

        /// <summary>
        /// Creates camera with default far plane distance
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="distance"></param>
        /// <param name="aspectRatio"></param>
        /// <param name="fieldOfView"></param>
        /// <param name="nearPlaneDistance"></param>
        public SlidingCamera(float speed, Vector3 distance, float aspectRatio,
                float fieldOfView, float nearPlaneDistance)
            : this(speed, distance, aspectRatio,
                fieldOfView, nearPlaneDistance, 1000.0f)
        { }

        /// <summary>
        /// Creates camera with default far plane distance and near plane distance
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="distance"></param>
        /// <param name="aspectRatio"></param>
        /// <param name="fieldOfView"></param>
        public SlidingCamera(float speed, Vector3 distance, float aspectRatio, 
            float fieldOfView)
            : this(speed, distance, aspectRatio, fieldOfView, 0.01f, 1000.0f)
        { }

        /// <summary>
        /// Creates camera with all defaults
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="distance"></param>
        /// <param name="aspectRatio"></param>
        public SlidingCamera(float speed, Vector3 distance, float aspectRatio)
            : this(speed, distance, aspectRatio, (float)Math.PI / 4.0f, 0.01f, 1000.0f)
        { }

        /// <summary>
        /// Updates camera
        /// </summary>
        public override void Update()
        {
            //do nothing
        }

        /// <summary>
        /// Updates camera
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Moves the target along X by Speed units per second of elapsed game time, so a frame
            // of 1.25 s adds 1.25 * Speed.
            Target = new Vector3(Target.X + Speed * (float)gameTime.ElapsedGameTime.TotalMilliseconds / 1000.0f, Target.Y, Target.Z);
            UpdatePosition();

            // Projection is rebuilt every frame, so changes to field of view, aspect ratio or
            // plane distances take effect on the next update.
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(FieldOfView,
                aspectRatio, NearPlaneDistance, FarPlaneDistance);
            ViewMatrix = Matrix.CreateLookAt(Position, Target, Up);
        }

        /// <summary>
        /// Updates camera
        /// </summary>
        protected void UpdatePosition()
        {
            if (IsOnSide)
            {
                // Side view places the camera at the target plus the fixed offset, keeping the
                // same relative framing as the target slides.
                Position = new Vector3(Distance.X + Target.X, Distance.Y + Target.Y, Distance.Z + Target.Z);
                Up = Vector3.Up;
            }
            else
            {
                // Top-down view swaps the offset's Y and Z before adding it to the target, so the
                // camera sits above the plane the side view looks at. With target (5, 2, 7) and
                // distance (0, 0, 10), the camera lands at (5, 12, 7).
                Position = new Vector3(Target.X + Distance.X, Target.Y + Distance.Z, Target.Z + Distance.Y);
                // Looking straight down, Vector3.Up would be parallel to the view direction, so
                // Forward serves as the up vector to keep the look-at matrix valid.
                Up = Vector3.Forward;
            }
        }

        /// <summary>
        /// Switches point of view
        /// </summary>
        public void DeepSwitch()
        {
            // Position must be recomputed right after the flip; the view matrix is only rebuilt on
            // the next Update(GameTime).
            IsOnSide = !IsOnSide;
            UpdatePosition();
        }

        /// <summary>
        /// Set camera position so target were right in front of you
        /// </summary>
        /// <param name="z"></param>
        public void SetPosition(float z)
        {
            // Writes the backing field so only Z changes while the target's X and Y are kept.
            target.Z = z;
            UpdatePosition();
        }
    }
}
