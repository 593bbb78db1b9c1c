// Description: Describes where a particle system is and defines how many 
// particles it creates per second

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    public class ParticleEmitter
    {
        ParticleSystem particleSystem;
        float timeBetweenParticles;
        Vector3 previousPosition;
        /// <summary>
        /// Time carried over from the previous Update that was too short to spawn another particle.
        /// </summary>
        float timeLeftOver;

        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            // With 10 particles per second the gap is 0.1 seconds; a rate of zero yields infinity,
            // so nothing spawns.
            this.timeBetweenParticles = 1/ particlesPerSecond;
            this.previousPosition = initialPosition;
        }


        /// <summary>
        /// update
        /// </summary>
        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A zero-length frame spawns nothing and avoids dividing by zero below.
            if (dt > 0)
            {
                Vector3 particleVelocity = (newPosition - previousPosition) / dt;

                float timeToSpend = timeLeftOver + dt;
                // Spawn times are measured from this frame's start, and the leftover shifts the
                // first one earlier. With gap 0.1, leftover 0.05 and dt 0.1, one particle spawns
                // at 0.05 with mu 0.5, leaving 0.05.
                float currentTime = -timeLeftOver;

                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    float mu = currentTime / dt;

                    Vector3 spawnPosition = Vector3.Lerp(previousPosition, newPosition, mu);
                    particleSystem.AddParticle(spawnPosition, particleVelocity);
                }
                timeLeftOver = timeToSpend;
            }

            previousPosition = newPosition;
        }
    }
}
