using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SteelEngine.Graphics;
using SteelLife.Tests.Game;
using Xunit;

namespace SteelLife.Tests.EngineGraphics
{
    /// <summary>
    /// The graphics engine is a process-wide singleton: it is built once over a plain Game, with
    /// the placeholder content, and each test starts its own scene graph (ids stay unique, since
    /// the engine's id tables outlive the scene).
    /// </summary>
    static class Gfx
    {
        public static readonly Microsoft.Xna.Framework.Game Game = new Microsoft.Xna.Framework.Game();
        public static readonly ContentManager Content = new ContentManager(new GameServiceContainer(), "Content");
        public static readonly GraphicsEngine Engine = Start();

        static GraphicsEngine Start()
        {
            GraphicsEngine engine = GraphicsEngine.GetInstance(Game);
            engine.LoadContent(Content);
            return engine;
        }

        public static GraphicsEngine NewScene()
        {
            Engine.Manager = new SceneManager();
            return Engine;
        }

        public static GraphicsDevice Device
        {
            get { GC.KeepAlive(Engine); return RenderSystem.GDevice; } // the engine makes the device
        }

        public static GameTime Frame(double seconds)
        {
            TimeSpan s = TimeSpan.FromSeconds(seconds);
            return new GameTime(s, s, s, s);
        }

        /// <summary>
        /// The value an effect parameter was last given (the stand-in keeps it).
        /// </summary>
        public static object Param(Effect effect, string name)
        {
            return GameHarness.Field<object>(effect.Parameters[name], "value");
        }

        public static void Close(Matrix expected, object actual)
        {
            foreach (FieldInfo cell in typeof(Matrix).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                float e = (float)cell.GetValue(expected), a = (float)cell.GetValue(actual);
                Assert.True(Math.Abs(e - a) < 1e-3f, cell.Name + ": expected " + e + ", got " + a);
            }
        }
    }

    /// <summary>
    /// A particle system with a ring of max particles that live 1 s.
    /// </summary>
    class RingParticles : ParticleSystem
    {
        readonly int max;

        public RingParticles(int max) : base(Gfx.Game, Gfx.Content)
        {
            this.max = max;
            Initialize();
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "explosion";
            settings.MaxParticles = max;
            settings.Duration = TimeSpan.FromSeconds(1);
        }

        public int Active { get { return GameHarness.Field<int>(this, "activeParticles"); } }
    }
}
