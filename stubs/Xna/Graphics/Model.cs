// Stand-in for XNA Framework 3.1: Model, ModelMesh, ModelMeshPart and ModelBone. A model read by
// the ContentManager has one root bone and one mesh of one part; drawing draws nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Model
    {
        internal Model(IList<ModelBone> bones, IList<ModelMesh> meshes)
        {
            Bones = new ReadOnlyCollection<ModelBone>(bones);
            Meshes = new ReadOnlyCollection<ModelMesh>(meshes);
        }

        public ReadOnlyCollection<ModelBone> Bones { get; private set; }
        public ReadOnlyCollection<ModelMesh> Meshes { get; private set; }

        public ModelBone Root
        {
            get { return Bones[0]; }
        }

        /// <summary>
        /// Each bone's transform composed with its parents'.
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            foreach (ModelBone bone in Bones)
                destinationBoneTransforms[bone.Index] = bone.Parent == null
                    ? bone.Transform
                    : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
        }
    }

    public class ModelBone
    {
        internal ModelBone(int index, ModelBone parent, Matrix transform)
        {
            Index = index;
            Parent = parent;
            Transform = transform;
        }

        public int Index { get; private set; }
        /// <summary>
        /// Internal here, public in XNA.
        /// </summary>
        internal ModelBone Parent { get; private set; }
        public Matrix Transform { get; private set; }
    }

    public class ModelMesh
    {
        internal ModelMesh(ModelBone parentBone, VertexBuffer vertexBuffer, IndexBuffer indexBuffer, BoundingSphere boundingSphere, IList<ModelMeshPart> meshParts)
        {
            ParentBone = parentBone;
            VertexBuffer = vertexBuffer;
            IndexBuffer = indexBuffer;
            BoundingSphere = boundingSphere;
            MeshParts = new ReadOnlyCollection<ModelMeshPart>(meshParts);
        }

        public ModelBone ParentBone { get; private set; }
        public VertexBuffer VertexBuffer { get; private set; }
        public IndexBuffer IndexBuffer { get; private set; }
        public BoundingSphere BoundingSphere { get; private set; }
        public ReadOnlyCollection<ModelMeshPart> MeshParts { get; private set; }

        /// <summary>
        /// The effects of the mesh parts, each once.
        /// </summary>
        public ReadOnlyCollection<Effect> Effects
        {
            // Builds a new collection on each get, whereas XNA returns the mesh's own
            // ModelEffectCollection.
            get { return new ReadOnlyCollection<Effect>(MeshParts.Select(part => part.Effect).Distinct().ToList()); }
        }

        public void Draw()
        {
        }
    }

    public class ModelMeshPart
    {
        public int StreamOffset { get; internal set; }
        public int BaseVertex { get; internal set; }
        public int NumVertices { get; internal set; }
        public int StartIndex { get; internal set; }
        public int PrimitiveCount { get; internal set; }
        public int VertexStride { get; internal set; }
        public VertexDeclaration VertexDeclaration { get; internal set; }
        public Effect Effect { get; set; }
    }
}
