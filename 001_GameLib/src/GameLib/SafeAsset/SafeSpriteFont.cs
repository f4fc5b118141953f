/*
 * Wraps a sprite font loaded through SafeAssetBase and reloads it on the next Asset read after
 * setRequireReload flags it.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameLib.SafeAsset
{
    public class SafeSpriteFont : SafeAssetBase<SpriteFont>
    {
        public override SpriteFont Asset
        {
            get
            {
                if (mRequireReload)
                {
                    // Spacing is read before the reload and written back afterwards, so a value
                    // changed at run time survives the reload.
                    float spacing = mAsset.Spacing;
                    load();
                    mAsset.Spacing = spacing;
                }
                return mAsset;
            }
        }

        public SafeSpriteFont( string fontName, ContentManager contentManager)
                : base(fontName, contentManager)
        {
        }

        public new static SafeSpriteFont @get(string fontName, ContentManager contentManager)
        {
            return SafeAssetBase<SpriteFont>.get<SafeSpriteFont>(fontName, contentManager);
        }

        protected override void load()
        {
            base.load();
            // Clearing the flag here means each setRequireReload causes exactly one reload.
            mRequireReload = false;
        }

        public void setRequireReload()
        {
            mRequireReload = true;
        }


        private bool mRequireReload = false;
    }
}
