#region Using

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


using SteelEngine;
using SteelEngine.Graphics;
using SteelEngine.Physics;
using SteelEngine.Core;

using SteelLife;
#endregion

namespace SteelLife
{
    /// <summary>
    /// An effect at a fixed position: it trails particles, then bursts into explosion and smoke.
    /// </summary>
    public class Projectile : Entity
    {
        #region IMPORTS

        /// <summary>
        /// The effect trails particles for trailLifespan seconds at its position, then bursts.
        /// </summary>
        const float trailLifespan = 0.5f;
        const float trailParticlesPerSecond = 100;
        const int numExplosionParticles = 30;
        const int numExplosionSmokeParticles = 50;

        ParticleSystem explosionParticles;
        ParticleSystem explosionSmokeParticles;
        ParticleEmitter trailEmitter;

        Vector3 position;
        float age;

        #endregion

        #region Initialization


        public Projectile()
        {


        }

        public Projectile(ParticleSystem explosionParticles, ParticleSystem explosionSmokeParticles,
                          ParticleSystem projectileTrailParticles, Vector3 position)
        {
            this.explosionParticles = explosionParticles;
            this.explosionSmokeParticles = explosionSmokeParticles;
            this.position = position;
            trailEmitter = new ParticleEmitter(projectileTrailParticles, trailParticlesPerSecond, position);
        }

        #endregion

        /// <summary>
        /// Trails particles, then adds the explosion and smoke particles and returns false, since
        /// the effect is over.
        /// </summary>
        public bool Update(GameTime gameTime)
        {
            age += (float)gameTime.ElapsedGameTime.TotalSeconds;
            trailEmitter.Update(gameTime, position);

            if (age > trailLifespan)
            {
                for (int i = 0; i < numExplosionParticles; i++)
                    explosionParticles.AddParticle(position, Vector3.Zero);

                for (int i = 0; i < numExplosionSmokeParticles; i++)
                    explosionSmokeParticles.AddParticle(position, Vector3.Zero);

                return false;
            }

            return true;
        }
    }
}
