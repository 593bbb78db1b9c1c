using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    /// <summary>
    /// Custom particle system for the smoke left behind by an explosion.
    /// </summary>
    public class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            settings.MaxParticles = 200;
            settings.Duration = TimeSpan.FromSeconds(4);
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 40;
            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 40;
            // The smoke rises slowly and settles as it spreads.
            settings.Gravity = new Vector3(0, 10, 0);
            settings.EndVelocity = 0;
            settings.MinColor = Color.Gray;
            settings.MaxColor = Color.White;
            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;
            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;
            settings.MinEndSize = 80;
            settings.MaxEndSize = 160;
            // Default alpha blending, so the smoke darkens what is behind it.
        }
    }
}
