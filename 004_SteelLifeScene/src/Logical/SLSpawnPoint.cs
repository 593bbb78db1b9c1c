/*
 * Holds a spawn point's editor settings: a maximum usage count and two frequency values, each
 * stored without a range check.
 */
using System.ComponentModel;

namespace SteelLifeScene.Logical
{
    #region SLSpawnPoint
    public class SLSpawnPoint : SceneComponent
    {
        /// <summary>
        /// All three fields start at zero; nothing here defines what zero means for usage or
        /// frequency, so callers decide it.
        /// </summary>
        private int MaxU;
        [Category("Spawn Point"), Description("Max Usage"), DisplayName("Max Usage")]
        public int MaxUsage
        {
            get { return MaxU; }
            set { MaxU = value; }
        }


        /// <summary>
        /// Floats with no unit fixed here; a negative value is accepted as is.
        /// </summary>
        private float S_Freq;
        [Category("Spawn Point"), Description("Spawn Frequency"), DisplayName("Spawn Frequency")]
        public float SpawnFrequency
        {
            get { return S_Freq; }
            set { S_Freq = value; }
        }

        private float SD_Freq;
        [Category("Spawn Point"), Description("Spawn Duration Frequency"), DisplayName("Spawn Duration Frequency")]
        public float SpawnDurationFrequency
        {
            get { return SD_Freq; }
            set { SD_Freq = value; }
        }
    }
    #endregion SLSpawnPoint
}
