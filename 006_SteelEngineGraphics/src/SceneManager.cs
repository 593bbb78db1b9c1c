/*
 * Owns the scene graph and the resources hung on it. Each Add method creates a SceneNode under the
 * root or under a given group node, attaches an entity, light or primitive to the node's Mo
 * property, and returns the node. Entity meshes are bound by file path. Adding an entity records
 * its path, and LoadContent loads each distinct path and hands the resulting Model to every entity
 * that uses it. Sky textures are cached by name, the sphere model and the active texture live in
 * static fields, and overlay containers are kept in a dictionary keyed by id.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

#endregion

namespace SteelEngine.Graphics
{
    /// <summary>
    /// This class manages the scene graph
    /// </summary>
    public class SceneManager
    {
        /// <summary>
        /// Top of the scene graph; every node created here hangs from it, either directly or
        /// through a group.
        /// </summary>
        private SceneNode root;
        /// <summary>
        /// Maps each Entity to the model file it was created from, so LoadContent can find which
        /// entities a freshly loaded model belongs to.
        /// </summary>
        private Hashtable entityPath;
        /// <summary>
        /// Maps each model path to its loaded Model, or to null until LoadContent has loaded it.
        /// </summary>
        private Hashtable pathModels;
        /// <summary>
        /// Distinct model paths in the order they were first requested; LoadContent walks them in
        /// this order.
        /// </summary>
        private List<string> paths;

        /// <summary>
        /// Overlay containers keyed by id; ids must be unique because AddInterface uses
        /// Dictionary.Add.
        /// </summary>
        private Dictionary<string, OverlayContainer> interfaces;

        /// <summary>
        /// Static, so the active sky texture is shared by all SceneManager instances and is reset
        /// to null whenever a new one is constructed.
        /// </summary>
        public static TextureCube currentSkySphere;
        /// <summary>
        /// Cube textures keyed by the asset name passed to setSkySphere.
        /// </summary>
        private Hashtable skySpheres;
        /// <summary>
        /// Sphere mesh that the sky texture is drawn on; it is static like currentSkySphere and is
        /// loaded only once a sky texture is requested.
        /// </summary>
        public static Model skySphere;

        public Hashtable SkySpheres
        {
            get { return skySpheres; }
            set { skySpheres = value; }
        }

        /// <summary>
        /// Constructor: the root node of the scene is created in this constructor
        /// </summary>
        public SceneManager()
        {
            root = new SceneNode();
            entityPath = new Hashtable();
            pathModels = new Hashtable();
            paths = new List<string>();
            skySpheres = new Hashtable();
            currentSkySphere = null;
            interfaces = new Dictionary<string, OverlayContainer>();
        }

        /// <summary>
        /// Accessor for the root of the scene graph
        /// </summary>
        public SceneNode Root
        {
            get { return root; }
            set { root = value; }
        }

        public void DeleteNode(uint parId, SceneNode node)
        {
            root.deleteNode(node);

        }

        public void setSkySphere(ContentManager content, string texture)
        {
            // The sphere model is loaded only when the cache is still empty, so later calls with
            // other textures reuse the same mesh.
            if (skySpheres.Count == 0)
                skySphere = content.Load<Model>("Models/SphereHighPoly");
            // Each texture name is loaded once; asking for it again just reuses the cached cube.
            if (!skySpheres.ContainsKey(texture))
                skySpheres.Add(texture, content.Load<TextureCube>(texture));
            // The requested texture always becomes the active sky. For example, asking for A, then
            // B, then A again selects A a second time without reloading it.
            currentSkySphere=(TextureCube)skySpheres[texture];
        }

        

        /// <summary>
        /// Add an entity to the scene, as a child of the scene root node
        /// </summary>
        /// <param name="parFile"> Model file to load</param>
        /// <param name="parPosition"> Position where to set the model</param> 
        /// <returns>A pointer to the newly created node</returns> 
        public SceneNode AddEntity(string parFile, Vector3 parPosition, Vector3 parDir, float scale, Texture2D text)
        {
            // Registers the path only once; the null entry marks it as not yet loaded so
            // LoadContent will pick it up.
            if (!paths.Contains(parFile))
            {
                paths.Add(parFile);
                pathModels.Add(parFile, null);
            }

            // The node is attached before its Entity is created; the entity is then recorded
            // against its path.
            SceneNode newNode = root.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Entity(scale, text);

            // Hashtable.Add throws on a key that is already present; here the key is always a
            // freshly created Entity.
            entityPath.Add(newNode.Mo, parFile);
            // If LoadContent has already loaded this path, the mesh is assigned at once. Otherwise
            // the entity has no mesh until the next LoadContent call.
            if (pathModels[parFile] != null)
                ((Entity)newNode.Mo).Mesh = (Model)pathModels[parFile];
            return newNode;
        }

        public SceneNode AddDirectionalLight(Vector3 parPosition, Color parColor)
        {
            // Light nodes get a zero direction vector, and the light itself is built from the
            // colour alone.
            SceneNode newNode = root.addNode(new SceneNode(parPosition, Vector3.Zero));
            newNode.Mo = new DirectionalLight(parColor);
            return newNode;
        }

        public SceneNode addDirectionalLightToGroup(SceneNode group, Vector3 parPosition, Color parColor)
        {
            SceneNode newNode = group.addNode(new SceneNode(parPosition, Vector3.Zero));
            newNode.Mo = new DirectionalLight(parColor);
            return newNode;
        }

        public SceneNode AddPointLight(Vector3 parPosition, Color parColor, float parRadius, float parIntensity)
        {
            SceneNode newNode = root.addNode(new SceneNode(parPosition, Vector3.Zero));
            newNode.Mo = new PointLight(parColor, parRadius, parIntensity);
            return newNode;
        }

        public SceneNode addPointLightToGroup(SceneNode group, Vector3 parPosition, Color parColor, float parRadius, float parIntensity)
        {
            SceneNode newNode = group.addNode(new SceneNode(parPosition, Vector3.Zero));
            newNode.Mo = new PointLight(parColor, parRadius, parIntensity);
            return newNode;
        }

        /// <summary>
        /// Load the content for the whole scene
        /// </summary>
        /// <param name="content">Content manager to use</param>
        public void LoadContent(ContentManager content)
        {
            // The shared sphere model is loaded only when at least one sky texture is cached; with
            // none, skySphere is left as it is.
            if (skySpheres.Count > 0)
                skySphere = content.Load<Model>("Models/SphereHighPoly");

            foreach(string path in paths)
            {
                // Every registered path is loaded on each call, including paths loaded before, and
                // the cached Model is overwritten.
                pathModels[path]=content.Load<Model>(path);
                // All entities are scanned for every path, so the cost grows with paths times
                // entities; for example, 3 paths and 10 entities make 30 comparisons.
                foreach(Entity e in entityPath.Keys)
                {
                    // Entities are matched by path string, so all entities from the same file end
                    // up sharing one Model instance.
                    if ((string)entityPath[e] == path)
                        e.Mesh = (Model)pathModels[path];
                }
            }
        }

        /// <summary>
        /// Add a new group as a child of the scene root node
        /// </summary>
        /// <param name="parPosition">Position where to set the group</param>
        /// <returns>A pointer to the newly created node</returns> 
        public SceneNode AddGroup(Vector3 parPosition, Vector3 parDir)
        {
            return root.addNode(new SceneNode(parPosition, parDir));
        }

        public SceneNode addRectangle3d(Vector3 parPosition, Vector3 parDir, float parWidth, float parHeight, float parDepth, Color parColor, Rectangle3d.Mode parMode)
        {
            SceneNode newNode = root.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Rectangle3d(parPosition, parWidth, parHeight, parDepth, parColor, parMode);
            return newNode;
        }

        public SceneNode addObb(Vector3[] corners, Vector3 parPosition, Quaternion parRotation, Vector3 parScale, Color color)
        {
            // OBB nodes use the SceneNode constructor that takes a rotation and a scale instead of
            // a direction vector; the box shape itself comes only from the corners.
            SceneNode newNode = root.addNode(new SceneNode(parPosition, parRotation, parScale));
            newNode.Mo = new Obb(corners, color);
            return newNode;
        }

        public SceneNode addTriangle(Vector3 parPosition, Vector3 parDir, float parWidth, float parHeight,
                                    float parDepth, Color parColor, Triangle.Mode parMode)
        {
            SceneNode newNode = root.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Triangle(parPosition, parWidth, parHeight, parDepth, parColor, parMode);
            return newNode;
        }

        public SceneNode AddSphere(Vector3 parPosition, Vector3 parDir, int parStacks, int parSlices, float parRadius, Color parColor)
        {
            SceneNode newNode = root.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Sphere(parStacks, parSlices, parRadius, parColor);
            return newNode;
        }

        public SceneNode AddGrid(Vector3 parPosition, Vector3 parDir, float size, int nbCells)
        {
            SceneNode newNode = root.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Grid(size, nbCells);
            return newNode;
        }

        public SceneNode AddTorus(Vector3 parPosition, Vector3 parDir, float parRadius, int thickness, int tessellation, Color parColor)
        {
            SceneNode newNode = root.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Torus(parRadius, thickness, tessellation, parColor);
            return newNode;
        }

        public SceneNode AddGizmo(Vector3 parPosition, Vector3 parDir, Quaternion parRotation, Vector3 parScale)
        {
            // Like addObb, this node is oriented by a quaternion and scaled by parScale.
            SceneNode newNode = root.addNode(new SceneNode(parPosition, parRotation, parScale));
            newNode.Mo = new Gizmo();
            return newNode;
        }

        /// <summary>
        /// Add a new group as a child of the group passed as a parameter
        /// </summary>
        /// <param name="group">Node where to attach the new group</param>
        /// <param name="parPosition">Position where to set the group</param>
        /// <returns>A pointer to the newly created node</returns> 
        public SceneNode AddGroupToGroup(SceneNode group, Vector3 parPosition, Vector3 parDir)
        {
            // The ToGroup variants attach under any existing node rather than the root, which is
            // how nested hierarchies are built.
            return group.addNode(new SceneNode(parPosition, parDir));
        }

        public SceneNode addRectangle3dToGroup(SceneNode group, Vector3 parPosition, Vector3 parDir, float parWidth, float parHeight, float parDepth, Color parColor, Rectangle3d.Mode parMode)
        {
            SceneNode newNode = group.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Rectangle3d(parPosition, parWidth, parHeight, parDepth, parColor, parMode);
            return newNode;
        }

        public SceneNode addObbToGroup(SceneNode group, Vector3[] corners, Vector3 parPosition, Quaternion parRotation, Vector3 parScale, Color color)
        {
            SceneNode newNode = group.addNode(new SceneNode(parPosition, parRotation, parScale));
            newNode.Mo = new Obb(corners, color);
            return newNode;
        }

        public SceneNode addTriangleToGroup(SceneNode group, Vector3 parPosition, Vector3 parDir, float parWidth, float parHeight,
                                    float parDepth, Color parColor, Triangle.Mode parMode)
        {
            SceneNode newNode = group.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Triangle(parPosition, parWidth, parHeight, parDepth, parColor, parMode);
            return newNode;
        }

        public SceneNode AddSphereToGroup(SceneNode group, Vector3 parPosition, Vector3 parDir, int parStacks, int parSlices, float parRadius, Color parColor)
        {
            SceneNode newNode = group.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Sphere(parStacks, parSlices, parRadius, parColor);
            return newNode;
        }

        public SceneNode AddTorusToGroup(SceneNode group, Vector3 parPosition, Vector3 parDir, float parRadius, int thickness, int tessellation, Color parColor)
        {
            SceneNode newNode = group.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Torus(parRadius, thickness, tessellation, parColor);
            return newNode;
        }

        /// <summary>
        /// Add an entity to the scene, as a child of the group passed as parameter
        /// </summary>
        /// <param name="group">Node where the entity has to be added</param>
        /// <param name="parFile"> Model file to load</param>
        /// <param name="parPosition"> Position where to set the model</param> 
        /// <returns>A pointer to the newly created node</returns> 
        public SceneNode AddEntityToGroup(SceneNode group, string parFile, Vector3 parPosition, Vector3 parDir, float scale, Texture2D text)
        {
            
            // Path registration and mesh lookup work the same way as in AddEntity; only the parent
            // node differs.
            if(!paths.Contains(parFile))
            {
                paths.Add(parFile);
                pathModels.Add(parFile, null);
            }
            
            SceneNode newNode = group.addNode(new SceneNode(parPosition, parDir));
            newNode.Mo = new Entity(scale, text);

            // Recording the entity lets a later LoadContent assign its mesh even though it sits
            // under a group rather than the root.
            entityPath.Add(newNode.Mo, parFile);
            if(pathModels[parFile]!=null)
                ((Entity)newNode.Mo).Mesh = (Model)pathModels[parFile];
            return newNode;
        }

        public void AddInterface(string id, OverlayContainer overlay)
        {
            // Dictionary.Add throws ArgumentException when the id is already registered.
            interfaces.Add(id, overlay);
        }

        public void DeleteInterface(string id)
        {
            // Dictionary.Remove returns false without throwing when the id is absent.
            Interfaces.Remove(id);
        }

        /// <summary>
        /// Instance accessor over a static field, so setting it through one manager changes the sky
        /// model seen by every instance.
        /// </summary>
        public Model SkySphere
        {
            get { return skySphere; }
            set { skySphere = value; }
        }

        /// <summary>
        /// Also backed by a static field; the value is shared across managers and is overwritten by
        /// the next setSkySphere call.
        /// </summary>
        public TextureCube CurrentSkySphere
        {
            get { return currentSkySphere; }
            set { currentSkySphere = value; }
        }

        public Dictionary<string, OverlayContainer> Interfaces
        {
            get { return interfaces; }
            set { interfaces = value; }
        }
    }
}
