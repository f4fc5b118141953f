// Stand-in for XNA Framework 3.1: Game (a Windows Forms window, fixed 60 Hz steps), GameWindow, GameTime, services, GraphicsDeviceManager.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework {
    public class Game : IDisposable {
        private static readonly TimeSpan sStep = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        private const int MAX_CATCH_UP_STEPS = 5;

        private GameServiceContainer mServices = new GameServiceContainer();
        private GameComponentCollection mComponents;
        private ContentManager mContent;
        private GameWindow mWindow;
        private bool mStarted;
        private volatile bool mExit;
        private TimeSpan mTotalGameTime;
        internal GraphicsDeviceManager mGraphicsDeviceManager;
        internal volatile bool mComponentsInitialized;

        public Game() {
            mComponents = new GameComponentCollection(this);
            mContent = new ContentManager(mServices, "");
            mWindow = new GameWindow();
        }

        public GameComponentCollection Components { get { return mComponents; } }
        public ContentManager Content { get { return mContent; } }
        public GameServiceContainer Services { get { return mServices; } }
        public GameWindow Window { get { return mWindow; } }
        public GraphicsDevice GraphicsDevice { get { return mGraphicsDeviceManager == null ? null : mGraphicsDeviceManager.GraphicsDevice; } }
        public bool IsActive { get; internal set; }

        public void Run() {
            Form form = mWindow.mForm;
            start(true);
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            TimeSpan pending = TimeSpan.Zero;
            while (!mExit && !form.IsDisposed && form.Visible) {
                Application.DoEvents();
                bool active = Form.ActiveForm == form;
                if (active && !form.Focused) {
                    form.Focus();
                }
                if (IsActive && !active) {
                    Keyboard.clear();
                }
                IsActive = active;
                TimeSpan now = clock.Elapsed;
                pending += now - last;
                last = now;
                if (pending < sStep) {
                    Thread.Sleep(1);
                    continue;
                }
                for (int i = 0; i < MAX_CATCH_UP_STEPS && pending >= sStep && !mExit; i++) {
                    pending -= sStep;
                    mTotalGameTime += sStep;
                    updateFrame(new GameTime(sStep, mTotalGameTime));
                }
                if (pending >= sStep) {
                    pending = TimeSpan.Zero;
                }
                if (!mExit) {
                    Draw(new GameTime(sStep, mTotalGameTime));
                }
            }
            if (!form.IsDisposed) {
                form.Close();
            }
        }

        // Test hook: starts the game without showing its window (first call), then runs one Update and one Draw.
        internal void RunFrame(TimeSpan elapsed) {
            if (!mStarted) {
                start(false);
            }
            mTotalGameTime += elapsed;
            GameTime gameTime = new GameTime(elapsed, mTotalGameTime);
            updateFrame(gameTime);
            Draw(gameTime);
        }

        private void start(bool showWindow) {
            mStarted = true;
            Mouse.sForm = mWindow.mForm;
            if (mGraphicsDeviceManager != null) {
                mGraphicsDeviceManager.createDevice();
            }
            if (showWindow) {
                mWindow.mForm.Show();
                mWindow.mForm.Activate();
                Application.DoEvents();
            }
            Initialize();
        }

        private void updateFrame(GameTime gameTime) {
            Update(gameTime);
            Keyboard.endFrame();
            Mouse.endFrame();
        }

        public void Exit() {
            mExit = true;
        }

        protected virtual void Initialize() {
            IGameComponent[] components = mComponents.snapshot();
            mComponentsInitialized = true;
            foreach (IGameComponent component in components) {
                component.Initialize();
            }
            if (GraphicsDevice != null) {
                LoadContent();
            }
        }

        protected virtual void LoadContent() { }

        protected virtual void Update(GameTime gameTime) {
            foreach (IUpdateable component in mComponents.snapshot().OfType<IUpdateable>().OrderBy(c => c.UpdateOrder).ToArray()) {
                if (component.Enabled) {
                    component.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime) {
            foreach (IDrawable component in mComponents.snapshot().OfType<IDrawable>().OrderBy(c => c.DrawOrder).ToArray()) {
                if (component.Visible) {
                    component.Draw(gameTime);
                }
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                foreach (IGameComponent component in mComponents.snapshot()) {
                    if (component is IDisposable) {
                        ((IDisposable)component).Dispose();
                    }
                }
                mContent.Dispose();
                if (GraphicsDevice is IDisposable) {
                    ((IDisposable)GraphicsDevice).Dispose();
                }
                mWindow.mForm.Dispose();
            }
        }
    }

    public class GameWindow {
        internal readonly Form mForm;

        internal GameWindow() {
            mForm = new GameForm();
            mForm.Text = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
            mForm.KeyDown += delegate(object sender, KeyEventArgs e) { Keyboard.setKey(e.KeyCode, true); };
            mForm.KeyUp += delegate(object sender, KeyEventArgs e) { Keyboard.setKey(e.KeyCode, false); };
            mForm.MouseMove += delegate(object sender, MouseEventArgs e) { Mouse.update(e, 0); };
            mForm.MouseWheel += delegate(object sender, MouseEventArgs e) { Mouse.update(e, 0); };
            mForm.MouseDown += delegate(object sender, MouseEventArgs e) { Mouse.update(e, 1); };
            mForm.MouseUp += delegate(object sender, MouseEventArgs e) { Mouse.update(e, -1); };
        }

        // The form's own handle: MessageBox owners and Control.FromHandle(Handle) find the game window with it.
        public IntPtr Handle { get { return mForm.Handle; } }

        private class GameForm : Form {
            // Every key (arrows, Tab, Enter, Esc...) reaches KeyDown instead of dialog navigation.
            protected override bool IsInputKey(System.Windows.Forms.Keys keyData) {
                return true;
            }
        }
    }

    public class GameTime {
        private TimeSpan mElapsedGameTime;
        private TimeSpan mTotalGameTime;

        internal GameTime(TimeSpan elapsedGameTime, TimeSpan totalGameTime) {
            mElapsedGameTime = elapsedGameTime;
            mTotalGameTime = totalGameTime;
        }

        public TimeSpan ElapsedGameTime { get { return mElapsedGameTime; } }
        public TimeSpan TotalGameTime { get { return mTotalGameTime; } }
    }

    // Nothing registers or asks for services in this project; the container only carries the type.
    public class GameServiceContainer : IServiceProvider {
        public object GetService(Type serviceType) {
            // Always null here, even for IGraphicsDeviceService, which XNA's GraphicsDeviceManager
            // adds to Game.Services.
            return null;
        }
    }

    public class GraphicsDeviceManager {
        private Game mGame;
        private GraphicsDevice mGraphicsDevice;

        public GraphicsDeviceManager(Game game) {
            mGame = game;
            game.mGraphicsDeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }
        /// <summary>
        /// Only stored here; createDevice does not use it, while XNA asks for multisampling when it
        /// is set.
        /// </summary>
        public bool PreferMultiSampling { get; set; }
        public GraphicsDevice GraphicsDevice { get { return mGraphicsDevice; } }

        internal void createDevice() {
            PresentationParameters pp = new PresentationParameters();
            pp.BackBufferWidth = PreferredBackBufferWidth;
            pp.BackBufferHeight = PreferredBackBufferHeight;
            pp.BackBufferFormat = SurfaceFormat.Color;
            mGraphicsDevice = new GraphicsDevice(pp);
            Form form = mGame.Window.mForm;
            // Full screen here is a borderless maximized window; XNA switches the display mode
            // instead.
            if (IsFullScreen) {
                form.FormBorderStyle = FormBorderStyle.None;
                form.WindowState = FormWindowState.Maximized;
            } else {
                form.FormBorderStyle = FormBorderStyle.FixedSingle;
                form.MaximizeBox = false;
                form.ClientSize = new System.Drawing.Size(pp.BackBufferWidth, pp.BackBufferHeight);
            }
        }
    }
}
