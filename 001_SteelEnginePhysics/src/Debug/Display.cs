/*
 * Draws debug visuals with XNA: a loaded gizmo model placed by position and Euler angles, a flat
 * crimson line grid in the XY plane, and blue, alpha-127 boxes for axis-aligned and oriented
 * bounds. The grid's vertex buffer is kept in vb_ and rebuilt only when it is null or a requested
 * dimension differs from the values held by the GridWidth, GridLength and GridCellSide properties.
 * Box drawing builds and disposes its buffers on every call. Grid and boxes share one
 * vertex-coloured BasicEffect, the gizmo uses its model's own effects, and box draws restore the
 * render states they change.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;

namespace SteelEngine.Physics.Debug
{
    public class Display
    {
        /// <summary>
        /// Scale matrix kept in step with gizmoScale_ by the GizmoScale setter, so DrawGizmo can
        /// reuse it instead of rebuilding it when the scales match.
        /// </summary>
        protected Matrix gizmoScaleMat_;
        private float gizmoScale_;

        protected Model gizmo_;

        /// <summary>
        /// Vertex-coloured effect used by Draw3DGrid and DrawAABB; DrawOBB disposes it and puts a
        /// new one in its place.
        /// </summary>
        private BasicEffect vbRenderer_;
        /// <summary>
        /// Cached grid vertices; null until the first Draw3DGrid call.
        /// </summary>
        private VertexBuffer vb_;
        private VertexDeclaration vd_;
        /// <summary>
        /// Compared against the arguments of Draw3DGrid; they are only written through the
        /// properties and start at zero, which no grid argument passing the assert can equal.
        /// </summary>
        private float gridWidth_;
        private float gridLength_;
        private float gridCellSide_;

        /// <summary>
        /// Loads the gizmo model and creates the effect and declaration on the engine's shared
        /// device, so that device must exist before construction.
        /// </summary>
        public Display(GraphicsDevice gfxDevice, ContentManager contentMng)
        {
            gizmoScale_ = 1.0f;
            gizmoScaleMat_ = Matrix.CreateScale(1.0f);
            gizmo_ = contentMng.Load<Model>("Models//gizmo");
            vbRenderer_ = new BasicEffect(SteelEngine.Graphics.RenderSystem.GDeviceManager.GraphicsDevice, null);
            vbRenderer_.VertexColorEnabled = true;
            vb_ = null;
            vd_ = new VertexDeclaration(SteelEngine.Graphics.RenderSystem.GDeviceManager.GraphicsDevice,
                                                        VertexPositionColor.VertexElements);
        }

        public float GizmoScale
        {
            get { return gizmoScale_; }
            // Writing the scale also rebuilds the cached matrix so the two never disagree.
            set { gizmoScale_ = value; gizmoScaleMat_ = Matrix.CreateScale(value); }
        }

        public float GridWidth
        {
            get { return gridWidth_; }
            set 
            { 
                // The check runs only in debug builds; release builds store any value, including
                // zero or negatives.
                System.Diagnostics.Debug.Assert(value > 0.0f);
                gridWidth_ = value;
            }
        }

        public float GridLength
        {
            get { return gridLength_; }
            set 
            {
                System.Diagnostics.Debug.Assert(value > 0.0f);
                gridLength_ = value;
            }
        }
        public float GridCellSide
        {
            get { return gridCellSide_; }
            set
            {
                System.Diagnostics.Debug.Assert(value > 0.0f);
                gridCellSide_ = value;
            }
        }


        /// <summary>
        /// Passes the current GizmoScale, which lets the other overload reuse the cached matrix.
        /// </summary>
        public void DrawGizmo(Matrix viewMatrix, Matrix projMatrix,
                                                Vector3 pos,   Vector3 rot)
        {
            DrawGizmo(viewMatrix, projMatrix, pos, rot, gizmoScale_);
        }

        public void DrawGizmo(Matrix viewMatrix, Matrix projMatrix,
                                                Vector3 pos,   Vector3 rot,   float scale)
        {
            Matrix scaleMat;
            // A scale differing from GizmoScale by more than float.Epsilon gets its own matrix;
            // for example scale 2 with GizmoScale 1 builds a new one, while scale 1 reuses
            // gizmoScaleMat_.
            if (Math.Abs(scale - gizmoScale_) > float.Epsilon)
                scaleMat = Matrix.CreateScale(scale);
            else
                scaleMat = gizmoScaleMat_;
            // Bone transforms are copied each call so every mesh is placed relative to the model
            // root.
            Matrix[] absoluteTransforms = new Matrix[gizmo_.Bones.Count];
            gizmo_.CopyAbsoluteBoneTransformsTo(absoluteTransforms);

            foreach (ModelMesh mesh in gizmo_.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    // With XNA row vectors the factors apply left to right: bone, scale, rotation
                    // about X, then Y, then Z, then translation to pos shifted by -100 on Z, so
                    // pos (0,0,0) puts the gizmo at z = -100.
                    effect.World = absoluteTransforms[mesh.ParentBone.Index] * scaleMat
                                                * Matrix.CreateRotationX(rot.X)
                                                * Matrix.CreateRotationY(rot.Y)
                                                * Matrix.CreateRotationZ(rot.Z)
                                                * Matrix.CreateTranslation(pos + new Vector3(0,0,-100));
                    effect.View = viewMatrix;
                    effect.Projection = projMatrix;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Builds a line list centred on the origin in the XY plane. For width 10, depth 6, cell 2:
        /// halves 5 and 3, width 4, depth 3, count (7*2)+(5*2) = 24, lhCell = lvCell = 1; vertical
        /// lines at -4,-2,0,2,4 and horizontal at -2,0,2 give 10+6 vertices after the 8 of the
        /// rectangle, 24 in all.
        /// </summary>
        private VertexPositionColor[] Build3DGrid(float gridWidth, float gridDepth,
                                                                               float gridCellSide)
        {
            float hWidth = gridWidth / 2.0f;
            float hLength = gridDepth / 2.0f;

            // Cells needed to cover each half, rounded up, plus one; the outer line pairs are
            // counted by the rectangle in count.
            uint width = (uint)Math.Ceiling(hWidth / gridCellSide) + 1;
            uint depth = (uint)Math.Ceiling(hLength / gridCellSide) + 1;

            // Each direction needs 2*n-1 lines of two vertices each, the two rectangle sides
            // included.
            uint count = ((width * 2 - 1) * 2) + ((depth * 2 - 1) * 2);

            // Offset of the first inner line from the edge; when half the width is a whole number
            // of cells, as with width 8 and cell 2, it equals one cell, giving lines at -2, 0 and
            // 2.
            float lhCell = hWidth - gridCellSide * (float)(width - 2);
            float lvCell = hLength - gridCellSide * (float)(depth - 2);

            VertexPositionColor[] vertices = new VertexPositionColor[count];
            Color gridColor = Color.Crimson;

            int index = 0;
            //bounding rectangle
            vertices[0] = new VertexPositionColor(new Vector3(-hWidth, hLength, 0.0f), gridColor);
            vertices[1] = new VertexPositionColor(new Vector3(-hWidth, -hLength, 0.0f), gridColor);
            vertices[2] = new VertexPositionColor(new Vector3(hWidth, hLength, 0.0f), gridColor);
            vertices[3] = new VertexPositionColor(new Vector3(hWidth, -hLength, 0.0f), gridColor);

            vertices[4] = new VertexPositionColor(new Vector3(-hWidth, -hLength, 0.0f), gridColor);
            vertices[5] = new VertexPositionColor(new Vector3(hWidth, -hLength, 0.0f), gridColor);
            vertices[6] = new VertexPositionColor(new Vector3(-hWidth, hLength, 0.0f), gridColor);
            vertices[7] = new VertexPositionColor(new Vector3(hWidth, hLength, 0.0f), gridColor);
            index = 8;
            //vertical lines
            for (float hOffset = -hWidth + lhCell; hOffset <= hWidth - lhCell;
                                                                        hOffset += gridCellSide)
            {
                // Each step writes one segment spanning the full depth; the loop bounds stop one
                // lhCell short of each edge so the rectangle's sides are not repeated.
                vertices[index] = new VertexPositionColor(new Vector3(hOffset, hLength, 0.0f),
                                                                             gridColor);
                vertices[index + 1] = new VertexPositionColor(new Vector3(hOffset, -hLength, 0.0f),
                                                                                 gridColor);
                index += 2;
            }
            //horizontal lines
            for (float vOffset = -hLength + lvCell; vOffset <= hLength - lvCell;
                                                                         vOffset += gridCellSide)
            {
                // Horizontal segments span the full width, stepping from lvCell inside the bottom
                // edge.
                vertices[index] = new VertexPositionColor(new Vector3(-hWidth, vOffset, 0.0f),
                                                                                 gridColor);
                vertices[index + 1] = new VertexPositionColor(new Vector3(hWidth, vOffset, 0.0f),
                                                                                 gridColor);
                index += 2;
            }
                        
            return vertices;
        }

        /// <summary>
        /// Rebuilds the cached buffer only when needed, then draws it as a line list with the
        /// shared effect.
        /// </summary>
        public void Draw3DGrid(GraphicsDevice gfxDevice, float gridWidth, float gridDepth,
                                                                                  float gridCellSide)
        {
            System.Diagnostics.Debug.Assert(gridWidth > 0 && gridDepth > 0 && gridCellSide > 0);

            if (vb_ == null || gridWidth != gridWidth_ || gridDepth != gridLength_
                                            || gridCellSide != gridCellSide_)
            {
                VertexPositionColor[] vertices = Build3DGrid(gridWidth, gridDepth,
                                                                                      gridCellSide);
                // The buffer is WriteOnly because it is filled once through SetData and never read
                // back. The buffer of the former size is released first.
                if (vb_ != null)
                    vb_.Dispose();
                vb_ = new VertexBuffer(gfxDevice, vertices.Length
                                                          * VertexPositionColor.SizeInBytes,
                                                     BufferUsage.WriteOnly);
                vb_.SetData<VertexPositionColor>(vertices);
            }
            // Vertex count recovered from the buffer's byte size; a line list uses two vertices
            // per line, so 24 vertices draw 12 lines.
            int pCount = vb_.SizeInBytes / VertexPositionColor.SizeInBytes;

            // The declaration must be on the device before drawing so the buffer is read as
            // position and colour.
            vbRenderer_.GraphicsDevice.VertexDeclaration = vd_;
            vbRenderer_.Begin();
            foreach (EffectPass pass in vbRenderer_.CurrentTechnique.Passes)
            {
                pass.Begin();
                vbRenderer_.GraphicsDevice.Vertices[0].SetSource(vb_, 0,
                                                            VertexPositionColor.SizeInBytes);
                vbRenderer_.GraphicsDevice.DrawPrimitives(PrimitiveType.LineList, 0, pCount / 2);        
                pass.End();
            }
            vbRenderer_.End();
        }

        /// <summary>
        /// Corners 0 to 3 walk the min-Y face and 4 to 7 the max-Y face in the same order. The face
        /// table holds 36 indices, twelve triangles, two per side; the edge table holds 24, twelve
        /// lines: four joining the two faces, then the loops of the top and bottom faces.
        /// </summary>
        private void BuildAABB(BoundingBox bb, out VertexPositionColor[] vertice, 
                                    out int[] facesInd, out int[] edgesInd)
        {
            vertice = new VertexPositionColor[8];

            Color color = new Color(0, 0, 255, 127);
            vertice[0] = new VertexPositionColor(bb.Min, color);
            vertice[1] = new VertexPositionColor(new Vector3(bb.Max.X, bb.Min.Y, bb.Min.Z), color);
            vertice[2] = new VertexPositionColor(new Vector3(bb.Max.X, bb.Min.Y, bb.Max.Z), color);
            vertice[3] = new VertexPositionColor(new Vector3(bb.Min.X, bb.Min.Y, bb.Max.Z), color);
            vertice[4] = new VertexPositionColor(new Vector3(bb.Min.X, bb.Max.Y, bb.Min.Z), color);
            vertice[5] = new VertexPositionColor(new Vector3(bb.Max.X, bb.Max.Y, bb.Min.Z), color);
            vertice[6] = new VertexPositionColor(new Vector3(bb.Max.X, bb.Max.Y, bb.Max.Z), color);
            vertice[7] = new VertexPositionColor(new Vector3(bb.Min.X, bb.Max.Y, bb.Max.Z), color);

            facesInd = new int[] { 0, 2, 1, 0, 3, 2,
                                                        4, 5, 6, 7, 4, 6,
                                                        3, 7, 2, 7, 6, 2,
                                                        1, 5, 4, 1, 4, 0,
                                                        4, 7, 0, 0, 7, 3,
                                                        2, 6, 5, 2, 5, 1};
            edgesInd = new int[]{0, 4, 1, 5, 2, 6, 3, 7,
                                                  4, 5, 5, 6, 6, 7, 7, 4,
                                                  0, 1, 1, 2, 2, 3, 3, 0};
        }

        /// <summary>
        /// Builds buffers for the box each call, then draws its faces and edges from the same eight
        /// vertices. The world is the model root transform, then scale, rotations X, Y, Z and
        /// translation to pos, so the box must be given in the model's own space; unlike the gizmo,
        /// no Z offset is added.
        /// </summary>
        public void DrawAABB(Matrix viewMat, Matrix projMat, BoundingBox bb, Model model,
                                          Vector3 pos, Vector3 rot, Vector3 scale)
        {
            VertexPositionColor[] bbVb;
            int[] facesInd;
            int[] edgesInd;
            GraphicsDevice gfxDevice = vbRenderer_.GraphicsDevice;
            // Saved so culling can be put back after the draw.
            CullMode cullMode = gfxDevice.RenderState.CullMode;

            BuildAABB(bb, out bbVb, out facesInd, out edgesInd);

            gfxDevice.VertexDeclaration = vd_;

            VertexBuffer vb = new VertexBuffer(gfxDevice, bbVb.Length * VertexPositionColor.SizeInBytes,
                                                                                        BufferUsage.None);
            vb.SetData<VertexPositionColor>(bbVb);

            IndexBuffer facesIndBuff = new IndexBuffer(gfxDevice, typeof(int), facesInd.Length,
                                                                                        BufferUsage.None);
            facesIndBuff.SetData(facesInd);

            IndexBuffer edgesIndBuff = new IndexBuffer(gfxDevice, typeof(int), edgesInd.Length,
                                                                                        BufferUsage.None);
            edgesIndBuff.SetData(edgesInd);

            vbRenderer_.Begin();
            vbRenderer_.View = viewMat;
            vbRenderer_.Projection = projMat;
            // With culling off both sides of each triangle are drawn whatever its winding, so
            // faces stay visible from inside the box.
            gfxDevice.RenderState.CullMode = CullMode.None;
            vbRenderer_.World = model.Root.Transform*Matrix.CreateScale(scale)
                                                    * Matrix.CreateRotationX(rot.X)
                                                    * Matrix.CreateRotationY(rot.Y)
                                                    * Matrix.CreateRotationZ(rot.Z)
                                                    * Matrix.CreateTranslation(pos);
            foreach (EffectPass pass in vbRenderer_.CurrentTechnique.Passes)
            {
                pass.Begin();

                gfxDevice.Vertices[0].SetSource(vb, 0, VertexPositionColor.SizeInBytes);
                gfxDevice.Indices = facesIndBuff;
                // Twelve triangles from 36 indices, then twelve lines from 24 indices, all within
                // one effect pass.
                gfxDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, facesInd.Length,
                                                                                        0, facesInd.Length / 3);
                gfxDevice.Indices = edgesIndBuff;
                gfxDevice.DrawIndexedPrimitives(PrimitiveType.LineList, 0, 0, edgesInd.Length,
                                                                                     0, edgesInd.Length / 2);

                pass.End();
            }
            vbRenderer_.End();
            gfxDevice.RenderState.CullMode = cullMode;
            // The buffers are made on each call, so they are released once the effect has ended.
            vb.Dispose();
            facesIndBuff.Dispose();
            edgesIndBuff.Dispose();
        }

        /// <summary>
        /// Copies bb.Corners into an eight-entry array, so Corners may hold at most eight points.
        /// The edge table joins 0-1-5-4 into one loop and 2-3-7-6 into the opposite one, linked by
        /// 0-2, 1-3, 5-7 and 4-6; the face table assumes the same corner order.
        /// </summary>
        protected void BuildOBB(OBB bb, out VertexPositionColor[] points, 
                                    out int[] facesInd, out int[] edgesInd)
        {
            points = new VertexPositionColor[8];

            Color color = new Color(Color.Blue, 127);
            for (int i = 0; i < bb.Corners.Length; ++i)
                points[i] = new VertexPositionColor(bb.Corners[i], color);

            facesInd = new int[]{ 0, 1, 2, 2, 1, 3,
                                                   4, 6, 7, 7, 5, 4,
                                                   0, 2, 6, 0, 6, 4,
                                                   5, 7, 3, 5, 3, 1,
                                                   6, 2, 3, 6, 3, 7,
                                                   4, 0, 1, 4, 1, 5};
            edgesInd = new int[]{0, 2, 1, 3, 5, 7, 4, 6,
                                                  6, 2, 2, 3, 3, 7, 7, 6,
                                                  0, 1, 1, 5, 5, 4, 4, 0};
        }
        
        /// <summary>
        /// Draws the oriented box as a blue wireframe, placed by bb.Transform and then
        /// absoluteTransform.
        /// </summary>
        public void DrawOBB(Matrix viewMat, Matrix projMat, OBB bb, Matrix absoluteTransform)
        {
            VertexPositionColor[] bbVb;
            int[] facesInd;
            int[] edgesInd;
            GraphicsDevice gfxDevice = SteelEngine.Graphics.RenderSystem.GDeviceManager.GraphicsDevice;
            // The cull and fill modes are saved here and restored at the end.
            CullMode cullMode = gfxDevice.RenderState.CullMode;
            FillMode fillMode = gfxDevice.RenderState.FillMode;

            BuildOBB(bb, out bbVb, out facesInd, out edgesInd);

            gfxDevice.VertexDeclaration = 
                        new VertexDeclaration(SteelEngine.Graphics.RenderSystem.GDeviceManager.GraphicsDevice,
                                                        VertexPositionColor.VertexElements);

            VertexBuffer vb = new VertexBuffer(gfxDevice, bbVb.Length * VertexPositionColor.SizeInBytes,
                                                                                        BufferUsage.None);
            vb.SetData<VertexPositionColor>(bbVb);

            IndexBuffer facesIndBuff = new IndexBuffer(gfxDevice, typeof(int), facesInd.Length,
                                                                                        BufferUsage.None);
            facesIndBuff.SetData(facesInd);

            IndexBuffer edgesIndBuff = new IndexBuffer(gfxDevice, typeof(int), edgesInd.Length,
                                                                                        BufferUsage.None);
            edgesIndBuff.SetData(edgesInd);

            // The effect is replaced here, so vertex colouring must be switched on again for the
            // new one; later grid and AABB draws use this new effect.
            vbRenderer_.Dispose();
            vbRenderer_ = new BasicEffect(SteelEngine.Graphics.RenderSystem.GDeviceManager.GraphicsDevice, null);
            vbRenderer_.VertexColorEnabled = true;
            vbRenderer_.Begin();
            vbRenderer_.View = viewMat;
            vbRenderer_.Projection = projMat;
            gfxDevice.RenderState.CullMode = CullMode.None;
            // Wireframe fill shows each face triangle as outlines, with the edge lines drawn on
            // top.
            gfxDevice.RenderState.FillMode = FillMode.WireFrame;
            // bb.Transform applies first, then the caller's absolute transform.
            vbRenderer_.World = bb.Transform*absoluteTransform;
            foreach (EffectPass pass in vbRenderer_.CurrentTechnique.Passes)
            {
                pass.Begin();

                gfxDevice.Vertices[0].SetSource(vb, 0, VertexPositionColor.SizeInBytes);
                gfxDevice.Indices = facesIndBuff;
                gfxDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, facesInd.Length,
                                                                                        0, facesInd.Length / 3);
                gfxDevice.Indices = edgesIndBuff;
                gfxDevice.DrawIndexedPrimitives(PrimitiveType.LineList, 0, 0, edgesInd.Length,
                                                                                     0, edgesInd.Length / 2);
                pass.End();
            }
            vbRenderer_.End();
            gfxDevice.RenderState.CullMode = cullMode;
            gfxDevice.RenderState.FillMode = fillMode;
            // The declaration and buffers are made anew on each call, so they are released here.
            gfxDevice.VertexDeclaration.Dispose();
            vb.Dispose();
            facesIndBuff.Dispose();
            edgesIndBuff.Dispose();
        }

    }
}
