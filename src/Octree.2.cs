/*
 * Builds a spatial index over a mesh's triangles and answers volume and ray queries against it.
 * The root constructor bins each face into one cell of one of eight uniform grid levels, chosen
 * from the face's bounding box, and hands the per-level cell lists to a TreeBuilder; Process later
 * runs that builder. Separately, Subdivide splits a node's entity indices into eight octant
 * children and keeps on the node only those that straddle an octant boundary. Query and
 * CastSegment map their input into the mesh's local space and search this node and its children,
 * skipping any child whose box the visitor or ray misses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

   
 internal sealed class Octree
    {
        /// <summary>
        /// Root-only grid data; nodes made by the recursive constructor leave these unset.
        /// </summary>
        private Vector3 size;
        private Vector3 min;
        private Vector3 max;
        private Vector3[] cellSizes;
        private Vector3[] inverseCellSizes;
        private int[] cellsPerAxis;
        /// <summary>
        /// Read inside the root constructor, which runs before any object initializer could change
        /// it, so the level arrays are built with its initial value of 8.
        /// </summary>
        public int LevelCount = 8;
        /// <summary>
        /// Per-face cell index and level, filled and consumed within the root constructor and then
        /// released.
        /// </summary>
        private int[] faceCells;
        private byte[] faceLevels;
        /// <summary>
        /// Child octants, indexed in the same order as the boxes built in Subdivide; a null slot
        /// means that octant received no entities.
        /// </summary>
        private Octree[] children = new Octree[8];
        private TreeBuilder builder;
        /// <summary>
        /// Set only by the recursive constructor; the root keeps the default value.
        /// </summary>
        private BoundingBox2 bounds;
        /// <summary>
        /// Entity indices held by this node itself; after Subdivide it keeps only those that fit in
        /// no single child.
        /// </summary>
        List<int> indices = new List<int>(); //Indices to the triangles
        /// <summary>
        /// Subdivide stops once a node is no larger than this on all three axes.
        /// </summary>
        public static float Epsilon = 1f;
        /// <summary>
        /// Allows the top call of Subdivide to build its eight octants in parallel.
        /// </summary>
        public static bool UseParallel = true;

        /// <summary>
        /// Root
        /// </summary>
        /// <param name="mesh"></param>
        public Octree(Mesh mesh)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // The padding keeps every vertex strictly inside the grid, so its scaled offset from
            // min is at least 0 and below the cell count on each axis.
            min = mesh.GetBounds().GetMinCorner() - (new Vector3(0.11f));
            max = mesh.GetBounds().GetMaxCorner() + (new Vector3(0.15f));
            size = max - min;

            cellSizes = new Vector3[LevelCount];
            inverseCellSizes = new Vector3[LevelCount];
            int[] levelCounts = new int[LevelCount]; // setting it all to 0
            int[][] cellCounts = new int[LevelCount][];
            cellsPerAxis = new int[LevelCount];



            List<int>[][] cellIndices = new List<int>[LevelCount][];
            for (int a = 0; a < LevelCount; a++)
            {

                // Level a splits each axis into 2^a cells, so it has 8^a cells in total; level 7
                // has 128 per axis and 2,097,152 cells.
                cellsPerAxis[a] = (int)Math.Pow(2, a);
                cellSizes[a] = size / (float)Math.Pow(2, a);
                inverseCellSizes[a] = new Vector3(1f / cellSizes[a].X, 1f / cellSizes[a].Y, 1f / cellSizes[a].Height);

                int cellCount = (int)Math.Pow(8, a);

                cellCounts[a] = new int[cellCount];
                // A cell's list stays null until a face is placed in it during the second pass.
                cellIndices[a] = new List<int>[cellCount];


            }

            // Faces skipped below keep their default entries of cell 0 at level 0.
            faceCells = new int[mesh.GetFaces().Length];
            faceLevels = new byte[mesh.GetFaces().Length];

            for (int face = 0; face < faceCells.Length; face++)
            {
                Vector3 lower = new Vector3(float.MaxValue);
                Vector3 upper = new Vector3(float.MinValue);

                Vector3 first = mesh.GetVertices()[mesh.GetFaces()[face].VertexIndices[0]];
                Vector3 second = mesh.GetVertices()[mesh.GetFaces()[face].VertexIndices[1]];
                Vector3 third = mesh.GetVertices()[mesh.GetFaces()[face].VertexIndices[2]];

                // Faces with two coincident vertices are not binned.
                if (first == second || first == third || second == third)
                {
                    continue;
                }

                for (int a = 0; a < 3; a++)
                {
                    lower = Vector3.Min(lower, mesh.GetVertices()[mesh.GetFaces()[face].VertexIndices[a]]);
                    upper = Vector3.Max(upper, mesh.GetVertices()[mesh.GetFaces()[face].VertexIndices[a]]);
                }

                if (lower.Equals(upper))
                {
                    continue;
                }


                int levelX = 0;
                int cellX = 0;
                // The X search walks from coarse to fine and stops at the first level where the
                // box's ends fall in different cells, keeping the previous level. For example,
                // with a padded width of 16 and a face spanning 3.0 to 3.8, the cells are equal up
                // to level 4 (cell 3) but differ at level 5 (6 and 7), giving levelX 4 and cellX
                // 3.
                for (int a = 0; a < LevelCount; a++)
                {

                    int startX = (int)((lower.X - min.X) * inverseCellSizes[a].X);
                    int endX = (int)((upper.X - min.X) * inverseCellSizes[a].X);
                    if (startX != endX)
                    {
                        levelX = a - 1;
                        break;
                    }
                    cellX = startX;
                    levelX = a;
                }
                int levelY = 0;
                int cellY = 0;
                // Y is tested only at levels below levelX, so when levelX is 0 this loop never
                // runs and levelY stays 0; Z below is likewise tested only below both levelX and
                // levelY.
                for (int a = 0; a < Math.Min(LevelCount, levelX); a++)
                {

                    int startY = (int)((lower.Y - min.Y) * inverseCellSizes[a].Y);
                    int endY = (int)((upper.Y - min.Y) * inverseCellSizes[a].Y);
                    if (startY != endY)
                    {
                        levelY = a - 1;
                        break;
                    }
                    cellY = startY;
                    levelY = a;
                }
                int levelZ = 0;
                int cellZ = 0;
                for (int a = 0; a < Math.Min(Math.Min(LevelCount, levelX), levelY); a++)
                {

                    int startZ = (int)((lower.Height - min.Height) * inverseCellSizes[a].Height);
                    int endZ = (int)((upper.Height - min.Height) * inverseCellSizes[a].Height);
                    if (startZ != endZ)
                    {
                        levelZ = a - 1;
                        break;
                    }
                    cellZ = startZ;
                    levelZ = a;
                }

                // The face goes to the coarsest of the three axis levels, so its box fits within
                // one cell on every axis.
                byte level = (byte)Math.Min(levelZ, Math.Min(levelX, (levelY)));

                levelCounts[level]++;

                // A cell found at a finer level is mapped to the chosen level by the factor
                // 2^(level - levelX); for example, cellX 3 at levelX 4 with level 2 gives (int)(3
                // * 0.25) = 0.
                if (levelX != level)
                {
                    cellX = (int)(cellX * cellSizes[levelX].X * inverseCellSizes[level].X);
                }
                if (levelY != level)
                {
                    cellY = (int)(cellY * cellSizes[levelY].Y * inverseCellSizes[level].Y);
                }
                if (levelZ != level)
                {
                    cellZ = (int)(cellZ * cellSizes[levelZ].Height * inverseCellSizes[level].Height);
                }


                int cells = cellsPerAxis[level];
                // Cells are stored x-fastest, then y, then z; with 4 cells per axis, cell (1,2,3)
                // is 3*16 + 2*4 + 1 = 57.
                int cell = cellZ * cells * cells + cellY * cells + cellX;
                cellCounts[level][cell]++;
                faceCells[face] = cell;
                faceLevels[face] = level;
            }



            // Every face is placed here, including those skipped above, which go into level 0 cell
            // 0; the list capacity comes from cellCounts, which counted only the binned faces.
            for (int face = 0; face < faceCells.Length; face++)
            {
                int cell = faceCells[face];
                int level = faceLevels[face];

                if (cellIndices[level][cell] == null)
                {
                    cellIndices[level][cell] = new List<int>(cellCounts[level][cell]);
                }
                cellIndices[level][cell].Add(face);
            }

            // TreeBuilder receives the per-level cell lists and this octree, and Process later
            // calls Execute on it.
            builder = new TreeBuilder(0, min, max, this);
            builder.Build(cellIndices, this);

            stopwatch.Stop();
       
            DebugDrawing.LogDebugMessage("BSP OPTIMIZATION TIME  " + stopwatch.ElapsedMilliseconds.ToString() + " ms.");

            //! we don't use these anymore since we already allocated the space
            //! for the volumes
            faceCells = null;
            faceLevels = null;

        }

        /// <summary>
        /// Recursive Constructor
        /// </summary>
        /// <param name="box"></param>
        /// <param name="indices"></param>
        public Octree(BoundingBox2 box, List<int> indices)
        {
            bounds = box;
            this.indices = indices;
            // From here on the list belongs to this node; trimming drops the capacity that
            // Subdivide reserved for it.
            this.indices.TrimExcess();
        }

        public void Process()
        {
            DebugDrawing.FlushAll();
            builder.Execute();
        }
        public int GetCode(Vector3 point, int level)
        {

            // Only meaningful on the root, where min and the per-level arrays are set. The 0.001
            // added to each offset pushes a point lying on, or a hair below, a cell boundary into
            // the higher cell; the index uses the same x-fastest layout as the constructor.
            int indX = (int)((point.X - min.X + 0.001f) * inverseCellSizes[level].X);
            int indY = (int)((point.Y - min.Y + 0.001f) * inverseCellSizes[level].Y);
            int indZ = (int)((point.Height - min.Height + 0.001f) * inverseCellSizes[level].Height);
            int cells = cellsPerAxis[level];
            int ind = indZ * cells * cells + indY * cells + indX;
            return ind;
        }


        public bool HasChildren()
        {
            for (int a = 0; a < 8; a++)
            {
                if (children[a] != null)
                {
                    return true;
                }
            }
            return false;
        }

        public void Subdivide(Mesh mesh, int count, Entity[] entities)
        {
            // Nodes with 20 or fewer entities become leaves, except while a debugger is attached,
            // when splitting continues until the size check below stops it.
            if (indices.Count <= 20 && !Debugger.IsAttached)
            {
                return;
            }
            Vector3 extent = bounds.GetMax() - bounds.GetMin();
            if (extent.X <= Epsilon && extent.Y <= Epsilon && extent.Height <= Epsilon)
            {
                return;
            }
            Vector3 center = bounds.GetMin() + 0.5f * extent;


            // The octants in order are: 0 low on x, y and z; 1 high x; 2 high x and z; 3 high z; 4
            // high y; 5 high x and y; 6 high on all three; 7 high y and z. Neighbouring boxes
            // share the center planes.
            BoundingBox2[] childBoxes = new BoundingBox2[8]; // i have to create 8 bounding boxes now

            childBoxes[0] = new BoundingBox2(bounds.GetMin(), center);
            childBoxes[1] = new BoundingBox2(new Vector3(center.X, bounds.GetMin().Y, bounds.GetMin().Height), new Vector3(bounds.GetMax().X, center.Y, center.Height));
            childBoxes[2] = new BoundingBox2(new Vector3(center.X, bounds.GetMin().Y, center.Height), new Vector3(bounds.GetMax().X, center.Y, bounds.GetMax().Height));
            childBoxes[3] = new BoundingBox2(new Vector3(bounds.GetMin().X, bounds.GetMin().Y, center.Height), new Vector3(center.X, center.Y, bounds.GetMax().Height));
            childBoxes[4] = new BoundingBox2(new Vector3(bounds.GetMin().X, center.Y, bounds.GetMin().Height), new Vector3(center.X, bounds.GetMax().Y, center.Height));
            childBoxes[5] = new BoundingBox2(new Vector3(center.X, center.Y, bounds.GetMin().Height), new Vector3(bounds.GetMax().X, bounds.GetMax().Y, center.Height));
            childBoxes[6] = new BoundingBox2(center, bounds.GetMax());
            childBoxes[7] = new BoundingBox2(new Vector3(bounds.GetMin().X, center.Y, center.Height), new Vector3(center.X, bounds.GetMax().Y, bounds.GetMax().Height));



            List<int>[] childIndices = new List<int>[8];
            for (int a = 0; a < 8; a++)
            {
                // The capacity assumes an even spread across the eight octants.
                childIndices[a] = new List<int>(indices.Count / 8);
            }

            
            Entity entity;
            List<int> remaining = new List<int>();

            // The entity array is fetched once at the top call and passed down, so all nodes index
            // the same array.
            if (entities == null)
            {
                entities = mesh.GetEntities();
            }
            foreach (int index in indices)
            {
                entity = entities[index];

                // Degenerate or zero-size entities are dropped: they go neither to a child nor to
                // remaining, so no node lists them after this split.
                if (entity.IsDegenerate() || entity.MinPoint.Equals(entity.MaxPoint))
                {
                    continue;
                }


                bool placed = false;
                for (int a = 0; a < 8; a++)
                {

                    // An entity goes to the first octant, in the order above, whose box holds both
                    // corners of its bounding box.
                    if (childBoxes[a].Contains(entity.MinPoint) && childBoxes[a].Contains(entity.MaxPoint))
                    {
                        childIndices[a].Add(index);
                        placed = true;
                        break;
                    }
                }

                if (!placed)
                {
                    // remeber the triangles that go through multiple cubes
                    remaining.Add(index);
                }


            }


            // This node now keeps only the entities that span more than one octant.
            indices = remaining;

            // Only the top call (count 0) splits its octants in parallel. Each task writes only
            // its own children slot and starts its subtree at count 1, so every deeper level runs
            // sequentially within that task.
            if (count == 0 && Octree.UseParallel == true)
            {
                Parallel.For(0, 8, index =>
                {
                    if (childIndices[index].Count != 0)
                    {
                        children[index] = new Octree(childBoxes[index], childIndices[index]);
                        children[index].Subdivide(mesh, 1, entities);
                    }
                });
            }
            else
            {
                for (int a = 0; a < 8; a++)
                {
                    if (childIndices[a].Count != 0)
                    {
                        children[a] = new Octree(childBoxes[a], childIndices[a]);
                        children[a].Subdivide(mesh, count + 1, entities);
                    }
                }
            }

        }

        private List<Entity> CollectEntities(VisitorBase visitor, Mesh mesh)
        {
            // An empty leaf returns null rather than an empty list, and the recursion below skips
            // null results.
            if (indices.Count == 0 && !HasChildren())
            {
                return null;
            }

            List<Entity> result = new List<Entity>();

            foreach (int index in indices)
            {
                Entity entity = mesh.GetEntity(index);

                // Entities for which IntersectsTriangle returns true are left out; all other
                // entities held by this node are added.
                if (visitor.IntersectsTriangle(entity))
                {
                    continue;
                }
                result.Add(entity);
            }
            for (int a = 0; a < 8; a++)
            {
                if (children[a] != null)
                {
                    BoundingBox2 childBounds = children[a].bounds;
                    // A child whose box the visitor does not intersect is skipped along with its
                    // whole subtree.
                    if (visitor.Intersects(childBounds))
                    {

                        List<Entity> childResult = children[a].CollectEntities(visitor, mesh);
                        if (childResult != null)
                        {
                            foreach (Entity childEntity in childResult)
                            {
                                result.Add(childEntity);
                            }
                        }

                    }
                }
            }

            return result;

        }
        public List<Entity> Query(VisitorBase visitor, Mesh mesh)
        {
            // A visitor of any type not handled below is replaced by this plain VisitorBase.
            VisitorBase shadow = new VisitorBase();
            if (visitor is BoundingBox2)
            {

                // The caller's own box object is rewritten into local space, and only its two
                // corners are transformed.
                BoundingBox2 box = (BoundingBox2)visitor;

                box.SetMin(mesh.ToLocal(box.GetMin()));
                box.SetMax(mesh.ToLocal(box.GetMax()));

                shadow = box;




                DebugDrawing.LogDebugMessage("Volume unsupportedly  ");

            }
            else if (visitor is Sphere)
            {

                Sphere sphere = (Sphere)visitor;

                Vector3 spherePos = mesh.ToLocal(sphere.GetCenter());
                // The radius becomes the length of the mapped X offset of size r, so it picks up
                // any scale ToLocal applies along X; for example, a ToLocal that halves distances
                // turns radius 4 into 2.
                Vector3 origin = mesh.ToLocal(Vector3.Zero2);

                Vector3 edge = mesh.ToLocal(new Vector3(sphere.GetRadius(), 0, 0));
                Vector3 radiusDir = origin - edge;

                float radius = radiusDir.Length();

                shadow = new Sphere(spherePos, radius);

            }
            else if(visitor is Frustum)
            {
                // The direction is moved as the offset between the moved start and the moved
                // start + direction; its length carries a scale in ToLocal over to the radius and
                // height.
                Frustum frustum = (Frustum)visitor;
                Vector3 start = mesh.ToLocal(frustum.GetStart());
                Vector3 axis = mesh.ToLocal(frustum.GetStart() + frustum.GetEnd()) - start;
                shadow = new Frustum(start, axis, frustum.GetThickness() * axis.Length(), frustum.GetTolerance() * axis.Length());
                DebugDrawing.LogDebugMessage("Volume unsupportedly  ");
            }else if(visitor is SegmentShape)
            {
                SegmentShape segment = (SegmentShape)visitor;
                // Both endpoints are mapped, so the segment's length is in local units.
                Vector3 start = mesh.ToLocal(segment.GetStart());
                Vector3 end = mesh.ToLocal(segment.GetEnd());
                shadow = new SegmentShape(start, end);
            }
            
            return CollectEntities(shadow, mesh);
        }

        private List<Entity> CastRay(Ray ray, Mesh mesh)
        {
            if (indices.Count == 0 && !HasChildren())
            {
                return null;
            }

            // Only nodes with a non-negative entry distance are searched.
            if (bounds.RayEntryDistance(ray) < 0)
            {
                return null;
            }

            List<Entity> rbegin = new List<Entity>();

            Entity triangle;
            foreach (int index in indices)
            {

                triangle = mesh.GetEntity(index);
                float dist = triangle.IntersectRay(ray);
                // The negated test also rejects a NaN distance, so only hits at a positive
                // distance along the ray are kept.
                if (!(dist > 0))
                {
                    continue;
                }
                // The hit data is stored on the entity object itself: the distance and local hit
                // point along the ray, plus that point mapped back to world space through the
                // entity's own mesh.
                triangle.SetDistance(dist);
                triangle.SetHitPoint(ray.PointAt(dist));
                triangle.SetWorldHitPoint(triangle.Mesh.ToWorld(triangle.GetHitPoint()));
                rbegin.Add(triangle);
            }

            // The list is not sorted by distance: this node's hits come first, then each child's
            // hits in slot order.
            for (int a = 0; a < 8; ++a)
            {
                if (children[a] == null)
                {
                    continue;
                }

                List<Entity> result = children[a].CastRay(ray, mesh);
                if (result == null)
                {
                    continue;
                }
                rbegin.AddRange(result);

            }
            // Hits at a distance of 100000 or more are removed; since every child applies the same
            // filter, a child's hits pass through here unchanged.
            rbegin = rbegin.Where(hit => hit.GetDistance() < 100000).ToList();

            return rbegin;

        }

        public List<Entity> CastSegment(Ray ray, Mesh mesh)
        {
            // Origin and origin + direction are mapped to local space and the direction is
            // renormalized, so hit distances are in local units and the mapped length does not
            // limit the hits.
            Vector3 start = mesh.ToLocal(ray.Origin);
            Vector3 end = mesh.ToLocal(ray.Origin + ray.Direction);


            Vector3 loc = start;
            Vector3 dir = end - start;
            Ray localRay = new Ray(loc, dir.Normalized());
            List<Entity> result = CastRay(localRay, mesh);
            // The result is never null; an empty or missed tree yields an empty list.
            return result == null ? (new List<Entity>()) : result;

        }
    }
