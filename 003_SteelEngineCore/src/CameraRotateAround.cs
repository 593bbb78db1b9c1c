/*
 * Orbits a perspective camera around its target using player one's input. Each Update turns
 * camera-direction actions into a rotation vector and moves the camera along its line to the
 * target on zoom actions. It then passes position, rotation and the current right and up axes to
 * Move.RotateAround, and rebuilds the basis and view matrix from the result. The right and up
 * fields carry each frame's axes into the next rotation.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SteelMaths;

namespace SteelEngine.Core
{
    public class CameraRotateAround : PerspectiveCamera
    {
		/// <summary>
		/// X scales up/down input and Y scales left/right input; Z is not read here.
		/// </summary>
		protected Vector3 rotSpeed;
        protected InputDevices io;
        protected float moveSpeed;
        protected Vector3 right;

        /// <summary>
        /// Starts 10 units along +Z looking at the origin; ViewMatrix keeps the base constructor's
        /// value until the first Update.
        /// </summary>
        public CameraRotateAround(int scrWidth, int scrHeight, float fieldOfView, float nearPlane, float farPlane, Vector3 rotSpeed, float moveSpeed, InputDevices io) 
            : base (((float)scrWidth/ (float)scrHeight), fieldOfView, nearPlane, farPlane)
        {
            this.io = io;
            this.rotSpeed = rotSpeed;
            this.moveSpeed = moveSpeed;
            position = new Vector3(0, 0, 10);
            right = Vector3.Right;

            Target = Vector3.Zero;
        }

        /// <summary>
        /// The shorter overloads fill in defaults: rotSpeed (1,1,0), moveSpeed 0.5, near plane 0.5,
        /// far plane 1000, field of view PiOver4, and a new InputDevices sized to the screen.
        /// </summary>
        public CameraRotateAround(int scrWidth, int scrHeight, float fieldOfView, float nearPlane, float farPlane, 
            Vector3 rotSpeed, float moveSpeed)
            : this(scrWidth, scrHeight, fieldOfView, nearPlane, farPlane, rotSpeed, moveSpeed, new InputDevices(scrWidth, scrHeight))
        {
        }

        public CameraRotateAround(int scrWidth, int scrHeight, float fieldOfView, float nearPlane, float farPlane, Vector3 rotSpeed) 
            : this(scrWidth, scrHeight, fieldOfView, nearPlane, farPlane, rotSpeed, 0.5f, new InputDevices(scrWidth, scrHeight))
        {
        }

        public CameraRotateAround(int scrWidth, int scrHeight, float fieldOfView, float nearPlane, float farPlane)
            : this(scrWidth, scrHeight, fieldOfView, nearPlane, farPlane, new Vector3(1.0f, 1.0f, 0.0f), 0.5f, new InputDevices(scrWidth, scrHeight))
        {
        }

        public CameraRotateAround(int scrWidth, int scrHeight, float fieldOfView, float nearPlane) 
            : this(scrWidth, scrHeight, fieldOfView, nearPlane, 1000, new Vector3(1.0f, 1.0f, 0.0f), 0.5f, new InputDevices(scrWidth, scrHeight))
        {
        }

        public CameraRotateAround(int scrWidth, int scrHeight, float fieldOfView)
            : this(scrWidth, scrHeight, fieldOfView, 0.5f, 1000, new Vector3(1.0f, 1.0f, 0.0f), 0.5f, new InputDevices(scrWidth, scrHeight))
        {
        }

        public CameraRotateAround(int scrWidth, int scrHeight)
            : this(scrWidth, scrHeight, MathHelper.PiOver4, 0.5f, 1000, new Vector3(1.0f, 1.0f, 0.0f), 0.5f, new InputDevices(scrWidth, scrHeight))
        {
        }
        
        /// <summary>
        /// Keeps the direction from the target and sets the distance to the old one plus z. For
        /// example, distance 10 with z = -0.5 gives 9.5. A result of 0 or less leaves the position
        /// unchanged, so zooming in stops short of the target.
        /// </summary>
        private void Zoom(float z)
        {
            Vector3 direction = this.position - this.Target;
            float modulus;
            
            modulus = direction.Length() + z;

            if(modulus > 0)
            {
                direction.Normalize();
                this.position = this.Target + direction * modulus;
            }
        }
        /// <summary>
        /// Right is perpendicular to the view and world up, and up is rebuilt from right and view,
        /// so up tilts with the camera.
        /// </summary>
        private void UpdateViewMatrix()
        {
            Vector3 viewDirection = this.Target - this.Position;
            
            this.right = Vector3.Cross(viewDirection, Vector3.Up);
            this.up = Vector3.Cross(right, viewDirection);

            this.right.Normalize();
            this.up.Normalize();

            this.ViewMatrix = Matrix.CreateLookAt(position, target, this.up);
        }

        public override void Update()
        {
            Vector3 screenRotation = Vector3.Zero;
            float axisValue = 0;

			// Subtracting float.Epsilon counts only strictly positive pushes. Left is tested
			// before right, so when both are pushed only left applies.
			if((axisValue = io.GetActionPushValue(PlayerIndex.One, InputDevices.Action.CAMERA_LEFT)) - float.Epsilon > 0)
                screenRotation.Y = axisValue * -rotSpeed.Y;
            else if ((axisValue = io.GetActionPushValue(PlayerIndex.One, InputDevices.Action.CAMERA_RIGHT)) - float.Epsilon > 0)
                screenRotation.Y = axisValue * rotSpeed.Y;

            if ((axisValue = io.GetActionPushValue(PlayerIndex.One, InputDevices.Action.CAMERA_UP)) - float.Epsilon > 0)
                screenRotation.X = axisValue * rotSpeed.X;
            else if ((axisValue = io.GetActionPushValue(PlayerIndex.One, InputDevices.Action.CAMERA_DOWN)) - float.Epsilon > 0)
                screenRotation.X = axisValue * -rotSpeed.X;

            if (io.IsActionPressed(PlayerIndex.One, InputDevices.Action.CAMERA_ZOOM))
                Zoom(-moveSpeed);
            else if (io.IsActionPressed(PlayerIndex.One, InputDevices.Action.CAMERA_UNZOOM))
                Zoom(moveSpeed);

            // Rotates after zooming, using right and up from the last UpdateViewMatrix call, which
            // must follow so the next frame gets matching axes.
            Position = Move.RotateAround(this.position, screenRotation, this.target, this.right, this.up);
            UpdateViewMatrix();
        }
    }
}
