/*
 * Sky component whose only setting is a texture file path, chosen with a file dialog in a property
 * grid and stored unchecked.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace SteelLifeScene.Renderable
{
    #region SLSky
    public class SLSky : SceneComponent
    {
        string mTextureFile;
        [Category("Sky texture"), Description("Choose a DDS texture file"), DisplayName("DDS Texture file")]
        [Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor))]
        public string TextureFile
        {
            get { return mTextureFile; }
            set { mTextureFile = value; }
        }
    }
    #endregion SLSky
}
