/*
 * Records a placed model for an editor: whether it is static or dynamic, plus the paths of its
 * mesh file and of an XML animation file, each picked with a file dialog in a property grid. Paths
 * are kept as strings; nothing is loaded here.
 */
using System;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelLifeScene.Renderable
{
    #region SLModel
    public class SLModel : SceneComponent
    {
        #region Type
        /// <summary>
        /// None is 0, Static 1 and Dynamic 2; the type starts as None until one is picked.
        /// </summary>
        [Flags]
        public enum EModelType
        {
            None = 0,
            Static = 1 << 0,
            Dynamic = 1 << 1
        }
        private EModelType modeltype = EModelType.None;

        [Category("Model"), DisplayName("Model Type"), Description("Model Type")]
        public EModelType ModelType
        {
            get { return modeltype; }
            set { modeltype = value; }
        }
        #endregion

        #region Animation
        /// <summary>
        /// Null until set; the XML content is not read or checked here.
        /// </summary>
        string mAnimationFile;
        [Category("Model"), Description("Choose a XML animation file"), DisplayName("Animation File")]
        [System.ComponentModel.Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string AnimationFile
        {
            get { return mAnimationFile; }
            set { mAnimationFile = value; }
        }
        #endregion

        #region Model
        string mModelFile;
        /// <summary>
        /// The description names X or FBX, but the setter checks no extension.
        /// </summary>
        [Category("Model"), Description("Choose a X or FBX file"), DisplayName("Model File")]
        [System.ComponentModel.Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ModelFile
        {
            get { return mModelFile; }
            set { mModelFile = value; }
        }
        #endregion
    }
    #endregion SLModel
}
