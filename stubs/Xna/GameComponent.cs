// Stand-in for XNA Framework 3.1: game components, their interfaces and their collection.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework {
    public interface IGameComponent {
        void Initialize();
    }

    public interface IUpdateable {
        bool Enabled { get; }
        int UpdateOrder { get; }
        void Update(GameTime gameTime);
    }

    public interface IDrawable {
        bool Visible { get; }
        int DrawOrder { get; }
        void Draw(GameTime gameTime);
    }

    public class GameComponent : IGameComponent, IUpdateable, IDisposable {
        private Game mGame;
        private bool mEnabled = true;

        public event EventHandler EnabledChanged;

        public GameComponent(Game game) {
            mGame = game;
        }

        public Game Game { get { return mGame; } }
        /// <summary>
        /// UpdateOrder is a plain property in this stub; in XNA its setter raises an
        /// UpdateOrderChanged event when the value changes, and this class has no such event.
        /// </summary>
        public int UpdateOrder { get; set; }

        public bool Enabled {
            get { return mEnabled; }
            set {
                if (mEnabled != value) {
                    mEnabled = value;
                    if (EnabledChanged != null) {
                        EnabledChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }

    public class DrawableGameComponent : GameComponent, IDrawable {
        private bool mVisible = true;

        public DrawableGameComponent(Game game) : base(game) { }

        /// <summary>
        /// Visible and DrawOrder are plain properties here, while XNA raises VisibleChanged and
        /// DrawOrderChanged events when their values change.
        /// </summary>
        public bool Visible { get { return mVisible; } set { mVisible = value; } }
        public int DrawOrder { get; set; }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public override void Initialize() {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }
        public virtual void Draw(GameTime gameTime) { }
    }

    public sealed class GameComponentCollection : Collection<IGameComponent> {
        private Game mGame;

        internal GameComponentCollection(Game game) {
            mGame = game;
        }

        // A component added once the game has initialized its components is initialized at once, as in XNA.
        protected override void InsertItem(int index, IGameComponent item) {
            lock (Items) {
                base.InsertItem(index, item);
            }
            if (mGame.mComponentsInitialized) {
                item.Initialize();
            }
        }

        internal IGameComponent[] snapshot() {
            lock (Items) {
                IGameComponent[] items = new IGameComponent[Count];
                CopyTo(items, 0);
                return items;
            }
        }
    }
}
