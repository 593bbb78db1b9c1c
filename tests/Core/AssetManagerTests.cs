/*
 * Builds a temporary content folder holding two copies of one small PNG and points the static
 * AssetManager at it through a new ContentManager. It then checks the cache: a repeated load
 * returns the same object, a missing name throws ContentLoadException, and Unload<Texture2D> makes
 * both the texture and the cube load afresh. xUnit builds a new instance for each test, so the
 * constructor writes the files before every run and Dispose deletes the folder after it.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SteelEngine;
using Xunit;

namespace SteelLife.Tests.Core
{
    // AssetManager is static: one ContentManager for the whole process.
    [Collection("XNA globals")]
    public class AssetManagerTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives every run its own folder, so no file left by an earlier
        /// run can satisfy a load.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "steellife-assets-" + Guid.NewGuid().ToString("N"));

        public AssetManagerTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "textures"));
            // a 1x1 PNG
            byte[] png = Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
            // Both files get the same bytes; the type argument given to Load alone decides what
            // each becomes, dot a Texture2D and cube a TextureCube.
            File.WriteAllBytes(Path.Combine(root, "textures", "dot.png"), png);
            File.WriteAllBytes(Path.Combine(root, "textures", "cube.png"), png);
        }

        public void Dispose()
        {
            // The recursive delete removes the folder with both files, whether the test passed or
            // failed.
            Directory.Delete(root, true);
        }

        [Fact]
        public void AssetManagerLoadsAnAssetOnceAndThrowsOnAMissingOne()
        {
            // The content root is the temporary folder, so names such as textures/dot are looked
            // up under it, given without a file extension.
            AssetManager.Initialize(new ContentManager(new GameServiceContainer(), root));
            Texture2D dot = AssetManager.Load<Texture2D>("textures/dot");
            TextureCube cube = AssetManager.Load<TextureCube>("textures/cube");

            // Assert.Same compares references, so the second load must come from the cache and not
            // from a new read.
            Assert.Same(dot, AssetManager.Load<Texture2D>("textures/dot"));
            Assert.Throws<ContentLoadException>(() => AssetManager.Load<Texture2D>("textures/missing"));

            // Unloading the type drops the manager's cache, which holds every type, and so each
            // type's cache: both files are read anew.
            AssetManager.Unload<Texture2D>();
            Assert.NotSame(dot, AssetManager.Load<Texture2D>("textures/dot"));
            Assert.NotSame(cube, AssetManager.Load<TextureCube>("textures/cube"));
        }
    }
}
