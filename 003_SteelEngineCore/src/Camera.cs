/*
 * Holds the state that camera subclasses share: position, target and up vectors, view and
 * projection matrices, and an aspect ratio. Subclasses build the matrices and override Update to
 * rebuild the view; this constructor only stores the ratio and sets a default pose.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace SteelEngine.Core
{
    public abstract class Camera
    {
        public enum ECameraType
        {
            Perspective,
            Orthographic
        }

        public enum EResolution
        {
            SD_480,
            SD_576,
            HD_720,
            HD_1080,
            Other
        }

        /// <summary>
        /// Set by the constructor and read by Resolution and subclasses; it is separate from the
        /// value behind the AspectRatio property.
        /// </summary>
        protected float aspectRatio;
        protected Matrix projectionMatrix, viewMatrix;
        protected Vector3 position, up, target;

        private ECameraType cameraType;
        /// <summary>
        /// Backs AspectRatio and stays 0 until a subclass assigns that property.
        /// </summary>
        private float aspectRatioValue;

        public abstract void Update();

        public ECameraType CameraType
        {
            get { return cameraType; }
            internal set { cameraType = value; }
        }

        public float AspectRatio
        {
            get { return aspectRatioValue; }
            protected set { aspectRatioValue = value; }
        }

        public EResolution Resolution
        {
            get
            { 
                // Matches the constructor's ratio: 4/3 gives SD_480, 5/4 gives SD_576, 16/9 gives
                // HD_720, and anything else gives Other. The float.Epsilon tolerance means the
                // ratio must equal the float quotient; 1280f/720f rounds to the same float as
                // 16f/9f and matches.
                if(Math.Abs(aspectRatio - 4.0f / 3.0f) <= float.Epsilon)
                    return EResolution.SD_480;
                else if(Math.Abs(aspectRatio - 5.0f/4.0f) <= float.Epsilon)
                    return EResolution.SD_576;
                else if(Math.Abs(aspectRatio - 16.0f / 9.0f) <= float.Epsilon) // HD 720
                    return EResolution.HD_720;
                else if(Math.Abs(aspectRatio - 16.0f / 9.0f) <= float.Epsilon) // HD 1080
                    return EResolution.HD_1080;
                else
                    return EResolution.Other;
            }
        }
		public Matrix ProjectionMatrix
		{
			get
			{
				return this.projectionMatrix;
			}
			set
			{
				this.projectionMatrix = value;
			}
		}

		public Matrix ViewMatrix
		{
			get
			{
				return this.viewMatrix;
			}
			set
			{
				this.viewMatrix = value;
			}
		}

		public Vector3 Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		public Vector3 Up
		{
			get
			{
				return this.up;
			}
			set
			{
				this.up = value;
			}
		}

		public Vector3 Target
		{
			get
			{
				return this.target;
			}
			set
			{
				this.target = value;
			}
		}
		
		/// <summary>
		/// Vector3.Forward in XNA is (0,0,-1), so the default camera sits at the origin, looks down
		/// negative Z and has Y up.
		/// </summary>
		public Camera(float aspectRatio)
		{
            this.aspectRatio = aspectRatio;
			
			this.Position = Vector3.Zero;
			this.Up = Vector3.Up;
            this.Target = Vector3.Forward;
		}
    }
}
