// Stand-in for XNA Framework 3.1: graphics resources, textures that keep their Color pixels, render targets.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Bitmap = System.Drawing.Bitmap;
using BitmapData = System.Drawing.Imaging.BitmapData;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using ImageLockMode = System.Drawing.Imaging.ImageLockMode;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Microsoft.Xna.Framework.Graphics {
    public enum ImageFileFormat { Bmp, Jpg, Png }
    public enum SetDataOptions { None }

    public abstract class GraphicsResource : IDisposable {
        private GraphicsDevice mGraphicsDevice;
        private bool mIsDisposed;

        protected GraphicsResource(GraphicsDevice graphicsDevice) { mGraphicsDevice = graphicsDevice; }

        public GraphicsDevice GraphicsDevice { get { return mGraphicsDevice; } }
        public bool IsDisposed { get { return mIsDisposed; } }
        public void Dispose() { mIsDisposed = true; }
    }

    public abstract class Texture : GraphicsResource {
        protected Texture(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }
    }

    // Only level 0 exists; every surface format is kept as Color (bytes are its BGRA memory layout).
    public class Texture2D : Texture {
        internal Color[] mPixels;
        private int mWidth, mHeight;

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : this(graphicsDevice, width, height, new Color[width * height]) { }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
            : this(graphicsDevice, width, height, new Color[width * height]) { }

        internal Texture2D(GraphicsDevice graphicsDevice, int width, int height, Color[] pixels) : base(graphicsDevice) {
            mWidth = width;
            mHeight = height;
            mPixels = pixels;
        }

        public int Width { get { return mWidth; } }
        public int Height { get { return mHeight; } }

        public void GetData<T>(T[] data) where T : struct { copy(null, data, 0, data.Length, false); }
        /// <summary>
        /// The level is ignored, so every level reads or writes level 0, while XNA uses the mip
        /// level asked for.
        /// </summary>
        public void GetData<T>(int level, Rectangle? rect, T[] data, int startIndex, int elementCount) where T : struct {
            copy(rect, data, startIndex, elementCount, false);
        }
        public void SetData<T>(T[] data) where T : struct { copy(null, data, 0, data.Length, true); }
        public void SetData<T>(int level, Rectangle? rect, T[] data, int startIndex, int elementCount, SetDataOptions options) where T : struct {
            copy(rect, data, startIndex, elementCount, true);
        }

        private void copy<T>(Rectangle? rect, T[] data, int startIndex, int elementCount, bool toTexture) {
            Rectangle r = rect ?? new Rectangle(0, 0, mWidth, mHeight);
            Color[] colors = (object)data as Color[];
            byte[] bytes = (object)data as byte[];
            // Only Color and byte arrays are accepted, whereas XNA takes any element type whose
            // size matches the surface format.
            if ((colors == null && bytes == null) || r.X < 0 || r.Y < 0 || r.Right > mWidth || r.Bottom > mHeight
                || elementCount != r.Width * r.Height * (colors != null ? 1 : 4)) {
                throw new ArgumentException("The data or rectangle does not match the texture.");
            }
            for (int y = 0; y < r.Height; y++) {
                int pixel = (r.Y + y) * mWidth + r.X, index = startIndex + y * r.Width;
                if (colors != null) {
                    Array.Copy(toTexture ? colors : mPixels, toTexture ? index : pixel, toTexture ? mPixels : colors, toTexture ? pixel : index, r.Width);
                    continue;
                }
                for (int x = 0; x < r.Width; x++, pixel++) {
                    int b = (index + x) * 4;
                    if (toTexture) {
                        mPixels[pixel].PackedValue = BitConverter.ToUInt32(bytes, b);
                    } else {
                        uint value = mPixels[pixel].PackedValue;
                        bytes[b] = (byte)value;
                        bytes[b + 1] = (byte)(value >> 8);
                        bytes[b + 2] = (byte)(value >> 16);
                        bytes[b + 3] = (byte)(value >> 24);
                    }
                }
            }
        }

        public static Texture2D FromFile(GraphicsDevice graphicsDevice, Stream textureStream) {
            using (Bitmap bitmap = new Bitmap(textureStream)) {
                return new Texture2D(graphicsDevice, bitmap.Width, bitmap.Height, readBitmap(bitmap));
            }
        }

        // Row-major pixels of a decoded image.
        internal static Color[] readBitmap(Bitmap bitmap) {
            int width = bitmap.Width, height = bitmap.Height;
            int[] raw = new int[width];
            Color[] pixels = new Color[width * height];
            BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++) {
                Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), raw, 0, width);
                for (int x = 0; x < width; x++) {
                    pixels[y * width + x].PackedValue = (uint)raw[x];
                }
            }
            bitmap.UnlockBits(data);
            return pixels;
        }

        public void Save(string filename, ImageFileFormat format) {
            // JPEG has no alpha: the colours are written as they are.
            PixelFormat pixelFormat = format == ImageFileFormat.Jpg ? PixelFormat.Format32bppRgb : PixelFormat.Format32bppArgb;
            using (Bitmap bitmap = new Bitmap(mWidth, mHeight, pixelFormat)) {
                int[] raw = new int[mWidth];
                BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, mWidth, mHeight), ImageLockMode.WriteOnly, pixelFormat);
                for (int y = 0; y < mHeight; y++) {
                    for (int x = 0; x < mWidth; x++) {
                        raw[x] = (int)mPixels[y * mWidth + x].PackedValue;
                    }
                    Marshal.Copy(raw, 0, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), mWidth);
                }
                bitmap.UnlockBits(data);
                bitmap.Save(filename, format == ImageFileFormat.Jpg ? ImageFormat.Jpeg : format == ImageFileFormat.Bmp ? ImageFormat.Bmp : ImageFormat.Png);
            }
        }
    }

    public class ResolveTexture2D : Texture2D {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height) { }
    }

    // XNA 3.1: a render target is not a texture; GetTexture() hands out a texture that shares its pixels.
    public abstract class RenderTarget : GraphicsResource {
        internal Texture2D mTexture;

        protected RenderTarget(GraphicsDevice graphicsDevice, int width, int height) : base(graphicsDevice) {
            mTexture = new Texture2D(graphicsDevice, width, height);
        }

        public int Width { get { return mTexture.Width; } }
        public int Height { get { return mTexture.Height; } }
    }

    public class RenderTarget2D : RenderTarget {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height) { }

        /// <summary>
        /// multiSampleType and multiSampleQuality are ignored, so each pixel keeps one sample,
        /// unlike a multisampled XNA target.
        /// </summary>
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format,
                              MultiSampleType multiSampleType, int multiSampleQuality)
            : base(graphicsDevice, width, height) { }

        /// <summary>
        /// The texture is live, so drawing shows in it at once, whereas in XNA it is filled only
        /// when the target is resolved by setting another render target.
        /// </summary>
        public Texture2D GetTexture() { return mTexture; }
    }

    public class DepthStencilBuffer : GraphicsResource {
        /// <summary>
        /// Keeps no depth or stencil data and discards the size and format, while XNA allocates the
        /// buffer.
        /// </summary>
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format) : base(graphicsDevice) { }
    }
}
