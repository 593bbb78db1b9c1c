using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using SteelLife.ScreenManagement;

namespace SteelLife.Tests.Game
{
    /// <summary>
    /// Starts the program as Program.Main does, each time in a new AppDomain, since the game and
    /// its engines are singletons. The body runs inside that domain: it must capture nothing, and
    /// reads the game through the harness. Frames are stepped with Game.Tick, keys come from the
    /// standard input given to InNewGame.
    /// </summary>
    public static class GameHarness
    {
        static StringWriter output;

        public static void InNewGame(string keys, CrossAppDomainDelegate body)
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain domain = AppDomain.CreateDomain("game", null, setup);
            try
            {
                domain.SetData("keys", keys);
                domain.DoCallBack(Start);
                domain.DoCallBack(new Checked { Body = body }.Run);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// xunit's exceptions can't cross back from the domain, so a failure comes back as its text.
        /// </summary>
        [Serializable]
        class Checked
        {
            public CrossAppDomainDelegate Body;

            public void Run()
            {
                try
                {
                    Body();
                }
                catch (Exception e)
                {
                    throw new Exception(e.ToString());
                }
            }
        }

        static void Start()
        {
            Console.SetIn(new StringReader((string)AppDomain.CurrentDomain.GetData("keys")));
            output = new StringWriter();
            Console.SetOut(output);
            SteelLife game = SteelLife.GetInstance();
            // Game.Run would initialize the game, then tick in real time; the tests tick at once.
            typeof(Microsoft.Xna.Framework.Game).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(game, null);
        }

        public static SteelLife Game { get { return SteelLife.GetInstance(); } }

        /// <summary>
        /// What the program has written to the console so far.
        /// </summary>
        public static string Output()
        {
            return output.ToString();
        }

        /// <summary>
        /// Ticks n frames, or fewer if the game exits; returns whether it exited.
        /// </summary>
        public static bool Frames(int n)
        {
            FieldInfo exit = typeof(Microsoft.Xna.Framework.Game).GetField("exitRequested", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < n && !(bool)exit.GetValue(Game); i++)
                Game.Tick();
            return (bool)exit.GetValue(Game);
        }

        public static List<GameScreen> Screens()
        {
            foreach (IGameComponent c in Game.Components)
                if (c is ScreenManager)
                    return (List<GameScreen>)typeof(ScreenManager).GetField("screens", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
            return null;
        }

        public static T Top<T>() where T : GameScreen
        {
            List<GameScreen> screens = Screens();
            return screens.Count == 0 ? null : screens[screens.Count - 1] as T;
        }

        /// <summary>
        /// A private field of an object of the program, read by name (base classes included).
        /// </summary>
        public static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }
    }
}
