/*
 * Holds a scene light's settings for an editor: its kind, diffuse, specular and ambient colors, a
 * direction and an inner angle for spot lights. Everything is plain storage; no lighting is
 * computed and no value is normalized or range-checked.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelLifeScene.Renderable
{
    #region SLLight
    public class SLLight : SceneComponent
    {
        #region LightType
        /// <summary>
        /// Spot is defined as Directional | Point, value 3, so (LightType &amp; Point) != 0 is also
        /// true for a spot light; compare with == to tell the three kinds apart.
        /// </summary>
        [Flags]
        public enum ELightType
        {
            None = 0,
            Directional = 1 << 0,
            Point = 1 << 1,
            Spot = Directional | Point,
        }
        /// <summary>
        /// No initializer, so a new light has type None (0).
        /// </summary>
        private ELightType lighttype;
        [Category("Light"), Description("Light Type"), DisplayName("Light Type")]
        [ReadOnly(true)]
        public ELightType LightType
        {
            get { return lighttype; }
            set { lighttype = value; }
        }
        #endregion

        #region Diffuse
        /// <summary>
        /// XNA Color is a struct whose default has all channels 0, transparent black, which is what
        /// each unset color field holds.
        /// </summary>
        private Color diffuse;
        [Category("Light"), Description("Diffuse Color"), DisplayName("Diffuse Color")]
        public Color DiffuseColor
        {
            get { return diffuse; }
            set { diffuse = value; }
        }
        #endregion

        #region Specular
        private Color specular;
        [Category("Light"), Description("Specular Color"), DisplayName("Specular Color")]
        public Color SpecularColor
        {
            get { return specular; }
            set { specular = value; }
        }
        #endregion

        #region Ambient
        /// <summary>
        /// Kept per light like diffuse and specular; nothing here combines the three colors.
        /// </summary>
        private Color ambient;
        [Category("Light"), Description("Ambient Color"), DisplayName("Ambient Color")]
        public Color AmbientColor
        {
            get { return ambient; }
            set { ambient = value; }
        }
        #endregion

        #region Direction
        /// <summary>
        /// Starts as the zero vector and is not normalized when set, so a caller needing a unit
        /// direction must normalize it.
        /// </summary>
        private Vector3 direction;
        [Category("Light"), Description("Direction")]
        public Vector3 Direction
        {
            get { return direction; }
            set { direction = value; }
        }
        #endregion

        #region InnerAngle
        /// <summary>
        /// No unit is fixed here, and the value is kept even when the light is not a spot.
        /// </summary>
        private float inner_angle;
        [Category("Light"), Description("Inner Angle - for Spot Light only"), DisplayName("Inner Angle")]
        public float InnerAngle
        {
            get { return inner_angle; }
            set { inner_angle = value; }
        }
        #endregion
    }
    #endregion SLLight
}
