// GameLib.SafeAsset: an Effect that is loaded again when the device disposed it.
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameLib.SafeAsset
{
    public class SafeEffect : SafeAssetBase<Effect>
    {
        public override Effect Asset
        {
            get
            {
                // Checking on every read reloads a disposed effect through the base class's load,
                // so callers should read Asset each time instead of keeping the Effect.
                if (mAsset.IsDisposed)
                {
                    this.load();
                }
                return mAsset;
            }
        }

        public SafeEffect(string effectName, ContentManager contentManager)
                :base(effectName, contentManager)
        {
        }

        /// <summary>
        /// Hides the base get with one typed as SafeEffect, passing that type to the base's generic
        /// get.
        /// </summary>
        public static new SafeEffect get(string effectName, ContentManager contentManager)
        {
            return SafeAssetBase<Effect>.get<SafeEffect>(effectName, contentManager);
        }
    }
}
