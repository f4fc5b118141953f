/*
 * Wraps a content asset of type T that is loaded as soon as the wrapper is built, and caches
 * wrappers by asset name. Static fields exist separately for each T, so init must be called for
 * each T before get, or the game and the cache are null. Only assets of the game's own
 * ContentManager are cached; any other manager yields a new wrapper and load on each call.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework.Content;

namespace GameLib.SafeAsset
{
	public abstract class SafeAssetBase<T>
	{
		private string mAssetName;
		private ContentManager mContentManager;
		
		protected T mAsset;	// it's protected to allow for subclasses to use 'mAsset' directly instead of 'Asset'
		
		/// <summary>
		/// Keyed by asset name only, so the same name fetched as a different wrapper type of the
		/// same T would hit the cached one.
		/// </summary>
		protected static Dictionary<string, SafeAssetBase<T>> sAssetBuffer;
		protected static GameBase sMyGame;
		
		public abstract T Asset
		{
			get;
		}
		
		public static void init(GameBase myGame)
		{
			sMyGame = myGame;
			sAssetBuffer = new Dictionary<string, SafeAssetBase<T>>();
		}
		
		public static ST get<ST>(string assetName, ContentManager contentManager) where ST : SafeAssetBase<T>
		{
			// only buffer assets belonging to this game's content manager
			if (contentManager != sMyGame.Content) {
				return (ST)create<ST>(assetName, contentManager);
			}
			
			ST res;
			// The first get of a name loads it; later gets return the same wrapper.
			if (sAssetBuffer.ContainsKey(assetName)) {
				res = (ST)sAssetBuffer[assetName];
			}
			else {
				res = (ST)create<ST>(assetName, contentManager);
				sAssetBuffer[assetName] = res;
			}
			
			return res;
		}
		
		private static object create<ST>(string assetName, ContentManager contentManager) where ST : SafeAssetBase<T>
		{
			if (typeof(ST) == typeof(SafeTexture2D)) {
				return new SafeTexture2D(assetName, contentManager);
			}
			else if (typeof(ST) == typeof(SafeEffect)) {
				return new SafeEffect(assetName, contentManager);
			}
			else {
				return new SafeSpriteFont(assetName, contentManager);
			}
		}
		
		protected SafeAssetBase(string assetName, ContentManager contentManager)
		{
			mAssetName = assetName;
			mContentManager = contentManager;
			
			// Loading happens at construction, so get's create step does the actual content load.
			load();
		}

		protected virtual void load()
		{
			mAsset = mContentManager.Load<T>(mAssetName);
		}
	}
}
