/*
 * Reads one vertex attribute, chosen by its VertexElementUsage, out of XNA vertex buffers laid out
 * by a VertexDeclaration. Buffers are indexed by stream number, so the single-buffer constructor
 * places its buffer at stream 0. GetData uses the matching element's stream to pick both the
 * buffer and the stride.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Physics
{
    public class VertexDataAccessor
    {
        private VertexBuffer[] vb_;
        private VertexDeclaration vd_;

        public VertexDataAccessor(VertexBuffer vb, VertexDeclaration vd)
        {
            vb_ = new VertexBuffer[1];
            vb_[0] = vb;
            vd_ = vd;
        }

        public VertexDataAccessor(VertexBuffer[] vb, VertexDeclaration vd)
        {
            vb_ = vb;
            vd_ = vd;
        }

        /// <summary>
        /// Looks only at the declaration, not at the buffers.
        /// </summary>
        public bool IsUsagePresent(VertexElementUsage usage)
        {
            VertexElement[] attributes = vd_.GetVertexElements();

            foreach (VertexElement ve in attributes)
                if (ve.VertexElementUsage == usage)
                    return true;

            return false;
        }

        public T[] GetData<T>(VertexElementUsage usage) where T : struct
        {
            VertexElement[] attributes = vd_.GetVertexElements();

            // Stream -1 marks the element as not found; the other fields are placeholders.
            VertexElement foundVe = new VertexElement(-1, 0, VertexElementFormat.Unused, VertexElementMethod.Default,
                    VertexElementUsage.Binormal, 0);
            // The loop does not stop at a match, so if several elements share the usage the last
            // one wins.
            foreach (VertexElement ve in attributes)
                if (ve.VertexElementUsage == usage)
                    foundVe = ve;
            if (foundVe.Stream == -1) throw new Exception("The requested data with the given VertexElementUsage is not present in the VertexBuffer");

            int offset = foundVe.Offset;
            int elemOffset = 0; // start index in the destination array
            int stride = vd_.GetVertexStrideSize(foundVe.Stream);
            // For example, a 32-byte stride and a 3200-byte buffer give 100 vertices.
            int numVertices = vb_[foundVe.Stream].SizeInBytes / stride;
            
            T[] tab = new T[numVertices];

            // Starting at the element's byte offset and stepping by stride, this reads one T per
            // vertex, so T should have the element's size, such as Vector3 for a three-float
            // position.
            vb_[foundVe.Stream].GetData<T>(offset, tab, elemOffset, numVertices, stride);


           return tab;
        }

    }
}
