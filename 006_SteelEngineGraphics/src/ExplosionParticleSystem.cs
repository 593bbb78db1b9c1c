/*
 * Supplies the explosion look by filling the ParticleSettings object passed to the overridden
 * InitializeSettings, while the constructor only forwards the game and content manager to
 * ParticleSystem.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace SteelEngine.Graphics
{
    /// <summary>
    /// Custom particle system for creating an explosion effect.
    /// </summary>
    public class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }


        /// <summary>
        /// Set up the constants that describe this particle system.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";

            settings.MaxParticles = 100;

            settings.Duration = TimeSpan.FromSeconds(2);
            settings.DurationRandomness = 1;

            // Horizontal speed lies between 20 and 30, while vertical speed spans -20 to 20, so
            // particles can head downward as well as upward.
            settings.MinHorizontalVelocity = 20;
            settings.MaxHorizontalVelocity = 30;

            settings.MinVerticalVelocity = -20;
            settings.MaxVerticalVelocity = 20;
            settings.EndVelocity = 0; 

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            
            // Start size is fixed at 10 because min and max are equal; end sizes of 100 to 200
            // mean each particle grows 10 to 20 times.
            settings.MinStartSize = 10f;
            settings.MaxStartSize = 10f;

            settings.MinEndSize = 100f;
            settings.MaxEndSize = 200f;

            // Use additive blending.
            settings.SourceBlend = Blend.SourceAlpha;
            // SourceAlpha with One adds alpha-weighted color onto what is already drawn, so
            // overlapping puffs brighten rather than hide each other.
            settings.DestinationBlend = Blend.One;
        }
    }
}
