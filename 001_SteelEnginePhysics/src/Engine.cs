/*
 * Keeps a single shared physics engine that holds bodies by id, each with a position, rotation,
 * scale, mass and a list of forces that act as velocities. Engine.Update adds each body's summed
 * forces, times the elapsed seconds, to its position, then shrinks the non-gravity forces by their
 * attenuation and drops those that another force dwarfs. Collision queries project the model boxes
 * onto a 2D plane chosen by xDimInd and yDimInd. IsColliding saves two bodies' state, advances
 * both one step, tests them and then restores them. Bounce2D turns a collision axis into a force
 * keyed by the other body's id, and static helpers build boxes from model vertex data for queries
 * and debug drawing.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Content;
using SteelEngine.Core;

using SteelEngine.Physics.Debug;
using System.Diagnostics;

using SteelMaths;


namespace SteelEngine.Physics
{
    public class Engine
    {
        /// <summary>
        /// A vector tagged with the id of what produced it, plus a per-step multiplier.
        /// PhysicEntity.Update adds f to the position per second, so f behaves as a velocity, and
        /// afterwards multiplies it by attenuation. For example, 100 with attenuation 0.99 becomes
        /// 99 and then 98.01. Forces tagged with GRAVITY_ID are left out of that decay.
        /// </summary>
        protected class Force
        {
            public Vector3 f;
            protected uint objId;
            public float attenuation;

            public static readonly float NEGLIGEABLE = 10f;
            public static readonly float NEGLIGEABLE_SQR = NEGLIGEABLE * NEGLIGEABLE;

            public Force(Vector3 f, uint objId, float attenuation)
            {
                this.f = f;
                this.objId = objId;
                this.attenuation = attenuation;
            }

            /// <summary>
            /// Uses the engine's current AirFriction as the attenuation. Because it calls
            /// GetInstance, it creates the singleton if none exists yet. With the default 0.99 the
            /// force loses 1% per step.
            /// </summary>
            public Force(Vector3 f, uint objId)
                : this(f, objId, Engine.GetInstance().AirFriction)
            { }

            /// <summary>
            /// Compares squared lengths, so this force is negligible when the other one is more
            /// than 1000 times longer (squared ratio above 10^6). Example: this length 0.5 against
            /// 600 gives squares 0.25 and 360000, a ratio of 1.44e6, so the result is true. A
            /// zero-length force is always negligible.
            /// </summary>
            public bool IsNegligibleFor(Force f)
            {
                float f_len = f.f.LengthSquared();
                float this_len = this.f.LengthSquared();

                // Checked before the division so this_len is never zero below.
                if(this.f.LengthSquared() == 0)
                    return true;

                return f_len / this_len > 1000000f;
            }

            /// <summary>
            /// Returns true as soon as any force in the list outweighs this one by the factor
            /// above, and false for an empty list. The list is normally the owner's own, so this
            /// force is also compared with itself. That ratio is 1 and never counts, except for a
            /// zero-length force, which is caught by the zero check.
            /// </summary>
            public bool IsNegligibleFor(List<Force> forces)
            {
                foreach(Force f in forces)
                {
                    if(IsNegligibleFor(f))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// The producer id that drives every lookup, merge and removal in PhysicEntity. The
            /// setter lets SetGravity rewrite it.
            /// </summary>
            public uint ObjId
            {
                get { return objId; }
                set { objId = value; }
            }
        }

        /// <summary>
        /// One body's physics state. It holds a model-space OBB for the whole model and one per
        /// mesh, its pose, its material values and its forces. The pose is kept apart from the
        /// boxes, and Transform combines them into a world matrix on request.
        /// </summary>
        protected class PhysicEntity
        {
            /// <summary>
            /// Wraps one mesh's OBB. The OBB is built with a zero position, zero rotation and unit
            /// scale plus the mesh's absolute parent-bone matrix, so it lies in model space.
            /// </summary>
            protected class MeshBBRegistry
            {
                protected OBB meshBB;

                public MeshBBRegistry(ModelMesh mesh, Vector3 pos, Vector3 rot, Vector3 scale, Matrix parentTransform)
                {
                    meshBB = OBB.CreateFromMesh(mesh, pos, rot, scale, parentTransform);
                }

                public OBB MeshBB
                {
                    get { return meshBB; }
                    set { meshBB = value; }
                }
            }


            protected uint id;
            protected OBB modelBB;
            protected List<MeshBBRegistry> meshesBB;
            protected bool isFloor;

            /// <summary>
            /// Material values read by Bounce2D: the body's own elasticity shapes its rebound, and
            /// the other body's friction and absorption are applied to it.
            /// </summary>
            protected float elasticity;
            protected float colFriction;
            protected float normAbsorption;

            protected float mass;

            protected Vector3 pos;
            protected Vector3 rot;
            protected Vector3 scale;

            /// <summary>
            /// Every velocity contribution. Lookups take the first match by ObjId, so the order
            /// matters when ids repeat.
            /// </summary>
            protected List<Force> forces;
            protected bool isInEquilibrium = false;

            /// <summary>
            /// The absolute bone transforms must be copied before the mesh loop, because each mesh
            /// box reads its parent bone's matrix by index. The default material is elasticity 0.9,
            /// friction 0.2 and absorption 0.2. The force list starts empty, so gravity acts only
            /// after SetGravity or ResetForces adds it.
            /// </summary>
            public PhysicEntity(uint id, Model model, Vector3 pos, Vector3 rot, Vector3 scale, float weight)
            {
                Matrix[] bonesTransforms = new Matrix[model.Bones.Count];
                this.id = id;

                model.CopyAbsoluteBoneTransformsTo(bonesTransforms);

                this.pos = pos;
                this.rot = rot;
                this.scale = scale;
                this.mass = weight;

                isFloor = false;

                elasticity = 0.9f;
                colFriction = 0.2f;
                normAbsorption = 0.2f;

                meshesBB = new List<MeshBBRegistry>(model.Meshes.Count);
                for(int i = 0; i < model.Meshes.Count; i++)
                    meshesBB.Add(new MeshBBRegistry(model.Meshes[i], Vector3.Zero, Vector3.Zero, Vector3.One, bonesTransforms[model.Meshes[i].ParentBone.Index]));

                modelBB = OBB.CreateFromModel(model, Vector3.Zero, Vector3.Zero, Vector3.One, Matrix.Identity);

                forces = new List<Force>();
            }

            /// <summary>
            /// Mass 0 makes ApplyGravity return a zero vector for this body.
            /// </summary>
            public PhysicEntity(uint id, Model model, Vector3 pos, Vector3 rot, Vector3 scale)
                : this(id, model, pos, rot, scale, 0)
            { }

            /// <summary>
            /// Puts back a pose and refills the force list in place with the given Force objects
            /// themselves. IsColliding passes copies from SaveEntitiesInfo, so the objects changed
            /// during the trial step are dropped from the body.
            /// </summary>
            public void RestoreInfo(Vector3 pos, Vector3 rot, Vector3 scale, List<Force> forces)
            {
                this.pos = pos;
                this.rot = rot;
                this.scale = scale;

                this.forces.Clear();
                foreach(Force f in forces)
                {
                    this.forces.Add(f);
                }
            }

            /// <summary>
            /// Position is advanced with the forces as they were before this step's decay, and only
            /// then are the forces attenuated. Reversing that order would move the body by
            /// already-shrunk velocities.
            /// </summary>
            public void Update(Engine physics, GameTime nextTime)
            {
                float deformationCoef = 0.1f + (elasticity + 1) * (elasticity + 1);

                Vector3 totalVelocity = Vector3.Zero;
                List<int> forceToDelete = new List<int>();
                Force f;

                foreach(Force force in forces)
                {
                    totalVelocity += force.f;
                }

                // The whole elapsed time is used, so a frame of 16 ms moves pos by
                // totalVelocity * 0.016.
                pos += totalVelocity * (float)nextTime.ElapsedGameTime.TotalMilliseconds / 1000f;

                // For example, f = (10,0,0) with attenuation 0.99 becomes (9.9,0,0). Gravity keeps
                // the value written by SetGravity or ResetForces.
                for(int i = 0; i < forces.Count; ++i)
                {
                    f = forces[i];

                    if(f.ObjId != IDGenerator.GRAVITY_ID)//gravity use update
                    {
                        f.f *= f.attenuation;

                        // RemoveAt shifts the next force into slot i, so i steps back to visit it.
                        if(f.IsNegligibleFor(forces))
                            forces.RemoveAt(i--);
                    }
                }
            }

            /// <summary>
            /// Linear search by producer id that stops at the first match.
            /// </summary>
            public bool HasForce(uint id)
            {
                foreach(Force f in forces)
                    if(f.ObjId == id)
                        return true;

                return false;
            }

            public void AddForce(Force f)
            {
                forces.Add(f);
            }

            /// <summary>
            /// Returns the first force with that producer id, or null when there is none.
            /// </summary>
            public Force GetForce(uint id)
            {
                foreach(Force f in forces)
                    if(f.ObjId == id)
                        return f;

                return null;
            }

            /// <summary>
            /// Sets res to null before searching, so it is null whenever the method returns false.
            /// </summary>
            public bool TryGetForce(uint id, out Force res)
            {
                res = null;

                foreach(Force f in forces)
                    if(f.ObjId == id)
                    {
                        res = f;
                        return true;
                    }

                return false;
            }

            /// <summary>
            /// UseGravity has to be read before Clear, since it is computed by searching this list.
            /// Gravity is then rebuilt from the current mass and g with attenuation 1.
            /// </summary>
            public void ResetForces()
            {
                bool gForceExists = UseGravity;

                Engine physics = Engine.GetInstance();

                forces.Clear();

                if(gForceExists)
                    forces.Add(new Force(physics.ApplyGravity(mass), IDGenerator.GRAVITY_ID, 1));
            }

            /// <summary>
            /// Matches a force with the same id whose component sum lies within 0.01/AirFriction of
            /// the given one's. With AirFriction 0.99 the tolerance is about 0.0101. Only sums are
            /// compared, so (1,0,0) and (0,1,0) match each other.
            /// </summary>
            public bool TryGetSameForce(Force f, out Force res)
            {
                Engine physics = Engine.GetInstance();
                float accuracyVal = 0.01f / physics.AirFriction;

                res = null;
                foreach(Force f2 in forces)
                    if(f2.ObjId == f.ObjId && System.Math.Abs((f2.f.X + f2.f.Y + f2.f.Z) - (f.f.X + f.f.Y + f.f.Z)) < accuracyVal)
                    {
                        res = f2;
                        return true;
                    }

                return false;
            }

            /// <summary>
            /// Adds f into the first force with the same id. When no force has that id, nothing is
            /// added.
            /// </summary>
            public void MergeForce(Force f)
            {
                foreach(Force f2 in forces)
                    if(f2.ObjId == f.ObjId)
                    {
                        f2.f += f.f;
                        return;
                    }
            }

            /// <summary>
            /// True when every force except those tagged exceptId has attenuation 1 within
            /// float.Epsilon. An empty list gives true.
            /// </summary>
            public bool AreAllForceConst(uint exceptId)
            {
                foreach(Force f in forces)
                {
                    if(f.ObjId != exceptId && (System.Math.Abs(f.attenuation - 1f) > float.Epsilon))
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Also changes gravity's attenuation, although Update ignores attenuation for gravity.
            /// </summary>
            public void SetAllForce(float attenuation)
            {
                foreach(Force f in forces)
                    f.attenuation = attenuation;
            }

            /// <summary>
            /// Removes forces with the given producer id. For GRAVITY_ID it returns after the first
            /// one removed.
            /// </summary>
            public void RemoveAllForce(uint id)
            {
                for(int i = 0; i < forces.Count; ++i)
                    if(forces[i].ObjId == id)
                    {
                        forces.RemoveAt(i);

                        if(id == IDGenerator.GRAVITY_ID)
                            return;//only 1 gravity force
                    }
            }

            /// <summary>
            /// Writes a debug dump through the shared Printer: a header with the id and position,
            /// each force with its attenuation, and then their sum.
            /// </summary>
            public void Print()
            {
                Tools.Printer p = Tools.Printer.GetInstance();

                p.Print(id + " ---------------------------" + pos);

                p.Print("  nbForces: " + forces.Count);
                foreach(Force f in forces)
                    p.Print("  " + f.ObjId + " Force: " + f.f + " (" + f.attenuation + ")");

                p.Print("  Total: " + TotalVelocity);
            }

            /// <summary>
            /// The same force listing as Print, with each line prefixed by the body id.
            /// </summary>
            public void LogForces()
            {
                Tools.Printer.GetInstance().Print(id + " nbForces: " + forces.Count);
                foreach(Force f in forces)
                    Tools.Printer.GetInstance().Print(id + "." + f.ObjId + " Force: " + f.f + " (" + f.attenuation + ")");
            }

            public bool IsInEquilibrium
            {
                get { return isInEquilibrium; }
                set { isInEquilibrium = value; }
            }

            public float ColFriction
            {
                get { return colFriction; }
                set { colFriction = value; }
            }

            public float NormAbsorbtion
            {
                get { return normAbsorption; }
                set { normAbsorption = value; }
            }

            /// <summary>
            /// The setter swaps the list reference, whereas RestoreInfo refills the current list.
            /// </summary>
            public List<Force> Forces
            {
                get { return forces; }
                set { forces = value; }
            }

            public uint Id
            {
                get { return id; }
            }

            public OBB ModelBB
            {
                get { return modelBB; }
                set { modelBB = value; }
            }

            public int NbMeshes
            {
                get { return meshesBB.Count; }
            }

            /// <summary>
            /// The index follows model.Meshes order, as the constructor filled meshesBB.
            /// </summary>
            public OBB GetMeshBB(int i)
            {
                return meshesBB[i].MeshBB;
            }

            /// <summary>
            /// Derived from whether a gravity force is in the list. No separate flag is kept.
            /// </summary>
            public bool UseGravity
            {
                get { return HasForce(IDGenerator.GRAVITY_ID); }
            }

            public float Mass
            {
                get { return mass; }
                set { mass = value; }
            }

            public Vector3 Pos
            {
                get { return pos; }
                set { pos = value; }
            }

            public Vector3 Rot
            {
                get { return rot; }
                set { rot = value; }
            }

            public Vector3 Scale
            {
                get { return scale; }
                set { scale = value; }
            }

            /// <summary>
            /// The same sum Update uses for displacement, in units per second. It is zero when
            /// there are no forces.
            /// </summary>
            public Vector3 TotalVelocity
            {
                get
                {
                    Vector3 res = Vector3.Zero;
                    foreach(Force f in forces)
                    {
                        res += f.f;
                    }

                    return res;
                }
            }

            /// <summary>
            /// Scale first, then rotation (yaw on Y, pitch on X, roll on Z), then translation,
            /// applied in that order to row vectors.
            /// </summary>
            public Matrix Transform
            {
                get
                {
                    return Matrix.CreateScale(scale) * Matrix.CreateFromYawPitchRoll(rot.Y, rot.X, rot.Z) * Matrix.CreateTranslation(pos);
                }
            }

            public bool IsFloor
            {
                get { return isFloor; }
                set { isFloor = value; }
            }

            public float Elasticity
            {
                get { return elasticity; }
                set { elasticity = value; }
            }
        }

        /// <summary>
        /// Spatial split over two of the three axes, chosen by the dimension indexes. A leaf holds
        /// up to MAX_ENTITIES bodies, and on overflow it splits into four quadrants, unless it lies
        /// MAX_DEPTH levels below the root: there it keeps every body it gets.
        /// </summary>
        protected class QuadTree
        {
            protected static readonly uint MAX_ENTITIES = 4;
            protected static readonly uint MAX_DEPTH = 4;

            /// <summary>
            /// Select which Vector3 components (0 X, 1 Y, 2 Z) act as this tree's 2D x and y.
            /// </summary>
            protected readonly uint X_DIM_IND;
            protected readonly uint Y_DIM_IND;
            protected readonly uint Z_DIM_IND;

            protected QuadTree[] children;
            protected QuadTree parent;
            protected uint depth;

            protected float xMin, xMax;
            protected float yMin, yMax;
            /// <summary>
            /// The split point shared by the quadrant index, the circle test and the interval test.
            /// </summary>
            protected Vector2 center;

            protected List<PhysicEntity> entities;

            /// <summary>
            /// The assert keeps both indexes below 3 and distinct. The root has depth 0, and each
            /// child is one deeper than its parent.
            /// </summary>
            public QuadTree(uint xDimInd, uint yDimInd, float xMin, float xMax, float yMin, float yMax, QuadTree parent)
            {
                System.Diagnostics.Debug.Assert(xDimInd >= 0 && xDimInd < 3 && yDimInd >= 0 && yDimInd < 3 && xDimInd != yDimInd);

                this.X_DIM_IND = xDimInd;
                this.Y_DIM_IND = yDimInd;
                // Bitwise complement of the OR of the two indexes. It is stored but never read.
                this.Z_DIM_IND = ~(xDimInd | yDimInd);

                children = null;
                this.entities = new List<PhysicEntity>();

                this.xMin = xMin;
                this.xMax = xMax;
                this.yMin = yMin;
                this.yMax = yMax;

                center = new Vector2((xMin + xMax) / 2f, (yMin + yMax) / 2f);
                this.parent = parent;
                this.depth = parent == null ? 0 : parent.depth + 1;
            }

            /// <summary>
            /// A leaf with fewer than MAX_ENTITIES bodies, or one already at MAX_DEPTH, stores the
            /// body. A full leaf above that depth builds four children, pushes its bodies down and
            /// empties itself. The second block, separate from the first, then routes the new body
            /// into the children. A body that spans several quadrants is added to each of them.
            /// </summary>
            public void Add(PhysicEntity ent)
            {
                if(children == null)
                {
                    if(entities.Count >= MAX_ENTITIES && depth < MAX_DEPTH)
                    {
                        children = new QuadTree[4];

                        for(int i = 0; i < 4; ++i)
                        {
                            // Bit 1 of i picks the right half, and bit 0 picks the lower y half.
                            // So 0 is left-upper, 1 left-lower, 2 right-upper and 3 right-lower,
                            // matching the isInArea order.
                            float xMin = ((i & 2) >> 1) == 1 ? center.X : this.xMin;
                            float xMax = ((i & 2) >> 1) == 1 ? this.xMax : center.X;
                            float yMin = (i & 1) == 1 ? this.yMin : center.Y;
                            float yMax = (i & 1) == 1 ? center.Y : this.yMax;

                            children[i] = new QuadTree(X_DIM_IND, Y_DIM_IND, xMin, xMax, yMin, yMax, this);
                        }

                        foreach(PhysicEntity e in entities)
                        {
                            bool[] isInArea = GetAreaIndexes(e);

                            for(int i = 0; i < isInArea.Length; ++i)
                                if(isInArea[i])
                                    children[i].Add(e);
                        }

                        entities.Clear();
                    }
                    else
                    {
                        entities.Add(ent);
                    }
                }

                if(children != null)
                {
                    bool[] isInArea = GetAreaIndexes(ent);

                    for(int i = 0; i < isInArea.Length; ++i)
                        if(isInArea[i])
                            children[i].Add(ent);
                }
            }

            /// <summary>
            /// An inner node descends only into the quadrants computed from the body's current
            /// pose. The pose must therefore be the one used when the body was added, or the same
            /// leaves are not reached.
            /// </summary>
            public void Delete(PhysicEntity ent)
            {
                if(children == null)
                {
                    for(int i = 0; i < entities.Count; i++)//car entity box et ent.entityBox similaire mais pas tout le temps la meme ref
                    {
                        if(entities[i].Id == ent.Id)
                            entities.RemoveAt(i);
                    }
                }
                else
                {
                    bool[] isInArea = GetAreaIndexes(ent);

                    for(int i = 0; i < isInArea.Length; ++i)
                        if(isInArea[i])
                            children[i].Delete(ent);
                }
            }

            /// <summary>
            /// Projects the model OBB's corners through the body's transform onto the tree's plane,
            /// then marks every quadrant around center that the footprint touches. A near-square
            /// footprint tries the circle test first and returns early if it reaches all four
            /// quadrants. Otherwise the corner quadrants are added on top of the circle marks, and
            /// the edge test runs when two or three quadrants are marked.
            /// </summary>
            private bool[] GetAreaIndexes(PhysicEntity ent)
            {
                Matrix entityTransform = Matrix.CreateScale(ent.Scale) * Matrix.CreateFromYawPitchRoll(ent.Rot.Y, ent.Rot.X, ent.Rot.Z) * Matrix.CreateTranslation(ent.Pos);
                Vector2[] transformedCorners = Collision.GetTransformedCorners2D(ent.ModelBB.Corners, entityTransform, X_DIM_IND, Y_DIM_IND);

                Vector2 rectCenter = Collision.GetCenter(transformedCorners);
                float width = Collision.GetWidth(transformedCorners);
                float height = Collision.GetHeight(transformedCorners);
                // Always at least 1. For example, a 4 by 3 footprint gives 1.33 and uses the
                // circle test, while 6 by 2 gives 3 and skips it.
                float ratio = width > height ? (width / height) : (height / width);

                int nbCornersInArea = 0;
                bool[] isInArea = new bool[]
                                    {
                                        false,//left   |  up
                                        false,//left   |  down
                                        false,//right  |  up
                                        false//right  |  down
                                    };

                if(ratio < 2)//Can treat entity as a circle
                {
                    GetAreaNextToCenter(rectCenter, transformedCorners, ref isInArea);
                    if(isInArea.All(area => area == true))
                        return isInArea;
                }

                GetCornersArea(transformedCorners, rectCenter, ref isInArea);

                // Counts marked quadrants, not corners. A count of 1 means one quadrant holds
                // everything, and 4 means all are covered, so neither needs the edge test.
                nbCornersInArea = isInArea.Count(area => area == true); // number of corners
                if(nbCornersInArea == 2 || nbCornersInArea == 3)
                    GetAreaOBBTest(transformedCorners, ref isInArea);

                return isInArea;
            }

            /// <summary>
            /// Uses the smaller full extent as the radius. Near the split point every quadrant is
            /// marked; otherwise the own quadrant is marked, plus each neighbour whose split line
            /// lies within the radius. Example: split (0,0), center (3,-1) and extents 2 and 4 give
            /// radius 2 and quadrant 3. The vertical line is 3 away, so quadrant 1 is not marked.
            /// The horizontal line is 1 away, so quadrant 2 is.
            /// </summary>
            private void GetAreaNextToCenter(Vector2 rectCenter, Vector2[] transformedCorners, ref bool[] isInArea)
            {
                float smallestRadius = Math.Min(Collision.GetHeight(transformedCorners), Collision.GetWidth(transformedCorners));

                Vector2 rectCenterUpAxis = new Vector2(rectCenter.X, center.Y);
                Vector2 rectCenterRightAxis = new Vector2(center.X, rectCenter.Y);

                // The quadrant of the center: bit 1 for the right half, bit 0 for the lower half.
                uint area = (uint)(((rectCenter.X > center.X ? 1 : 0) << 1) | (rectCenter.Y < center.Y ? 1 : 0));
                // areaH flips bit 1 to get the neighbour across the vertical line, and areaV flips
                // bit 0 for the one across the horizontal line. For example, area 2 gives areaH 0
                // and areaV 3.
                uint areaH = (~area & 2) | (area & 1);
                uint areaV = (~area & 1) | (area & 2);

                uint areaHV = ~area;

                if(Vector2.Distance(rectCenter, center) < smallestRadius)
                {
                    for(int i = 0; i < 4; i++)
                        isInArea[i] = true;
                }
                else
                {
                    isInArea[area] = true;
                    isInArea[areaH] = Vector2.Distance(rectCenter, rectCenterRightAxis) < smallestRadius;
                    isInArea[areaV] = Vector2.Distance(rectCenter, rectCenterUpAxis) < smallestRadius;
                }
            }

            /// <summary>
            /// Uses the same bit encoding as GetAreaNextToCenter. A corner exactly on center.X
            /// counts as left, and one exactly on center.Y counts as upper.
            /// </summary>
            private void GetCornersArea(Vector2[] corners, Vector2 rectCenter, ref bool[] isInArea)
            {
                foreach(Vector2 p in corners)
                {
                    uint area = (uint)(((p.X > center.X ? 1 : 0) << 1) | (p.Y < center.Y ? 1 : 0));
                    isInArea[area] = true;
                }
            }

            /// <summary>
            /// Each quadrant with no corner is marked first and then unmarked if any of four
            /// projection axes separates it from the footprint. The axes are two directions between
            /// footprint corners and the two unit axes. A quadrant stays marked only when the
            /// intervals overlap on all of them.
            /// </summary>
            private void GetAreaOBBTest(Vector2[] corners, ref bool[] isInArea)
            {
                List<int> cornersInAreas = new List<int>();
                List<int> notCornersInAreas = new List<int>();
                int i;
                for(i = 0; i < 4; ++i)
                {
                    if(isInArea[i])
                        cornersInAreas.Add(i);
                    else
                        notCornersInAreas.Add(i);
                }

                // Two quadrants that share a side (indexes equal on one of the 2 bits) hold the
                // whole box, so only two opposite quadrants need the test.
                if(cornersInAreas.Count == 2 && ((~(cornersInAreas[0] ^ cornersInAreas[1]) & 3) != 0))//equal (at 2 bits)
                    return;

                // The unit axes are the quadrant's own edge normals, because a quadrant is
                // axis-aligned.
                Vector2[] dirs = new Vector2[]
                {
                    corners[2] - corners[0],//horiz
                    corners[2] - corners[3],//vert

                    Vector2.UnitX,//horiz
                    Vector2.UnitY//vert
                };

                float cornersMin = 0, cornersMax = 0;
                foreach(int area in notCornersInAreas)
                {
                    isInArea[area] = true;
                    foreach(Vector2 dir in dirs)
                    {
                        Collision.GetInterval(corners, dir, out cornersMin, out cornersMax);

                        float areaMin, areaMax;
                        GetInterval(center, area, dir, out areaMin, out areaMax);

                        // Disjoint intervals on any one axis prove no overlap, so the remaining
                        // axes are skipped. For example, a footprint projected to [2,5] against a
                        // quadrant spanning up to 0 is separated.
                        if(cornersMax < areaMin || areaMax < cornersMin)
                        {
                            isInArea[area] = false;
                            break;
                        }
                    }
                }

            }

            /// <summary>
            /// Builds the quadrant as an unbounded box that reaches from the split point to
            /// infinity. A clear bit 1 gives x from -inf to center.X, and a clear bit 0 gives y
            /// from center.Y to +inf. The interval is then projected onto axis. The loop alternates
            /// x between min and max, and takes y min for i 0 and 1 and y max for 2 and 3.
            /// </summary>
            private void GetInterval(Vector2 center, int area, Vector2 axis, out float min, out float max)
            {
                Vector2[] boxCorners = new Vector2[4];

                float xMin = ((area & 2) == 0) ? float.NegativeInfinity : center.X;
                float xMax = ((area & 2) == 0) ? center.X : float.PositiveInfinity;
                float yMin = ((area & 1) == 0) ? center.Y : float.NegativeInfinity;
                float yMax = ((area & 1) == 0) ? float.PositiveInfinity : center.Y;

                for(int i = 0; i < 4; ++i)
                {
                    float x = (i % 2 == 0) ? xMin : xMax;
                    float y = (i % 4 >= 2) ? yMax : yMin;
                    boxCorners[i] = new Vector2(x, y);
                }

                min = 0;
                max = 0;
                Collision.GetInterval(boxCorners, axis, out min, out max);
            }

            /// <summary>
            /// Recurses down to the leaves. Each leaf refreshes its stored poses from ents and then
            /// tests its pairs. ents must hold every stored id, because the indexer throws
            /// KeyNotFoundException for a missing key.
            /// </summary>
            public void Update(Dictionary<uint, PhysicEntity> ents)
            {
                if(children == null)
                {
                    UpdateTransformation(ents);
                    UpdateCollisions(ents);
                }
                else
                {
                    foreach(QuadTree qt in children)
                        qt.Update(ents);
                }
            }

            /// <summary>
            /// Copies position, rotation and scale from the dictionary's body when any of them
            /// differ. When the stored object is the dictionary's own instance, the equality test
            /// is always true and the body is skipped.
            /// </summary>
            private void UpdateTransformation(Dictionary<uint, PhysicEntity> ents)
            {
                foreach(PhysicEntity ent in entities)
                {
                    PhysicEntity newEnt = ents[ent.Id];
                    if(newEnt.Pos == ent.Pos && newEnt.Rot == ent.Rot && newEnt.Scale == ent.Scale)
                        continue;

                    ent.Pos = newEnt.Pos;
                    ent.Rot = newEnt.Rot;
                    ent.Scale = newEnt.Scale;

                    bool[] isInArea = GetAreaIndexes(ent);   //obten indexes qui contiennent l'entité
                    for(int i = 0; i < isInArea.Count(); ++i)//pour chaque
                    {
                        if(isInArea[i] && children != null)//si l'entité est dans l'aire j
                        {
                            // UpdateTransformation runs only on leaves, which have no quadrants to
                            // delete from, so there the body just keeps its new transform.
                            children[i].Delete(ent);      //l'enleve de l'aire j
                        }
                    }

                    if(isInArea.Count() == 0)
                    {
                        parent.Add(ent);     //la remet dans le parent
                        entities.Remove(ent);//l'enleve de l'aire courante
                    }
                }
            }

            /// <summary>
            /// Tests each unordered pair in the leaf once, since j starts after i. A leaf with
            /// fewer than two bodies does no tests. A zero axis from GetIntersectionAxis2D means
            /// the two footprints do not intersect.
            /// </summary>
            private void UpdateCollisions(Dictionary<uint, PhysicEntity> ents)
            {
                for(int i = 0; i < entities.Count() - 1; i++)
                {
                    for(int j = i + 1; j < entities.Count(); j++)
                    {
                        PhysicEntity ent1 = entities[i], ent2 = entities[j];
                        OBB entity1bb = entities[i].ModelBB;
                        OBB entity2bb = entities[j].ModelBB;

                        Vector2 axis = entity1bb.GetIntersectionAxis2D(entity2bb, ent1.Transform, ent2.Transform, X_DIM_IND, Y_DIM_IND);

                        if(axis != Vector2.Zero)
                            throw new NotImplementedException();
                    }
                }
            }
        }


        /// <summary>
        /// The single engine, created lazily by GetInstance or GetDebugInstance.
        /// </summary>
        private static Engine instance = null;

        /// <summary>
        /// Gravitational acceleration, 9.81 by default. ApplyGravity negates it along Y.
        /// </summary>
        protected float g;
        protected float fluidDensity;
        /// <summary>
        /// The default attenuation for new forces. Bounce2D also scales incoming velocities by it.
        /// </summary>
        protected float airFriction;

        /// <summary>
        /// Choose the 2D plane for collision, width and height queries. SwitchPlane toggles them.
        /// </summary>
        protected uint xDimInd;
        protected uint yDimInd;
        protected uint zDimInd;

        /// <summary>
        /// Parsed trajectory equations keyed by their text, filled lazily by Move so each text is
        /// parsed once.
        /// </summary>
        protected Dictionary<string, GeneralEquation> eqs_;

        /// <summary>
        /// Every body, keyed by a caller-chosen id. Most public methods silently do nothing for an
        /// unknown id.
        /// </summary>
        protected Dictionary<uint, PhysicEntity> entities;

        protected QuadTree xzTree;
        protected QuadTree yzTree;

        /// <summary>
        /// Stays null until GetDebugInstance, and IsDebugEnabled can only become true once it is
        /// set.
        /// </summary>
        private Display displayDbg_ = null;
        protected bool isDebugEnabled_ = false;

        public void ResetForces(uint id)
        {
            PhysicEntity e;

            if(entities.TryGetValue(id, out e))
                e.ResetForces();
        }

        /// <summary>
        /// Returns the part of the model's axis-aligned box that lies below waterLvl on Y. All eight
        /// corners are transformed, so a rotated box is still bounded from min to max.
        /// </summary>
        public BoundingBox GetImmergedVolume(Model model, Vector3 pos, Vector3 rot, Vector3 scale, float waterLvl)
        {
            BoundingBox b = GetModelBoundingBox(model);
            // Rotates X, then Y, then Z. PhysicEntity.Transform uses yaw-pitch-roll, so the same
            // rot gives a different orientation here.
            Matrix m = Matrix.CreateScale(scale)
                     * Matrix.CreateRotationX(rot.X)
                     * Matrix.CreateRotationY(rot.Y)
                     * Matrix.CreateRotationZ(rot.Z)
                     * Matrix.CreateTranslation(pos);

            b = BoundingBox.CreateFromPoints(new OBB(b).Corners.Select(c => Vector3.Transform(c, m)));

            // Example: a box spanning Y from -2 to 3 with waterLvl 0 returns Y from -2 to 0. A box
            // wholly above the water returns a zero-size box, which ApplyBuoyancy turns into no
            // force.
            if(b.Min.Y > waterLvl)  //tout au dessus possible
                return new BoundingBox(Vector3.Zero, Vector3.Zero);
            else if(b.Max.Y < waterLvl)//tout dans l'eau possible
                return b;
            else //moitié dans moitié pas
                return new BoundingBox(b.Min, new Vector3(b.Max.X, waterLvl, b.Max.Z));
        }
        /// <summary>
        /// Treats the water surface as Y = 0.
        /// </summary>
        public BoundingBox GetImmergedVolume(Model model, Vector3 pos, Vector3 rot, Vector3 scale)
        {
            return GetImmergedVolume(model, pos, rot, scale, 0f);
        }

        /// <summary>
        /// Example: weight 2 with g 9.81 gives (0,-19.62,0), which is used directly as a velocity
        /// force.
        /// </summary>
        protected Vector3 ApplyGravity(float weight)
        {
            return weight * new Vector3(0, -g, 0);
        }

        /// <summary>
        /// Box volume over 1e6, times density and g, pointing up. Example: 100 by 100 by 100 gives
        /// 1e6, then 1 × 1.2 × 9.81 = 11.772. An empty box gives 0.
        /// </summary>
        protected Vector3 ApplyBuoyancy(BoundingBox immergedVol)
        {
            float immergedVolArea = (immergedVol.Max.X - immergedVol.Min.X) * (immergedVol.Max.Y - immergedVol.Min.Y) * (immergedVol.Max.Z - immergedVol.Min.Z); // cm3 
            return new Vector3(0, (immergedVolArea / 1000000) * fluidDensity * g, 0);
        }

        /// <summary>
        /// Example: weight 2 with the box above gives 11.772 - 19.62 = -7.848 on Y.
        /// </summary>
        public Vector3 ApplyLaws(float weight, BoundingBox immergedVol)
        {
            return ApplyBuoyancy(immergedVol) + ApplyGravity(weight);
        }

        /// <summary>
        /// The assert runs only in debug builds. Changing g does not update gravity forces already
        /// on bodies; SetGravity(id, true) refreshes them.
        /// </summary>
        public float Gravity
        {
            get { return g; }
            set
            {
                System.Diagnostics.Debug.Assert(value >= 0);
                g = value;
            }
        }

        /// <summary>
        /// Reads and writes the fluid density used by ApplyBuoyancy, not a force.
        /// </summary>
        public float Buoyancy
        {
            get { return fluidDensity; }
            set
            {
                System.Diagnostics.Debug.Assert(value >= 0);
                fluidDensity = value;
            }
        }

        /// <summary>
        /// Sets the defaults: g 9.81, density 1.2, air friction 0.99, the XY plane, and empty
        /// tables.
        /// </summary>
        private Engine(float xMin, float xMax, float yMin, float yMax, float zMin, float zMax)
        {
            eqs_ = new Dictionary<string, GeneralEquation>();
            g = 9.81f;
            fluidDensity = 1.2f;
            airFriction = 0.99f;

            this.xDimInd = 0;//X
            this.yDimInd = 1;//Y
            this.zDimInd = 2;//Z

            entities = new Dictionary<uint, PhysicEntity>();
        }

        /// <summary>
        /// Each shorter overload fills the missing trailing bounds, minimums with -1000 and
        /// maximums with 1000, and forwards to the full constructor.
        /// </summary>
        private Engine(float xMin, float xMax, float yMin, float yMax, float zMin)
            : this(xMin, xMax, yMin, yMax, zMin, 1000)
        { }

        private Engine(float xMin, float xMax, float yMin, float yMax)
            : this(xMin, xMax, yMin, yMax, -1000, 1000)
        { }

        private Engine(float xMin, float xMax, float yMin)
            : this(xMin, xMax, yMin, 1000, -1000, 1000)
        { }

        private Engine(float xMin, float xMax)
            : this(xMin, xMax, -1000, 1000, -1000, 1000)
        { }

        private Engine(float xMin)
            : this(xMin, 1000, -1000, 1000, -1000, 1000)
        { }

        private Engine()
            : this(-1000, 1000, -1000, 1000, -1000, 1000)
        { }

        /// <summary>
        /// Creates the engine on first use and returns the same object afterwards. Force's
        /// two-argument constructor and ResetForces reach the engine through here.
        /// </summary>
        public static Engine GetInstance()
        {
            if(instance == null)
                instance = new Engine();


            return instance;
        }
        /// <summary>
        /// The Display is built only the first time, so later device and content arguments are
        /// ignored. It has to be assigned before IsDebugEnabled is set, because the setter refuses
        /// true while the display is null.
        /// </summary>
        public static Engine GetDebugInstance(GraphicsDevice gfxDevice, ContentManager contentMng)
        {
            if(instance == null)
                instance = new Engine();

            if(instance.displayDbg_ == null)
            {
                instance.displayDbg_ = new Display(gfxDevice, contentMng);
                instance.IsDebugEnabled = true;
            }

            return instance;
        }

        /// <summary>
        /// Appends the state of ent1 and then ent2. Forces are copied into new Force objects, so
        /// the trial step's in-place decay cannot reach the saved ones. forces[0] and forces[1] are
        /// written by fixed index, so the lists must be empty on entry. Nothing happens if either
        /// id is missing.
        /// </summary>
        protected void SaveEntitiesInfo(uint id1, uint id2,
                                        ref List<Vector3> pos, ref List<Vector3> rot, ref List<Vector3> scale,
                                        ref List<List<Force>> forces)
        {
            PhysicEntity ent1, ent2;
            if(!(entities.TryGetValue(id1, out ent1) && entities.TryGetValue(id2, out ent2)))
                return;

            pos.Add(ent1.Pos);
            rot.Add(ent1.Rot);
            scale.Add(ent1.Scale);

            forces.Add(new List<Force>());

            foreach(Force force in ent1.Forces)
            {
                forces[0].Add(new Force(force.f, force.ObjId, force.attenuation));
            }

            pos.Add(ent2.Pos);
            rot.Add(ent2.Rot);
            scale.Add(ent2.Scale);

            forces.Add(new List<Force>());

            foreach(Force force in ent2.Forces)
            {
                forces[1].Add(new Force(force.f, force.ObjId, force.attenuation));
            }
        }

        /// <summary>
        /// Tests where the two bodies would be after one step, not where they are now. Afterwards
        /// the poses are restored, and the force lists hold the saved copies. Any Force reference
        /// taken before the call, such as from GetForce, is therefore no longer part of the body.
        /// </summary>
        public bool IsColliding(uint id1, uint id2, GameTime nextTime)
        {
            List<Vector3> posTab = new List<Vector3>();
            List<Vector3> rotTab = new List<Vector3>();
            List<Vector3> scaleTab = new List<Vector3>();
            List<List<Force>> forcesTab = new List<List<Force>>();

            PhysicEntity ent1, ent2;
            if(!(entities.TryGetValue(id1, out ent1) && entities.TryGetValue(id2, out ent2)))
                return false;

            //saving
            SaveEntitiesInfo(id1, id2, ref posTab, ref rotTab, ref scaleTab, ref forcesTab);

            //calc next state
            ent1.Update(this, nextTime);
            ent2.Update(this, nextTime);

            //collision intersect
            Vector2 axis = ent1.ModelBB.GetIntersectionAxis2D(ent2.ModelBB, ent1.Transform, ent2.Transform, xDimInd, yDimInd);

            //restore
            ent1.RestoreInfo(posTab[0], rotTab[0], scaleTab[0], forcesTab[0]);
            ent2.RestoreInfo(posTab[1], rotTab[1], scaleTab[1], forcesTab[1]);

            return axis != Vector2.Zero;
        }

        /// <summary>
        /// Advances every body using only its forces. Collisions are checked separately through
        /// IsColliding and Bounce2D.
        /// </summary>
        public void Update(GameTime nextTime)
        {
            foreach(PhysicEntity ent in entities.Values)
            {
                ent.Update(this, nextTime);
            }
        }

        /// <summary>
        /// Any pair other than (0,1) is treated as the second plane and switched back to (0,1).
        /// zDimInd is left unchanged.
        /// </summary>
        public void SwitchPlane()
        {
            if(xDimInd == 0 && yDimInd == 1)//if XY Plane
            {
                xDimInd = 0;
                yDimInd = 2;//to ZX Plane
            }
            else//Plane ZX
            {
                xDimInd = 0;
                yDimInd = 1;//to XY Plane
            }
        }
        public float AirFriction
        {
            get { return airFriction; }
            set { airFriction = value; }
        }
        /// <summary>
        /// Turning debug off always takes effect. Turning it on is ignored until a Display exists.
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return isDebugEnabled_; }
            set
            {
                if(value == false || displayDbg_ != null)
                    isDebugEnabled_ = value;
            }
        }
        /// <summary>
        /// The range assert runs only in debug builds, and nothing checks that X and Y differ.
        /// </summary>
        public uint XDimInd
        {
            get { return xDimInd; }
            set
            {
                System.Diagnostics.Debug.Assert(value >= 0 && value < 3);
                xDimInd = value;
            }
        }
        public uint YDimInd
        {
            get { return yDimInd; }
            set
            {
                System.Diagnostics.Debug.Assert(value >= 0 && value < 3);
                yDimInd = value;
            }
        }
        public uint ZDimInd
        {
            get { return zDimInd; }
            set
            {
                System.Diagnostics.Debug.Assert(value >= 0 && value < 3);
                zDimInd = value;
            }
        }

        /// <summary>
        /// When enabled, the buoyancy force is seeded with the opposite of the gravity vector for
        /// the body's mass, not with ApplyBuoyancy, and it is never refreshed from the immersed
        /// volume.
        /// </summary>
        public void SetBuoyancy(uint id, bool b)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
            {
                Force buoyancyForce;

                // Adds the force only when none exists, so a later mass change leaves the old
                // buoyancy value in place.
                if(b == true && !ent.TryGetForce(IDGenerator.BUOYANCY_ID, out buoyancyForce))
                    ent.AddForce(new Force(-1f * ApplyGravity(ent.Mass), IDGenerator.BUOYANCY_ID, 1f));
                else if(b == false && ent.TryGetForce(IDGenerator.BUOYANCY_ID, out buoyancyForce))
                    ent.RemoveAllForce(IDGenerator.BUOYANCY_ID);

            }
        }

        /// <summary>
        /// Handles three cases: add gravity when asked and missing, remove it when asked off, or
        /// recompute it from the current mass when asked on and already present. Example: mass 2
        /// gives (0,-19.62,0).
        /// </summary>
        public void SetGravity(uint id, bool b)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
            {
                Force gravityForce;

                if(b == true && !ent.TryGetForce(IDGenerator.GRAVITY_ID, out gravityForce))
                    ent.AddForce(new Force(ApplyGravity(ent.Mass), IDGenerator.GRAVITY_ID, 1f));
                else if(b == false && ent.TryGetForce(IDGenerator.GRAVITY_ID, out gravityForce))
                    ent.RemoveAllForce(IDGenerator.GRAVITY_ID);
                else if(ent.TryGetForce(IDGenerator.GRAVITY_ID, out gravityForce))
                {
                    gravityForce.ObjId = IDGenerator.GRAVITY_ID;
                    gravityForce.f = ApplyGravity(ent.Mass);
                }
            }
        }

        /// <summary>
        /// Bounce2D never gives a floor body a rebound force, though it can still push the other
        /// body.
        /// </summary>
        public void SetFloor(uint id, bool b)
        {
            PhysicEntity ent;
            if(entities.TryGetValue(id, out ent))
                ent.IsFloor = b;
        }

        /// <summary>
        /// The [0,1] range is asserted only in debug builds. The value feeds BounceOnLine as the
        /// body's own elasticity.
        /// </summary>
        public void SetElasticity(uint id, float e)
        {
            System.Diagnostics.Debug.Assert(e <= 1 && e >= 0);

            PhysicEntity ent;
            if(entities.TryGetValue(id, out ent))
                ent.Elasticity = e;
        }

        /// <summary>
        /// Returns -1, outside the valid [0,1], to signal an unknown id.
        /// </summary>
        public float GetElasticity(uint id)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                return ent.Elasticity;

            return -1f;
        }

        /// <summary>
        /// Stored on this body but applied when the other body bounces off it.
        /// </summary>
        public void SetColFriction(uint id, float e)
        {
            System.Diagnostics.Debug.Assert(e <= 1 && e >= 0);

            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                ent.ColFriction = e;
        }

        /// <summary>
        /// Returns -1 for an unknown id, like GetElasticity.
        /// </summary>
        public float GetColFriction(uint id)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                return ent.ColFriction;

            return -1f;
        }

        /// <summary>
        /// Like friction, it affects the other body in Bounce2D.
        /// </summary>
        public void SetNormAbsorption(uint id, float e)
        {
            System.Diagnostics.Debug.Assert(e <= 1 && e >= 0);

            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                ent.NormAbsorbtion = e;
        }

        /// <summary>
        /// Returns -1 for an unknown id.
        /// </summary>
        public float GetNormAbsorption(uint id)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                return ent.NormAbsorbtion;

            return -1f;
        }

        /// <summary>
        /// Does not refresh an existing gravity force; call SetGravity(id, true) afterwards to
        /// rescale it.
        /// </summary>
        public void SetMass(uint id, float m)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                ent.Mass = m;
        }

        public void SetEquilibrium(uint id, bool b)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                ent.IsInEquilibrium = b;
        }


        /// <summary>
        /// False both when the body is unknown and when it lacks the force.
        /// </summary>
        public bool HasForce(uint id, uint forceId)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
            {
                Force f;
                return ent.TryGetForce(forceId, out f);
            }
            return false;
        }

        /// <summary>
        /// Bounds the model-space OBB corners, without the body's pose. Returns null for an unknown
        /// id.
        /// </summary>
        public BoundingBox? GetAABB(uint id)//6 sides of the cube are perpendicular to XYZ axis
        {
            PhysicEntity ent;

            if(!entities.TryGetValue(id, out ent))
                return null;

            return BoundingBox.CreateFromPoints(ent.ModelBB.Corners);
        }
        /// <summary>
        /// Returns the stored OBB reference itself, so changes made through it affect the body.
        /// </summary>
        public OBB GetOBB(uint id)//6 sides of the cube are NOT perpendicular to XYZ axis
        {
            PhysicEntity e;
            if(!entities.TryGetValue(id, out e))
                return null;

            return e.ModelBB;
        }
        /// <summary>
        /// The model-space extent along the engine's current x dimension, with no scale applied. It
        /// is null for an unknown id.
        /// </summary>
        public float? GetWidth(uint id)
        {
            BoundingBox? aabb = GetAABB(id);

            if(aabb == null)
                return null;

            return Collision.Vector3ToVector2(aabb.Value.Max - aabb.Value.Min, xDimInd, yDimInd).X;
        }

        /// <summary>
        /// Follows yDimInd, so SwitchPlane changes which extent it reports.
        /// </summary>
        public float? GetHeight(uint id)
        {
            BoundingBox? aabb = GetAABB(id);

            if(aabb == null)
                return null;

            return Collision.Vector3ToVector2(aabb.Value.Max - aabb.Value.Min, xDimInd, yDimInd).Y;
        }

        /// <summary>
        /// Returns zero for an unknown id, which looks the same as a body with no forces.
        /// </summary>
        public Vector3 GetTotalForce(uint id)
        {
            PhysicEntity ent;

            if(!entities.TryGetValue(id, out ent))
                return Vector3.Zero;

            return ent.TotalVelocity;
        }

        /// <summary>
        /// For each non-floor body in the pair, the rebound is built from its planar velocity, its
        /// own elasticity and the other body's friction and absorption, then scaled by a mass-based
        /// coefficient and lifted back to 3D. It is kept only when it points away from the other
        /// body, and is stored as a constant force keyed by the other body's id.
        /// </summary>
        protected void Bounce2D(ref PhysicEntity ent1, ref PhysicEntity ent2, Vector2 axis)
        {
            // Both velocities are taken before the loop, so the force added to the first body does
            // not alter the second body's rebound.
            PhysicEntity[] entArr = new PhysicEntity[] { ent1, ent2 };
            Vector2[] entsVel = new Vector2[]
                                    {
                                        Collision.Vector3ToVector2(ent1.TotalVelocity, xDimInd, yDimInd) * AirFriction,
                                        Collision.Vector3ToVector2(ent2.TotalVelocity, xDimInd, yDimInd) * AirFriction
                                    };

            for(int i = 0; i < 2; i++)
            {
                int j = (i + 1) % 2;//get other entity
                if(entArr[i].IsFloor)
                    continue;

                //compute final velocity
                float bouncingCoef = Collision.GetBouncingCoef(entArr[i].Mass, entArr[j].Mass, entsVel[i], entsVel[j]);
                Vector2 finalEntityDir = Collision.BounceOnLine(entsVel[i], axis, entArr[i].Elasticity, airFriction, entArr[j].ColFriction, entArr[j].NormAbsorbtion);
                Vector3 finalVelocity = bouncingCoef * Collision.Vector2ToVector3(finalEntityDir, xDimInd, yDimInd);

                // Vector from the other body to this one. Example: this at (2,0) and the other at
                // (0,0) give (2,0), so direction (1,0.5) is kept while (-1,0) is rejected.
                Vector3 Cji = entArr[i].Pos - entArr[j].Pos;

                if(Vector2.Dot(finalEntityDir, Collision.Vector3ToVector2(Cji, xDimInd, yDimInd)) >= 0)//check if it's correct dir
                {
                    Force added = new Force(finalVelocity, entArr[j].Id, 1);

                    Force sameF;
                    if(!entArr[i].TryGetForce(entArr[j].Id, out sameF))
                        entArr[i].AddForce(added);
                    else
                    {
                        if(Math.Abs(sameF.attenuation - 1) > float.Epsilon)//it's different -> change attenuation
                        {
                            entArr[i].RemoveAllForce(entArr[j].Id);
                            entArr[i].AddForce(added);
                        }
                        else
                        {
                            // Reached only when the existing force already has attenuation 1, so
                            // the sum stays constant.
                            entArr[i].MergeForce(added);
                            entArr[i].GetForce(entArr[j].Id).attenuation = 1;
                        }
                    }
                }
            }
        }

#region Display Methods

        /// <summary>
        /// Each draw call does nothing unless debug is on. The IsDebugEnabled setter guarantees
        /// displayDbg_ is non-null whenever it is on.
        /// </summary>
        public void DrawGizmo(Matrix viewMatrix, Matrix projMatrix, Vector3 pos, Vector3 rot)
        {
            if(IsDebugEnabled)
                displayDbg_.DrawGizmo(viewMatrix, projMatrix, pos, rot);
        }
        public void DrawGizmo(Matrix viewMatrix, Matrix projMatrix, Vector3 pos, Vector3 rot, float scale)
        {
            if(IsDebugEnabled)
                displayDbg_.DrawGizmo(viewMatrix, projMatrix, pos, rot, scale);
        }

        public void Draw3DGrid(GraphicsDevice gfxDevice, float gridWidth, float gridDepth, float gridCellSide)
        {
            if(IsDebugEnabled)
                displayDbg_.Draw3DGrid(gfxDevice, gridWidth, gridDepth, gridCellSide);
        }

        /// <summary>
        /// The model box is recomputed from vertex data on every call.
        /// </summary>
        public void DrawAABB(Matrix viewMat, Matrix projMat, Model model, Vector3 translate, Vector3 rot, Vector3 scale)
        {
            if(IsDebugEnabled)
                displayDbg_.DrawAABB(viewMat, projMat, GetModelBoundingBox(model), model, translate, rot, scale);
        }

        /// <summary>
        /// Draws the whole-model box and then every mesh box, all placed with the body's Transform.
        /// </summary>
        public void DrawOBB(Matrix viewMat, Matrix projMat, uint id)
        {
            PhysicEntity e;

            if(IsDebugEnabled && entities.TryGetValue(id, out e))
            {
                Matrix semiTransform = e.Transform;//matrix

                displayDbg_.DrawOBB(viewMat, projMat, e.ModelBB, semiTransform);
                for(int i = 0; i < e.NbMeshes; ++i)
                {
                    displayDbg_.DrawOBB(viewMat, projMat, e.GetMeshBB(i), semiTransform);
                }
            }
        }

        /// <summary>
        /// Draws the box as given, with no transform.
        /// </summary>
        public void DrawOBB(Matrix viewMat, Matrix projMat, OBB obb)
        {
            if(IsDebugEnabled)
                displayDbg_.DrawOBB(viewMat, projMat, obb, Matrix.Identity);
        }

#endregion

#region Sructure Colliding Methods

        /// <summary>
        /// These overloads transform all eight corners of each box, so after a rotation or a
        /// negative scale the box still bounds them from Min to Max.
        /// </summary>
        public bool IsColliding(BoundingBox bbox1, Vector3 pos1, Vector3 rot1, Vector3 scale1, BoundingBox bbox2, Vector3 pos2, Vector3 rot2, Vector3 scale2)
        {
            Matrix transform1 = Matrix.CreateScale(scale1) * Matrix.CreateRotationX(rot1.X) * Matrix.CreateRotationY(rot1.Y) * Matrix.CreateRotationZ(rot1.Z) * Matrix.CreateTranslation(pos1);
            Matrix transform2 = Matrix.CreateScale(scale2) * Matrix.CreateRotationX(rot2.X) * Matrix.CreateRotationY(rot2.Y) * Matrix.CreateRotationZ(rot2.Z) * Matrix.CreateTranslation(pos2);


            bbox1 = BoundingBox.CreateFromPoints(new OBB(bbox1).Corners.Select(c => Vector3.Transform(c, transform1)));
            bbox2 = BoundingBox.CreateFromPoints(new OBB(bbox2).Corners.Select(c => Vector3.Transform(c, transform2)));

            return bbox1.Intersects(bbox2);
        }

        /// <summary>
        /// The sphere's radius is scaled by the mean of the scale components; for example, (1,2,3)
        /// doubles it. rot2 only moves the center.
        /// </summary>
        public bool IsColliding(BoundingBox bbox, Vector3 pos1, Vector3 rot1, Vector3 scale1, BoundingSphere bsph, Vector3 pos2, Vector3 rot2, Vector3 scale2)
        {
            Matrix transform1 = Matrix.CreateScale(scale1) * Matrix.CreateRotationX(rot1.X) * Matrix.CreateRotationY(rot1.Y) * Matrix.CreateRotationZ(rot1.Z) * Matrix.CreateTranslation(pos1);
            Matrix transform2 = Matrix.CreateScale(scale2) * Matrix.CreateRotationX(rot2.X) * Matrix.CreateRotationY(rot2.Y) * Matrix.CreateRotationZ(rot2.Z) * Matrix.CreateTranslation(pos2);


            bbox = BoundingBox.CreateFromPoints(new OBB(bbox).Corners.Select(c => Vector3.Transform(c, transform1)));
            bsph.Center = Vector3.Transform(bsph.Center, transform2);
            bsph.Radius = bsph.Radius * ((scale2.X + scale2.Y + scale2.Z) / 3);

            return bbox.Intersects(bsph);
        }

        /// <summary>
        /// Both radii are scaled by their mean scale, as in the box-sphere overload.
        /// </summary>
        public bool IsColliding(BoundingSphere bsph1, Vector3 pos1, Vector3 rot1, Vector3 scale1, BoundingSphere bsph2, Vector3 pos2, Vector3 rot2, Vector3 scale2)
        {
            Matrix transform1 = Matrix.CreateScale(scale1) * Matrix.CreateRotationX(rot1.X) * Matrix.CreateRotationY(rot1.Y) * Matrix.CreateRotationZ(rot1.Z) * Matrix.CreateTranslation(pos1);
            Matrix transform2 = Matrix.CreateScale(scale2) * Matrix.CreateRotationX(rot2.X) * Matrix.CreateRotationY(rot2.Y) * Matrix.CreateRotationZ(rot2.Z) * Matrix.CreateTranslation(pos2);


            bsph1.Center = Vector3.Transform(bsph1.Center, transform1);
            bsph1.Radius = bsph1.Radius * ((scale1.X + scale1.Y + scale1.Z) / 3);
            bsph2.Center = Vector3.Transform(bsph2.Center, transform2);
            bsph2.Radius = bsph2.Radius * ((scale2.X + scale2.Y + scale2.Z) / 3);

            return bsph1.Intersects(bsph2);
        }

#endregion

#region Entity Methods

        /// <summary>
        /// The minimum starts at MaxValue and the maximum at MinValue, so a model with no meshes
        /// yields an inverted box. Each mesh box goes through all eight corners and its absolute
        /// bone matrix before being merged.
        /// </summary>
        public static BoundingBox GetModelBoundingBox(Model model)
        {
            Vector3 minPoint = new Vector3(float.MaxValue), maxPoint = new Vector3(float.MinValue);

            Matrix[] bonesTransforms = new Matrix[model.Bones.Count];

            model.CopyAbsoluteBoneTransformsTo(bonesTransforms);
            foreach(ModelMesh mesh in model.Meshes)
            {
                BoundingBox meshBox = GetMeshBoundingBox(mesh);


                meshBox = BoundingBox.CreateFromPoints(new OBB(meshBox).Corners.Select(c => Vector3.Transform(c, bonesTransforms[mesh.ParentBone.Index])));

                if(meshBox.Min.X < minPoint.X)
                    minPoint.X = meshBox.Min.X;
                if(meshBox.Min.Y < minPoint.Y)
                    minPoint.Y = meshBox.Min.Y;
                if(meshBox.Min.Z < minPoint.Z)
                    minPoint.Z = meshBox.Min.Z;

                if(meshBox.Max.X > maxPoint.X)
                    maxPoint.X = meshBox.Max.X;
                if(meshBox.Max.Y > maxPoint.Y)
                    maxPoint.Y = meshBox.Max.Y;
                if(meshBox.Max.Z > maxPoint.Z)
                    maxPoint.Z = meshBox.Max.Z;
            }

            return new BoundingBox(minPoint, maxPoint);
        }

        /// <summary>
        /// The same running min/max over the mesh parts. A mesh with no parts yields an inverted
        /// box.
        /// </summary>
        public static BoundingBox GetMeshBoundingBox(ModelMesh mesh)
        {
            Vector3 minPoint = new Vector3(float.MaxValue), maxPoint = new Vector3(float.MinValue);

            foreach(ModelMeshPart meshPart in mesh.MeshParts)
            {
                BoundingBox partBox = GetMeshPartBoundingBox(meshPart, mesh);

                if(partBox.Min.X < minPoint.X)
                    minPoint.X = partBox.Min.X;
                if(partBox.Min.Y < minPoint.Y)
                    minPoint.Y = partBox.Min.Y;
                if(partBox.Min.Z < minPoint.Z)
                    minPoint.Z = partBox.Min.Z;

                if(partBox.Max.X > maxPoint.X)
                    maxPoint.X = partBox.Max.X;
                if(partBox.Max.Y > maxPoint.Y)
                    maxPoint.Y = partBox.Max.Y;
                if(partBox.Max.Z > maxPoint.Z)
                    maxPoint.Z = partBox.Max.Z;
            }

            return new BoundingBox(minPoint, maxPoint);
        }

        /// <summary>
        /// Reads the position elements from the mesh's vertex buffer through VertexDataAccessor and
        /// bounds them.
        /// </summary>
        public static BoundingBox GetMeshPartBoundingBox(ModelMeshPart meshPart, ModelMesh mesh)
        {
            VertexDataAccessor vda = new VertexDataAccessor(mesh.VertexBuffer, meshPart.VertexDeclaration);

            Vector3[] pts = vda.GetData<Vector3>(VertexElementUsage.Position);

            return BoundingBox.CreateFromPoints(pts);
        }

#endregion

#region Physic methods

        /// <summary>
        /// Adds t into the existing force with this id and overwrites its attenuation, or creates a
        /// new force. Example: (1,0,0) at 0.99 plus (0,2,0) at 0.5 becomes (1,2,0) at 0.5. Because
        /// forces are velocities, this moves the body over the following steps rather than at once.
        /// </summary>
        public void Translate(uint entityId, Vector3 t, float attenuation, uint forceId)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(entityId, out ent))
            {
                Force f;

                if(ent.TryGetForce(forceId, out f))
                {
                    f.attenuation = attenuation;
                    f.f += t;
                }
                else
                    ent.AddForce(new Force(t, forceId, attenuation));
            }
        }
        public void Translate(uint entityId, Vector3 t, float attenuation)
        {
            Translate(entityId, t, attenuation, IDGenerator.USER_FORCE_ID);
        }
        /// <summary>
        /// Uses the current AirFriction, so the push fades by 1% per step at the default.
        /// </summary>
        public void Translate(uint entityId, Vector3 t)
        {
            Translate(entityId, t, (this.AirFriction), IDGenerator.USER_FORCE_ID);
        }
        /// <summary>
        /// Changes rotation immediately, with no force involved.
        /// </summary>
        public void Rotate(uint id, Vector3 r)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                ent.Rot += r;
        }
        /// <summary>
        /// Overwrites the position and leaves the forces untouched.
        /// </summary>
        public void SetTranslation(uint id, Vector3 t)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                ent.Pos = t;
        }
        public void SetRotation(uint id, Vector3 r)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                ent.Rot = r;
        }
        public void SetScale(uint id, Vector3 s)
        {
            PhysicEntity ent;

            if(entities.TryGetValue(id, out ent))
                ent.Scale = s;
        }

        //trajectory methods
        public Vector3 Move(GameTime t, string trajX, string trajY, string trajZ, bool safeTraj)
        {
            Vector3 pos = Vector3.Zero;

            string[] trajs = { trajX, trajY, trajZ };
            GeneralEquation[] eq = new GeneralEquation[3];

            if(safeTraj == false)
            {
                trajs[0] = Equation.CleanEquation(trajX);
                trajs[1] = Equation.CleanEquation(trajY);
                trajs[2] = Equation.CleanEquation(trajZ);
            }

            //init & compute posX,posY,posZ base on trajectory on x,y,z

            for(int i = 0; i < 3; i++)
            {
                // Parses a text only the first time it is seen and reuses the cached equation
                // afterwards.
                if(!eqs_.Keys.Contains(trajs[i]))
                    eqs_.Add(trajs[i], new GeneralEquation(trajs[i]));
                eq[i] = eqs_[trajs[i]];
            }

            pos.X = eq[0].ComputePos(t);
            pos.Y = eq[1].ComputePos(t);
            pos.Z = eq[2].ComputePos(t);

            return pos;
        }

        public Vector3 Move(GameTime t, string trajX, string trajY, string trajZ)
        {
            return Move(t, trajX, trajY, trajZ, false);
        }
        /// <summary>
        /// Missing axes use the constant equation "0".
        /// </summary>
        public Vector3 Move(GameTime t, string trajX, string trajY)
        {
            return Move(t, trajX, trajY, "0", false);
        }
        public Vector3 Move(GameTime t, string trajX)
        {
            return Move(t, trajX, "0", "0", false);
        }

#endregion

#region Entity Bound Methods

        /// <summary>
        /// The duplicate and weight checks are debug-only asserts; in release, Dictionary.Add
        /// throws ArgumentException on a duplicate id. No gravity force is added here.
        /// </summary>
        public void AddEntity(uint id, Model model, Vector3 pos, Vector3 rot, Vector3 scale, float weight)
        {
            System.Diagnostics.Debug.Assert(!entities.ContainsKey(id));

            System.Diagnostics.Debug.Assert(weight >= 0);

            entities.Add(id, new PhysicEntity(id, model, pos, rot, scale, weight));
        }

        /// <summary>
        /// Does nothing for an unknown id.
        /// </summary>
        public void RemoveEntity(uint id)
        {
            entities.Remove(id);
        }

        /// <summary>
        /// Unlike the other lookups, this throws KeyNotFoundException for an unknown id.
        /// </summary>
        public void GetEntityTransformations(uint id, ref Vector3 pos, ref Vector3 rot, ref Vector3 scale)
        {
            pos = entities[id].Pos;
            rot = entities[id].Rot;
            scale = entities[id].Scale;
        }

#endregion
    }
}
