// Stand-in for XNA Framework 3.1: ContentManager reading plain files under <exe folder>/<RootDirectory> (no XNB can be built here).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Bitmap = System.Drawing.Bitmap;

namespace Microsoft.Xna.Framework.Content {
    public class ContentLoadException : Exception {
        public ContentLoadException(string message) : base(message) { }
        public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    // Texture2D and Color[] (row-major pixels) come from <name>.png; byte[][] from <name>.arrays: int32 LE count N, then
    // N times (int32 LE length L, int32 LE stored count S, S bytes): the first S bytes of the array, the other L - S zero. SpriteFont and Effect need no file; Model cannot be loaded.
    public class ContentManager : IDisposable {
        private Dictionary<string, object> mAssets = new Dictionary<string, object>();

        /// <summary>
        /// The service provider is ignored here; XNA's ContentManager throws on a null one and gets
        /// its graphics device from it when loading.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory) {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        public virtual T Load<T>(string assetName) {
            object asset;
            if (!mAssets.TryGetValue(assetName, out asset)) {
                asset = read(typeof(T), assetName);
                mAssets[assetName] = asset;
            }
            if (!(asset is T)) {
                throw new ContentLoadException("Error loading \"" + assetName + "\". It was loaded before as " + asset.GetType().Name + ".");
            }
            return (T)asset;
        }

        private object read(Type type, string assetName) {
            if (type == typeof(SpriteFont)) {
                return new SpriteFont();
            }
            if (type == typeof(Effect)) {
                return new Effect(null);
            }
            string path = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory), assetName);
            path += type == typeof(byte[][]) ? ".arrays" : ".png";
            if ((type != typeof(Texture2D) && type != typeof(Color[]) && type != typeof(byte[][])) || !File.Exists(path)) {
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            }
            try {
                if (type == typeof(byte[][])) {
                    using (BinaryReader reader = new BinaryReader(File.OpenRead(path))) {
                        byte[][] arrays = new byte[reader.ReadInt32()][];
                        for (int i = 0; i < arrays.Length; i++) {
                            arrays[i] = new byte[reader.ReadInt32()];
                            int stored = reader.ReadInt32();
                            if (reader.Read(arrays[i], 0, stored) != stored) {
                                throw new EndOfStreamException();
                            }
                        }
                        return arrays;
                    }
                }
                using (FileStream stream = File.OpenRead(path))
                using (Bitmap bitmap = new Bitmap(stream)) {
                    Color[] pixels = Texture2D.readBitmap(bitmap);
                    return type == typeof(Color[]) ? (object)pixels : new Texture2D(null, bitmap.Width, bitmap.Height, pixels);
                }
            } catch (Exception e) {
                throw new ContentLoadException("Error loading \"" + assetName + "\".", e);
            }
        }

        public virtual void Unload() {
            foreach (object asset in mAssets.Values) {
                IDisposable disposable = asset as IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
            mAssets.Clear();
        }

        public void Dispose() { Unload(); }
    }
}
