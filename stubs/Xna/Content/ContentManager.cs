// Stand-in for XNA Framework 3.1: ContentManager. Load<T>(name) reads RootDirectory/name plus
// the extension of T's kind (.png Texture2D and TextureCube, .obj Model, .spritefont SpriteFont,
// .fx Effect, .wav SoundEffect), relative to the program's folder; it throws
// ContentLoadException when the file is missing, keeps what it loaded by name, and Unload
// forgets it all. Backslashes in names are read as '/'.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
            : this(serviceProvider, "")
        {
        }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            string name = assetName.Replace('\\', '/');
            while (name.Contains("//"))
                name = name.Replace("//", "/");

            object asset;
            if (loaded.TryGetValue(name, out asset) && asset is T)
                return (T)asset;

            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, name + Extension(typeof(T)));
            if (!File.Exists(path))
                throw new ContentLoadException("Asset not found: " + path);

            asset = Read(typeof(T), path);
            loaded[name] = asset;
            return (T)asset;
        }

        public void Unload()
        {
            loaded.Clear();
        }

        private static string Extension(Type type)
        {
            if (type == typeof(Texture2D) || type == typeof(TextureCube)) return ".png";
            if (type == typeof(Model)) return ".obj";
            if (type == typeof(SpriteFont)) return ".spritefont";
            if (type == typeof(Effect)) return ".fx";
            if (type == typeof(SoundEffect)) return ".wav";
            throw new ContentLoadException("No reader for " + type.Name);
        }

        private static object Read(Type type, string path)
        {
            if (type == typeof(Texture2D))
            {
                int[] size = PngReader.ReadSize(path);
                return new Texture2D(size[0], size[1]);
            }
            if (type == typeof(TextureCube))
                return new TextureCube(PngReader.ReadSize(path)[0]);
            if (type == typeof(Model))
                return ObjReader.Read(path);
            if (type == typeof(SpriteFont))
                return SpriteFontReader.Read(path);
            if (type == typeof(Effect))
                return new Effect(null);
            return new SoundEffect();
        }
    }
}
