/*
 * Base for every scene object: a name, position, rotation and scale vectors and a visibility flag,
 * grouped for a property grid. Each vector also has per-axis float properties hidden from the grid
 * with Browsable(false), which let code read or write one axis at a time. The constructor sets
 * position and rotation to zero, scale to one and Visible to true, so a new component is
 * untransformed and shown.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace SteelLifeScene
{
    #region SceneComponent
    public class SceneComponent
    {
        /// <summary>
        /// Protected so derived components can set the fields directly without going through the
        /// properties.
        /// </summary>
        protected string name;
        protected Vector3 position;
        protected Vector3 rotation;
        protected Vector3 scale;

        /// <summary>
        /// Name starts null; ReadOnly blocks editing in the grid only, not through the setter.
        /// </summary>
        [Category("Scene Component"), ReadOnly(true)]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [Category("Scene Component"), Description("Object position")]
        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Vector3 is a struct, so an axis cannot be assigned through the Position getter's copy;
        /// these properties write the field's axis directly, e.g. PositionX = 5 turns (1,2,3) into
        /// (5,2,3).
        /// </summary>
        [Browsable(false)]
        public float PositionX
        {
            get { return position.X; }
            set { position.X = value; }
        }

        [Browsable(false)]
        public float PositionY
        {
            get { return position.Y; }
            set { position.Y = value; }
        }

        [Browsable(false)]
        public float PositionZ
        {
            get { return position.Z; }
            set { position.Z = value; }
        }

        /// <summary>
        /// Holds one value per axis; no unit or rotation order is fixed here.
        /// </summary>
        [Category("Scene Component"), Description("Object rotation")]
        public Vector3 Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        /// <summary>
        /// Same per-axis access as PositionX, writing the rotation field in place.
        /// </summary>
        [Browsable(false)]
        public float RotationX
        {
            get { return rotation.X; }
            set { rotation.X = value; }
        }

        [Browsable(false)]
        public float RotationY
        {
            get { return rotation.Y; }
            set { rotation.Y = value; }
        }

        [Browsable(false)]
        public float RotationZ
        {
            get { return rotation.Z; }
            set { rotation.Z = value; }
        }

        [Category("Scene Component"), Description("Object scale")]
        public Vector3 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// Same per-axis access for scale; ScaleX = 2 on (1,1,1) gives (2,1,1).
        /// </summary>
        [Browsable(false)]
        public float ScaleX
        {
            get { return scale.X; }
            set { scale.X = value; }
        }

        [Browsable(false)]
        public float ScaleY
        {
            get { return scale.Y; }
            set { scale.Y = value; }
        }

        [Browsable(false)]
        public float ScaleZ
        {
            get { return scale.Z; }
            set { scale.Z = value; }
        }

        /// <summary>
        /// Backs Visible; set to true by the constructor.
        /// </summary>
        bool mVisible;
        [Category("Editor"), Description("Visibility")]
        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; }
        }

        public SceneComponent()
        {
            this.Position = Vector3.Zero;
            this.Rotation = Vector3.Zero;
            // Scale starts at one, not zero, since a zero scale factor would collapse the object
            // to a point.
            this.Scale = Vector3.One;
            this.Visible = true;
        }
    }
    #endregion SceneComponent
}
