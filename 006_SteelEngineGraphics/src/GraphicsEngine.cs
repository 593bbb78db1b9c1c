/*
 * Bundles one SceneManager and one RenderSystem into a single shared engine object, reached
 * through the static GetInstance overloads. Callers add scene objects under numeric ids; each Add
 * method forwards to the manager and keeps the returned SceneNode in one of two id tables, nodes
 * for objects and lights and groups for group nodes. The ToGroup variants look up a parent in the
 * groups table first and return false or null when it is absent. getObject, getGroup and
 * DeleteObject read those same tables. Draw hands the manager's root node and interfaces to the
 * renderer.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Collections;
using Microsoft.Xna.Framework.Content;

namespace SteelEngine.Graphics
{
    /// <summary>
    /// Its IDraw methods throw NotSupportedException on every call, so scene rendering goes through
    /// the two Draw methods further down.
    /// </summary>
    public class GraphicsEngine:IDraw
    {
        #region Interface IDraw

        public void DrawModel(Microsoft.Xna.Framework.Graphics.Model model)
        {
            throw new NotSupportedException();
        }

        public void DrawSphere(Microsoft.Xna.Framework.Vector3 center, float radius, int slices, int stacks)
        {
            throw new NotSupportedException();
        }

        public void DrawCube(Microsoft.Xna.Framework.Vector3 center, float side)
        {
            throw new NotSupportedException();
        }

        #endregion Interface IDraw

        #region Fields
        /// <summary>
        /// The manager builds and owns the scene tree that Draw reads from; the renderer is created
        /// from the same Game or GraphicsDeviceManager passed to GetInstance.
        /// </summary>
        private SceneManager manager;
        private RenderSystem renderer;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Swapping the manager here does not touch the nodes and groups tables, which keep
        /// SceneNodes created by the previous manager.
        /// </summary>
        public SceneManager Manager
        {
            get { return manager; } 
            set { manager = value; }
        }
        public RenderSystem Renderer
        {
            get { return renderer; }
            set { renderer = value; }
        }
        #endregion Properties
        
        #region SceneNodes
        /// <summary>
        /// Maps a uint id to the SceneNode returned by the manager for objects and lights. Keys are
        /// boxed uint, so a lookup only matches when given a uint.
        /// </summary>
        Hashtable nodes = new Hashtable();
        #endregion SceneNodes

        #region SceneGroups
        /// <summary>
        /// Separate from nodes, so the same id may appear in both tables; getObject then returns
        /// the entry from nodes.
        /// </summary>
        Hashtable groups = new Hashtable();
        #endregion SceneGroups
        
        #region ctors
        /// <summary>
        /// The constructors are private, so instances come only from GetInstance.
        /// </summary>
        private GraphicsEngine(Microsoft.Xna.Framework.Game game){
            this.manager = new SceneManager();
            this.renderer = new RenderSystem(game);
        }
        private GraphicsEngine(Microsoft.Xna.Framework.GraphicsDeviceManager gm)
        {
            this.manager = new SceneManager();
            this.renderer = new RenderSystem(gm);
        }
        private GraphicsEngine(Microsoft.Xna.Framework.GraphicsDeviceManager gm, int width, int height)
        {
            this.manager = new SceneManager();
            this.renderer = new RenderSystem(gm,width,height);
        }
        #endregion ctors
        #region GetInstance
        /// <summary>
        /// Shared by every GetInstance overload; whichever creating overload runs first decides
        /// which constructor builds the renderer.
        /// </summary>
        static GraphicsEngine instance;
        /// <summary>
        /// Once an instance exists, the game argument is ignored and the existing object is
        /// returned.
        /// </summary>
        public static GraphicsEngine GetInstance(Microsoft.Xna.Framework.Game game)
        {
           if (instance == null) instance = new GraphicsEngine(game);
           return instance;
        }
        /// <summary>
        /// Returns null until one of the other overloads has created the instance.
        /// </summary>
        public static GraphicsEngine GetInstance()
        {
            return instance;
        }
        public static GraphicsEngine GetInstance(Microsoft.Xna.Framework.GraphicsDeviceManager gm)
        {
            if (instance == null) instance = new GraphicsEngine(gm);
            return instance;
        }
        /// <summary>
        /// On an existing instance only the resolution is applied and gm is ignored. For example,
        /// GetInstance(gm, 800, 600) followed by GetInstance(gm, 1024, 768) returns the same
        /// object, now set to 1024 by 768.
        /// </summary>
        public static GraphicsEngine GetInstance(Microsoft.Xna.Framework.GraphicsDeviceManager gm, int width, int height)
        {
            if (instance == null) instance = new GraphicsEngine(gm, width, height);
            else instance.setResolution(width, height);
            return instance;
        }
        #endregion GetInstance
        public void setResolution(int width, int height)
        {
            renderer.setResolution(width,height);
        }

        public void setSkySphere(Microsoft.Xna.Framework.Content.ContentManager content, string texture)
        {
            this.manager.setSkySphere(content, texture);
        }
        public void addRectangle3d(uint parId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, float parWidth, float parHeight, float parDepth, Microsoft.Xna.Framework.Graphics.Color parColor, Rectangle3d.Mode parMode)
        {
            // The manager call runs before Hashtable.Add, so with an id already in nodes the
            // manager still creates the node, and then Add throws ArgumentException.
            this.nodes.Add(parId, manager.addRectangle3d(parPosition, parDir, parWidth, parHeight, parDepth, parColor, parMode));
        }
        public void AddDirectionalLight(uint parId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Graphics.Color parColor)
        {
            this.nodes.Add(parId, manager.AddDirectionalLight(parPosition, parColor));
        }
        /// <summary>
        /// When groupId is not a known group, the manager is not called and nothing is added.
        /// </summary>
        public bool AddDirectionalLightToGroup(uint parId,uint groupId,Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Graphics.Color parColor){
            if (this.groups.ContainsKey(groupId)){
                this.nodes.Add(parId, manager.addDirectionalLightToGroup((SceneNode)this.groups[groupId], parPosition, parColor));
                return true;
            }
            return false;
        }
        public void AddPointLight(uint parId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Graphics.Color parColor, float parRadius, float parIntensity)
        {
            this.nodes.Add(parId, manager.AddPointLight(parPosition, parColor, parRadius, parIntensity));
        }
        public bool AddPointLightToGroup(uint parId, uint groupId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Graphics.Color parColor, float parRadius, float parIntensity)
        {
            if (this.groups.ContainsKey(groupId))
            {
                this.nodes.Add(parId, manager.addPointLightToGroup((SceneNode)this.groups[groupId], parPosition, parColor, parRadius, parIntensity));
                return true;
            }
            else return false;
        }
        public void addObb(uint parId, Microsoft.Xna.Framework.Vector3[] corners, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Quaternion parRotation, Microsoft.Xna.Framework.Vector3 parScale, Microsoft.Xna.Framework.Graphics.Color color)
        {
            this.nodes.Add(parId, manager.addObb(corners, parPosition, parRotation, parScale, color));
        }
        public void AddTriangle(uint parId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, float parWidth, float parHeight, float parDepth, Microsoft.Xna.Framework.Graphics.Color parColor, Triangle.Mode parMode)
        {
            this.nodes.Add(parId,manager.addTriangle(parPosition,parDir,parWidth,parHeight,parDepth,parColor,parMode));
        }
        /// <summary>
        /// Gizmos take no id and are not stored in either table, so they cannot be fetched or
        /// deleted through this class.
        /// </summary>
        public void AddGizmo(Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, Microsoft.Xna.Framework.Quaternion parRotation, Microsoft.Xna.Framework.Vector3 parScale)
        {
            manager.AddGizmo(parPosition, parDir,parRotation,parScale);
        }
        /// <summary>
        /// Like gizmos, grids are not stored in either table, so they cannot be fetched or deleted
        /// here.
        /// </summary>
        public void AddGrid(Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir,float size, int nbCells)
        {
            manager.AddGrid(parPosition, parDir, size, nbCells);
        }
        public void AddSphere(uint parId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, int parStacks, int parSlices, float parRadius, Microsoft.Xna.Framework.Graphics.Color parColor)
        {
            nodes.Add(parId, manager.AddSphere(parPosition,parDir,parStacks,parSlices,parRadius,parColor));
        }
        public void AddTorus(uint parId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, float parRadius, int thickness, int tessellation, Microsoft.Xna.Framework.Graphics.Color parColor)
        {
            nodes.Add(parId, manager.AddTorus(parPosition, parDir, parRadius, thickness, tessellation, parColor));
        }
        public void AddEntity(uint parId, String parFile, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir,float scale, Texture2D text)
        {
            nodes.Add(parId, manager.AddEntity(parFile, parPosition, parDir,scale,text));
        }
        /// <summary>
        /// Forwards with a null texture.
        /// </summary>
        public void AddEntity(uint parId, String parFile, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, float scale) { AddEntity(parId, parFile, parPosition, parDir, scale, null); }
        /// <summary>
        /// The group goes only into groups, so DeleteObject ignores its id, and getGroup or the
        /// ToGroup methods can find it.
        /// </summary>
        public SceneNode AddGroup(uint parId, Vector3 parPosition, Vector3 parDir)
        {
            SceneNode sn = manager.AddGroup(parPosition, parDir);
            groups.Add(parId, sn);
            return sn;
        }

        public bool addRectangle3dToGroup(uint parId, uint groupId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, float parWidth, float parHeight, float parDepth, Microsoft.Xna.Framework.Graphics.Color parColor, Rectangle3d.Mode parMode)
        {
            if (groups.ContainsKey(groupId))
            {
                this.nodes.Add(parId, manager.addRectangle3dToGroup((SceneNode)this.groups[groupId], parPosition, parDir, parWidth, parHeight, parDepth, parColor, parMode));
                return true;
            }
            else return false;
        }
        public bool addObbToGroup(uint parId, uint groupId, Microsoft.Xna.Framework.Vector3[] corners, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Quaternion parRotation, Microsoft.Xna.Framework.Vector3 parScale, Microsoft.Xna.Framework.Graphics.Color color)
        {
            if (groups.ContainsKey(groupId))
            {
                this.nodes.Add(parId, manager.addObbToGroup((SceneNode)this.groups[groupId], corners, parPosition, parRotation, parScale, color));
                return true;
            }
            else return false;
        }
        public bool AddTriangleToGroup(uint parId,uint groupId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, float parWidth, float parHeight, float parDepth, Microsoft.Xna.Framework.Graphics.Color parColor, Triangle.Mode parMode)
        {
            if (groups.ContainsKey(groupId))
            {
                this.nodes.Add(parId, manager.addTriangleToGroup((SceneNode)this.groups[groupId], parPosition, parDir, parWidth, parHeight, parDepth, parColor, parMode));
                return true;
            }
            else return false;
        }
        public bool AddSphereToGroup(uint parId, uint groupId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, int parStacks, int parSlices, float parRadius, Microsoft.Xna.Framework.Graphics.Color parColor)
        {
            if (groups.ContainsKey(groupId))
            {
                nodes.Add(parId, manager.AddSphereToGroup((SceneNode)this.groups[groupId], parPosition, parDir, parStacks, parSlices, parRadius, parColor));
                return true;
            }
            else return false;
        }
        public bool AddTorusToGroup(uint parId, uint groupId, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, float parRadius, int thickness, int tessellation, Microsoft.Xna.Framework.Graphics.Color parColor)
        {
            if (groups.ContainsKey(groupId))
            {
                nodes.Add(parId, manager.AddTorusToGroup((SceneNode)this.groups[groupId], parPosition, parDir, parRadius, thickness, tessellation, parColor));
                return true;
            }
            else return false;
        }
        public bool AddEntityToGroup(uint parId, uint groupId, String parFile, Microsoft.Xna.Framework.Vector3 parPosition, Microsoft.Xna.Framework.Vector3 parDir, float scale, Texture2D text)
        {
            if (groups.ContainsKey(groupId))
            {
                nodes.Add(parId, manager.AddEntityToGroup((SceneNode)this.groups[groupId], parFile, parPosition, parDir, scale, text));
                return true;
            }
            else return false;
        }
        /// <summary>
        /// The parent must already be in groups. Returns null without calling the manager
        /// otherwise, and the new group is registered in groups like AddGroup does.
        /// </summary>
        public SceneNode AddGroupToGroup(uint parId, uint groupId, Vector3 parPosition, Vector3 parDir)
        {
            if (groups.ContainsKey(groupId))
            {
                SceneNode sn = manager.AddGroupToGroup((SceneNode)this.groups[groupId], parPosition, parDir);
                groups.Add(parId, sn);
                return sn;
            }
            else return null;
        }
        /// <summary>
        /// Checks nodes before groups, so an id in both tables returns the node, and an id in
        /// neither returns null.
        /// </summary>
        public SceneNode getObject(uint parId)
        {
            if (nodes.ContainsKey(parId))
                return (SceneNode)nodes[parId];
            else if (groups.ContainsKey(parId))
                return (SceneNode)groups[parId];
            return null;
        }

        /// <summary>
        /// Only ids in the node table are passed to the manager, and then leave the table, so the
        /// id is free again; group ids and unknown ids do nothing.
        /// </summary>
        public void DeleteObject(uint parId)
        {
            if (nodes.ContainsKey(parId))
            {
                // getObject is called before Remove so the manager still gets the stored node; the
                // id leaves the table only after the manager call returns.
                this.manager.DeleteNode(parId,getObject(parId));
                nodes.Remove(parId);
            }
        }
        /// <summary>
        /// Looks only in groups, unlike getObject, so an id held only in nodes gives null here.
        /// </summary>
        public SceneNode getGroup(uint parId)
        {
            if (groups.ContainsKey(parId))
                return ((SceneNode)groups[parId]);
            return null;
        }
        
        /// <summary>
        /// Interfaces are keyed by string and kept by the manager, apart from the uint id tables.
        /// </summary>
        public void AddInterface(string id, OverlayContainer overlay) { this.manager.AddInterface(id, overlay); }
        public void DeleteInterface(string id) { this.manager.DeleteInterface(id); }
        /// <summary>
        /// The manager loads its content before the renderer does.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            this.manager.LoadContent(content);
            this.renderer.LoadContent(content);
            
        }

        /// <summary>
        /// Reads manager.Root and manager.Interfaces at call time, so any nodes added or deleted
        /// since the last frame show up in this draw.
        /// </summary>
        public void Draw()
        {
            this.renderer.Draw(manager.Root, manager.Interfaces);
        }
        /// <summary>
        /// Same as Draw() but also passes a particle system, the frame's GameTime and a water
        /// object through to the renderer.
        /// </summary>
        public void Draw(ParticleSystem ps, GameTime gameTime, global::Graphics.Water w)
        {
            this.renderer.Draw(manager.Root, manager.Interfaces,ps, gameTime,w);
        }
    }
}
