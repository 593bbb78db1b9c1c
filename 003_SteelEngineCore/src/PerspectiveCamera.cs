/*
 * Adds a perspective projection to the base camera. The constructor builds the projection once
 * from field of view, aspect ratio and plane distances. Update rebuilds only the view matrix from
 * Position, Target and Up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace SteelEngine.Core
{
    public class PerspectiveCamera : Camera
    {
        private float fieldOfView, 
			          nearPlaneDistance, 
					  farPlaneDistance;

		/// <summary>
		/// Changing this or the plane distances later does not rebuild ProjectionMatrix; only the
		/// constructor computes it.
		/// </summary>
		public float FieldOfView
		{
			get
			{
				return this.fieldOfView;
			}
			set
			{
				this.fieldOfView = value;
			}
		}

		public float NearPlaneDistance
		{
			get
			{
				return this.nearPlaneDistance;
			}
			set
			{
				this.nearPlaneDistance = value;
			}
		}

		public float FarPlaneDistance
		{
			get
			{
				return this.farPlaneDistance;
			}
			set
			{
				this.farPlaneDistance = value;
			}
		}

		public PerspectiveCamera(float aspectRatio, float fieldOfView, float nearPlaneDistance, float farPlaneDistance) : base(aspectRatio)
		{
            CameraType = ECameraType.Perspective;
            this.FieldOfView = fieldOfView;
			this.NearPlaneDistance = nearPlaneDistance;
			this.FarPlaneDistance = farPlaneDistance;
			
			this.ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(FieldOfView, this.aspectRatio, NearPlaneDistance, FarPlaneDistance);
			this.ViewMatrix = Matrix.CreateLookAt(Position, Target, Up);
			
		}
		
		/// <summary>
		/// The shorter overloads default to a far plane of 1000, a near plane of 0.01 and a field
		/// of view of PiOver4 radians.
		/// </summary>
		public PerspectiveCamera(float aspectRatio, float fieldOfView, float nearPlaneDistance) : this(aspectRatio, fieldOfView, nearPlaneDistance, 1000.0f)
		{

		}
		
		public PerspectiveCamera(float aspectRatio, float fieldOfView) : this(aspectRatio, fieldOfView, 0.01f, 1000.0f)
		{

		}
		
		public PerspectiveCamera(float aspectRatio) : this(aspectRatio, MathHelper.PiOver4, 0.01f, 1000.0f)
		{

		}

        public override void Update()
        {
            this.ViewMatrix = Matrix.CreateLookAt(Position, Target, Up);
        }
    }
}
