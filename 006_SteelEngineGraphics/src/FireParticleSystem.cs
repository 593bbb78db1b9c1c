/*
 * Configures a particle system for flames. It fills the base class's settings with a fire texture,
 * room for 2400 particles, a two-second duration, modest start speeds, upward gravity, faint white
 * colours, sizes that grow and additive blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace SteelEngine.Graphics
{
    class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";
            settings.MaxParticles = 2400;
            settings.Duration = TimeSpan.FromSeconds(2);
            settings.DurationRandomness = 1;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 15;
            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 10;
            // Set gravity upside down, so the flames will 'fall' upward.
            settings.Gravity = new Vector3(0, 15, 0);
            // Alpha stays between 10 and 40 out of 255, so a single particle is faint and
            // brightness builds where many overlap.
            settings.MinColor = new Color(255, 255, 255, 10);
            settings.MaxColor = new Color(255, 255, 255, 40);
            settings.MinStartSize = 5;
            settings.MaxStartSize = 10;
            settings.MinEndSize = 10;
            settings.MaxEndSize = 40;
            
            
            // Use additive blending.
            settings.SourceBlend = Blend.SourceAlpha;
            // With Blend.One as the destination, the colour already on screen is kept and the
            // particle's colour is added to it.
            settings.DestinationBlend = Blend.One;
        }
    }
}
