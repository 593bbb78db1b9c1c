/*
 * Holds all objects of one scene: one public list per component kind, plus single sky, terrain and
 * water slots. The class is marked Serializable so a level can be stored as one unit.
 */
using System;
using System.Collections.Generic;
using SteelLifeScene.Logical;
using BoundingBox = Microsoft.Xna.Framework.BoundingBox;
using SteelLifeScene.Renderable;

namespace SteelLifeScene
{
    #region Level
    [Serializable]
    public class Level
    {
        public List<SLBattleZone> battlezones = new List<SLBattleZone>();
        public List<SLCamera> cameras = new List<SLCamera>();
        public List<SLSound> sounds = new List<SLSound>();
        public List<SLTrigger> triggers = new List<SLTrigger>();
        public List<SLSpawnPoint> spawnPoints = new List<SLSpawnPoint>();
        public List<SLParticlesEmitter> particleEmitters = new List<SLParticlesEmitter>();
        public List<SLModel> models = new List<SLModel>();
        /// <summary>
        /// Sky, terrain and water start null while the lists start empty, so readers must
        /// null-check these three but can iterate the lists directly.
        /// </summary>
        public SLSky sky = null;
        public SLTerrain terrain = null;
        public SLWater water = null;
        public List<SLLight> lights = new List<SLLight>();
    }
    #endregion Level
}
