using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SteelEngine.Graphics
{
    /// <summary>
    /// Node of the scene graph: a place, a rotation and a scale, the object it holds (if any) and
    /// its child nodes.
    /// </summary>
    public class SceneNode
    {
        private List<SceneNode> nodes;
        private MovableObject mo;
        private Vector3 position;
        private Quaternion rotation;
        private Vector3 scale;

        public SceneNode()
        {
            nodes = new List<SceneNode>();
            rotation = Quaternion.Identity;
            scale = Vector3.One;
        }

        /// <summary>
        /// The direction is not kept: nothing reads it, and the node starts with no rotation.
        /// </summary>
        public SceneNode(Vector3 parPosition, Vector3 parDir) : this()
        {
            position = parPosition;
        }

        public SceneNode(Vector3 parPosition, Quaternion parRotation, Vector3 parScale) : this()
        {
            position = parPosition;
            rotation = parRotation;
            scale = parScale;
        }

        public SceneNode addNode(SceneNode node)
        {
            nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Removes the node from wherever it sits below this one. Returns false if it is not found.
        /// </summary>
        public bool deleteNode(SceneNode node)
        {
            if (nodes.Remove(node))
                return true;
            foreach (SceneNode child in nodes)
            {
                if (child.deleteNode(node))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The Model of the Entity this node holds.
        /// </summary>
        public Model getModel()
        {
            return ((Entity)mo).Mesh;
        }

        public List<SceneNode> Nodes
        {
            get { return nodes; }
        }

        public MovableObject Mo
        {
            get { return mo; }
            set { mo = value; }
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Quaternion Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public Vector3 Scale
        {
            get { return scale; }
            set { scale = value; }
        }
    }
}
