/*
 * Fills in the settings for a projectile's smoke trail; ParticleSystem.Initialize calls
 * InitializeSettings and sizes the particle ring from them, and LoadContent then hands these
 * constants to the particle effect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    /// <summary>
    /// Custom particle system for the smoke trail behind a projectile.
    /// </summary>
    public class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            // A ring of 1000 particles, each retired after the 2-second Duration, so up to 500
            // puffs per second can be added before AddParticle starts dropping them.
            settings.MaxParticles = 1000;
            settings.Duration = TimeSpan.FromSeconds(2);
            settings.DurationRandomness = 1;
            // Trail puffs barely spread; they mostly keep the velocity of the projectile.
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;
            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;
            settings.EndVelocity = 0;
            settings.MinColor = new Color(64, 64, 64, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);
            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;
            settings.MinStartSize = 1;
            settings.MaxStartSize = 3;
            settings.MinEndSize = 4;
            settings.MaxEndSize = 11;
        }
    }
}
