using Xunit;

// g_Controller, g_EngineSettings and MenuManager are shared statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NORTALOR.UNITEST {
    using System;
    using System.IO;
    using DorteRen;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using NORTALOR.CONTROLLERS;
    using Peldeza;

    /// <summary>
    /// Runs the real game for one frame (a window is needed by Mouse.SetPosition), then feeds
    /// g_Controller the states a test builds.
    /// </summary>
    public static class TestInput {
        public static readonly PeldezaGame Game = new PeldezaGame();
        /// <summary>
        /// The MenuManager the game loaded its window into.
        /// </summary>
        public static readonly MenuManager StartedMenus;

        static TestInput() {
            Game.RunOneFrame();
            StartedMenus = MenuManager.GET;
        }

        /// <summary>
        /// Fresh shared state on an 800x480 back buffer.
        /// </summary>
        public static void Reset() {
            g_Controller.GET   = new g_Controller();
            MenuManager.GET    = new MenuManager();
            g_EngineSettings.GET = new g_EngineSettings { BB_Width = 800, BB_Height = 480 };
        }

        public static void Feed(Vector2 in_At, bool in_Left = false, bool in_Right = false, GamePadState in_Pad = default) {
            g_Controller.GET.Update(new MouseState((int)in_At.X, (int)in_At.Y, 0, in_Left ? ButtonState.Pressed : ButtonState.Released,
                                                   ButtonState.Released, in_Right ? ButtonState.Pressed : ButtonState.Released,
                                                   ButtonState.Released, ButtonState.Released), in_Pad);
        }

        /// <summary>
        /// What in_Action writes to the console.
        /// </summary>
        public static string ConsoleOutput(Action in_Action) {
            TextWriter l_console = Console.Out;
            StringWriter l_out = new StringWriter();
            Console.SetOut(l_out);
            try {
                in_Action();
            }
            finally {
                Console.SetOut(l_console);
            }
            return l_out.ToString();
        }

        public static GameTime Frame(int in_Milliseconds = 16) {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(in_Milliseconds));
        }
    }
}
