/*
 * Produces support points over a chosen set of mesh faces and draws those faces as a tinted
 * surface. DrawGeometry removes the nodes this item made earlier, can put labels along the
 * region's boundary loops, and then calls Dispatch, which picks one of six fill strategies by the
 * stored sampling mode. Each strategy makes candidate XY positions, lifts them onto a face plane
 * with HeightOnPlane and passes them to AddNode, which filters them by height and inset loops
 * before appending a Node. The skeleton and contour fills rasterize the faces with RenderFaceMap
 * so LookupFace can map positions back to faces. Serialize and Deserialize must share a field
 * order, and Render builds its renderer geometry once, on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.pelleria;
using FCore.io;
using FCore.objects;
using SkiaSharp;
using FClipper2;

[FileType(FTypes.FCriticalSurface)]
internal sealed class PointFillElement : ModelItem, ISerializableSettings
{
    #region Private Fields
    /// <summary>
    /// Gap between neighbouring fill points and boundary labels; every fill divides by it, so it is
    /// expected to be positive.
    /// </summary>
    private float _spacing;
    /// <summary>
    /// Holds the region's area from the constructor; FillRandom divides face areas by it to get
    /// selection probabilities.
    /// </summary>
    private float _offset;
    /// <summary>
    /// Face indices of the region; the fills iterate them, and the face map stores a face as its
    /// position in this list.
    /// </summary>
    private List<int> _indices;
    private PointSampling _sampling;
    /// <summary>
    /// Picks the fill strategy in Dispatch.
    /// </summary>
    private List<List<HalfEdge>> _loops;
    /// <summary>
    /// Boundary loops as ordered half-edges; each edge's StartIndex is one polygon corner.
    /// </summary>
    private float _rotation;
    /// <summary>
    /// Passed to Dispatch as the inset distance; zero means no inset and allows boundary labels.
    /// </summary>
    private bool _filled = true;
    /// <summary>
    /// Both flags start true and stay so when Deserialize meets a record without them.
    /// </summary>
    private bool _active = true;
    /// <summary>
    /// The mesh for this renderer is built lazily in Render, and each clone receives a new one.
    /// </summary>
    private CylinderMeshRenderer _renderer = new CylinderMeshRenderer(0.01f, EncodedStringTable.LookupString(-2032621233));
    #endregion

    public PointFillElement()
    {
    }

    public PointFillElement(string name, float spacing, MeshModel.Region region,
        PointSampling sampling, ObjectGroup model, float rotation, bool filled, bool active) :
        base(name, SKColors.Salmon, model)
    {
        SetIndices(region.GetFaceIds());
        SetSpacing(spacing);
        SetOffset(region.Area);
        SetSampling(sampling);
        SetFilled(filled);
        SetRotation(rotation);
        SetActive(active);
        // The list must exist before ChainEdges, which gets it through GetLoops and fills it from
        // the region's boundary edges.
        SetLoops(new List<List<HalfEdge>>());
        ChainEdges(region.GetBoundaries().ToList(), GetLoops());
    }

    public float GetSpacing()
    {
        return _spacing;
    }

    public void SetSpacing(float value)
    {
        _spacing = value;
    }

    public float GetOffset()
    {
        return _offset;
    }

    public void SetOffset(float value)
    {
        _offset = value;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so a caller that edits it changes the fills and
    /// the rendering.
    /// </summary>
    public List<int> GetIndices()
    {
        return _indices;
    }

    public void SetIndices(List<int> value)
    {
        _indices = value;
    }

    public PointSampling GetSampling()
    {
        return _sampling;
    }

    public void SetSampling(PointSampling value)
    {
        _sampling = value;
    }

    /// <summary>
    /// Also the live list; ComputeInsetLoops and FillContourOffsets read corner positions from
    /// these edges.
    /// </summary>
    public List<List<HalfEdge>> GetLoops()
    {
        return _loops;
    }

    public void SetLoops(List<List<HalfEdge>> value)
    {
        _loops = value;
    }

    public float GetRotation()
    {
        return _rotation;
    }

    public void SetRotation(float value)
    {
        _rotation = value;
    }

    public bool IsFilled()
    {
        return _filled;
    }

    public void SetFilled(bool value)
    {
        _filled = value;
    }

    public bool IsActive()
    {
        return _active;
    }

    public void SetActive(bool value)
    {
        _active = value;
    }

    #region Overrides
    /// <summary>
    /// Equals the eight values written after the base state; ApplyDepth records it in the stream.
    /// </summary>
    public short PropertyCount => 8;

    public void Serialize(SettingsWriter writer)
    {
        // The same skip test guards both the base write here and the base read in Deserialize,
        // keeping them aligned.
        if (!SerializationHelper.SkipBaseState)
        {
            base.Serialize(writer);
        }
        SerializationHelper.ApplyDepth(writer, PropertyCount);

        // The write order here must match the read order in Deserialize.
        writer.Write(GetSpacing());
        writer.Write(GetOffset());
        writer.Write(GetIndices());
        writer.Write((int)GetSampling());
        writer.Write(GetLoops());
        writer.Write(GetRotation());
        writer.Write(IsFilled());
        writer.Write(IsActive());
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.SkipBaseState)
        {
            base.Deserialize(reader);
        }
        SerializationHelper.LoadDepth(reader);

        SetSpacing(reader.ReadFloat());
        SetOffset(reader.ReadFloat());
        SetIndices(reader.ReadInts());
        SetSampling((PointSampling)reader.ReadInt());
        SetLoops(reader.ReadLayerLists());

        // At depth zero only the first five values exist, so rotation, filled and active keep
        // their current values (0, true and true on a new instance).
        if (SerializationHelper.Depth == 0)
        {
            return;
        }
        SetRotation(reader.ReadFloat());
        SetFilled(reader.ReadFlag());
        SetActive(reader.ReadFlag());
    }

    public override ModelItem CloneWithModel(ObjectGroup model)
    {
        // MemberwiseClone shares references, so the lists and renderer are replaced below to keep
        // the clone's changes away from this item.
        var clone = (PointFillElement)MemberwiseClone();
        clone.Model = model;
        clone.SetIndices(GetIndices().ToList());
        // A new renderer keeps the clone from sharing drawing geometry or picking state with this
        // item.
        clone._renderer = new CylinderMeshRenderer(0.01f, EncodedStringTable.LookupString(-2032621142));
        // A null loop list is replaced with an empty one on this item, so the copy loop below has
        // something to walk.
        if (GetLoops() == null)
        {
            SetLoops(new List<List<HalfEdge>>());
        }
        clone.SetLoops(new List<List<HalfEdge>>());
        foreach (List<HalfEdge> loop in GetLoops())
        {
            // Both the outer list and each inner list are copied; the HalfEdge entries are carried
            // over as they are.
            clone.GetLoops().Add(loop.ToList());
        }
        return clone;
    }

    public override void DrawGeometry(
        MeshModel mesh,
        List<Node> nodes,
        float minHeight,
        bool smooth,
        float smoothing,
        bool alongEdges,
        float edgeOffset,
        Vector33[] vertices,
        Vector33[] normals,
        float[] weights = null,
        bool[] selection = null)
    {
        // Earlier nodes of this item are removed first, so redrawing does not add duplicates.
        RemoveOwnedItems(nodes);
        // Boundary labels appear only with no inset and a filled element; with an inset, points
        // must stay away from the boundary.
        if (GetRotation() == 0f && IsFilled())
        {
            foreach (List<HalfEdge> loop in GetLoops())
            {
                PolylineMath.PlaceLabelsAlongPath(Model, mesh, GetItemId(), IsActive(), nodes, loop,
                    vertices, normals, alongEdges, GetSpacing(), minHeight, 0f);
            }
        }
        // The rotation value is passed as the inset distance.
        Dispatch(IsActive(), Model, this, mesh, nodes, GetIndices(), GetSpacing(), minHeight, vertices, normals, GetRotation());
    }
    #endregion

    public static void Dispatch(bool active, ObjectGroup model, PointFillElement element, MeshModel mesh,
        List<Node> nodes, List<int> indices, float spacing, float minHeight,
        Vector33[] vertices, Vector33[] normals, float inset)
    {
        // The bounds cover only this region's faces, which anchors the lattices and the raster
        // extent.
        BoundingBox2 bounds = mesh.GetFacesBounds(indices, vertices);
        // If the highest point is below minHeight, AddNode would reject everything, so nothing is
        // attempted.
        if (bounds.GetMax().Z < minHeight)
        {
            return;
        }
        // An empty list means AddNode does no inset test.
        List<List<Vector22>> insetLoops = new List<List<Vector22>>();
        if (inset > 0f)
        {
            insetLoops = ComputeInsetLoops(vertices, element, inset);
            // The inset consumed the whole region, so nothing is added.
            if (insetLoops.Count == 0)
            {
                return;
            }
        }
        // A sampling value not listed here adds no points.
        switch (element.GetSampling())
        {
            case PointSampling.Random:
                FillRandom(active, model, element, mesh, nodes, bounds, vertices, normals, indices, spacing, minHeight, insetLoops);
                break;
            case PointSampling.Grid:
                FillGrid(active, model, element, mesh, nodes, bounds, vertices, normals, indices, spacing, minHeight, insetLoops);
                break;
            case PointSampling.Hexagonal:
                FillHexagonal(active, model, element, mesh, nodes, bounds, vertices, normals, indices, spacing, minHeight, insetLoops);
                break;
            case PointSampling.Circle:
                FillCircles(active, model, element, mesh, nodes, bounds, vertices, normals, indices, spacing, minHeight, insetLoops);
                break;
            case PointSampling.Skeleton:
                FillSkeleton(active, model, element, mesh, nodes, bounds, vertices, normals, indices, spacing, minHeight, insetLoops);
                break;
            case PointSampling.ContourOffsets:
                FillContourOffsets(active, model, element, mesh, nodes, bounds, vertices, normals, indices, spacing, minHeight, insetLoops);
                break;
        }
    }

    /// <summary>
    /// Turns the boundary loops into XY polygons, orients them and shrinks them by the inset
    /// distance.
    /// </summary>
    private static List<List<Vector22>> ComputeInsetLoops(Vector33[] vertices, PointFillElement element, float inset)
    {
        List<List<Vector22>> loops = new List<List<Vector22>>();
        foreach (List<HalfEdge> loop in element.GetLoops())
        {
            List<Vector22> points = new List<Vector22>(loop.Count);
            foreach (HalfEdge edge in loop)
            {
                // Each half-edge contributes its start corner, giving a closed polygon with one
                // point per edge.
                points.Add(vertices[edge.StartIndex].ToXY());
            }
            loops.Add(points);
        }
        // The loop with the largest absolute area comes first and becomes the outer boundary.
        loops = loops.OrderByDescending(p => Math.Abs(GeometryHelpers2.SignedArea(p))).ToList();
        for (int i = 0; i < loops.Count; i++)
        {
            bool counterClockwise = GeometryHelpers2.IsCounterClockwise(loops[i]);
            // The outer loop is made counter-clockwise and every other loop clockwise, which is
            // how AddNode tells holes from outer loops.
            if (i == 0 ? !counterClockwise : counterClockwise)
            {
                loops[i].Reverse();
            }
        }
        // The polygons are converted to 64-bit integer paths, offset inward by the inset, and
        // converted back; an inset wider than the region yields an empty list.
        return GeometryHelpers2.ToFloatPathsFromPaths64(
            GeometryHelpers2.OffsetPaths64(GeometryHelpers2.ToPaths64(loops), -inset, true));
    }

    private static void FillRandom(bool active, ObjectGroup model, PointFillElement element, MeshModel mesh,
        List<Node> nodes, BoundingBox2 bounds, Vector33[] vertices, Vector33[] normals, List<int> indices,
        float spacing, float minHeight, List<List<Vector22>> insetLoops)
    {
        // One random point per spacing cell of the XY bounds: 10 by 4 with spacing 1 gives 40
        // points.
        int columns = (int)((bounds.GetMax().X - bounds.GetMin().X) / spacing);
        int rows = (int)((bounds.GetMax().Y - bounds.GetMin().Y) / spacing);
        int count = columns * rows;
        float totalArea = element.GetOffset();
        // Running sum of each face's share of the area; shares 0.2, 0.5, 0.3 give 0.2, 0.7, 1.0.
        float[] cumulative = new float[indices.Count];
        for (int i = 0; i < indices.Count; i++)
        {
            float share = mesh.GetTriangleArea(indices[i]) / totalArea;
            cumulative[i] = i > 0 ? cumulative[i - 1] + share : share;
        }
        for (int n = 0; n < count; n++)
        {
            float pick = RandomUtils.NextUnitFloat();
            // The last face is the fallback when rounding leaves pick at or above the final sum.
            int triangle = indices.Last();
            // Walking downward and overwriting ends on the smallest j with pick < cumulative[j];
            // pick 0.65 selects the second face in the example above.
            for (int j = indices.Count - 1; j >= 0; j--)
            {
                if (pick < cumulative[j])
                {
                    triangle = indices[j];
                }
            }
            Vector33[] corners = mesh.GetTriangleVertices(triangle);
            float s = RandomUtils.NextUnitFloat();
            float t = RandomUtils.NextUnitFloat();
            // The weights 1−√s, √s(1−t) and t√s always add up to 1, and the square root keeps the
            // density even; s = 0.25, t = 0.5 gives 0.5, 0.25, 0.25.
            double root = Math.Sqrt(s);
            Vector33 point = (float)(1d - root) * corners[0]
                             + (float)(root * (1f - t)) * corners[1]
                             + (float)(t * root) * corners[2];
            // The height is interpolated from the corners instead of computed by HeightOnPlane.
            AddNode(active, nodes, model, mesh, element, minHeight, triangle, point.X, point.Y, point.Z, insetLoops);
        }
    }

    private static void FillGrid(bool active, ObjectGroup model, PointFillElement element, MeshModel mesh,
        List<Node> nodes, BoundingBox2 bounds, Vector33[] vertices, Vector33[] normals, List<int> indices,
        float spacing, float minHeight, List<List<Vector22>> insetLoops)
    {
        // One lattice anchored at the bounds centre serves every face, so points on shared edges
        // coincide.
        Vector22 origin = bounds.GetCenter().ToXY();
        Vector22 point = default(Vector22);
        foreach (int index in indices)
        {
            Triangle2 triangle = mesh.GetTriangles()[index];
            // Degenerate faces are skipped.
            if (triangle.IsDegenerate())
            {
                continue;
            }
            Vector22 a = new Vector22(vertices[triangle.VertexIds[0]].X, vertices[triangle.VertexIds[0]].Y);
            Vector22 b = new Vector22(vertices[triangle.VertexIds[1]].X, vertices[triangle.VertexIds[1]].Y);
            Vector22 c = new Vector22(vertices[triangle.VertexIds[2]].X, vertices[triangle.VertexIds[2]].Y);
            // Only cells over the face's XY box are scanned, plus one on the high side; spacing 2,
            // origin 0 and x from 3 to 7 give columns 1 to 4.
            int minColumn = (int)((MathUtil.Min3(a.X, b.X, c.X) - origin.X) / spacing);
            int maxColumn = (int)((MathUtil.Max3(a.X, b.X, c.X) - origin.X) / spacing) + 1;
            int minRow = (int)((MathUtil.Min3(a.Y, b.Y, c.Y) - origin.Y) / spacing);
            int maxRow = (int)((MathUtil.Max3(a.Y, b.Y, c.Y) - origin.Y) / spacing) + 1;
            for (int column = minColumn; column <= maxColumn; column++)
            {
                point.X = origin.X + spacing * column;
                for (int row = minRow; row <= maxRow; row++)
                {
                    point.Y = origin.Y + spacing * row;
                    // A lattice point is kept only when IsConcaveQuad accepts it against the
                    // face's corners.
                    if (GeometryHelpers2.IsConcaveQuad(ref point, ref a, ref b, ref c))
                    {
                        // The height comes from the plane through the first corner, with normals
                        // indexed by face.
                        float z = HeightOnPlane(point.X, point.Y, ref vertices[triangle.VertexIds[0]], ref normals[index]);
                        AddNode(active, nodes, model, mesh, element, minHeight, index, point.X, point.Y, z, insetLoops);
                    }
                }
            }
        }
    }

    private static void FillSkeleton(bool active, ObjectGroup model, PointFillElement element, MeshModel mesh,
        List<Node> nodes, BoundingBox2 bounds, Vector33[] vertices, Vector33[] normals, List<int> indices,
        float spacing, float minHeight, List<List<Vector22>> insetLoops)
    {
        // Regions too small to rasterize get no skeleton points.
        byte[] pixels = RenderFaceMap(indices, bounds, vertices, mesh, out int width, out int height, out float pixelSize);
        if (pixels == null)
        {
            return;
        }
        // The alpha bytes alone form a mask that is non-zero where faces were drawn.
        byte[] mask = new byte[width * height];
        for (int i = 0; i < mask.Length; i++)
        {
            mask[i] = pixels[i * 4 + 3];
        }
        // Nothing is traced unless the mask border is blank.
        if (!DrawingHelpers.IsBorderBlank(mask, width, height))
        {
            return;
        }
        // The mask is thinned to one-pixel lines and split into connected pixel chains.
        List<List<int>> components = BinaryThinning.TraceComponents(BinaryThinning.Thin(mask, width, height), width, height);
        foreach (List<int> component in components)
        {
            List<Vector33> path = new List<Vector33>();
            foreach (int pixel in component)
            {
                // The pixel index is passed directly, so the coordinates are ignored; pixels
                // without a face are left out of the path.
                int face = LookupFace(pixels, indices, bounds, width, height, pixel, 0f, 0f);
                if (face == -1)
                {
                    continue;
                }
                Triangle2 triangle = mesh.GetTriangles()[face];
                int column = pixel % width;
                int row = pixel / width;
                // Column 125 of 250, over bounds starting at x 0 with size 10, maps to x = 5.
                float x = (float)column / (float)width * bounds.GetSize().X + bounds.GetMin().X;
                float y = (float)row / (float)height * bounds.GetSize().Y + bounds.GetMin().Y;
                float z = HeightOnPlane(x, y, ref vertices[triangle.VertexIds[0]], ref normals[face]);
                path.Add(new Vector33(x, y, z));
            }
            // A one-pixel tolerance (0.2 units) removes the staircase of the pixel chain.
            path = PolylineMath.SimplifyDouglasPeucker(path, pixelSize);
            foreach (Vector33 sample in PolylineMath.ResampleAlongPath(path, spacing, 0f, true, true))
            {
                // Resampled points lie between pixels, so each is looked up again by its
                // coordinates.
                int face = LookupFace(pixels, indices, bounds, width, height, -1, sample.X, sample.Y);
                if (face == -1)
                {
                    continue;
                }
                Triangle2 triangle = mesh.GetTriangles()[face];
                float z = HeightOnPlane(sample.X, sample.Y, ref vertices[triangle.VertexIds[0]], ref normals[face]);
                AddNode(active, nodes, model, mesh, element, minHeight, face, sample.X, sample.Y, z, insetLoops);
            }
        }
    }

    /// <summary>
    /// Places points on rings around the bounds centre; ring r has radius r × spacing and about 2πr
    /// slots, so points on a ring are roughly spacing apart.
    /// </summary>
    private static void FillCircles(bool active, ObjectGroup model, PointFillElement element, MeshModel mesh,
        List<Node> nodes, BoundingBox2 bounds, Vector33[] vertices, Vector33[] normals, List<int> indices,
        float spacing, float minHeight, List<List<Vector22>> insetLoops)
    {
        const double fullTurn = 2d * Math.PI;
        Vector22 center = bounds.GetCenter().ToXY();
        Vector22 point = default(Vector22);
        bool centerAdded = false;
        HashSet<IntPair> visited = new HashSet<IntPair>();
        foreach (int index in indices)
        {
            Triangle2 triangle = mesh.GetTriangles()[index];
            if (triangle.IsDegenerate())
            {
                continue;
            }
            Vector22 a = new Vector22(vertices[triangle.VertexIds[0]].X, vertices[triangle.VertexIds[0]].Y);
            Vector22 b = new Vector22(vertices[triangle.VertexIds[1]].X, vertices[triangle.VertexIds[1]].Y);
            Vector22 c = new Vector22(vertices[triangle.VertexIds[2]].X, vertices[triangle.VertexIds[2]].Y);
            Vector22 toA = a - center;
            Vector22 toB = b - center;
            Vector22 toC = c - center;
            double radiusA = toA.Length();
            double radiusB = toB.Length();
            double radiusC = toC.Length();
            // Angles are shifted into 0 to 2π so one min–max range can describe the face.
            double angleA = Math.Atan2(toA.Y, toA.X);
            double angleB = Math.Atan2(toB.Y, toB.X);
            double angleC = Math.Atan2(toC.Y, toC.X);
            if (angleA < 0d)
            {
                angleA += fullTurn;
            }
            if (angleB < 0d)
            {
                angleB += fullTurn;
            }
            if (angleC < 0d)
            {
                angleC += fullTurn;
            }
            float distanceAB = GeometryHelpers2.DistanceToSegmentByRef(ref a, ref b, ref center);
            float distanceBC = GeometryHelpers2.DistanceToSegmentByRef(ref b, ref c, ref center);
            float distanceCA = GeometryHelpers2.DistanceToSegmentByRef(ref c, ref a, ref center);
            // Rings run from the nearest edge distance to the farthest corner; a face containing
            // the centre starts at ring 0.
            int minRing = (int)(MathUtil.Min3(distanceAB, distanceBC, distanceCA) / spacing);
            int maxRing = (int)(MathUtil.Max3(radiusA, radiusB, radiusC) / spacing) + 1;
            bool containsCenter = GeometryHelpers2.IsConcaveQuad(ref center, ref a, ref b, ref c);
            if (containsCenter)
            {
                minRing = 0;
            }
            double minAngle = MathUtil.Min3(angleA, angleB, angleC);
            double maxAngle = MathUtil.Max3(angleA, angleB, angleC);
            // Corners on both sides of the horizontal line through the centre may straddle the
            // angle-zero seam, so the whole circle is scanned.
            if (!MathUtil.SameSign(toA.Y, toB.Y, toC.Y))
            {
                minAngle = 0d;
                maxAngle = fullTurn;
            }
            for (int ring = minRing; ring <= maxRing; ring++)
            {
                double radius = ring * spacing;
                // Spacing 1 and ring 2 give radius 2, 12 segments, step ≈ 0.5236 and arc ≈ 1.047;
                // angles 1.0 to 1.5 give slots 1 to 3.
                int segments = (int)(fullTurn * radius / spacing);
                double step = fullTurn / segments;
                double arc = step * radius;
                int first = (int)(radius * minAngle / arc);
                int last = (int)(radius * maxAngle / arc) + 1;
                for (int k = first; k <= last; k++)
                {
                    // The slot wraps modulo the ring's segment count, so a slot scanned past a
                    // full turn maps onto the same key as its first-turn twin; with 12 segments,
                    // slot 13 shares the key of slot 1.
                    IntPair key = new IntPair(ring, segments > 0 ? k % segments : k);
                    // A point already placed by a neighbouring face is not added again.
                    if (visited.Contains(key))
                    {
                        continue;
                    }
                    double angle = k * step;
                    point.X = (float)(center.X + radius * Math.Cos(angle));
                    point.Y = (float)(center.Y + radius * Math.Sin(angle));
                    if (GeometryHelpers2.IsConcaveQuad(ref point, ref a, ref b, ref c))
                    {
                        visited.Add(key);
                        float z = HeightOnPlane(point.X, point.Y, ref vertices[triangle.VertexIds[0]], ref normals[index]);
                        AddNode(active, nodes, model, mesh, element, minHeight, index, point.X, point.Y, z, insetLoops);
                    }
                }
            }
            // The centre is added once, by the first face that contains it.
            if (containsCenter && !centerAdded)
            {
                point = center;
                float z = HeightOnPlane(point.X, point.Y, ref vertices[triangle.VertexIds[0]], ref normals[index]);
                AddNode(active, nodes, model, mesh, element, minHeight, index, point.X, point.Y, z, insetLoops);
                centerAdded = true;
            }
        }
    }

    private static void FillHexagonal(bool active, ObjectGroup model, PointFillElement element, MeshModel mesh,
        List<Node> nodes, BoundingBox2 bounds, Vector33[] vertices, Vector33[] normals, List<int> indices,
        float spacing, float minHeight, List<List<Vector22>> insetLoops)
    {
        Vector22 origin = bounds.GetCenter().ToXY();
        Vector22 point = default(Vector22);
        float columnSpacing = spacing;
        // Rows √3/2 × spacing apart with even rows shifted by half a spacing put each point at
        // spacing from six neighbours; spacing 2 gives rows about 1.732 apart and a shift of 1.
        float rowSpacing = 0.5f * (float)Math.Sqrt(3d) * spacing;
        float rowShift = 0.5f * spacing;
        foreach (int index in indices)
        {
            Triangle2 triangle = mesh.GetTriangles()[index];
            if (triangle.IsDegenerate())
            {
                continue;
            }
            Vector22 a = new Vector22(vertices[triangle.VertexIds[0]].X, vertices[triangle.VertexIds[0]].Y);
            Vector22 b = new Vector22(vertices[triangle.VertexIds[1]].X, vertices[triangle.VertexIds[1]].Y);
            Vector22 c = new Vector22(vertices[triangle.VertexIds[2]].X, vertices[triangle.VertexIds[2]].Y);
            // Floor keeps the low index right for negative offsets, where a plain cast would round
            // toward zero.
            int minColumn = (int)Math.Floor((MathUtil.Min3(a.X, b.X, c.X) - origin.X) / columnSpacing);
            int maxColumn = (int)((MathUtil.Max3(a.X, b.X, c.X) - origin.X) / columnSpacing) + 1;
            int minRow = (int)Math.Floor((MathUtil.Min3(a.Y, b.Y, c.Y) - origin.Y) / rowSpacing);
            int maxRow = (int)((MathUtil.Max3(a.Y, b.Y, c.Y) - origin.Y) / rowSpacing) + 1;
            for (int column = minColumn; column <= maxColumn; column++)
            {
                for (int row = minRow; row <= maxRow; row++)
                {
                    point.X = origin.X + columnSpacing * column;
                    // A negative odd row gives −1 in C#, not 0, so it stays unshifted and the
                    // alternation continues across zero.
                    if (row % 2 == 0)
                    {
                        point.X += rowShift;
                    }
                    point.Y = origin.Y + rowSpacing * row;
                    // Only points that IsConcaveQuad accepts for this face are kept.
                    if (GeometryHelpers2.IsConcaveQuad(ref point, ref a, ref b, ref c))
                    {
                        float z = HeightOnPlane(point.X, point.Y, ref vertices[triangle.VertexIds[0]], ref normals[index]);
                        AddNode(active, nodes, model, mesh, element, minHeight, index, point.X, point.Y, z, insetLoops);
                    }
                }
            }
        }
    }

    private static void FillContourOffsets(bool active, ObjectGroup model, PointFillElement element, MeshModel mesh,
        List<Node> nodes, BoundingBox2 bounds, Vector33[] vertices, Vector33[] normals, List<int> indices,
        float spacing, float minHeight, List<List<Vector22>> insetLoops)
    {
        // The face map is used only to find each sample's face.
        byte[] pixels = RenderFaceMap(indices, bounds, vertices, mesh, out int width, out int height, out float pixelSize);
        if (pixels == null)
        {
            return;
        }
        List<List<Vector22>> loops = new List<List<Vector22>>();
        foreach (List<HalfEdge> loop in element.GetLoops())
        {
            List<Vector22> points = new List<Vector22>(loop.Count);
            foreach (HalfEdge edge in loop)
            {
                points.Add(vertices[edge.StartIndex].ToXY());
            }
            loops.Add(points);
        }
        List<List<Vector22>> contours = new List<List<Vector22>>();
        // Starts at 1 so the loop runs; it ends after 200 rounds or once an offset leaves nothing.
        int remaining = 1;
        Paths64 paths = GeometryHelpers2.ToPaths64(loops);
        for (int iteration = 0; iteration < 200 && remaining > 0; iteration++)
        {
            // Each round shrinks the previous result by one spacing; a 10 by 10 square with
            // spacing 1 gives rings about 8, 6, 4 and 2 wide.
            paths = GeometryHelpers2.OffsetPaths64(paths, -spacing, true);
            foreach (List<Vector22> contour in GeometryHelpers2.ToFloatPathsFromPaths64(paths))
            {
                contours.Add(contour);
            }
            remaining = paths.Count;
        }
        foreach (List<Vector22> contour in contours)
        {
            List<Vector22> samples = PolylineMath.ResampleAlongPath(contour, spacing, 0f);
            // Every contour is also outlined on the debug drawing layer.
            DebugDraw.AddOffsetPolygonOutline(contour, 0.1f, SKColors.Green, 0f, 0f);
            foreach (Vector22 sample in samples)
            {
                // Samples over no face or off the raster give −1 and are skipped.
                int face = LookupFace(pixels, indices, bounds, width, height, -1, sample.X, sample.Y);
                if (face == -1)
                {
                    continue;
                }
                Triangle2 triangle = mesh.GetTriangles()[face];
                float z = HeightOnPlane(sample.X, sample.Y, ref vertices[triangle.VertexIds[0]], ref normals[face]);
                AddNode(active, nodes, model, mesh, element, minHeight, face, sample.X, sample.Y, z, insetLoops);
            }
        }
    }

    /// <summary>
    /// Draws the faces into an RGBA bitmap, four bytes per pixel, with each face's colour encoding
    /// its position in the index list; returns null when the bounds or the raster are too small.
    /// </summary>
    private static byte[] RenderFaceMap(List<int> indices, BoundingBox2 bounds, Vector33[] vertices, MeshModel mesh,
        out int width, out int height, out float pixelSize)
    {
        width = 0;
        height = 0;
        float pixelsPerUnit = 5f;
        pixelSize = 1f / pixelsPerUnit;
        float minSize = 100f;
        float maxSize = 1000f;
        // Bounds under half a unit on either axis are not rasterized.
        if (bounds.GetSize().X < 0.5f || bounds.GetSize().Y < 0.5f)
        {
            return null;
        }
        // A 5% margin keeps faces off the image border.
        bounds.Expand(0.05f * bounds.GetSize().X, 0.05f * bounds.GetSize().Y, 0f);
        // Five pixels per unit, scaled up to at least 100 and down to at most 1000 per axis,
        // always keeping the aspect ratio.
        Vector22 size = bounds.GetSize().ToXY() * pixelsPerUnit;
        if (size.X < minSize)
        {
            size *= minSize / size.X;
        }
        if (size.Y < minSize)
        {
            size *= minSize / size.Y;
        }
        // The clamps run in order: 315 by 1.05 bounds become 1575 by 5.25, then 30000 by 100, then
        // 1000 by 3.33, so the height of 3 returns null.
        if (size.X > maxSize)
        {
            size *= maxSize / size.X;
        }
        if (size.Y > maxSize)
        {
            size *= maxSize / size.Y;
        }
        width = (int)size.X;
        height = (int)size.Y;
        if (width < 10 || height < 10)
        {
            return null;
        }
        byte[] pixels;
        // Drawing with the shared helpers is serialized on their lock.
        lock (DrawingHelpers.SyncRoot)
        {
            using (SKBitmap bitmap = DrawingHelpers.CreateBlankBitmap(width, height))
            {
                using (SKCanvas canvas = new SKCanvas(bitmap))
                {
                    DrawingHelpers.DrawMeshFaces(canvas, vertices, indices, mesh, bounds.GetMin(), bounds.GetMax(), width, height);
                }
                pixels = DrawingHelpers.GetPixelBytes(bitmap, false);
            }
        }
        return pixels;
    }

    private static int LookupFace(byte[] pixels, List<int> indices, BoundingBox2 bounds, int width, int height,
        int pixel, float x, float y)
    {
        // A pixel index of −1 asks for a lookup by x and y.
        if (pixel == -1)
        {
            // Bounds from (0,0) of size 10 by 4 on a 250 by 100 raster map x 2.5, y 1 to column
            // 62, row 25, pixel 6312.
            int column = (int)((x - bounds.GetMin().X) / bounds.GetSize().X * width);
            int row = (int)((y - bounds.GetMin().Y) / bounds.GetSize().Y * height);
            pixel = width * row + column;
        }
        byte red = pixels[pixel * 4];
        byte green = pixels[pixel * 4 + 1];
        byte blue = pixels[pixel * 4 + 2];
        // Zero alpha is background where no face was drawn.
        if (pixels[pixel * 4 + 3] == 0)
        {
            return -1;
        }
        // The three colour bytes form a 24-bit position; red 0, green 1, blue 4 gives position
        // 260.
        uint id = blue | (uint)green << 8 | (uint)red << 16;
        // Out-of-range positions give −1 instead of an index error.
        if (id >= indices.Count)
        {
            return -1;
        }
        return indices[(int)id];
    }

    /// <summary>
    /// Discards candidates below minHeight or outside the inset loops, then appends a node.
    /// </summary>
    private static void AddNode(bool active, List<Node> nodes, ObjectGroup model, MeshModel mesh, ModelItem item,
        float minHeight, int triangle, float x, float y, float z, List<List<Vector22>> insetLoops)
    {
        if (z < minHeight)
        {
            return;
        }
        if (insetLoops != null && insetLoops.Count > 0)
        {
            Vector22 point = new Vector22(x, y);
            bool inside = false;
            foreach (List<Vector22> loop in insetLoops)
            {
                // Outer loops are counter-clockwise after ComputeInsetLoops, so a clockwise loop
                // is a hole.
                bool isHole = !GeometryHelpers2.IsCounterClockwise(loop);
                if (GeometryHelpers2.ClassifyPointWinding(loop, point) != CellState.Inside)
                {
                    continue;
                }
                if (isHole)
                {
                    // A point inside a hole is rejected immediately, whatever the outer loops say.
                    return;
                }
                inside = true;
            }
            // With inset loops present, a point must lie in at least one outer loop.
            if (!inside)
            {
                return;
            }
        }
        Vector33 position = new Vector33(x, y, z);
        Vector33 transformed = mesh.TransformNormalRef(ref position);
        EdgeKind kind = active ? EdgeKind.ActivePoint : EdgeKind.InactivePoint;
        // The node's index is the list's current count, and it carries its face's normal and a
        // one-face list.
        Node node = new Node(model, transformed, mesh.GetTriangles()[triangle].Normal, kind, item.GetItemId(),
            nodes.Count, new List<int> { triangle });
        node.ApplyTransform(mesh);
        nodes.Add(node);
    }

    private static float HeightOnPlane(float x, float y, ref Vector33 point, ref Vector33 normal)
    {
        // Solves n·p = n·q for z; point (0,0,5) with normal (0.6,0,0.8) gives 4.25 at x = 1, y =
        // 0.
        return (Vector33.Dot(ref point, ref normal) - x * normal.X - y * normal.Y) / normal.Z;
    }

    public override void Render(MeshModel mesh)
    {
        if (!GetVisible())
        {
            return;
        }
        // Geometry is built once from the mesh's own vertices: three corners and one normal per
        // face.
        if (!_renderer.HasMainHandle())
        {
            Vector33[] corners = new Vector33[GetIndices().Count * 3];
            Vector33[] faceNormals = new Vector33[GetIndices().Count];
            for (int i = 0; i < GetIndices().Count; i++)
            {
                int index = GetIndices()[i];
                faceNormals[i] = mesh.GetTriangles()[index].Normal;
                for (int k = 0; k < 3; k++)
                {
                    corners[i * 3 + k] = mesh.GetVertices()[mesh.GetTriangles()[index].VertexIds[k]];
                }
            }
            _renderer.SetGeometry(corners, faceNormals);
        }
        // The transform is refreshed every frame.
        _renderer.State = mesh.GetRenderTransform(false);
        // While the scene is busy, pick data is cleared and nothing is drawn, so ContainsFlag
        // finds no hits.
        if (SceneState.isBusyFlag)
        {
            _renderer.ClearPick();
            return;
        }
        // Material parameters with the current display colour are set before the draw and reset
        // after it.
        ServiceRegistry.GetMaterials().ApplyParameters(mesh.GetRenderTransform(false), DrawingHelpers.ToNormalizedRgba(GetDisplayColor()), false, false);
        _renderer.Draw();
        ServiceRegistry.GetMaterials().ResetState();
    }

    public override bool ContainsFlag(uint id)
    {
        return ((IPickable)_renderer).HasPick(id);
    }

    /// <summary>
    /// Later rules override earlier ones: inactive brightens, locked replaces with the selection
    /// colour, hover shifts the result.
    /// </summary>
    private SKColor GetDisplayColor()
    {
        SKColor color = SceneState.GetSettings().SupportedSurfaceColor;
        if (!IsActive())
        {
            color = DrawingHelpers.Brighten(color, 50);
        }
        if (IsLocked())
        {
            color = SceneState.GetSettings().SelectionColor;
        }
        if (ContainsFlag(AppStartup.GetMainWindow().Viewport.HoveredId))
        {
            color = DrawingHelpers.OffsetChannels(color, 30);
        }
        return color;
    }

    public override void Dispose()
    {
        if (_renderer != null)
        {
            // The renderer is queued for release on RenderQueue rather than freed here.
            RenderQueue.Enqueue(_renderer);
        }
    }
}
