/*
 * Scene component for a particle emitter; it only declares the particle kinds Smoke (0) and Fire
 * (1) and stores no settings.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SteelLifeScene;
using System.Drawing.Design;

namespace SteelLifeScene.Logical
{
    #region ParticleType
    public class SLParticlesEmitter : SceneComponent
    {
        [Flags]
        public enum EParticleType
        {
            Smoke,
            Fire
        }
    }
    #endregion ParticleType
}
