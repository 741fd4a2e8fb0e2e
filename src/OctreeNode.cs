/*
 * Octree over a mesh's faces: each node holds a box and a list of face indices. Splitting pushes
 * each face into the one child octant that strictly contains its bounding box, and faces that
 * straddle a midplane stay in the parent. Shape queries and ray casts first move the query into
 * the mesh's local space with ToLocalPoint, then walk the tree, testing the faces stored at each
 * visited node and descending into children the query can reach. Split must run before the tree
 * has any children, and MinExtent and ParallelSplit are static, so they are shared by every node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public sealed partial class OctreeNode {
    private BoundingBox2 bounds;
    private OctreeNode[] children = new OctreeNode[8];
    private List<int> items = new List<int>();

    /// <summary>
    /// The list is stored as passed, not copied, and trimmed to its count. Split later replaces it
    /// with the faces that stay in this node.
    /// </summary>
    public OctreeNode(BoundingBox2 a, List<int> d) {
        bounds = a;
        items = d;
        items.TrimExcess();
    }

    /// <summary>
    /// Split stops once every side of a node's box is at most this length.
    /// </summary>
    public static float MinExtent = 1.0f;
    public static bool ParallelSplit = true;

    public bool HasChildren() {
        for (int i = 0; i < 8; i++) {
            if (children[i] != null) {
                return true;
            }
        }
        return false;
    }

    public void Split(
            Mesh arcArr,
            int depth,
            Entity[] list2) {
        BoundingBox2 bb = bounds;
        var list = this.items;
        // Nodes with 20 or fewer faces stay leaves.
        if (list.Count <= 20) {
            return;
        }

        var minPoint = bb.GetMin();
        var maxPoint = bb.GetMax();
        var margins = maxPoint - minPoint;
        if (margins.X <= MinExtent && margins.Y <= MinExtent && margins.Height <= MinExtent) {
            return;
        }

        // Children 0 to 7 cover the eight octants around the midpoint. For example, a box (0,0,0)
        // to (4,4,4) gives child 0 as (0,0,0) to (2,2,2) and child 6 as (2,2,2) to (4,4,4).
        var midPoint = bb.GetMin() + 0.5f * margins;
        var boundings = new BoundingBox2[] {
            new BoundingBox2(minPoint, midPoint),
            new BoundingBox2(new Vector3(midPoint.X, minPoint.Y, minPoint.Height), new Vector3(maxPoint.X, midPoint.Y, midPoint.Height)),
            new BoundingBox2(new Vector3(midPoint.X, minPoint.Y, midPoint.Height), new Vector3(maxPoint.X, midPoint.Y, maxPoint.Height)),
            new BoundingBox2(new Vector3(minPoint.X, minPoint.Y, midPoint.Height), new Vector3(midPoint.X, midPoint.Y, maxPoint.Height)),
            new BoundingBox2(new Vector3(minPoint.X, midPoint.Y, minPoint.Height), new Vector3(midPoint.X, maxPoint.Y, midPoint.Height)),
            new BoundingBox2(new Vector3(midPoint.X, midPoint.Y, minPoint.Height), new Vector3(maxPoint.X, maxPoint.Y, midPoint.Height)),
            new BoundingBox2(midPoint, maxPoint),
            new BoundingBox2(new Vector3(minPoint.X, midPoint.Y, midPoint.Height), new Vector3(midPoint.X, maxPoint.Y, maxPoint.Height))
        };
        List<int>[] array3 = new List<int>[8];
        for (int i = 0; i < 8; i++) {
            array3[i] = new List<int>(list.Count / 8);
        }

        // Face boxes are built once, at the first split that needs them, and the same array is
        // passed down to every descendant.
        if (list2 == null) {
            list2 = arcArr.BuildBoundingBoxes();
        }

        var list4 = new List<int>();
        foreach (int item in list) {
            Entity entity = list2[item];
            // Degenerate faces are added to neither list, so they drop out of the tree at this
            // split.
            if (entity.IsDegenerate()) {
                continue;
            }

            bool flag = false;
            // A face whose box has equal corners is kept in this node. Containment is strict, so a
            // box touching a child's face, such as the midplane, also stays here.
            if (entity.BoxMin != entity.BoxMax) {
                for (int j = 0; j < 8; j++) {
                    if (boundings[j].Contains(ref entity.BoxMin) && boundings[j].Contains(ref entity.BoxMax)) {
                        array3[j].Add(item);
                        flag = true;
                        break;
                    }
                }
            }
            if (!flag) {
                list4.Add(item);
            }
        }

        items = list4;

        // Only the root call (depth 0) fans out over threads. Every child is passed depth 1, so
        // deeper splits run sequentially inside each branch. Each iteration writes only its own
        // children slot and its own array3 list.
        if (depth == 0 && ParallelSplit) {
            Parallel.For(0, 8, i => {
                if (array3[i].Count > 0) {
                    children[i] = new OctreeNode(boundings[i], array3[i]);
                    children[i].Split(
                        arcArr,
                        1,
                        list2);
                }
            });
        } else {
            for (int i = 0; i < 8; i++) {
                if (array3[i].Count > 0) {
                    children[i] = new OctreeNode(boundings[i], array3[i]);
                    children[i].Split(
                        arcArr,
                        1,
                        list2);
                }
            }
        }
    }

    private List<Entity> CollectInShape(
            VisitorBase bb,
            Mesh arcArr) {
        // Null marks an empty leaf, and callers skip it.
        if (items.Count == 0 && !HasChildren()) {
            return null;
        }

        List<Entity> list = new List<Entity>();
        foreach (int index in items) {
            Entity entity = arcArr.GetFaceBox(index);
            // A true result means a separating axis was found between the query shape and the
            // face, so the face is left out.
            if (bb.IntersectsTriangle(entity)) {
                continue;
            }

            list.Add(entity);
        }

        for (int i = 0; i < 8; i++) {
            if (children[i] != null) {
                BoundingBox2 bb2 = children[i].bounds;
                // A subtree is entered only when the query shape overlaps the child's box.
                if (bb.Intersects(bb2)) {
                    List<Entity> list2 = children[i].CollectInShape(
                        bb,
                        arcArr);
                    if (list2 != null) {
                        foreach (Entity item in list2) {
                            list.Add(item);
                        }
                    }
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Moves the query shape into the mesh's space through ToLocalPoint before walking the tree.
    /// </summary>
    public List<Entity> QueryShape(
            VisitorBase bb,
            Mesh arcArr) {
        // Shapes other than the four handled below leave this default instance, which is then
        // queried as is.
        VisitorBase bb2 = new() {};
        // The caller's box itself is rewritten into local space and queried, so it stays changed
        // after the call.
        if (bb is BoundingBox2 box) {
            box.SetMin(arcArr.ToLocalPoint(box.GetMin()));
            box.SetMax(arcArr.ToLocalPoint(box.GetMax()));
            bb2 = box;

            DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582396693));
        } else if (bb is Sphere sphere) {
            var ab = arcArr.ToLocalPoint(sphere.GetCenter());
            // The radius is moved as the offset between the moved origin and the moved point
            // (r,0,0), so a scale in ToLocalPoint carries over to it.
            var ss = arcArr.ToLocalPoint(Vector3.Zero2);
            var ep = arcArr.ToLocalPoint(new Vector3(sphere.GetRadius(), 0f, 0f));
            float width = (ss - ep).Length();
            bb2 = new Sphere(ab, width);
        } else if (bb is Frustum frustum) {
            // The direction is moved as the offset between the moved start and the moved start +
            // direction; its length carries a scale in ToLocalPoint over to the radius and height.
            var start = arcArr.ToLocalPoint(frustum.GetStart());
            var axis = arcArr.ToLocalPoint(frustum.GetStart() + frustum.GetEnd()) - start;
            bb2 = new Frustum(start, axis, frustum.GetThickness() * axis.Length(), frustum.GetTolerance() * axis.Length());
            DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582396693));
        } else if (bb is SegmentShape highLine) {
            var pos = arcArr.ToLocalPoint(highLine.GetStart());
            var forw = arcArr.ToLocalPoint(highLine.GetEnd());
            bb2 = new SegmentShape(
                pos,
                forw);
        }

        return CollectInShape(bb2, arcArr);
    }

    private List<Entity> CollectRayHits(Ray bb, Mesh arcArr) {
        if (items.Count == 0 && !HasChildren()) {
            return null;
        }

        // Prunes when the ray misses the node box or the box lies behind the start. A start inside
        // the box still passes, because RayEntryDistance then returns the positive exit distance.
        if (bounds.RayEntryDistance(bb) <= 0f) {
            return null;
        }

        List<Entity> list = new List<Entity>();
        foreach (int index in items) {
            var entity = arcArr.GetFaceBox(index);
            float num = entity.IntersectRay(bb);
            // NaN distances are also skipped, since the comparison is false for them.
            if (!(num > 0f)) {
                continue;
            }

            // The stored normal is the point StepFrom gives for the hit distance. The center is
            // that value mapped to world space through the hit mesh.
            entity.SetDistance(num);
            entity.SetNormal(bb.StepFrom(num));
            entity.SetCenter(entity.HitMesh.ToWorldPoint(entity.GetNormal()));
            list.Add(entity);
        }

        for (int j = 0; j < 8; j++) {
            if (children[j] != null) {
                List<Entity> list2 = children[j].CollectRayHits(
                    bb,
                    arcArr);
                if (list2 != null) {
                    list.AddRange(list2);
                }
            }
        }

        // Hits at distance 100000 or more are dropped. The filter runs again at each level as
        // child lists are merged, and the result stays in traversal order, not sorted by distance.
        list = list.Where(x => x.GetDistance() < 100000).ToList();
        return list;
    }

    public List<Entity> CastRay(
            Ray bb,
            Mesh arcArr) {
        var from = arcArr.ToLocalPoint(bb.Start);
        var to = arcArr.ToLocalPoint(bb.Start + bb.abbi);
        var dir = to - from;

        // The direction is rebuilt from two moved points, so ToLocalPoint may turn or scale it before Normalized
        // is applied.
        var bb2 = new Ray(from, dir.Normalized());
        
        var num = CollectRayHits(
            bb2,
            arcArr);
        
        // A root with no faces and no children gives null from CollectRayHits, which is turned
        // into an empty list here.
        return num ?? new List<Entity>();
    }

    /// <summary>
    /// Uses the same transform as CastRay, but hits are appended to one shared list instead of
    /// merging a new list per node.
    /// </summary>
    public List<Entity> CastRayInto(Ray bb, Mesh arcArr) {
        var from = arcArr.ToLocalPoint(bb.Start);
        var to = arcArr.ToLocalPoint(bb.Start + bb.abbi);
        var dir = to - from;

        var bb2 = new Ray(from, dir.Normalized());

        List<Entity> list = new List<Entity>();

        CollectRayHitsInto(bb2, arcArr, list);

        return list ?? new List<Entity>();
    }

    private void CollectRayHitsInto(
            Ray bb,
            Mesh arcArr,
            List<Entity> list) {
        if (items.Count == 0 && !HasChildren()) {
            return;
        }

        if (bounds.RayEntryDistance(bb) <= 0f) {
            return;
        }

        foreach (int index in items) {
            Entity entity = arcArr.GetFaceBox(index);
            float num = entity.IntersectRay(bb);
            if (!(num > 0f)) {
                continue;
            }

            // The distance limit is checked before the entity is updated, unlike CollectRayHits,
            // which updates every positive hit and filters afterwards.
            if (num < 100000f) {
                entity.SetDistance(num);
                entity.SetNormal(bb.StepFrom(num));
                entity.SetCenter(entity.HitMesh.ToWorldPoint(entity.GetNormal()));
                list.Add(entity);
            }
        }

        for (int j = 0; j < 8; j++) {
            if (children[j] != null) {
                children[j].CollectRayHitsInto(
                    bb,
                    arcArr,
                    list);
            }
        }
    }
}
