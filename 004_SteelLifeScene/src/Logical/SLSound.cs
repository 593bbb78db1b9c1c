/*
 * Describes a sound placed in the scene for an editor: a kind flag, a name and the three XACT
 * files, global settings, sound bank and wave bank, that XNA's XACT audio loads together. All
 * values are stored as given; no file is opened or checked here.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SteelLifeScene;
using System.ComponentModel;
using System.Drawing.Design;

namespace SteelLifeScene.Logical
{
    #region SLSound
    public class SLSound : SceneComponent
    {
        #region SoundType
        /// <summary>
        /// None is 0, Sound is bit 0 (1) and Wave bit 1 (2); no member names their union, so Sound
        /// | Wave (3) exists only as a raw flag value.
        /// </summary>
        [Flags]
        public enum ESoundType
        {
            None = 0,
            Sound = 1 << 0,
            Wave = 1 << 1,
        }
        /// <summary>
        /// Starts as None, so a new sound has no kind until one is assigned.
        /// </summary>
        private ESoundType soundtype = ESoundType.None;
        [Category("Sound"), Description("Camera Type"), DisplayName("Camera Type")]
        [ReadOnly(true)]
        public ESoundType SoundType
        {
            get { return soundtype; }
            set { soundtype = value; }
        }
        #endregion

        #region XACT info
        /// <summary>
        /// Null until set; stored without any check against the sound bank.
        /// </summary>
        private string sName;

        [Category("Sound"), Description("Name"), DisplayName("Name")]
        public string SoundName
        {
            get { return sName; }
            set { sName = value; }
        }

        private string gs_filename;

        /// <summary>
        /// FileNameEditor gives the property grid a file-open dialog; the chosen path is stored as
        /// a plain string.
        /// </summary>
        [Category("Sound"), Description("XACT Global Settings File"), DisplayName("XACT Global Settings File")]
        [Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor))]
        public string GSFilename
        {
            get { return gs_filename; }
            set { gs_filename = value; }
        }
        /// <summary>
        /// Null until set, like the other two XACT paths.
        /// </summary>
        private string sb_filename;

        [Category("Sound"), Description("XACT Sound Bank File"), DisplayName("XACT Sound Bank File")]
        [Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor))]
        public string SBFilename
        {
            get { return sb_filename; }
            set { sb_filename = value; }
        }
        /// <summary>
        /// Null until set; no link to the sound bank path is checked here.
        /// </summary>
        private string wb_filename;

        [Category("Sound"), Description("XACT Wave Bank File"), DisplayName("XACT Wave Bank File")]
        [Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor))]
        public string WBFilename
        {
            get { return wb_filename; }
            set { wb_filename = value; }
        }
        #endregion
    }
    #endregion SLSound
}
