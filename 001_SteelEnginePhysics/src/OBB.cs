/*
 * Models an oriented bounding box as eight local-space corners plus a cached transform, and tests
 * two boxes for overlap with the separating axis theorem. Every constructor and every
 * CreateFromModel, CreateFromMesh and CreateFromMeshPart overload ends in the five-argument
 * constructor. That constructor stores position, rotation, scale and parent transform and combines
 * them into transform_. The corners themselves are never transformed; GetTransformedCorner applies
 * transform_ on demand, so changes to position, rotation, scale or parent go through the property
 * setters, which rebuild transform_. Intersects projects both boxes' world corners onto face
 * normals and edge cross products, while GetIntersectionAxis2D runs a 2D version on two chosen
 * coordinates and also reports an axis tied to the smallest overlap.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SteelMaths;

namespace SteelEngine.Physics
{
    public class OBB
    {
        /// <summary>
        /// Every corner array in this class, local or transformed, has this length and follows the
        /// bit layout filled in by the constructor.
        /// </summary>
        protected static readonly uint NB_CORNERS = 8;

        /// <summary>
        /// Stored as a full matrix rather than a vector; the Pos setter accepts any matrix, which
        /// becomes the last factor of transform_.
        /// </summary>
        protected Matrix pos_;
        protected Quaternion rot_;
        protected Vector3 scale_;
        /// <summary>
        /// Applied to each corner before this box's own scale, rotation and translation.
        /// </summary>
        private Matrix parentTransform_;

        /// <summary>
        /// Cached product of the four fields above; it is stale unless UpdateTransform runs after
        /// each change to them.
        /// </summary>
        protected Matrix transform_;

        /// <summary>
        /// Local-space corners, kept untransformed so transform_ can be swapped without rebuilding
        /// them.
        /// </summary>
        protected Vector3[] corners_ = new Vector3[NB_CORNERS];

        /// <summary>
        /// Build an OBB from a BoundBox
        /// </summary>
        /// <param name="bbox">The BoundBox containing the sizes of the original object</param>
        /// <param name="pos">The position of the OBB</param>
        /// <param name="rot">The rotation of the OBB</param>
        /// <param name="scale">The scale of the OBB</param>
        /// <param name="parentTransform">The transformation inherited from the parent</param>
        public OBB(BoundingBox bbox, Vector3 pos, Vector3 rot, Vector3 scale, Matrix parentTransform)
        {
            pos_ = Matrix.CreateTranslation(pos);
            // XNA takes yaw, pitch and roll in that order, so rot.Y turns about the Y axis, rot.X
            // about X and rot.Z about Z.
            rot_ = Quaternion.CreateFromYawPitchRoll(rot.Y, rot.X, rot.Z);
            scale_ = scale;
            parentTransform_ = parentTransform;

            // The transform does not depend on the corners, so it can be built before they are
            // filled.
            UpdateTransform();

            // Each bit of i picks Min or Max: bit 0 for X, bit 1 for Y, bit 2 for Z. For example i
            // = 5 (binary 101) gives (Max.X, Min.Y, Max.Z), corner 0 is bbox.Min and corner 7 is
            // bbox.Max. BuildFaceNormals and BuildEdges rely on this layout.
            for (int i = 0; i < NB_CORNERS; ++i)
            {
                float x = ((i % 2) == 0) ? bbox.Min.X : bbox.Max.X;
                float y = ((i % 4) < 2) ? bbox.Min.Y : bbox.Max.Y;
                float z = (i < 4) ? bbox.Min.Z : bbox.Max.Z;

                corners_[i] = new Vector3(x, y, z);
            }
        }

        /// <summary>
        /// Build an OBB from a BoundBox
        /// </summary>
        /// <param name="bbox">The BoundBox containing the sizes of the original object</param>
        /// <param name="pos">The position of the OBB</param>
        /// <param name="rot">The rotation of the OBB</param>
        /// <param name="scale">The scale of the OBB</param>
        /// <remarks>The OBB doesn't inherit the transformation of the model</remarks>
        public OBB(BoundingBox bbox, Vector3 pos, Vector3 rot, Vector3 scale)
            : this(bbox, pos, rot, scale, Matrix.Identity)
        {
        }

        /// <summary>
        /// Build an OBB from a BoundBox
        /// </summary>
        /// <param name="bbox">The BoundBox containing the sizes of the original object</param>
        /// <param name="pos">The position of the OBB</param>
        /// <param name="rot">The rotation of the OBB</param>
        /// <remarks>The OBB has no scale and doesn't inherit the transformation of the model</remarks>
        public OBB(BoundingBox bbox, Vector3 pos, Vector3 rot)
            : this(bbox, pos, rot, Vector3.One, Matrix.Identity)
        {
        }

        /// <summary>
        /// Build an OBB from a BoundBox
        /// </summary>
        /// <param name="bbox">The BoundBox containing the sizes of the original object</param>
        /// <param name="pos">The position of the OBB</param>
        /// <remarks>The OBB has no rotation and is axis-aligned; no scale,
        /// and doesn't inherit the transformation of the model</remarks>
        public OBB(BoundingBox bbox, Vector3 pos)
            : this(bbox, pos, Vector3.Zero, Vector3.One, Matrix.Identity)
        {
        }

        /// <summary>
        /// Build an OBB from a BoundBox
        /// </summary>
        /// <param name="bbox">The BoundBox containing the sizes of the original object
        /// The OBB has no rotation, no scale, at (0, 0, 0), axis-aligned and doesn't
        /// inherit the transformation of the model</param>
        public OBB(BoundingBox bbox)
            : this(bbox, Vector3.Zero, Vector3.Zero, Vector3.One, Matrix.Identity)
        {
        }

        private void UpdateTransform()
        {
            // Under XNA's row-vector convention a corner is multiplied left to right: through the
            // parent transform first, then scaled, rotated, and finally translated by pos_.
            transform_ = parentTransform_ * Matrix.CreateScale(scale_) * Matrix.CreateFromQuaternion(rot_) * pos_;
        }

        /// <summary>
        /// Sizes come from Engine's bounding box for the whole model; the shorter overloads only
        /// fill in zero position and rotation, unit scale and an identity parent.
        /// </summary>
        public static OBB CreateFromModel(Model model, Vector3 pos, Vector3 rot, Vector3 scale, Matrix parentTransform)
        {
            BoundingBox bbox = Engine.GetModelBoundingBox(model);
            return new OBB(bbox, pos, rot, scale, parentTransform);
        }

        public static OBB CreateFromModel(Model model, Vector3 pos, Vector3 rot, Vector3 scale)
        {
            return CreateFromModel(model, pos, rot, scale, Matrix.Identity);
        }

        public static OBB CreateFromModel(Model model, Vector3 pos, Vector3 rot)
        {
            return CreateFromModel(model, pos, rot, Vector3.One, Matrix.Identity);
        }

        public static OBB CreateFromModel(Model model, Vector3 pos)
        {
            return CreateFromModel(model, pos, Vector3.Zero, Vector3.One, Matrix.Identity);
        }

        public static OBB CreateFromModel(Model model)
        {
            return CreateFromModel(model, Vector3.Zero, Vector3.Zero, Vector3.One, Matrix.Identity);
        }

        /// <summary>
        /// Same pattern as CreateFromModel, but the box is sized from a single mesh.
        /// </summary>
        public static OBB CreateFromMesh(ModelMesh mesh, Vector3 pos, Vector3 rot, Vector3 scale, Matrix parentTransform)
        {
            BoundingBox bbox = Engine.GetMeshBoundingBox(mesh);
            return new OBB(bbox, pos, rot, scale, parentTransform);
        }

        public static OBB CreateFromMesh(ModelMesh mesh, Vector3 pos, Vector3 rot, Vector3 scale)
        {
            return CreateFromMesh(mesh, pos, rot, scale, Matrix.Identity);
        }

        public static OBB CreateFromMesh(ModelMesh mesh, Vector3 pos, Vector3 rot)
        {
            return CreateFromMesh(mesh, pos, rot, Vector3.One, Matrix.Identity);
        }

        public static OBB CreateFromMesh(ModelMesh mesh, Vector3 pos)
        {
            return CreateFromMesh(mesh, pos, Vector3.Zero, Vector3.One, Matrix.Identity);
        }

        public static OBB CreateFromMesh(ModelMesh mesh)
        {
            return CreateFromMesh(mesh, Vector3.Zero, Vector3.Zero, Vector3.One, Matrix.Identity);
        }

        /// <summary>
        /// Takes the owning mesh as well as the part, and passes both to
        /// Engine.GetMeshPartBoundingBox.
        /// </summary>
        public static OBB CreateFromMeshPart(ModelMeshPart mp, ModelMesh mesh,
            Vector3 pos, Vector3 rot, Vector3 scale, Matrix parentTransform)
        {
            BoundingBox bbox = Engine.GetMeshPartBoundingBox(mp, mesh);
            return new OBB(bbox, pos, rot, scale, parentTransform);
        }

        public static OBB CreateFromMeshPart(ModelMeshPart mp, ModelMesh mesh,
            Vector3 pos, Vector3 rot, Vector3 scale)
        {
            return CreateFromMeshPart(mp, mesh, pos, rot, scale, Matrix.Identity);
        }

        public static OBB CreateFromMeshPart(ModelMeshPart mp, ModelMesh mesh,
            Vector3 pos, Vector3 rot)
        {
            return CreateFromMeshPart(mp, mesh, pos, rot, Vector3.One, Matrix.Identity);
        }

        public static OBB CreateFromMeshPart(ModelMeshPart mp, ModelMesh mesh,
            Vector3 pos)
        {
            return CreateFromMeshPart(mp, mesh, pos, Vector3.Zero, Vector3.One, Matrix.Identity);
        }

        public static OBB CreateFromMeshPart(ModelMeshPart mp, ModelMesh mesh)
        {
            return CreateFromMeshPart(mp, mesh, Vector3.Zero, Vector3.Zero, Vector3.One, Matrix.Identity);
        }

        /// <summary>
        /// Returns one face normal per box axis from cross products of edges meeting at a corner.
        /// With the constructor's layout, corners 1, 3 and 7 lie on the X = Max face, corners 2, 3
        /// and 6 on the Y = Max face, and corners 0, 1 and 2 on the Z = Min face. The normals are
        /// not normalized; their lengths are products of edge lengths, which still suffices for a
        /// yes/no overlap test because both boxes are projected onto the same axis.
        /// </summary>
        protected Vector3[] BuildFaceNormals(Vector3[] transformedCorners)
        {
            // Checked only in debug builds.
            System.Diagnostics.Debug.Assert(transformedCorners.Length == NB_CORNERS);

            return new Vector3[] {
                Vector3.Cross(transformedCorners[1] - transformedCorners[3], transformedCorners[7] - transformedCorners[3]),
                Vector3.Cross(transformedCorners[3] - transformedCorners[2], transformedCorners[6] - transformedCorners[2]),
                Vector3.Cross(transformedCorners[1] - transformedCorners[0], transformedCorners[2] - transformedCorners[0])
            };
        }

        /// <summary>
        /// Three edges leaving corner 0, along the box's local X (to corner 1), Y (to corner 2) and
        /// Z (to corner 4).
        /// </summary>
        protected Vector3[] BuildEdges(Vector3[] transformedCorners)
        {
            return new Vector3[] {
                transformedCorners[1]-transformedCorners[0],
                transformedCorners[2]-transformedCorners[0],
                transformedCorners[4]-transformedCorners[0]
            };
        }

        // Return true if there is an intersection along face normals
        protected bool VertexFaceIntersection(OBB obb,
            Vector3[] thisTransformedCorners, Vector3[] obbTransformedCorners)
        {
            float min1 = 0, min2 = 0, max1 = 0, max2 = 0;

            Vector3[] thisAxes = BuildFaceNormals(thisTransformedCorners);

            // Any axis on which the projected intervals do not meet separates the boxes, so the
            // test stops at the first one; intervals that just touch (max1 == min2) count as
            // overlapping.
            foreach (var axis in thisAxes)
            {
                Collision.GetInterval(thisTransformedCorners, axis, out min1, out max1);
                Collision.GetInterval(obbTransformedCorners, axis, out min2, out max2);
                if (max1 < min2 || max2 < min1) return false;
            }

            // The other box's three face normals complete the six face axes.
            Vector3[] obbAxes = obb.BuildFaceNormals(obbTransformedCorners);

            foreach (var axis in obbAxes)
            {
                Collision.GetInterval(thisTransformedCorners, axis, out min1, out max1);
                Collision.GetInterval(obbTransformedCorners, axis, out min2, out max2);
                if (max1 < min2 || max2 < min1) return false;
            }

            return true;
        }

        /// <summary>
        /// Tests the nine axes formed by crossing each edge direction of this box with each of
        /// obb's. These axes catch edge-to-edge separations that the six face axes can miss.
        /// </summary>
        private bool EdgeEdgeIntersection(OBB obb,
            Vector3[] thisTransformedCorners, Vector3[] obbTransformedCorners)
        {
            float min1 = 0, min2 = 0, max1 = 0, max2 = 0;
            Vector3[] axes1 = BuildEdges(thisTransformedCorners);
            Vector3[] axes2 = obb.BuildEdges(obbTransformedCorners);
            Vector3 axis;

            for (int i = 0; i < axes1.Length; ++ i )
                for (int j = 0; j < axes2.Length; ++j )
                {
                    axis = Vector3.Cross(axes1[i], axes2[j]);
                    Collision.GetInterval(thisTransformedCorners, axis, out min1, out max1);
                    Collision.GetInterval(obbTransformedCorners, axis, out min2, out max2);
                    if (max1 < min2 || max2 < min1) return false;
                }
            
            return true;
        }

        /// <summary>
        /// Separating-axis test over 15 axes: six face normals, then nine edge cross products. Only
        /// transform_ is used, so both boxes must already be expressed in the same space. World
        /// corners are computed once here and shared by both helpers.
        /// </summary>
        public bool Intersects(OBB obb)
        {
            Vector3[] thisTransformedCorners = new Vector3[NB_CORNERS];
            for (int i = 0; i < NB_CORNERS; ++i) thisTransformedCorners[i] = GetTransformedCorner(i);

            Vector3[] obbTransformedCorners = new Vector3[NB_CORNERS];
            for (int i = 0; i < NB_CORNERS; ++i) obbTransformedCorners[i] = obb.GetTransformedCorner(i);

            if (!VertexFaceIntersection(obb, thisTransformedCorners, obbTransformedCorners)) return false;
            if (!EdgeEdgeIntersection(obb, thisTransformedCorners, obbTransformedCorners)) return false;

            return true;
        }

        /// <summary>
        /// Works in 2D on the two coordinates selected by xDimInd and yDimInd, after applying
        /// transform_ and then the given absolute transform to each box. Returns Vector2.Zero when
        /// a separating axis exists; otherwise it returns a unit axis from whichever box owns the
        /// axis of smallest overlap.
        /// </summary>
        public Vector2 GetIntersectionAxis2D(OBB obb, Matrix thisAbsTransform, Matrix obbAbsTransform,
            uint xDimInd, uint yDimInd)
        {
            Vector2[] thisTransformedCorners =
                Collision.GetTransformedCorners2D(corners_, transform_ * thisAbsTransform, xDimInd, yDimInd);

            Vector2[] obbTransformedCorners =
                Collision.GetTransformedCorners2D(obb.corners_, obb.transform_ * obbAbsTransform, xDimInd, yDimInd);

            float min, min1 = 0, min2 = 0, max1 = 0, max2 = 0;
            float minOverlap = float.MaxValue;
            int minOverlapAxisInd = -1;

            // Each box contributes two edge directions, taken from its transformed 2D corners 0, 2
            // and 3.
            Vector2[] axes = new Vector2[]
            {
                thisTransformedCorners[2]-thisTransformedCorners[0], // right axis of 1st OBB
                thisTransformedCorners[2]-thisTransformedCorners[3], // up axis of 1st OBB
                obbTransformedCorners[2]-obbTransformedCorners[0], // right axis of 2nd OBB
                obbTransformedCorners[2]-obbTransformedCorners[3], // up axis of 2nd OBB
            };
            // Normalizing lets the overlap lengths measured on different axes be compared; with
            // raw edges an overlap would grow with the edge's length.
            for (int i = 0; i < 4; ++i) axes[i].Normalize();

            {
                int i = 0;
                foreach (Vector2 axis in axes)
                {
                    Collision.GetInterval(thisTransformedCorners, axis, out min1, out max1);
                    Collision.GetInterval(obbTransformedCorners, axis, out min2, out max2);

                    if ((max1 < min2) || (max2 < min1)) return Vector2.Zero;
                    else
                    {
                        // Overlap depth along this axis, the smaller of the two distances that
                        // would push the intervals apart. For [0, 4] and [3, 8]: |8 - 0| = 8 and
                        // |4 - 3| = 1, so the depth is 1.
                        min = Math.Min(Math.Abs(max2 - min1), Math.Abs(max1 - min2));
                        if (min < minOverlap)
                        {
                            minOverlap = min;
                            minOverlapAxisInd = i;
                        }
                        // i only advances here, and it still matches the axis index because the
                        // other branch returns.
                        ++i;
                    }
                }
            }

            // Returns the other axis of the same box rather than the minimum-overlap axis itself:
            // index 0 gives axes[1], 1 gives axes[0], 2 gives axes[3] and 3 gives axes[2].
            if ((minOverlapAxisInd == 0) || (minOverlapAxisInd == 1))
                return axes[(minOverlapAxisInd + 1) % 2];
            else return axes[((minOverlapAxisInd + 1) % 2) + 2];
        }

        public bool Intersects2D(OBB obb, Matrix thisAbsTransform, Matrix obbAbsTransform,
            uint xDimInd, uint yDimInd)
        {
            // Relies on GetIntersectionAxis2D returning Vector2.Zero when it finds a separating
            // axis.
            return GetIntersectionAxis2D(obb, thisAbsTransform, obbAbsTransform, xDimInd, yDimInd) != Vector2.Zero;
        }

        public Vector3 GetTransformedCorner(int i)
        {
            // This is only a debug check; in a release build a bad index fails on the array access
            // instead.
            System.Diagnostics.Debug.Assert(i >= 0 && i < NB_CORNERS);
            return Vector3.Transform(corners_[i], transform_);
        }

        /// <summary>
        /// Returns the internal array itself, so writes through it change this box's local corners.
        /// </summary>
        public Vector3[] Corners { get { return corners_; } }
        /// <summary>
        /// Read-only; it changes only through the setters below.
        /// </summary>
        public Matrix Transform { get { return transform_; } }

        /// <summary>
        /// Like Pos, Scale and ParentTransform, the setter rebuilds transform_ right away, so later
        /// corner and intersection queries see the change.
        /// </summary>
        public Quaternion Rot
        {
            get { return rot_; }
            set
            {
                rot_ = value;
                UpdateTransform();
            }
        }

        /// <summary>
        /// The constructor builds this as a pure translation, but any matrix is accepted and
        /// applied last.
        /// </summary>
        public Matrix Pos
        {
            get { return pos_; }
            set
            {
                pos_ = value;
                UpdateTransform();
            }
        }

        public Vector3 Scale
        {
            get { return scale_; }
            set
            {
                scale_ = value;
                UpdateTransform();
            }
        }

        /// <summary>
        /// Replacing the parent also rebuilds transform_, since the parent is its first factor.
        /// </summary>
        public Matrix ParentTransform { get { return parentTransform_; }
            set { parentTransform_ = value;
                  UpdateTransform();
            }
        }
    }
}
