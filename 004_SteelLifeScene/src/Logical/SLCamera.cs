/*
 * Stores a scene camera's settings for an editor: its projection kind, a resolution preset, field
 * of view and near and far plane distances. Values are kept as given; nothing here checks them or
 * builds a projection.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace SteelLifeScene.Logical
{
    #region SLCamera
    public class SLCamera : SceneComponent
    {
        #region CameraType
        /// <summary>
        /// Perspective is the only member and has the implicit value 0, which is also the default
        /// of the field, so a new camera reports Perspective.
        /// </summary>
        [Flags]
        public enum ECameraType
        {
            Perspective,
        }
        private ECameraType cameraType;

        [Category("Camera"), Description("Camera Type"), DisplayName("Camera Type")]
        [ReadOnly(true)]
        public ECameraType CameraType
        {
            get { return cameraType; }
            set { cameraType = value; }
        }
        #endregion

        #region Resolution
        /// <summary>
        /// Members take implicit values 0 to 4 in declaration order, so Default (0) is what an
        /// unset field holds and HD_720p is 3.
        /// </summary>
        [Flags]
        public enum EResolution
        {
            Default,
            SD_480p,
            SD_576p,
            HD_720p,
            HD_1080p
        }
        private EResolution resolution;

        /// <summary>
        /// Named AspectRatio though it reads and writes the resolution field; its category SLCamera
        /// differs from Camera above, so a property grid shows it in a separate group.
        /// </summary>
        [Category("SLCamera"), Description("Aspect Ratio"), DisplayName("Aspect Ratio")]
        public EResolution AspectRatio
        {
            get { return resolution; }
            set { resolution = value; }
        }

        /// <summary>
        /// fov, znear and zfar start at 0 and have no unit or range fixed here.
        /// </summary>
        private float fov;

        [Category("SLCamera"), Description("Field Of View"), DisplayName("Field Of View")]
        public float FieldOfView
        {
            get { return fov; }
            set { fov = value; }
        }

        private float znear;

        [Category("SLCamera"), Description("Near Plane Distance"), DisplayName("Near Plane Distance")]
        public float NearPlaneDistance
        {
            get { return znear; }
            set { znear = value; }
        }

        private float zfar;

        [Category("SLCamera"), Description("Far Plane Distance"), DisplayName("Far Plane Distance")]
        public float FarPlaneDistance
        {
            get { return zfar; }
            set { zfar = value; }
        }

        #endregion
    }
    #endregion SLCamera
}
