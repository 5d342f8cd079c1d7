using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using EasyStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZombiePokerDefense.Tests
{
    /// <summary>
    /// Runs the real game with the controller stand-in: the game loop keeps the test's thread while
    /// a script on another thread holds buttons, waits on what the game shows, then ends the game.
    /// </summary>
    static class Harness
    {
        static readonly string m_strSaveFile;
        static FrameReader m_objReader;
        // A game that is collected takes its window with it, under the game that runs after it.
        static readonly System.Collections.Generic.List<ZTDMain> m_objGames = new System.Collections.Generic.List<ZTDMain>();

        static Harness()
        {
            // Saves go to a folder of the tests' own, not the user's.
            string strHome = Path.Combine(Path.GetTempPath(), "zpd-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", strHome);
            m_strSaveFile = Path.Combine(strHome, Global.containerName, Global.fileName_options);
        }

        public static string SaveFile
        {
            get { return m_strSaveFile; }
        }

        /// <summary>
        /// Deletes the save file and gives Global a ready device, as Splash does.
        /// </summary>
        public static void NoSaveFile()
        {
            if (File.Exists(m_strSaveFile))
            {
                File.Delete(m_strSaveFile);
            }
            SharedSaveDevice device = new SharedSaveDevice();
            device.PromptForDevice();
            Global.SaveDevice = device;
        }

        public static bool Ended { get; private set; }

        /// <summary>
        /// The game, with its clock running nSpeed times as fast as real time.
        /// </summary>
        class FastGame : ZTDMain
        {
            int m_nSpeed;

            public FastGame(int nSpeed)
            {
                m_nSpeed = nSpeed;
            }

            protected override void Update(GameTime gameTime)
            {
                base.Update(new GameTime(gameTime.TotalGameTime, TimeSpan.FromTicks(gameTime.ElapsedGameTime.Ticks * m_nSpeed)));
            }
        }

        public static void Run(Action<ZTDMain> script, int nSpeed = 1)
        {
            ZTDMain game = new FastGame(nSpeed);
            m_objGames.Add(game);
            game.Components.Add(new VirtualGamePad(game));
            m_objReader = new FrameReader(game);
            game.Components.Add(m_objReader);
            Exception error = null;
            Ended = false;
            Task task = Task.Run(() =>
            {
                try
                {
                    // The first frames, before the window is shown full screen, read back empty.
                    WaitFor(() => m_objReader.Next()[0].A == 255);
                    script(game);
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    foreach (Buttons b in new[] { Buttons.A, Buttons.B, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight })
                    {
                        VirtualGamePad.Release(b);
                    }
                    if (!Ended)
                    {
                        game.Exit();
                    }
                }
            });
            game.Run();
            Ended = true;
            task.Wait();
            if (error != null)
            {
                ExceptionDispatchInfo.Throw(error);
            }
        }

        static ContentManager m_objContent;

        /// <summary>
        /// Runs the game once, so that every class's content is loaded, and keeps a content
        /// manager of its own.
        /// </summary>
        public static ContentManager Content()
        {
            if (m_objContent == null)
            {
                Run(game => m_objContent = new ContentManager(game.Services));
            }
            return m_objContent;
        }

        /// <summary>
        /// Runs the game to its menu, so that every screen's content is loaded.
        /// </summary>
        public static void ToMenu(ZTDMain game)
        {
            WaitFor(() => Phase(game) == 0);
            Tap(Buttons.A);
            WaitFor(() => Phase(game) == 1);
        }

        public static void WaitFor(Func<bool> condition, double seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("the game did not get there in " + seconds + " s");
                }
                Thread.Sleep(10);
            }
        }

        public static void Tap(Buttons button)
        {
            VirtualGamePad.Hold(button);
            Thread.Sleep(150);
            VirtualGamePad.Release(button);
            Thread.Sleep(150);
        }

        static FieldInfo Field(Type type, string strField)
        {
            FieldInfo field = null;
            for (; field == null; type = type.BaseType)
            {
                field = type.GetField(strField, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            }
            return field;
        }

        public static T Get<T>(object obj, string strField)
        {
            return (T)Field(obj.GetType(), strField).GetValue(obj);
        }

        public static void Set(object obj, string strField, object value)
        {
            Field(obj.GetType(), strField).SetValue(obj, value);
        }

        public static int Phase(ZTDMain game)
        {
            return Get<int>(game, "m_nGamePhase");
        }

        /// <summary>
        /// The colour at x, y of the next frame the game draws.
        /// </summary>
        public static Color Pixel(ZTDMain game, int x, int y)
        {
            return m_objReader.Next()[y * 1280 + x];
        }

        public static GameTime Time(int nMilliseconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(nMilliseconds));
        }

        class FrameReader : DrawableGameComponent
        {
            volatile Color[] m_objFrame;
            volatile bool m_bWanted;
            bool m_bArmed;

            public FrameReader(Game game)
                : base(game)
            {
            }

            public Color[] Next()
            {
                m_objFrame = null;
                m_bWanted = true;
                WaitFor(() => m_objFrame != null);
                return m_objFrame;
            }

            /// <summary>
            /// A frame asked for while one is being drawn is taken from the next one, which is
            /// drawn after all that the test set before asking.
            /// </summary>
            public override void Update(GameTime gameTime)
            {
                m_bArmed = m_bWanted;
            }

            public override void Draw(GameTime gameTime)
            {
                if (m_bArmed)
                {
                    m_bArmed = false;
                    Color[] data = new Color[GraphicsDevice.PresentationParameters.BackBufferWidth * GraphicsDevice.PresentationParameters.BackBufferHeight];
                    GraphicsDevice.GetBackBufferData(data);
                    m_bWanted = false;
                    m_objFrame = data;
                }
            }
        }
    }
}
