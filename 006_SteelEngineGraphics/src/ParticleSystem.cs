using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    /// <summary>
    /// Base of the particle systems. Particles live in a fixed ring of MaxParticles vertices, each
    /// stamped with the time it was added; Update retires them once they are Duration old. The
    /// particle effect moves, grows and fades them from that time, so the CPU only adds and retires.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        private ParticleSettings settings = new ParticleSettings();
        private ContentManager content;
        private Effect particleEffect;
        private Texture2D texture;
        private VertexDeclaration vertexDeclaration;

        private ParticleVertex[] particles;
        /// <summary>
        /// The oldest live particle is at firstActiveParticle; the others follow it around the
        /// ring.
        /// </summary>
        private int firstActiveParticle;
        private int activeParticles;

        /// <summary>
        /// Seconds since the system started, advanced by Update.
        /// </summary>
        private float currentTime;

        private Matrix view = Matrix.Identity;
        private Matrix projection = Matrix.Identity;

        private static Random random = new Random();

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        /// <summary>
        /// Sets the constants of a concrete system.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        public override void Initialize()
        {
            InitializeSettings(settings);
            particles = new ParticleVertex[settings.MaxParticles];
            firstActiveParticle = 0;
            activeParticles = 0;
            base.Initialize();
        }

        public void Load()
        {
            LoadContent();
        }

        /// <summary>
        /// Loads the texture and the particle effect and gives the effect the constant settings.
        /// </summary>
        protected override void LoadContent()
        {
            particleEffect = content.Load<Effect>("ParticleEffect");
            texture = content.Load<Texture2D>(settings.TextureName);
            vertexDeclaration = new VertexDeclaration(RenderSystem.GDeviceManager.GraphicsDevice, ParticleVertex.VertexElements);

            particleEffect.Parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            particleEffect.Parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            particleEffect.Parameters["Gravity"].SetValue(settings.Gravity);
            particleEffect.Parameters["EndVelocity"].SetValue(settings.EndVelocity);
            particleEffect.Parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            particleEffect.Parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            particleEffect.Parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            particleEffect.Parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            particleEffect.Parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            particleEffect.Parameters["Texture"].SetValue(texture);
            base.LoadContent();
        }

        /// <summary>
        /// Adds a particle at position, moving with velocity plus a random horizontal and vertical
        /// part. When the ring is full the particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (activeParticles == settings.MaxParticles)
                return;

            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            int index = (firstActiveParticle + activeParticles) % settings.MaxParticles;
            particles[index].Position = position;
            particles[index].Velocity = velocity;
            particles[index].Random = new Color((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
            particles[index].Time = currentTime;
            activeParticles++;
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        /// <summary>
        /// Advances the clock and retires the particles that have lived Duration.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float duration = (float)settings.Duration.TotalSeconds;
            while (activeParticles > 0 && currentTime - particles[firstActiveParticle].Time >= duration)
            {
                firstActiveParticle = (firstActiveParticle + 1) % settings.MaxParticles;
                activeParticles--;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the live particles as points, in one call, or two when they wrap round the ring.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (activeParticles > 0)
            {
                GraphicsDevice device = RenderSystem.GDeviceManager.GraphicsDevice;

                particleEffect.Parameters["View"].SetValue(view);
                particleEffect.Parameters["Projection"].SetValue(projection);
                particleEffect.Parameters["CurrentTime"].SetValue(currentTime);

                device.VertexDeclaration = vertexDeclaration;
                device.RenderState.AlphaBlendEnable = true;
                device.RenderState.SourceBlend = settings.SourceBlend;
                device.RenderState.DestinationBlend = settings.DestinationBlend;
                // Particles are tested against the scene's depth but do not write it.
                device.RenderState.DepthBufferEnable = true;
                device.RenderState.DepthBufferWriteEnable = false;

                particleEffect.Begin();
                foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    if (firstActiveParticle + activeParticles <= settings.MaxParticles)
                    {
                        device.DrawUserPrimitives(PrimitiveType.PointList, particles, firstActiveParticle, activeParticles);
                    }
                    else
                    {
                        device.DrawUserPrimitives(PrimitiveType.PointList, particles, firstActiveParticle, settings.MaxParticles - firstActiveParticle);
                        device.DrawUserPrimitives(PrimitiveType.PointList, particles, 0, firstActiveParticle + activeParticles - settings.MaxParticles);
                    }
                    pass.End();
                }
                particleEffect.End();

                device.RenderState.AlphaBlendEnable = false;
                device.RenderState.DepthBufferWriteEnable = true;
            }
            base.Draw(gameTime);
        }
    }
}
