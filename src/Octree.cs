/*
 * Builds an octree over one mesh's triangle indices and answers overlap, shape and ray queries
 * against it. Split sorts the indices into eight octant boxes; a triangle moves down when one
 * child box contains both its VertexA and VertexB, and otherwise stays at the current node.
 * CollectEdgeAxes walks two trees at once: it culls node pairs whose transformed boxes are
 * separated on one of fifteen axes, then tests the remaining triangle pairs exactly.
 * QueryShapeHits, CastRay and QueryRayHits first map the query into the model's space with
 * TransformNormalRef, then recurse from the root. Queries see only the root's items until Split
 * has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public sealed class Octree
{
    /// <summary>
    /// Box in the model's own coordinates; the queries transform their inputs into this space, and
    /// CollectIntersections transforms these corners out of it.
    /// </summary>
    public BoundingVolume Bounds;

    /// <summary>
    /// One slot per octant, with the same index order as childBounds in Split; a null slot means
    /// that octant received no triangles.
    /// </summary>
    public Octree[] Children = new Octree[8];

    /// <summary>
    /// Indices into the model's triangle arrays. After Split, this holds only the triangles that no
    /// single child box could take.
    /// </summary>
    private List<int> items = new List<int>();

    /// <summary>
    /// The list is stored as given, not copied, so TrimExcess shrinks the capacity of the caller's
    /// list object.
    /// </summary>
    public Octree(BoundingVolume bounds, List<int> triangleIndices)
    {
        Bounds = bounds;
        items = triangleIndices;
        items.TrimExcess();
    }

    /// <summary>
    /// Static, so it applies to every tree. A node stops splitting only when its extents on all
    /// three axes are at or below this value.
    /// </summary>
    public static float MinExtent = 1f;

    /// <summary>
    /// Static. When true, only the root's eight children are built concurrently, because Split
    /// always passes depth 1 to its children.
    /// </summary>
    public static bool ParallelSplit = true;

    private bool HasChildren()
    {
        for (int i = 0; i < 8; i++)
        {
            if (Children[i] != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Pass entries as null at the root. They are fetched once from the model and then shared with
    /// the whole recursion. The depth argument only tells the root (0) apart from all other nodes
    /// (1).
    /// </summary>
    public void Split(MeshModel model, int depth, MeshTriangle[] entries)
    {
        int index;

        // Nodes with 20 or fewer triangles stay leaves, whatever their size.
        if (items.Count <= 20)
        {
            return;
        }
        Vector33 size = Bounds.EndCorner - Bounds.StartCorner;
        // Example with MinExtent 1: a size of (0.5, 3, 0.5) keeps splitting because Y is above 1,
        // while (0.5, 0.8, 1) stops.
        if (size.X <= MinExtent)
        {
            if (size.Y <= MinExtent && size.Z <= MinExtent)
            {
                return;
            }
        }
        // Example: bounds (0,0,0)-(4,2,8) give a size of (4,2,8) and a center of (2,1,4).
        // childBounds[6] is then (2,1,4)-(4,2,8).
        Vector33 center = Bounds.StartCorner + 0.5f * size;

        BoundingVolume[] childBounds = new BoundingVolume[8];

        childBounds[0] = new BoundingVolume(Bounds.StartCorner, center);
        childBounds[1] = new BoundingVolume(new Vector33(center.X, Bounds.StartCorner.Y, Bounds.StartCorner.Z), new Vector33(Bounds.EndCorner.X, center.Y, center.Z));
        childBounds[2] = new BoundingVolume(new Vector33(center.X, Bounds.StartCorner.Y, center.Z), new Vector33(Bounds.EndCorner.X, center.Y, Bounds.EndCorner.Z));
        childBounds[3] = new BoundingVolume(new Vector33(Bounds.StartCorner.X, Bounds.StartCorner.Y, center.Z), new Vector33(center.X, center.Y, Bounds.EndCorner.Z));
        childBounds[4] = new BoundingVolume(new Vector33(Bounds.StartCorner.X, center.Y, Bounds.StartCorner.Z), new Vector33(center.X, Bounds.EndCorner.Y, center.Z));
        childBounds[5] = new BoundingVolume(new Vector33(center.X, center.Y, Bounds.StartCorner.Z), new Vector33(Bounds.EndCorner.X, Bounds.EndCorner.Y, center.Z));
        childBounds[6] = new BoundingVolume(center, Bounds.EndCorner);
        childBounds[7] = new BoundingVolume(new Vector33(Bounds.StartCorner.X, center.Y, center.Z), new Vector33(center.X, Bounds.EndCorner.Y, Bounds.EndCorner.Z));
        List<int>[] childItems = new List<int>[8];
        for (index = 0; index < 8; index++)
        {
            // The capacity is a guess based on an even spread. The lists still grow if one octant
            // takes most of the triangles.
            childItems[index] = new List<int>(items.Count / 8);
        }
        if (entries == null)
        {
            entries = model.GetTriangleBoxes();
        }
        List<int> remaining = new List<int>();
        MeshTriangle triangle;
        bool placed;
        foreach (int item in items)
        {
            triangle = entries[item];
            // Degenerate triangles are not added to remaining either, so once items is replaced
            // they no longer appear anywhere in the tree.
            if (triangle.IsDegenerate())
            {
                continue;
            }
            placed = false;
            // When VertexB equals VertexA, no child is tried and the triangle stays at this node.
            if (triangle.VertexB != triangle.VertexA)
            {
                for (index = 0; index < 8; index++)
                {
                    // Children are tried in index order and the first box that contains both
                    // vertices takes the triangle.
                    if (childBounds[index].Contains(ref triangle.VertexB) && childBounds[index].Contains(ref triangle.VertexA))
                    {
                        childItems[index].Add(item);
                        placed = true;
                        break;
                    }
                }
            }
            if (!placed)
            {
                remaining.Add(item);
            }
        }
        // Replaced before the children are built, so this node keeps only the straddling
        // triangles.
        items = remaining;
        if (depth == 0 && ParallelSplit)
        {
            // Each delegate writes only its own Children slot and reads its own childItems list.
            Parallel.For(0, 8, delegate (int childIndex) {
                if (childItems[childIndex].Count == 0)
                {
                    return;
                }
                Children[childIndex] = new Octree(childBounds[childIndex], childItems[childIndex]);
                Children[childIndex].Split(model, 1, entries);
            });
            return;
        }
        for (index = 0; index < 8; index++)
        {
            if (childItems[index].Count != 0)
            {
                Children[index] = new Octree(childBounds[index], childItems[index]);
                Children[index].Split(model, 1, entries);
            }
        }
    }

    /// <summary>
    /// Returns two entries for every intersecting pair, one from model and one from otherModel. A
    /// triangle that hits several others appears once for each hit.
    /// </summary>
    public List<MeshTriangle> CollectEdgeAxes(MeshModel model, MeshModel otherModel, Octree otherTree)
    {
        List<MeshTriangle>   result   = new List<MeshTriangle>();
        Matrix32          matrixA  = model.GetModelMatrix();
        Matrix32          matrixB = otherModel.GetModelMatrix();
        // The fifteen candidate separating axes for two oriented boxes: three axes from each model
        // matrix, then the nine cross products of one axis from each.
        Vector33[] axes = new Vector33[15];
        axes[0] = matrixA.AxisX;
        axes[1] = matrixA.AxisY;
        axes[2] = matrixA.AxisZ;
        axes[3] = matrixB.AxisX;
        axes[4] = matrixB.AxisY;
        axes[5] = matrixB.AxisZ;
        Vector33.CrossOf(ref axes[0], ref axes[3], out axes[6]);
        Vector33.CrossOf(ref axes[0], ref axes[4], out axes[7]);
        Vector33.CrossOf(ref axes[0], ref axes[5], out axes[8]);
        Vector33.CrossOf(ref axes[1], ref axes[3], out axes[9]);
        Vector33.CrossOf(ref axes[1], ref axes[4], out axes[10]);
        Vector33.CrossOf(ref axes[1], ref axes[5], out axes[11]);
        Vector33.CrossOf(ref axes[2], ref axes[3], out axes[12]);
        Vector33.CrossOf(ref axes[2], ref axes[4], out axes[13]);
        Vector33.CrossOf(ref axes[2], ref axes[5], out axes[14]);
        for (int i = 0; i < axes.Length; i = unchecked(i + 1))
        {
            // Axes with Length below 0.001 become Zero, which OverlapsOnAxes skips.
            if (axes[i].Length() < 0.001f)
            {
                axes[i] = Vector33.Zero;
            }
            else
            {
                axes[i].MakeUnitLength();
            }
        }
        // Starts with this tree paired with model and otherTree paired with otherModel. Each node
        // box is placed in world space with its own model's transform.
        CollectIntersections(model, this, otherModel, otherTree, axes, result);
        return result;
    }


    private void CollectIntersections(
     MeshModel model, Octree node, MeshModel otherModel, Octree otherNode,
     Vector33[] axes,
     List<MeshTriangle> hits)
    {
        // Scratch arrays that OverlapsOnAxes fills with the transformed corners of both boxes.
        Vector33[] corners = new Vector33[8];
        Vector33[] otherCorners = new Vector33[8];
        // If the two boxes are separated, no triangle pair below either node can intersect, so the
        // whole subtree pair is skipped.
        if (!OverlapsOnAxes(axes, corners, node.Bounds, model, otherCorners, otherNode.Bounds, otherModel))
        {
            return;
        }
        foreach (int item in node.items)
        {
            // Vertices are mapped through each model's transform, so the two triangles are
            // compared in a shared space.
            Vector33 a0 = model.GetTransformedVertex(model.GetTriangles()[item].Vertices[0]);
            Vector33 a1 = model.GetTransformedVertex(model.GetTriangles()[item].Vertices[1]);
            Vector33 a2 = model.GetTransformedVertex(model.GetTriangles()[item].Vertices[2]);
            foreach (int item2 in otherNode.items)
            {
                Vector33 b0 = otherModel.GetTransformedVertex(otherModel.GetTriangles()[item2].Vertices[0]);
                Vector33 b1 = otherModel.GetTransformedVertex(otherModel.GetTriangles()[item2].Vertices[1]);
                Vector33 b2 = otherModel.GetTransformedVertex(otherModel.GetTriangles()[item2].Vertices[2]);
                // Only Item1 of the returned tuple, the intersect flag, is used here.
                if (CurveMath.IntersectTriangleTriangle(ref a0, ref a1, ref a2, ref b0, ref b1, ref b2).Item1)
                {
                    hits.Add(new MeshTriangle
                    {
                        triangleIndex = item,
                        Mesh = model
                    });
                    hits.Add(new MeshTriangle
                    {
                        triangleIndex = item2,
                        Mesh = otherModel
                    });
                }
            }
        }
        // Each child of this node is paired with the whole other node, and this node's own items
        // are paired with each child of the other node, so every triangle pair is tested once.
        for (int i = 0; i < 8; i = unchecked(i + 1))
        {
            if (node.Children[i] == null) continue;
            CollectIntersections(model, node.Children[i], otherModel, otherNode, axes, hits);
        }
        // Uses the same bounds and items as node, but a fresh Children array that is all null.
        // Recursing with it descends only otherNode's children and does not revisit node's own
        // children.
        Octree itemsOnly = new Octree(node.Bounds, node.items);
        for (int j = 0; j < 8; j = unchecked(j + 1))
        {
            if (otherNode.Children[j] != null)
            {
                CollectIntersections(model, itemsOnly, otherModel, otherNode.Children[j], axes, hits);
            }
        }
    }


    /// <summary>
    /// Draws twelve segments. Each one joins two corners whose indices differ in one bit, which
    /// matches the corner layout built by TransformCorners.
    /// </summary>
    private void DrawBox(Vector33[] corners, SkiaSharp.SKColor color)
    {
        DebugDraw.AddSegment(corners[0], corners[1], color);
        DebugDraw.AddSegment(corners[1], corners[3], color);
        DebugDraw.AddSegment(corners[3], corners[2], color);
        DebugDraw.AddSegment(corners[0], corners[2], color);
        DebugDraw.AddSegment(corners[0], corners[4], color);
        DebugDraw.AddSegment(corners[1], corners[5], color);
        DebugDraw.AddSegment(corners[3], corners[7], color);
        DebugDraw.AddSegment(corners[6], corners[2], color);
        DebugDraw.AddSegment(corners[4], corners[5], color);
        DebugDraw.AddSegment(corners[5], corners[7], color);
        DebugDraw.AddSegment(corners[6], corners[7], color);
        DebugDraw.AddSegment(corners[6], corners[4], color);
    }

    /// <summary>
    /// Bit 1 of the index picks the X value, bit 2 Y and bit 4
    /// Z, e.g. 5 takes max, min, max. Each corner then goes through
    /// model.TransformPoint, so the result need not be axis-aligned.
    /// </summary>
    private void TransformCorners(ref Vector33 min, ref Vector33 max, Vector33[] corners, MeshModel model)
    {
        for (int i = 0; i < 8; i++)
        {
            // All three ref locals alias corners[i]. Each one sets one component before the
            // finished point is transformed.
            ref Vector33 cornerX = ref corners[i];
            float x = (((i & 1) == 0) ? min.X : max.X);

            cornerX.X = x;
            ref Vector33 cornerY = ref corners[i];
            float y = (((i & 2) == 0) ? min.Y : max.Y);

            cornerY.Y = y;
            ref Vector33 cornerZ = ref corners[i];
            float z = (((i & 4) == 0) ? min.Z : max.Z);

            cornerZ.Z = z;
            corners[i] = model.TransformPoint(corners[i]);
        }
    }

    private bool OverlapsOnAxes(Vector33[] axes, Vector33[] corners, BoundingVolume bounds, MeshModel model, Vector33[] otherCorners, BoundingVolume otherBounds, MeshModel otherModel)
    {
        // Overwrites both corner arrays, so earlier contents are discarded.
        TransformCorners(ref bounds.StartCorner, ref bounds.EndCorner, corners, model);
        TransformCorners(ref otherBounds.StartCorner, ref otherBounds.EndCorner, otherCorners, otherModel);
        for (int i = 0; i < axes.Length; i++)
        {
            if (axes[i] == Vector33.Zero)
            {
                continue;
            }
            ProjectOntoAxis(ref axes[i], corners, out var min, out var max);
            ProjectOntoAxis(ref axes[i], otherCorners, out var min2, out var max2);
            // The boxes are separated only when the projected intervals leave a gap. Touching
            // counts as overlap. Example: [0,2] and [2,5] overlap, while [0,2] and [3,5] are
            // separated.
            if (max < min2 || max2 < min)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Finds the interval the points cover along the axis. Example: corners (0,0,0) and (1,2,0) on
    /// the axis (0,1,0) give min 0 and max 2. An empty array leaves min at float.MaxValue and max
    /// at float.MinValue.
    /// </summary>
    public void ProjectOntoAxis(ref Vector33 axis, Vector33[] points, out float min, out float max)
    {
        min = float.MaxValue;
        max = float.MinValue;
        for (int i = 0; i < points.Length; i++)
        {
            float num = Vector33.Dot(points[i], axis);
            min = Math.Min(min, num);
            max = Math.Max(max, num);
        }
    }

    /// <summary>
    /// Returns null for a node with no items and no children. The node's own items are tested
    /// without first checking its own bounds, but each child is entered only if shape.HitTest
    /// accepts that child's box.
    /// </summary>
    private List<MeshTriangle> CollectShapeHits(Visitor shape, MeshModel model)
    {
        if (items.Count == 0 && !HasChildren())
        {
            return null;
        }
        List<MeshTriangle> result = new List<MeshTriangle>();
        foreach (int item in items)
        {
            MeshTriangle triangle = model.GetTriangleBox(item);
            // A triangle that the shape reports as clear is left out of the result.
            if (shape.IsTriangleClear(triangle))
            {
                continue;
            }
            result.Add(triangle);
        }
        for (int i = 0; i < 8; i++)
        {
            if (Children[i] != null)
            {
                BoundingVolume childBounds = Children[i].Bounds;
                if (shape.HitTest(childBounds))
                {
                    List<MeshTriangle> list = Children[i].CollectShapeHits(shape, model);
                    if (list != null)
                    {
                        foreach (MeshTriangle item2 in list)
                        {
                            result.Add(item2);
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Each corner or endpoint is mapped separately and the shape is rebuilt from the mapped
    /// points. A LatticeBeam is passed through unchanged. A shape of any other type leaves
    /// transformed as a plain new Visitor.
    /// </summary>
    public List<MeshTriangle> QueryShapeHits(Visitor shape, MeshModel model)
    {
        Visitor transformed = new Visitor();
        if (shape is BoundingVolume box)
        {
            Vector33 boxStart = model.TransformNormalRef(ref box.StartCorner);
            Vector33 boxEnd = model.TransformNormalRef(ref box.EndCorner);
            transformed = new BoundingVolume(boxStart, boxEnd);
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032603661));
        }
        else if (shape is SphereBounds sphere)
        {
            Vector33 origin = Vector33.Zero;
            // The radius is re-measured by mapping the origin and the point (radius, 0, 0) through
            // the same transform and taking Length of the difference.
            Vector33 radiusPoint = new Vector33(sphere.GetRadius(), 0f, 0f);
            Vector33 center = model.TransformNormalRef(ref sphere.Center);
            Vector33 transformedOrigin = model.TransformNormalRef(ref origin);
            Vector33 transformedRadiusPoint = model.TransformNormalRef(ref radiusPoint);
            // The subtraction order has no effect because only the length is kept.
            Vector33 radiusVector = transformedOrigin - transformedRadiusPoint;
            float num = radiusVector.Length();
            transformed = new SphereBounds(center, num);
        }
        else if (shape is LatticeBeam)
        {
            transformed = shape;
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032603661));
        }
        else if (shape is Segment3 segment)
        {
            Vector33 start = model.TransformNormalRef(ref segment.Start);
            Vector33 end = model.TransformNormalRef(ref segment.End);
            transformed = new Segment3(start, end);
        }
        return CollectShapeHits(transformed, model);
    }

    /// <summary>
    /// Returns null when the node is empty or the ray misses its box. A non-positive RayHitDistance
    /// prunes the node together with its whole subtree.
    /// </summary>
    private List<MeshTriangle> CollectRayHits(InverseRay ray, MeshModel model)
    {
        if (items.Count == 0 && !HasChildren())
        {
            return null;
        }
        if (Bounds.RayHitDistance(ray) <= 0f)
        {
            return null;
        }
        List<MeshTriangle> result = new List<MeshTriangle>();
        foreach (int item in items)
        {
            MeshTriangle triangle = model.GetTriangleBox(item);
            float num = triangle.HitTest(ray);
            // Only hits at a positive distance are kept, so misses and hits behind the origin are
            // both dropped.
            if (!(num > 0f))
            {
                continue;
            }
            // Each hit records its distance as the tolerance, its hit point in model space as
            // CornerB, and that point mapped through the triangle's Mesh as CornerC.
            triangle.SetTolerance(num);
            triangle.SetCornerB(ray.PointAt(num));
            triangle.SetCornerC(triangle.Mesh.TransformPoint(triangle.GetCornerB()));
            result.Add(triangle);
        }
        for (int i = 0; i < 8; i++)
        {
            if (Children[i] != null)
            {
                List<MeshTriangle> list = Children[i].CollectRayHits(ray, model);
                if (list != null)
                {
                    result.AddRange(list);
                }
            }
        }
        // The distance cutoff runs again at every level of the recursion. Because Where keeps
        // order, the result stays as own items first, then children 0 to 7 depth-first.
        result = result.Where(_ => _.GetTolerance() < 100000f).ToList();
        return result;
    }

    /// <summary>
    /// The direction is mapped by transforming origin and origin plus direction, then normalizing
    /// their difference. Example: under a uniform scale of 2, origin (0,0,0) and direction (1,0,0)
    /// give a target of (2,0,0) and a local direction of (1,0,0). Hit distances are therefore in
    /// model units.
    /// </summary>
    public List<MeshTriangle> CastRay(InverseRay ray, MeshModel model)
    {
        List<MeshTriangle> hits = new List<MeshTriangle>();
        Vector33 origin = model.TransformNormalRef(ref ray.Origin);
        Vector33 target = ray.Origin + ray.Direction;
        Vector33 transformedTarget = model.TransformNormalRef(ref target);
        InverseRay localRay = new InverseRay(origin, (transformedTarget - origin).Normalized());
        hits = CollectRayHits(localRay, model);
        // CollectRayHits returns null for an empty root or a missed root box, so an empty list is
        // returned instead.
        return hits ?? new List<MeshTriangle>();
    }

    /// <summary>
    /// Gives the same hits, in the same order, as CollectRayHits. It applies the 100000 cutoff
    /// before adding each triangle and appends to one shared list, instead of building and
    /// filtering a list at every node.
    /// </summary>
    private void CollectRayHitsInto(InverseRay ray, MeshModel model, List<MeshTriangle> hits)
    {
        if (items.Count == 0 && !HasChildren())
        {
            return;
        }
        if (Bounds.RayHitDistance(ray) <= 0f)
        {
            return;
        }
        foreach (int item in items)
        {
            MeshTriangle triangle = model.GetTriangleBox(item);
            float num = triangle.HitTest(ray);
            if (!(num > 0f))
            {
                continue;
            }
            if (num < 100000f)
            {
                triangle.SetTolerance(num);
                triangle.SetCornerB(ray.PointAt(num));
                triangle.SetCornerC(triangle.Mesh.TransformPoint(triangle.GetCornerB()));
                hits.Add(triangle);
            }
        }
        for (int i = 0; i < 8; i++)
        {
            if (Children[i] != null)
            {
                Children[i].CollectRayHitsInto(ray, model, hits);
            }
        }
    }

    /// <summary>
    /// Converts the ray into model space the same way CastRay does, then fills a single list
    /// through CollectRayHitsInto.
    /// </summary>
    public List<MeshTriangle> QueryRayHits(InverseRay ray, MeshModel model)
    {
        List<MeshTriangle> hits = new List<MeshTriangle>();
        Vector33 origin = model.TransformNormalRef(ref ray.Origin);
        Vector33 target = ray.Origin + ray.Direction;
        Vector33 transformedTarget = model.TransformNormalRef(ref target);
        InverseRay localRay = new InverseRay(origin, (transformedTarget - origin).Normalized());
        hits = new List<MeshTriangle>();
        CollectRayHitsInto(localRay, model, hits);
        return hits ?? new List<MeshTriangle>();
    }
}
