/*
 * Stores an image of up to 3840x2160 across four GPU textures: two 2048x2048 tiles on top and two
 * 2048x128 strips below, drawn at fixed offsets so that together they cover 4096x2176. The tiles
 * are filled in one of three ways: from a content asset of per-tile byte arrays, from an arbitrary
 * image scaled and letterboxed to fit, or by rendering a user doodle. The last two draw each tile
 * into the shared render target and copy its pixels back. Static instances hold the doodle image,
 * the user doodle background and five palettes. After a device reset, reInitAfterDeviceReset
 * rebuilds their tiles and refills them to suit the current phase.
 */
using GameLib.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.IO;
using talvidor.Studio;

namespace talvidor
{
    // 複数テクスチャを用いて原寸大より大きいサイズのドゥードル全体を表現、および制御する
    public class LargeTexture
    {
        public const int  MIDDLE_X = 2048;
        public const int  MIDDLE_Y = 2048;

        /// <summary>
        /// Fit box for background images, three times the 1280x720 playfield and inside the
        /// 4096x2176 the tiles cover.
        /// </summary>
        private const int MAX_WIDTH  = 3840;
        private const int MAX_HEIGHT = 2160;

        private const int TEXTURE_COUNT = 4;

        private static readonly Vector2[] POSITIONS = {  new Vector2(       0f,        0f),                     // UL
                                                         new Vector2( MIDDLE_X,        0f),                     // UR
                                                         new Vector2(       0f, MIDDLE_Y),                     // LL
                                                         new Vector2( MIDDLE_X, MIDDLE_Y) };                   // LR

        /// <summary>
        /// The lower strips are only 128 high; 2048 + 128 = 2176 covers MAX_HEIGHT 2160.
        /// </summary>
        public static readonly Point[] TEXTURE_SIZES = { new Point( MIDDLE_X,  MIDDLE_Y),                       // UL
                                                         new Point( MIDDLE_X,  MIDDLE_Y),                       // UR
                                                         new Point( MIDDLE_X,         128),                     // LL
                                                         new Point( MIDDLE_X,         128) };                   // LR

        // 全体をこのサイズの4つの部分テクスチャで記憶している
        public readonly Texture2D[] mTextures;

        // 背景画像の元データ（保存用）
        private byte[] mBackgroundImageData;

        // ドゥードルの画像
        public static LargeTexture sDoodleTexture;

        // ユーザードゥードルの背景画像
        public static LargeTexture sUserDoodleBackground;

        // パレットの画像（5種類）
        public static LargeTexture[] sPaletteTextures;

        // コンストラクタ
        private LargeTexture(GraphicsDevice graphics)
        {
            mTextures = new Texture2D[ TEXTURE_COUNT ];
            prepareTextures( graphics );
        }

        // 新規作成、また再作成
        private void prepareTextures(GraphicsDevice graphics)
        {
            // Any existing tile is disposed before it is replaced. The new textures hold no image
            // until an init overload fills level 0, and AutoGenerateMipMap derives the other
            // levels.
            for ( int pos = 0; pos < TEXTURE_COUNT; pos++ )
            {
                if ( mTextures[ pos ] != null )
                {
                    mTextures[ pos ].Dispose();
                }
                mTextures[ pos ] = new Texture2D( graphics, TEXTURE_SIZES[ pos ].X, TEXTURE_SIZES[ pos ].Y, 0, TextureUsage.AutoGenerateMipMap, SurfaceFormat.Color );
            }
        }

        // 普通のドゥードルに割り当てる
        public void init(string textureName, LiceGame myGame)
        {
            ContentManager  content = null;
            try
            {
                // コンテンツマネージャを独自に使わないとUnloadできない。Unloadはメモリの解放に必要。
                // これを普通のContent.Loadで行うとLiceGameが保持しているコンテンツマネージャが
                // テクスチャを保持するようになり、Unloadしなくなってしまう。
                content = new ContentManager( myGame.Services, "Content" );
                // The asset must load as one byte array per tile, in tile order, each sized for
                // that tile's data. The finally block unloads the private manager even when Load
                // or SetData throws.
                byte[][] buffers = content.Load<byte[][]>( textureName );
                for ( int pos = 0; pos < TEXTURE_COUNT; pos++ )
                {
                    mTextures[ pos ].SetData<byte>( buffers[ pos ] );
                }
            }
            finally
            {
                if ( content != null )
                {
                    content.Unload();
                    content.Dispose();
                }
            }
        }

        // 画像データ（なければファイル）を読み込み、背景画像として割り当てる
        public void init(byte[] imageData, string filename, LiceGame myGame)
        {
            GraphicsDevice graphics = myGame.GraphicsDevice;
            SpriteBatch    spriteBatch = myGame.SpriteBatch;

            Texture2D original = null;
            try
            {
                // A non-null imageData takes precedence over the file. Any read or decode
                // exception clears the stored bytes and surfaces as InvalidImageException.
                mBackgroundImageData = imageData ?? File.ReadAllBytes( filename );
                original = Texture2D.FromFile( graphics, new MemoryStream( mBackgroundImageData ) );
            }
            catch ( Exception )
            {
                mBackgroundImageData = null;
                throw new InvalidImageException();
            }

            // そのまま描くのではなくドゥードルに合わせる
            int orgW = original.Width;
            int orgH = original.Height;
            int w;
            int h;
            // Images wider than 16:9 are fitted to the width and the rest to the height, keeping
            // the aspect ratio; e.g. 1000x1000 gives w = min(3840, 2160 / 1000 * 1000) = 2160 and
            // h = 2160.
            if ( (float) orgW / orgH < (float) MAX_WIDTH / MAX_HEIGHT )
            {
                w = Math.Min( MAX_WIDTH,  (int) ((float) MAX_HEIGHT / orgH * orgW) );
                h =           MAX_HEIGHT;
            }
            else
            {
                w =           MAX_WIDTH;
                h = Math.Min( MAX_HEIGHT, (int) ((float) MAX_WIDTH / orgW * orgH) );
            }
            // Centres the scaled image: for 1000x1000, lx = (3840 - 2160) / 2 = 840 and ty = 0,
            // and the black Clear fills the side bars.
            int lx = (MAX_WIDTH  - w) / 2;
            int ty = (MAX_HEIGHT - h) / 2;

            // Each pass draws the whole image shifted by minus the tile's position, so that tile's
            // region lands at the render target origin; sRenderTarget must be at least 2048x2048
            // for the read-back rectangle.
            for ( int pos = 0; pos < TEXTURE_COUNT; pos++ )
            {
                graphics.SetRenderTarget( 0, LiceGame.sRenderTarget );
                graphics.DepthStencilBuffer = null;
                graphics.Clear( Color.Black );
                spriteBatch.Begin( SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None );
                spriteBatch.Draw( original, new Rectangle(lx - (int) POSITIONS[ pos ].X, ty - (int) POSITIONS[ pos ].Y, w, h), Color.White );
                spriteBatch.End();
                // Switching back to the back buffer resolves the render target before GetTexture
                // reads it.
                myGame.restoreOriginalBackbufferRenderTarget();

                // 内容を取得
                Texture2D texture = LiceGame.sRenderTarget.GetTexture();
                // Only the tile-sized top-left region is read, so the lower strips take just the
                // first 128 rows.
                Color[]   data    = new Color[ TEXTURE_SIZES[ pos ].X * TEXTURE_SIZES[ pos ].Y ];
                texture.GetData<Color>( 0, new Rectangle( 0, 0, TEXTURE_SIZES[ pos ].X, TEXTURE_SIZES[ pos ].Y ), data, 0, data.Length );
                mTextures[ pos ].SetData<Color>( data );
            }
            original.Dispose();
            original = null;
            GC.Collect();
        }

        // ユーザードゥードルに割り当てる
        public void init(UserDoodle doodle, LiceGame myGame)
        {
            // Same render-and-copy loop as the image overload, but the user doodle draws its own
            // background and elements through a translation of minus the tile position;
            // mBackgroundImageData is not touched.
            GraphicsDevice graphics = myGame.GraphicsDevice;
            SpriteBatch spriteBatch = myGame.SpriteBatch;

            for ( int pos = 0; pos < TEXTURE_COUNT; pos++ )
            {
                graphics.SetRenderTarget( 0, LiceGame.sRenderTarget );
                graphics.DepthStencilBuffer = null;
                doodle.drawBackgroundAndElems( spriteBatch, Matrix.CreateTranslation( -POSITIONS[ pos ].X, -POSITIONS[ pos ].Y, 0 ), false, DoodleStudio.SelectMode.ALL );
                myGame.restoreOriginalBackbufferRenderTarget();

                // 内容を取得
                Texture2D texture = LiceGame.sRenderTarget.GetTexture();
                Color[]   data    = new Color[ TEXTURE_SIZES[ pos ].X * TEXTURE_SIZES[ pos ].Y ];
                texture.GetData<Color>( 0, new Rectangle( 0, 0, TEXTURE_SIZES[ pos ].X, TEXTURE_SIZES[ pos ].Y ), data, 0, data.Length );
                mTextures[ pos ].SetData<Color>( data );
            }
            GC.Collect();
        }

        public void write(TypedWriter writer)
        {
            writer.write( mBackgroundImageData );
        }

        // 描画
        public void draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw( mTextures[ 0 ], POSITIONS[ 0 ], Color.White );
            spriteBatch.Draw( mTextures[ 1 ], POSITIONS[ 1 ], Color.White );
            spriteBatch.Draw( mTextures[ 2 ], POSITIONS[ 2 ], Color.White );
            spriteBatch.Draw( mTextures[ 3 ], POSITIONS[ 3 ], Color.White );
        }

        public static void initStaticTextures(GraphicsDevice graphics)
        {
            sDoodleTexture = new LargeTexture(graphics);
            sUserDoodleBackground = new LargeTexture(graphics);
            sPaletteTextures = new LargeTexture[ 5 ];
            sPaletteTextures[ 0 ] = new LargeTexture(graphics);
            sPaletteTextures[ 1 ] = new LargeTexture(graphics);
            sPaletteTextures[ 2 ] = new LargeTexture(graphics);
            sPaletteTextures[ 3 ] = new LargeTexture(graphics);
            sPaletteTextures[ 4 ] = new LargeTexture(graphics);
        }

        // グラフィックスカードリセット時
        public static void reInitAfterDeviceReset(LiceGame myGame)
        {
            // 背景画像
            sUserDoodleBackground.prepareTextures(myGame.GraphicsDevice);
            if (myGame.Phase == Phase.PLAY && myGame.Doodle.Index == 0) {
                myGame.Doodle.UserDoodle.restoreBackgroundImageTextureAfterDeviceReset(sUserDoodleBackground, myGame);
            } else if (myGame.Phase == Phase.CREATE) {
                myGame.Studio.Doodle.restoreBackgroundImageTextureAfterDeviceReset(sUserDoodleBackground, myGame);
            }

            // パレットテクスチャ
            sPaletteTextures[ 0 ].prepareTextures( myGame.GraphicsDevice );
            sPaletteTextures[ 1 ].prepareTextures( myGame.GraphicsDevice );
            sPaletteTextures[ 2 ].prepareTextures( myGame.GraphicsDevice );
            sPaletteTextures[ 3 ].prepareTextures( myGame.GraphicsDevice );
            sPaletteTextures[ 4 ].prepareTextures( myGame.GraphicsDevice );
            for ( int pos = 0; pos < 5; pos++ )
            {
                if (sPaletteTextures[ pos ] != null) {
                    sPaletteTextures[ pos ].init( "Images/Studio/DoodlePalette" + (pos + 1), myGame );
                }
            }

            // ドゥードル
            sDoodleTexture.prepareTextures(myGame.GraphicsDevice);
            if (myGame.Phase == Phase.PLAY) {
                if (myGame.Doodle.Index >= 1 && myGame.Doodle.Index <= 25) {
                    sDoodleTexture.init("Images/Doodles/Doodle" + myGame.Doodle.Index + "Large", myGame);
                } else if (myGame.Doodle.Index == 26) {
                    sDoodleTexture.init("Images/Doodles/Free Play Arena Large", myGame);
                } else if (myGame.Doodle.Index == 0) {
                    sDoodleTexture.init(myGame.Doodle.UserDoodle, myGame);
                }
            } else if (myGame.Phase == Phase.CREATE && !myGame.Studio.Visible) {
                sDoodleTexture.init(myGame.Studio.Doodle, myGame);
            }
        }

        // 画像データが画像でなかったときに投げる例外
        public class InvalidImageException : Exception
        {
        }
    }
}
