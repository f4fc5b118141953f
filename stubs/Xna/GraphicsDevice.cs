// Stand-in for XNA Framework 3.1: GraphicsDevice (no screen output; Clear fills the current render target), its states and the adapter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Graphics {
    public enum SurfaceFormat { Color, Vector2 }
    public enum TextureUsage { None, AutoGenerateMipMap }
    public enum TextureFilter { None }
    public enum Blend { Zero, One, SourceAlpha, InverseSourceAlpha }
    public enum BlendFunction { Add }
    public enum CompareFunction { Always, Equal }
    public enum StencilOperation { Keep, Increment }
    public enum DepthFormat { Depth24Stencil8 }
    public enum MultiSampleType { None }
    [Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }
    public enum PrimitiveType { TriangleList }

    public class PresentationParameters {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; }
        public MultiSampleType MultiSampleType { get; set; }
        public int MultiSampleQuality { get; set; }
    }

    public struct Viewport {
        public int X, Y, Width, Height;
        public float MinDepth, MaxDepth;
    }

    public sealed class RenderState {
        public bool AlphaBlendEnable, ScissorTestEnable, StencilEnable;
        public Blend SourceBlend = Blend.One, DestinationBlend = Blend.Zero;
        public BlendFunction BlendFunction;
        public int ReferenceStencil;
        public CompareFunction StencilFunction;
        public StencilOperation StencilPass;
    }

    public sealed class SamplerState {
        public TextureFilter MipFilter;
        public float MipMapLevelOfDetailBias;
    }

    public sealed class SamplerStateCollection {
        private SamplerState[] mStates = new SamplerState[16];
        public SamplerState this[int index] { get { return mStates[index] ?? (mStates[index] = new SamplerState()); } }
    }

    public sealed class TextureCollection {
        private Texture[] mTextures = new Texture[16];
        public Texture this[int index] { get { return mTextures[index]; } set { mTextures[index] = value; } }
    }

    public class DisplayMode {
        private int mWidth, mHeight;
        internal DisplayMode(int width, int height) { mWidth = width; mHeight = height; }
        public int Width { get { return mWidth; } }
        public int Height { get { return mHeight; } }
        public float AspectRatio { get { return (float)mWidth / mHeight; } }
    }

    public class DisplayModeCollection : IEnumerable<DisplayMode> {
        private List<DisplayMode> mModes;
        internal DisplayModeCollection(List<DisplayMode> modes) { mModes = modes; }
        public IEnumerator<DisplayMode> GetEnumerator() { return mModes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return mModes.GetEnumerator(); }
    }

    // The one adapter: the primary screen in its current mode.
    public class GraphicsAdapter {
        private static GraphicsAdapter sDefaultAdapter = new GraphicsAdapter();
        public static GraphicsAdapter DefaultAdapter { get { return sDefaultAdapter; } }
        public DisplayMode CurrentDisplayMode {
            get { return new DisplayMode(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height); }
        }
        /// <summary>
        /// Lists only the current mode, whereas XNA lists every mode the adapter supports.
        /// </summary>
        public DisplayModeCollection SupportedDisplayModes {
            get { return new DisplayModeCollection(new List<DisplayMode> { CurrentDisplayMode }); }
        }
    }

    public class GraphicsDevice : IDisposable {
        private PresentationParameters mPresentationParameters;
        private RenderTarget2D mRenderTarget;
        private RenderState mRenderState = new RenderState();
        private SamplerStateCollection mSamplerStates = new SamplerStateCollection();
        private TextureCollection mTextures = new TextureCollection();

        /// <summary>
        /// The stub never raises either event, whereas XNA raises them around a device reset.
        /// </summary>
        public event EventHandler DeviceReset;
        public event EventHandler DeviceResetting;

        internal GraphicsDevice(PresentationParameters pp) {
            mPresentationParameters = pp;
            SetRenderTarget(0, null);
        }

        public PresentationParameters PresentationParameters { get { return mPresentationParameters; } }
        public Viewport Viewport { get; set; }
        public RenderState RenderState { get { return mRenderState; } }
        public SamplerStateCollection SamplerStates { get { return mSamplerStates; } }
        public TextureCollection Textures { get { return mTextures; } }
        public Rectangle ScissorRectangle { get; set; }
        public DepthStencilBuffer DepthStencilBuffer { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        // As in XNA, setting a render target (or the back buffer) resets the viewport to its full size.
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) {
            // The index is ignored, so any index replaces the one target; XNA keeps a separate
            // target for each index.
            mRenderTarget = renderTarget;
            Viewport vp = new Viewport();
            vp.Width = renderTarget != null ? renderTarget.Width : mPresentationParameters.BackBufferWidth;
            vp.Height = renderTarget != null ? renderTarget.Height : mPresentationParameters.BackBufferHeight;
            vp.MaxDepth = 1f;
            Viewport = vp;
        }

        public RenderTarget GetRenderTarget(int renderTargetIndex) { return mRenderTarget; }

        // The back buffer keeps no pixels, so there is nothing to resolve.
        public void ResolveBackBuffer(ResolveTexture2D resolveTarget) { }

        public void Clear(Color color) { Clear(ClearOptions.Target, color, 1f, 0); }

        /// <summary>
        /// Only the colour of a render target is cleared here. The depth and stencil arguments are
        /// ignored, and nothing happens while the back buffer is set, whereas XNA clears every
        /// buffer named in options.
        /// </summary>
        public void Clear(ClearOptions options, Color color, float depth, int stencil) {
            Rectangle clip;
            Color[] pixels = getTarget(false, out clip);
            if (pixels == null || (options & ClearOptions.Target) == 0) {
                return;
            }
            int width = mRenderTarget.Width;
            for (int y = clip.Y; y < clip.Bottom; y++) {
                for (int x = clip.X; x < clip.Right; x++) {
                    pixels[y * width + x] = color;
                }
            }
        }

        /// <summary>
        /// Draws nothing here, while XNA renders the given primitives with the current device
        /// states.
        /// </summary>
        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices,
                                                 int[] indexData, int indexOffset, int primitiveCount) { }

        public void Dispose() { }

        // The pixels of the current render target (null for the back buffer) and the area that may be written:
        // the viewport, and the scissor rectangle when asked and enabled.
        internal Color[] getTarget(bool useScissor, out Rectangle clip) {
            clip = new Rectangle();
            if (mRenderTarget == null) {
                return null;
            }
            Viewport vp = Viewport;
            clip = intersect(new Rectangle(0, 0, mRenderTarget.Width, mRenderTarget.Height), new Rectangle(vp.X, vp.Y, vp.Width, vp.Height));
            if (useScissor && mRenderState.ScissorTestEnable) {
                clip = intersect(clip, ScissorRectangle);
            }
            return mRenderTarget.mTexture.mPixels;
        }

        private static Rectangle intersect(Rectangle a, Rectangle b) {
            int x = Math.Max(a.X, b.X), y = Math.Max(a.Y, b.Y);
            return new Rectangle(x, y, Math.Max(0, Math.Min(a.Right, b.Right) - x), Math.Max(0, Math.Min(a.Bottom, b.Bottom) - y));
        }
    }
}
