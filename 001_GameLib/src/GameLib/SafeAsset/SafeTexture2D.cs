/*
 * Wraps a texture loaded through SafeAssetBase and reloads it whenever Asset finds the held
 * texture disposed.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using GameLib;

namespace GameLib.SafeAsset
{
    public class SafeTexture2D : SafeAssetBase<Texture2D>
    {
        public override Texture2D Asset
        {
            get
            {
                if (mAsset.IsDisposed)
                {
                    this.load();
                }
                return mAsset;
            }
        }

        public SafeTexture2D(string textureName, ContentManager contentManager)
                :base(textureName, contentManager)
        {
        }

        /// <summary>
        /// Delegates to the generic base factory with SafeTexture2D as the wrapper type.
        /// </summary>
        public static new SafeTexture2D get(string textureName, ContentManager contentManager)
        {
            return SafeAssetBase<Texture2D>.get<SafeTexture2D>(textureName, contentManager);
        }
    }
}
