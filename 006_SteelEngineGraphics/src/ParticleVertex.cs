/*
 * Defines the per-particle vertex layout: position, velocity, a random color and a time, packed
 * into 32 bytes for a vertex declaration.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    struct ParticleVertex
    {

        public const int SizeInBytes = sizeof(float) * 3 + sizeof(float) * 3 + sizeof(uint) + sizeof(float);

        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;

        /// <summary>
        /// Offsets follow the field order at 0, 12, 24 and 28 bytes; velocity is fed as the normal
        /// and time as a texture coordinate.
        /// </summary>
        public static readonly VertexElement[] VertexElements =
            new VertexElement[] {
            new VertexElement( 0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0 ),
            new VertexElement( 0, sizeof (float) * 3, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0 ),
            new VertexElement( 0, sizeof (float) * 6, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0 ),
            new VertexElement( 0, sizeof (float) * 7, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0 )
            };
    }
}
