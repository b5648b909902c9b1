// Stand-in for the XNA Framework 3.1 (game host), written for this project from its callers: the
// game's window is a Windows Forms form and Run drives Update/Draw until Exit.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public class GameTime
    {
        public GameTime()
        {
        }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime,
                        TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get; private set; }

        public TimeSpan ElapsedRealTime { get; private set; }

        public TimeSpan TotalGameTime { get; private set; }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            services.Add(type, provider);
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }
    }

    public class GameWindow
    {
        internal GameWindow()
        {
            Form = new Form();
        }

        internal Form Form { get; private set; }

        public string Title
        {
            get { return Form.Text; }
            set { Form.Text = value; }
        }

        public IntPtr Handle
        {
            get { return Form.Handle; }
        }
    }

    public class Game
    {
        private GameWindow window;
        private bool exiting;

        // Opens no window: that happens on first use of Window.
        public Game()
        {
            Services = new GameServiceContainer();
            Content = new ContentManager(Services, "");
        }

        public GameServiceContainer Services { get; private set; }

        public ContentManager Content { get; set; }

        /// <summary>
        /// Only stored here and false by default; XNA defaults it to true and then calls Update at
        /// a fixed rate.
        /// </summary>
        public bool IsFixedTimeStep { get; set; }

        public GameWindow Window
        {
            get
            {
                if (window == null)
                {
                    window = new GameWindow();
                }
                return window;
            }
        }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)Services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        // Each turn of the loop handles the window's messages, then updates, draws and presents once.
        public void Run()
        {
            GraphicsDeviceManager manager = (GraphicsDeviceManager)Services.GetService(typeof(GraphicsDeviceManager));
            Form form = Window.Form;
            form.ClientSize = manager == null
                ? new System.Drawing.Size(800, 600)
                : new System.Drawing.Size(manager.PreferredBackBufferWidth, manager.PreferredBackBufferHeight);
            form.FormClosed += (sender, e) => exiting = true;
            form.Show();
            if (manager != null && manager.GraphicsDevice == null)
            {
                manager.ApplyChanges();
            }
            Initialize();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            // Unlike XNA, Update and Draw run once per turn as fast as the loop goes, and real and
            // game time are the same stopwatch reading; turns at 0 ms and 16 ms give a second
            // GameTime with both totals and both elapsed values at 16 ms.
            while (!exiting)
            {
                Application.DoEvents();
                TimeSpan now = clock.Elapsed;
                GameTime gameTime = new GameTime(now, now - last, now, now - last);
                last = now;
                if (!exiting)
                {
                    Update(gameTime);
                }
                if (!exiting)
                {
                    Draw(gameTime);
                }
                if (!exiting && GraphicsDevice != null)
                {
                    GraphicsDevice.Present(null, null, Window.Handle);
                }
            }
        }

        public void Exit()
        {
            exiting = true;
            if (window != null)
            {
                window.Form.Close();
            }
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }
    }

    public class GraphicsDeviceManager : IGraphicsDeviceService
    {
        private readonly Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
            game.Services.AddService(typeof(GraphicsDeviceManager), this);
        }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        public bool IsFullScreen { get; set; }

        /// <summary>
        /// Never read in this stub, so it requests no multisampling, unlike XNA.
        /// </summary>
        public bool PreferMultiSampling { get; set; }

        public GraphicsDevice GraphicsDevice { get; private set; }

        // Creates the device on the game's window, or resizes it, and sizes the window to match.
        public void ApplyChanges()
        {
            if (GraphicsDevice == null)
            {
                PresentationParameters parameters = new PresentationParameters
                {
                    BackBufferWidth = PreferredBackBufferWidth,
                    BackBufferHeight = PreferredBackBufferHeight,
                    BackBufferFormat = SurfaceFormat.Color,
                    IsFullScreen = IsFullScreen
                };
                GraphicsDevice = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, DeviceType.Hardware,
                                                    game.Window.Handle, parameters);
            }
            else
            {
                // An existing device is not reset here: the new size reaches only the viewport and
                // the window, and the full-screen flag is stored without switching mode, whereas
                // XNA resets the device with the new back buffer.
                GraphicsDevice.PresentationParameters.IsFullScreen = IsFullScreen;
                GraphicsDevice.Viewport = new Viewport
                {
                    Width = PreferredBackBufferWidth,
                    Height = PreferredBackBufferHeight,
                    MaxDepth = 1f
                };
            }
            game.Window.Form.ClientSize = new System.Drawing.Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }
}
