// Stand-in for XNA Framework 3.1: Game, the host that runs the frames.
// Run steps at a fixed 60 frames a second in real time until Exit is called; each step (Tick)
// takes the frame's keys from standard input (see Keyboard), then updates and draws.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game
    {
        /// <summary>
        /// One step of game time: 1/60 s.
        /// </summary>
        private static readonly TimeSpan Step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        private readonly GameTime gameTime = new GameTime();
        private readonly Stopwatch clock = new Stopwatch();
        private bool exitRequested;

        internal GraphicsDeviceManager graphicsDeviceManager;
        internal bool IsInitialized;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection(this);
            Content = new ContentManager(Services);
        }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; private set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDeviceManager == null ? null : graphicsDeviceManager.GraphicsDevice; }
        }

        /// <summary>
        /// Initializes the game, then ticks 60 times a second until Exit is called.
        /// </summary>
        public void Run()
        {
            exitRequested = false;
            Keyboard.Reset();
            if (graphicsDeviceManager != null && graphicsDeviceManager.GraphicsDevice == null)
                graphicsDeviceManager.ApplyChanges();
            clock.Restart();
            Initialize();

            TimeSpan next = clock.Elapsed;
            while (!exitRequested)
            {
                Tick();
                next += Step;
                TimeSpan wait = next - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
            }
        }

        /// <summary>
        /// One frame: the keyboard moves on to the frame's keys, game time advances 1/60 s,
        /// then Update and, unless Exit was called, Draw.
        /// </summary>
        public void Tick()
        {
            Keyboard.NextFrame();

            TimeSpan real = clock.Elapsed;
            gameTime.ElapsedRealTime = real - gameTime.TotalRealTime;
            gameTime.TotalRealTime = real;
            gameTime.ElapsedGameTime = Step;
            gameTime.TotalGameTime += Step;

            Update(gameTime);
            if (!exitRequested)
                Draw(gameTime);
        }

        /// <summary>
        /// Run returns once the current frame is over.
        /// </summary>
        public void Exit()
        {
            exitRequested = true;
        }

        /// <summary>
        /// Initializes the components, then loads the content.
        /// </summary>
        protected virtual void Initialize()
        {
            IsInitialized = true;
            foreach (IGameComponent component in Components.ToArray())
                component.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (IGameComponent component in Components.ToArray())
            {
                GameComponent updatable = component as GameComponent;
                if (updatable != null)
                    updatable.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws the drawable components in DrawOrder (equal orders keep the order they were added in).
        /// </summary>
        protected virtual void Draw(GameTime gameTime)
        {
            IEnumerable<DrawableGameComponent> drawables = Components.OfType<DrawableGameComponent>().ToArray();
            foreach (DrawableGameComponent drawable in drawables.OrderBy(d => d.DrawOrder))
                drawable.Draw(gameTime);
        }
    }
}
