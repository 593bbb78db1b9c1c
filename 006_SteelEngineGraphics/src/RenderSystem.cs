/*
 * Renders a scene tree through the XNA graphics device in two stages: textured entities are
 * written into a deferred renderer's G-buffer and lit, and then everything else is drawn directly
 * on top. Draw runs the G-buffer steps first. DrawEachLighted walks the tree, writes textured
 * entities and gathers light nodes into the lights list, which the deferred renderer then uses to
 * light the scene. DrawEach then walks the tree again for primitives, untextured entities, gizmos
 * and grids, followed by the sky sphere and the 2D overlays. The shared BasicEffect's View and
 * Projection act as the camera for every stage, so LoadContent must run before any draw or
 * SetCamera call. The device manager and device are static, so each constructor overwrites them
 * for every instance.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SteelEngine.Graphics
{
    /// <summary>
    /// Klasa odpowiedzialna za zarządzanie grafiką
    /// </summary>
    public class RenderSystem   
    {
        /// <summary>
        /// Menadżer urządzenia graficznego
        /// </summary>
        public static GraphicsDeviceManager GDeviceManager;

        /// <summary>
        /// Efekt używany do renderowania geometrii
        /// </summary>
        private BasicEffect effect;

        /// <summary>
        /// Urządzenie graficzne używane do rendeowania
        /// </summary>
        public static GraphicsDevice GDevice;

        /// <summary>
        /// Deferred renderer that owns the G-buffer stages used by Draw. Every constructor creates
        /// it, and LoadContent passes the content manager on to it.
        /// </summary>
        private DeferredRenderer DefRenderer;
        /// <summary>
        /// Shader loaded from "RenderGBuffer" in LoadContent. DrawEntity uses it to write textured
        /// entities into the G-buffer.
        /// </summary>
        private Effect gbufferEffect;

        /// <summary>
        /// Obiekt klasy SpriteBatch do renderowania elementów 2D (na razie tekst)
        /// </summary>
        private SpriteBatch spriteBatch;

        /// <summary>
        /// Lista zawierająca węzły sceny, w których znajdują się światła
        /// </summary>
        private List<SceneNode> lights;

        /// <summary>
        /// Pozycja kamery
        /// </summary>
        private Vector3 cameraPosition;

        /// <summary>
        /// Shader loaded from "SkySphere". Only DrawSkySphere uses it; Draw itself calls the
        /// deferred renderer's own sky sphere method instead.
        /// </summary>
        private Effect skySphereEffect;

        /// <summary>
        /// Back buffer size recorded by the constructors and setResolution; the defaults are 1280
        /// by 720.
        /// </summary>
        private int bufferWidth;
        private int bufferHeight;

        /// <summary>
        /// The value is read from and written to the static device manager. The setter calls
        /// ApplyChanges, so the mode switch happens immediately rather than on the next frame.
        /// </summary>
        public bool IsFullScreen
        {
            get
            {
                return GDeviceManager.IsFullScreen;
            }
            set
            {
                GDeviceManager.IsFullScreen = value;
                GDeviceManager.ApplyChanges();
            }
        }

        /// <summary>
        /// The setter only stores the number and does not touch the device. setResolution is the
        /// member that both stores the size and applies it to the back buffer.
        /// </summary>
        public int BufferHeight 
        {
            get { return bufferHeight; }
            set { bufferHeight = value; }
        }

        /// <summary>
        /// Draw reaches the deferred renderer through this property. An object assigned here is
        /// therefore the one used for the G-buffer stages of every later frame.
        /// </summary>
        internal DeferredRenderer DefRender
        {
            get { return DefRenderer; }
            set { DefRenderer = value; }
        }

        public int BufferWidth
        {
            get { return bufferWidth; }
            set { bufferWidth = value; }
        }

        /// <summary>
        /// Creates its own device manager for the game and applies a 1280 by 720 back buffer. It
        /// then caches the device in the static GDevice, places the camera at (0, 40, -100) and
        /// creates a SpriteBatch that LoadContent later replaces.
        /// </summary>
        public RenderSystem(Game game)
        {
            GDeviceManager=new GraphicsDeviceManager(game);
            bufferHeight = 720;
            bufferWidth = 1280;
            GDeviceManager.PreferredBackBufferWidth = 1280;
            GDeviceManager.PreferredBackBufferHeight = 720;
            GDeviceManager.ApplyChanges();
            GDevice = GDeviceManager.GraphicsDevice;
            DefRenderer = new DeferredRenderer();
            cameraPosition = new Vector3(0, 40, -100);
            lights = new List<SceneNode>();
            spriteBatch=new SpriteBatch(GDeviceManager.GraphicsDevice);
        }

        /// <summary>
        /// Same defaults as the Game constructor, but wraps a device manager supplied by the
        /// caller. The static GDeviceManager and GDevice are replaced, so any other RenderSystem
        /// instance now shares this device.
        /// </summary>
        public RenderSystem(GraphicsDeviceManager gm)
        {
            GDeviceManager = gm;
            DefRenderer = new DeferredRenderer();
            bufferHeight = 720;
            bufferWidth = 1280;
            GDeviceManager.PreferredBackBufferWidth = 1280;
            GDeviceManager.PreferredBackBufferHeight = 720;
            GDeviceManager.ApplyChanges();
            GDevice = GDeviceManager.GraphicsDevice;
            DefRenderer = new DeferredRenderer();

            cameraPosition = new Vector3(0, 40, -100);
            lights = new List<SceneNode>();
            spriteBatch = new SpriteBatch(GDeviceManager.GraphicsDevice);
        }

        /// <summary>
        /// Kontruktor klasy RenderSystem
        /// </summary>
        /// <param name="gm">Menedżer urządzenia graficznego</param>
        public RenderSystem(GraphicsDeviceManager gm,int width, int height)
        {
            // Full screen is set before ApplyChanges, so that one call switches the display mode
            // and the resolution together. The caller's width and height are used in place of the
            // 1280 by 720 default.
            GDeviceManager = gm;
            DefRenderer = new DeferredRenderer();
            GDeviceManager.IsFullScreen = true;
            bufferHeight = height;
            bufferWidth = width;
            GDeviceManager.PreferredBackBufferWidth = width;
            GDeviceManager.PreferredBackBufferHeight = height;
            GDeviceManager.ApplyChanges();
            GDevice = GDeviceManager.GraphicsDevice;
            DefRenderer = new DeferredRenderer();
            cameraPosition = new Vector3(0, 40, -100);
            lights = new List<SceneNode>();
            spriteBatch = new SpriteBatch(GDeviceManager.GraphicsDevice);
        }

        /// <summary>
        /// Stores the new size and applies it to the device at once. Example: setResolution(1920,
        /// 1080) makes BufferWidth 1920, and the device's back buffer becomes 1920 by 1080 after
        /// ApplyChanges.
        /// </summary>
        public void setResolution(int width, int height)
        {
            bufferWidth = width;
            bufferHeight = height;
            GDeviceManager.PreferredBackBufferWidth = width;
            GDeviceManager.PreferredBackBufferHeight = height;
            GDeviceManager.ApplyChanges();
        }

        /// <summary>
        /// Ustawia macierze widoku i rzutowania
        /// </summary>
        public void SetCamera(Vector3 parPosition, Matrix parView, Matrix parProjection)
        {
            // The matrices are written straight into the shared BasicEffect, whose View and
            // Projection every draw path reads. This therefore needs LoadContent to have created
            // the effect first. The position is kept separately because Draw passes it to the
            // light pass.
            cameraPosition = parPosition;
            effect.View = parView;
            effect.Projection = parProjection;

        }

        /// <summary>
        /// Ustawia pozycję kamery
        /// </summary>
        public void SetCamera(Vector3 parPosition)
        {
            // Only the stored position changes; the effect's view matrix stays as it was. The new
            // position therefore reaches only the lighting pass in Draw, not what the camera sees.
            cameraPosition = parPosition;
        }

        /// <summary>
        /// Wczytuje elementy potrzebne do rysowania
        /// </summary>
        /// <param name="content">Menadżer zasobów</param>
        public void LoadContent(ContentManager content)
        {
            // Vertex colours are enabled because the primitives drawn with this effect carry
            // colour per vertex (VertexPositionColor or VertexPositionNormalColor).
            effect = new BasicEffect(GDeviceManager.GraphicsDevice, null);
            effect.VertexColorEnabled = true;
            effect.World = Matrix.Identity;
            // Initial view looks from the stored camera position towards the origin, with +Y as
            // up. With the constructor default this is from (0, 40, -100).
            effect.View = Matrix.CreateLookAt(cameraPosition,Vector3.Zero, Vector3.Up);
            // 45 degree field of view, with near and far planes at 1 and 3000. The aspect ratio
            // comes from the viewport; at 1280 by 720 it is 1280 / 720 ≈ 1.78.
            effect.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, GDeviceManager.GraphicsDevice.Viewport.AspectRatio,
                1.0f, 3000.0f);

            // Shaders are loaded by asset name, so the deferred renderer's content and both
            // effects must exist in the content project under these names.
            DefRenderer.LoadContent(content);
            gbufferEffect = content.Load<Effect>("RenderGBuffer");

            skySphereEffect = content.Load<Effect>("SkySphere");
            // The batch made in the constructor is disposed and replaced by a new one on the same
            // device. DrawInterfaces does not use this field; it builds its own local batch.
            spriteBatch.Dispose();
            spriteBatch = new SpriteBatch(GDeviceManager.GraphicsDevice);
        }

        /// <summary>
        /// Rysowanie skybox
        /// </summary>
        public void DrawSkySphere()
        {
            // The sky shader takes the shared camera matrices and the texture currently held by
            // SceneManager. These must be set before the meshes are drawn.
            skySphereEffect.Parameters["ViewMatrix"].SetValue(effect.View);
            skySphereEffect.Parameters["ProjectionMatrix"].SetValue(effect.Projection);
            skySphereEffect.Parameters["SkyboxTexture"].SetValue(SceneManager.currentSkySphere);

            // Every mesh part of the sky model has its effect replaced by the sky shader on each
            // call. Any effect the model was loaded with is therefore lost after the first draw.
            foreach (ModelMesh mesh in SceneManager.skySphere.Meshes)
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                    meshPart.Effect = skySphereEffect;

            foreach (ModelMesh mesh in SceneManager.skySphere.Meshes)
                mesh.Draw();

            // After the sky is drawn, counter-clockwise culling and depth writes are switched on
            // and left that way for whatever is drawn next.
            GDeviceManager.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            GDeviceManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
        }

        /// <summary>
        /// Rysowanie prostokątów
        /// </summary>
        /// <param name="node">Węzeł z rysowanym prostokątem</param>
        public void DrawRectangle3d(SceneNode node)
        {
            // The cast throws if Mo is not a Rectangle3d. DrawEach calls this only when the exact
            // type matches.
            Rectangle3d primitive = (Rectangle3d)node.Mo;

            GDeviceManager.GraphicsDevice.Vertices[0].SetSource(primitive.VertexB, 0, VertexPositionColor.SizeInBytes);
            GDeviceManager.GraphicsDevice.Indices = primitive.getIndexBuffer();
            // A new vertex declaration is created on every call and disposed after the passes, so
            // none is kept between draws.
            GDeviceManager.GraphicsDevice.VertexDeclaration = new VertexDeclaration(GDeviceManager.GraphicsDevice ,VertexPositionColor.VertexElements);

            //zdeklarowanie transformacji primitive
            Matrix rotOri = Matrix.CreateFromQuaternion(node.Rotation);
            Matrix transOri = Matrix.CreateTranslation(node.Position);
            Matrix translation = Matrix.Identity;
            // The offset moves the point InitPos plus half the size to the origin, so rotation
            // turns the box about that point before it is moved to the node position. Example:
            // size 10×4×2 with InitPos (1,0,0) gives a translation of (-6,-2,-1). XNA multiplies
            // row vectors, so the order is offset, then rotate, then move.
            translation *= Matrix.CreateTranslation(-primitive.Width / 2f - primitive.InitPos.X, -primitive.Height / 2f - primitive.InitPos.Y, -primitive.Depth / 2f - primitive.InitPos.Z);
            effect.World = translation * rotOri * transOri;
            // Standard alpha blending: result = source × alpha + destination × (1 − alpha).
            // Blending stays enabled after this method returns.
            GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GDeviceManager.GraphicsDevice.RenderState.SourceBlend=Blend.SourceAlpha;
            GDeviceManager.GraphicsDevice.RenderState.DestinationBlend=Blend.InverseSourceAlpha;

            //Tymczasowo zostawiam i ładować te rzeczy na transparentnych elementach
            if (primitive.IsTransparent) GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = false;

            //rysowanie prostokąta
            effect.Begin();
            foreach (EffectPass ep in effect.CurrentTechnique.Passes)
            {
                ep.Begin();
                // The primitive supplies its own primitive type and its vertex and primitive
                // counts, so the same call draws whatever topology its buffers hold.
                GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(primitive.getMode(), 0, 0, primitive.NVertices, 0, primitive.NPrimitives);
                ep.End();
            }
            effect.End();
            GDeviceManager.GraphicsDevice.VertexDeclaration.Dispose();
            // The depth test is switched back on whether or not it was disabled above for a
            // transparent rectangle.
            GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
        }

        public void DrawObb(SceneNode node)
        {
            // The cull mode is saved so it can be restored at the end; culling is turned off so
            // both faces of the box show.
            CullMode previousCullMode = GDeviceManager.GraphicsDevice.RenderState.CullMode;
            Obb primitive = (Obb)node.Mo;
            GDeviceManager.GraphicsDevice.RenderState.CullMode = CullMode.None;
            GDeviceManager.GraphicsDevice.Vertices[0].SetSource(primitive.VertexB, 0, VertexPositionColor.SizeInBytes);
            GDeviceManager.GraphicsDevice.VertexDeclaration = new VertexDeclaration(GDeviceManager.GraphicsDevice, VertexPositionColor.VertexElements);

            Matrix rotOri = Matrix.CreateFromQuaternion(node.Rotation);
            Matrix transOri = Matrix.CreateTranslation(node.Position);
            Matrix scale = Matrix.CreateScale(node.Scale);
            // Unlike the rectangle, there is no centring offset. The node's scale is applied in
            // model space, then the rotation, then the translation.
            effect.World = scale * rotOri * transOri;

            GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GDeviceManager.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GDeviceManager.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            //Tymczasowo zostawiam i ładować te rzeczy na transparentnych elementach
            if (primitive.IsTransparent) GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = false;

            effect.Begin();

            foreach (EffectPass ep in effect.CurrentTechnique.Passes)
            {
                ep.Begin();
                // The index buffer is bound inside the pass loop, so each pass sets it again
                // before drawing a triangle list.
                GDeviceManager.GraphicsDevice.Indices = primitive.IBuffer;
                GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, primitive.NVertices, 0, primitive.NPrimitives);                
                ep.End();
            }
            effect.End();
            GDeviceManager.GraphicsDevice.VertexDeclaration.Dispose();
            // Restores the cull mode saved at entry. The depth test is then forced on, even if it
            // was off before the call.
            GDeviceManager.GraphicsDevice.RenderState.CullMode = previousCullMode;
            GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;

        }

       

        /// <summary>
        /// Rysowanie trójkątów
        /// </summary>
        /// <param name="node">Węzeł z rysowanym trójkątem</param>
        public void DrawTriangle(SceneNode node)
        {
            // Same placement and blending as DrawRectangle3d, with the same centring offset.
            Triangle primitive = (Triangle)node.Mo;

            GDeviceManager.GraphicsDevice.Vertices[0].SetSource(primitive.VertexB, 0, VertexPositionColor.SizeInBytes);
            GDeviceManager.GraphicsDevice.Indices = primitive.getIndexBuffer();

            GDeviceManager.GraphicsDevice.VertexDeclaration = new VertexDeclaration(GDeviceManager.GraphicsDevice, VertexPositionColor.VertexElements);

            //zdeklarowanie transformacji primitive
            Matrix rotOri = Matrix.CreateFromQuaternion(node.Rotation);
            Matrix transOri = Matrix.CreateTranslation(node.Position);
            Matrix translation = Matrix.Identity;
            translation *= Matrix.CreateTranslation(-primitive.Width / 2f - primitive.InitPos.X, -primitive.Height / 2f - primitive.InitPos.Y, -primitive.Depth / 2f - primitive.InitPos.Z);

            effect.World = translation * rotOri * transOri;
            GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GDeviceManager.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GDeviceManager.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            //Tymczasowo zostawiam i ładować te rzeczy na transparentnych elementach
            if (primitive.IsTransparent) GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = false;
            else GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
           
            // Depth is set explicitly on both branches above, so opaque triangles always draw with
            // depth testing, whatever state the previous draw left behind.
            effect.Begin();
            foreach (EffectPass ep in effect.CurrentTechnique.Passes)
            {
                ep.Begin();
                GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(primitive.getMode(), 0, 0, primitive.NVertices, 0, primitive.NPrimitives);
                ep.End();   
            }
            effect.End();
            GDeviceManager.GraphicsDevice.VertexDeclaration.Dispose();
            GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
        }





        /// <summary>
        /// Rysowanie kul
        /// </summary>
        /// <param name="node">Węzeł z rysowaną kulą</param>
        public void DrawSphere(SceneNode node)
        {
            // Spheres use vertices with normals, so both the stride and the declaration come from
            // VertexPositionNormalColor. The primitive count is the sphere's face count.
            Sphere primitive = (Sphere)node.Mo;

            GDeviceManager.GraphicsDevice.Vertices[0].SetSource(primitive.VertexB, 0, VertexPositionNormalColor.SizeInBytes);
            GDeviceManager.GraphicsDevice.Indices = primitive.getIndexBuffer();

            GDeviceManager.GraphicsDevice.VertexDeclaration = new VertexDeclaration(GDeviceManager.GraphicsDevice, VertexPositionNormalColor.VertexElements);

            //zdeklarowanie transformacji primitive
            Matrix rotOri = Matrix.CreateFromQuaternion(node.Rotation);
            Matrix transOri = Matrix.CreateTranslation(node.Position);

            // Only rotation and translation are applied; the node's scale is not used for spheres.
            effect.World =  rotOri * transOri;
            GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GDeviceManager.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GDeviceManager.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            //Tymczasowo zostawiam i ładować te rzeczy na transparentnych elementach
            if (primitive.IsTransparent) GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = false;

            effect.Begin();
            foreach (EffectPass ep in effect.CurrentTechnique.Passes)
            {
                ep.Begin();
                GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, primitive.NVertices, 0, primitive.NFaces);
                ep.End();
            }
            effect.End();
            GDeviceManager.GraphicsDevice.VertexDeclaration.Dispose();
            GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
        }

        /// <summary>
        /// Rysowanie torusa
        /// </summary>
        /// <param name="node">Węzeł z rysowanym torusem</param>
        public void DrawTorus(SceneNode node)
        {
            // Drawn the same way as DrawSphere: normal-carrying vertices, a triangle list with
            // NFaces triangles, and rotation plus translation without scale.
            Torus primitive = (Torus)node.Mo;

            GDeviceManager.GraphicsDevice.Vertices[0].SetSource(primitive.VertexB, 0, VertexPositionNormalColor.SizeInBytes);
            GDeviceManager.GraphicsDevice.Indices = primitive.IBuffer;

            GDeviceManager.GraphicsDevice.VertexDeclaration = new VertexDeclaration(GDeviceManager.GraphicsDevice, VertexPositionNormalColor.VertexElements);

            //zdeklarowanie transformacji primitive
            Matrix rotOri = Matrix.CreateFromQuaternion(node.Rotation);
            Matrix transOri = Matrix.CreateTranslation(node.Position);

            effect.World = rotOri * transOri;
            GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GDeviceManager.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GDeviceManager.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            //Tymczasowo zostawiam i ładować te rzeczy na transparentnych elementach
            if (primitive.IsTransparent) GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = false;

            effect.Begin();
            foreach (EffectPass ep in effect.CurrentTechnique.Passes)
            {
                ep.Begin();
                GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, primitive.NVertices, 0, primitive.NFaces);
                ep.End();
            }
            effect.End();
            GDeviceManager.GraphicsDevice.VertexDeclaration.Dispose();
            GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
        }

        /// <summary>
        /// Rysuje gizmo
        /// </summary>
        /// <param name="node">Węzeł z rysowanym gizmo</param>
        public void DrawGizmo(SceneNode node)
        {
            // Gizmos are drawn opaque with depth testing, after their node scale, rotation and
            // position are applied.
            Gizmo gz=(Gizmo)node.Mo;

            GDeviceManager.GraphicsDevice.Vertices[0].SetSource(gz.VertexB, 0, VertexPositionColor.SizeInBytes);
            GDeviceManager.GraphicsDevice.Indices = gz.IBuffer;

            GDeviceManager.GraphicsDevice.VertexDeclaration = new VertexDeclaration(GDeviceManager.GraphicsDevice, VertexPositionColor.VertexElements);


            Matrix rotOri = Matrix.CreateFromQuaternion(node.Rotation);
            Matrix transOri = Matrix.CreateTranslation(node.Position);
            Matrix scale = Matrix.CreateScale(node.Scale);
            effect.World = scale * rotOri * transOri;
            GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;

            effect.Begin();
            foreach (EffectPass ep in effect.CurrentTechnique.Passes)
            {
                ep.Begin();
                // The counts are fixed at 6 vertices and 3 line segments, so the gizmo's buffers
                // must hold at least six vertices and six indices.
                GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.LineList, 0, 0, 6, 0, 3);
                ep.End();
            }
            effect.End();
            GDeviceManager.GraphicsDevice.VertexDeclaration.Dispose();
        }

        /// <summary>
        /// Rysuje Grid
        /// </summary>
        /// <param name="node">Węzeł z rysowanym Gridem</param>
        public void DrawGrid(SceneNode node)
        {
            // Grid placement uses only the node position; the node's rotation and scale are not
            // used here.
            Grid gr=(Grid)node.Mo;

            GDeviceManager.GraphicsDevice.Vertices[0].SetSource(gr.VertexB, 0, VertexPositionColor.SizeInBytes);
            GDeviceManager.GraphicsDevice.Indices = gr.IBuffer;

            GDeviceManager.GraphicsDevice.VertexDeclaration = new VertexDeclaration(GDeviceManager.GraphicsDevice, VertexPositionColor.VertexElements);


            Matrix transOri = Matrix.CreateTranslation(node.Position);
            effect.World = transOri;
            GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;

            effect.Begin();
            foreach (EffectPass ep in effect.CurrentTechnique.Passes)
            {
                ep.Begin();

                // Drawn as line segments, with the vertex and segment counts taken from the grid
                // itself.
                GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.LineList, 0, 0, gr.NVertices, 0, gr.NPrimitives);
                ep.End();
            }
            effect.End();
            GDeviceManager.GraphicsDevice.VertexDeclaration.Dispose();

        }

        /// <summary>
        /// Rysowanie nieoświetlonych obiektów Entity
        /// </summary>
        /// <param name="node">Węzeł z rysowanym obiektem Entity</param>
        public void DrawEntityNotLighted(SceneNode node)
        {
            // Draws a model with its own BasicEffects and default lighting, outside the G-buffer.
            // DrawEach uses this for entities that have no texture.
            Entity ent = (Entity)node.Mo;

            //zdeklarowanie transformacji ent

            GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            GDeviceManager.GraphicsDevice.RenderState.AlphaTestEnable = false;

            GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
            // With the depth comparison set to Always, this model draws over whatever is already
            // on screen, while still writing depth. The comparison is reset to LessEqual at the
            // end.
            GDeviceManager.GraphicsDevice.RenderState.DepthBufferFunction = CompareFunction.Always;


            // Absolute bone transforms place each mesh relative to the model root. Each mesh then
            // uses the entry for its parent bone.
            Matrix[] boneTransforms = new Matrix[ent.Mesh.Bones.Count];
            ent.Mesh.CopyAbsoluteBoneTransformsTo(boneTransforms);

            Matrix rotOri = Matrix.CreateFromQuaternion(node.Rotation);
            Matrix transOri = Matrix.CreateTranslation(node.Position);

            foreach (ModelMesh mesh in ent.Mesh.Meshes)
            {

                foreach (BasicEffect ef in mesh.Effects)
                {
                    ef.Begin();
                    ef.EnableDefaultLighting();
                    // The entity scale is doubled before the node rotation and translation are
                    // applied. Example: Scale 0.5 gives a scale factor of 1.0.
                    ef.World = boneTransforms[mesh.ParentBone.Index] *
                        Matrix.CreateScale(ent.Scale * 2.0f) * rotOri * transOri;
                    // The camera comes from the shared effect, so these models follow the latest
                    // SetCamera call.
                    ef.View = effect.View;
                    ef.Projection = effect.Projection;
                    ef.End();
                }
                mesh.Draw();
            }
            GDeviceManager.GraphicsDevice.RenderState.DepthBufferFunction = CompareFunction.LessEqual;
        }

        /// <summary>
        /// Rysowanie oświetlonych obiektów Entity
        /// </summary>
        /// <param name="node">Węzeł z rysowanym obiektem Entity</param>
        public void DrawEntity(SceneNode node)
        {
            // Writes a textured entity into the G-buffer with the RenderGBuffer shader, using only
            // its first pass. The device's buffers are bound by hand for every mesh part, and
            // mesh.Draw is not used.
            Entity ent = (Entity)node.Mo;

            Matrix rotOri = Matrix.CreateFromQuaternion(node.Rotation);
            Matrix transOri = Matrix.CreateTranslation(node.Position);

            GDeviceManager.GraphicsDevice.RenderState.DepthBufferEnable = true;
            GDeviceManager.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            GDeviceManager.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            // The world matrix is the doubled entity scale, then the node rotation and
            // translation; the model's bone transforms are not read here.
            gbufferEffect.Parameters["World"].SetValue(Matrix.CreateScale(ent.Scale*2.0f) * rotOri * transOri);
            gbufferEffect.Parameters["View"].SetValue(effect.View);
            gbufferEffect.Parameters["Projection"].SetValue(effect.Projection);
            gbufferEffect.Parameters["Texture"].SetValue(ent.Text);
            gbufferEffect.Begin();
            gbufferEffect.CurrentTechnique.Passes[0].Begin();
            foreach (ModelMesh mesh in ent.Mesh.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    GDeviceManager.GraphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;
                    GDeviceManager.GraphicsDevice.Vertices[0].SetSource(mesh.VertexBuffer, meshPart.StreamOffset, meshPart.VertexStride);
                    GDeviceManager.GraphicsDevice.Indices = mesh.IndexBuffer;
                    // Each part draws its own slice of the mesh's shared buffers, selected by its
                    // base vertex, start index and primitive count.
                    GDeviceManager.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, meshPart.BaseVertex, 0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount);
                }
            }
            gbufferEffect.CurrentTechnique.Passes[0].End();
            gbufferEffect.End();
        }

        /// <summary>
        /// Walks the tree depth first and draws each node's object before its children. Children
        /// are visited even when the node itself has no object. Matching uses the exact runtime
        /// type, so subclasses of these types are skipped. Textured entities and lights are left to
        /// DrawEachLighted, and entities with a texture are not drawn here.
        /// </summary>
        public void DrawEach(SceneNode root)
        {
            foreach (SceneNode node in root.Nodes)
            {
                //Rysowanie wszystkich elementow
                if (node.Mo != null)
                {
                    if (node.Mo.GetType() == typeof(Rectangle3d))
                    {
                        DrawRectangle3d(node);
                    }
                    else if (node.Mo.GetType() == typeof(Obb))
                    {
                        DrawObb(node);
                    }

                    else if (node.Mo.GetType() == typeof(Sphere))
                    {
                        DrawSphere(node);
                    }
                    else if (node.Mo.GetType() == typeof(Triangle))
                    {
                        DrawTriangle(node);
                    }
                    else if (node.Mo.GetType() == typeof(Torus))
                    {
                        DrawTorus(node);
                    }
                    else if (node.Mo.GetType() == typeof(Entity) && ((Entity)(node.Mo)).Text == null)
                    {
                        DrawEntityNotLighted(node);
                    }
                    else if (node.Mo.GetType() == typeof(Gizmo))
                    {
                        DrawGizmo(node);
                    }
                    else if (node.Mo.GetType() == typeof(Grid))
                    {
                        DrawGrid(node);
                    }

                }
                DrawEach(node);
            }
        }

      
        /// <summary>
        /// Second walk used by Draw for the G-buffer pass. It writes entities that have a texture
        /// and appends directional and point light nodes to the lights list. The list only grows
        /// here; Draw clears it at the end, so calling this outside Draw adds the same lights
        /// again.
        /// </summary>
        public void DrawEachLighted(SceneNode root)
        {
            foreach (SceneNode node in root.Nodes)
            {
                //Rysowanie wszystkich elementow
                if (node.Mo != null)
                {
                    if (node.Mo.GetType() == typeof(Entity) && ((Entity)(node.Mo)).Text != null)
                    {
                        DrawEntity(node);
                    }
                    else if (node.Mo.GetType() == typeof(DirectionalLight))
                    {
                        lights.Add(node);
                    }
                    else if (node.Mo.GetType() == typeof(PointLight))
                    {
                        lights.Add(node);
                    }

                }
                DrawEachLighted(node);
            }
        }

        /// <summary>
        /// The order matters. The G-buffer must be set and cleared before entities are written,
        /// resolved before the lights read it, and restored before the forward passes draw on top.
        /// Water, the primitive walk, the sky sphere, the overlays and the particles follow in that
        /// order, so particles end up over the overlays. The lights gathered this frame are cleared
        /// last.
        /// </summary>
        public void Draw(SceneNode root, Dictionary<string,OverlayContainer> interfaces, ParticleSystem ps, GameTime gt, global::Graphics.Water w)
        {
            //Przygotowujemy render target i czyscimy Gbuffer
            DefRender.SetGBuffer();
            DefRender.ClearGBuffer();

            DrawEachLighted(root);
            

           
            //renderujemy dane do GBuffera
            DefRender.ResolveGBuffer();

            
            
            //Oświetlamy scene używając danych z Gbuffer, nowych teksturek i efektów
           
            DefRender.DrawLights(lights, cameraPosition, effect.View, effect.Projection);
            DefRender.RestoreGBuffer();

            w.Draw(gt, effect.View, effect.Projection);

            DrawEach(root);

            if (SceneManager.currentSkySphere != null) DefRender.DrawSkySphere(effect.View, effect.Projection);
            DrawInterfaces(interfaces);
            // The particle system gets the camera matrices every frame, just before it is drawn.
            ps.SetCamera(effect.View, effect.Projection);
            ps.Draw(gt);
            // Clearing here keeps the next frame's DrawEachLighted from adding the same lights
            // again.
            lights.Clear();
        }

        /// <summary>
        /// Same sequence as the full Draw, without the water and the particle system.
        /// </summary>
        public void Draw(SceneNode root, Dictionary<string, OverlayContainer> interfaces)
        {
            //Przygotowujemy render target i czyscimy Gbuffer
            DefRender.SetGBuffer();
            DefRender.ClearGBuffer();

            DrawEachLighted(root);



            //renderujemy dane do GBuffera
            DefRender.ResolveGBuffer();



            //Oświetlamy scene używając danych z Gbuffer, nowych teksturek i efektów

            DefRender.DrawLights(lights, cameraPosition, effect.View, effect.Projection);
            DefRender.RestoreGBuffer();

           

            DrawEach(root);

            // The deferred renderer draws the sky only when SceneManager currently holds a sky
            // texture.
            if (SceneManager.currentSkySphere!=null) DefRender.DrawSkySphere(effect.View, effect.Projection);
            DrawInterfaces(interfaces);
            lights.Clear();
        }

        /// <summary>
        /// Does nothing when the dictionary is empty. Otherwise it builds a SpriteBatch for this
        /// call alone and disposes it after End. SaveState makes the batch restore device state
        /// when it ends.
        /// </summary>
        public void DrawInterfaces(Dictionary<string, OverlayContainer> interfaces)
        {
            if (interfaces.Count > 0)
            {
                SpriteBatch spriteBatch = new SpriteBatch(GDeviceManager.GraphicsDevice);

                Rectangle titleSafeArea = OverlayContainer.GetTitleSafeArea(0.8f);
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
           
                // Wrap addressing lets a source rectangle larger than the texture repeat it.
                // DrawInterface relies on this for RepeatX and RepeatY.
                GDeviceManager.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                GDeviceManager.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

                foreach (OverlayContainer overlay in interfaces.Values)
                {
                    // Each top-level overlay starts at the origin. Because the batch is Deferred,
                    // overlays are drawn in the dictionary's enumeration order.
                    DrawInterface(spriteBatch, overlay, Vector2.Zero);
                }
                spriteBatch.End();
                spriteBatch.Dispose();
            }
        }

        private void DrawInterface(SpriteBatch spriteBatch, OverlayContainer inter, Vector2 pos)
        {
            // A panel is placed at pos plus its own Position. The top level passes zero as pos,
            // so a root panel sits at its Position.
            if (inter.IsVisible)
            {
                // The source rectangle is the panel size times its repeat counts; the cast applies
                // to the size before multiplying. Example: Width 32 with RepeatX 3 gives 96
                // pixels, so the texture tiles three times across.
                spriteBatch.Draw(inter.SpriteTexture, pos + inter.Position, new Rectangle(0, 0, (int)inter.Width * inter.RepeatX,
                    (int)inter.Height * inter.RepeatY), inter.MixedColor, 0.0f, Vector2.Zero,
                    inter.Scale, SpriteEffects.None, inter.Level);
                // Texts are placed at pos plus their own Position, which is the parent's origin
                // and not this panel's Position.
                if (inter.Texts != null)
                {
                    foreach (OverlayContainer.TextOverlay text in inter.Texts)
                        spriteBatch.DrawString(text.Font, text.Text, pos + text.Position, text.Color);
                }
                // Children are offset by this panel's absolute position. A hidden panel skips all
                // of its children as well.
                foreach (OverlayContainer child in inter.Childs)
                {
                    DrawInterface(spriteBatch, child, pos + inter.Position);
                }
            }
        }
    }
}
