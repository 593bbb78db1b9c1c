/*
 * Caches loaded content by name, with one cache per asset type. AssetManager forwards to
 * GenericAssetManager<T>, whose static fields exist separately for each T, so Initialize must give
 * the shared ContentManager to each type before any Load. Unloading goes through that one
 * ContentManager, so all caches are cleared together.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace SteelEngine
{
    public static class AssetManager
    {
        private static ContentManager contentManager;

        public static ContentManager ContentManager
        { get { return contentManager; } private set { contentManager = value; } }

        /// <summary>
        /// Only these nine types receive the ContentManager; for any other T, the generic
        /// ContentManager stays null.
        /// </summary>
        public static void Initialize(ContentManager contentManager)
        {
            AssetManager.ContentManager = contentManager;
            GenericAssetManager<Model>.Initialize(ContentManager);
            GenericAssetManager<Effect>.Initialize(ContentManager);
            GenericAssetManager<SpriteFont>.Initialize(ContentManager);
            GenericAssetManager<Texture>.Initialize(ContentManager);
            GenericAssetManager<Texture2D>.Initialize(ContentManager);
            GenericAssetManager<Texture3D>.Initialize(ContentManager);
            GenericAssetManager<TextureCube>.Initialize(ContentManager);
            GenericAssetManager<Video>.Initialize(ContentManager);
            GenericAssetManager<Song>.Initialize(ContentManager);
        }

        public static T Load<T>(string assetName)
        {
            return GenericAssetManager<T>.Load(assetName);
        }

        /// <summary>
        /// Removes the name from this type's cache only and reports whether it was there; a later
        /// Load for that name asks the ContentManager again.
        /// </summary>
        public static bool Unload<T>(string assetName)
        {
            if (GenericAssetManager<T>.AssetDictionnary.ContainsKey(assetName))
                return GenericAssetManager<T>.AssetDictionnary.Remove(assetName);
            return false;
        }

        /// <summary>
        /// Each call unloads the same shared ContentManager, so the first call already releases
        /// every asset and the rest only clear their own dictionaries.
        /// </summary>
        public static void UnloadAll()
        {
            GenericAssetManager<Model>.UnloadAll();
            GenericAssetManager<Effect>.UnloadAll();
            GenericAssetManager<SpriteFont>.UnloadAll();
            GenericAssetManager<Texture>.UnloadAll();
            GenericAssetManager<Texture2D>.UnloadAll();
            GenericAssetManager<Texture3D>.UnloadAll();
            GenericAssetManager<TextureCube>.UnloadAll();
            GenericAssetManager<Video>.UnloadAll();
            GenericAssetManager<Song>.UnloadAll();
        }

        /// <summary>
        /// The ContentManager is shared, so unloading it for T releases every type's assets, and
        /// every cache is cleared as in UnloadAll.
        /// </summary>
        public static void Unload<T>()
        {
            UnloadAll();
        }
    }

    static class GenericAssetManager<T>
    {
        private static Dictionary<string, T> assetDictionnary = new Dictionary<string, T>();
        public static Dictionary<string, T> AssetDictionnary
        { get { return GenericAssetManager<T>.assetDictionnary; } }

        private static ContentManager contentManager = null;
        public static ContentManager ContentManager
        { get { return GenericAssetManager<T>.contentManager; } }

        public static void Initialize(ContentManager contentManager)
        {
            GenericAssetManager<T>.contentManager = contentManager;
        }

        /// <summary>
        /// Calls the ContentManager only on the first request for a name and then returns the
        /// cached object; keys are compared case-sensitively.
        /// </summary>
        public static T Load(string assetName)
        {
            if (!GenericAssetManager<T>.assetDictionnary.ContainsKey(assetName))
                GenericAssetManager<T>.assetDictionnary[assetName] = GenericAssetManager<T>.ContentManager.Load<T>(assetName);

            return GenericAssetManager<T>.assetDictionnary[assetName];
        }

        public static void UnloadAll()
        {
            GenericAssetManager<T>.ContentManager.Unload();
            GenericAssetManager<T>.assetDictionnary.Clear();
        }
    }
}
