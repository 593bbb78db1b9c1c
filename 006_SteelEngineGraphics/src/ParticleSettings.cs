using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    /// <summary>
    /// The constants of a particle system, filled in by its InitializeSettings.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName = null;

        /// <summary>
        /// Size of the ring of particles; once it is full, new particles are dropped.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// How long a particle lives; the effect may stretch it by up to DurationRandomness times.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public float DurationRandomness = 0;

        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        public Vector3 Gravity = Vector3.Zero;

        /// <summary>
        /// Velocity at the end of a particle's life, as a fraction of its start velocity.
        /// </summary>
        public float EndVelocity = 1;

        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        public float MinStartSize = 100;
        public float MaxStartSize = 100;
        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}
