/*
 * Builds a connector mesh that ties support feet together on the build plate. CollectSamplePoints
 * gathers plate-level points from the model's foot nodes. When the model sits low, it adds more
 * points from a thin slice or from the first mesh's low vertices, and as a last resort it uses box
 * corners. AddConnectorMesh turns those points into triangles in one of two ways: a Delaunay web
 * of tapered prisms (Smoother), or widened line strips that are merged into outlines and extruded
 * to the settings height. The result replaces all children as a single FaceMesh. OnSettingsChanged
 * reruns the whole build, and the transform overrides pass on only x/y translation and transforms
 * where z alone is nonzero.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;

// The window's project save and open write and read it by this id (among the IModelProvider classes; the scene copy
// keeps it among the settings classes).
[CriticalFeature(FCore.io.FTypes.FSupportFeetConnector)]
internal sealed class SupportFeetConnector2 : ChildItem, IModelProvider
{
    public short PropertyCount => 0;
    /// <summary>
    /// When SerializationHelper.Branded is false the base state is written first; ApplyDepth runs
    /// either way with PropertyCount, which is 0. ReadModel below mirrors this order, so both must
    /// change together.
    /// </summary>
    public void LoadModel(IValueSetter writer) { if (!SerializationHelper.Branded) base.LoadModel(writer); SerializationHelper.ApplyDepth(writer, PropertyCount); }
    public void ReadModel(IValueReader reader) { if (!SerializationHelper.Branded) base.ReadModel(reader); SerializationHelper.CaptureDepth(reader); }

    public SupportFeetConnector2 Clone7()
    {
        return (SupportFeetConnector2)CloneCore();
    }
    protected override EditableObject CloneCore()
    {
        SupportFeetConnector2 returned = (SupportFeetConnector2)base.CloneCore();
        // The settings are replaced after base.CloneCore, so the copy holds the result of
        // CloneSettings instead of whatever the base copied.
        returned.SetSettings(GetSettings().CloneSettings());
        return returned;
    }

    public override void ResetStyles()
    {
        // Every child is cast to Mesh by the foreach, so any non-Mesh child raises
        // InvalidCastException. All style flags are cleared first, then only Visible, Active and
        // SnapAngle are turned back on.
        foreach (Mesh mesh in GetChildren())
        {
            mesh.Style.SetAll(false);
            mesh.Style.Visible = true;
            mesh.Style.Active = true;
            mesh.Style.SnapAngle = true;
        }
    }

    /// <summary>
    /// Returns points in the plate plane for the connector to join; h is the connector height, used
    /// as the band for the low-model checks.
    /// </summary>
    public static List<Vector3> CollectSamplePoints(RenderContext printJob, float h)
    {
        List<Vector3> all = new List<Vector3>();
        foreach (ChildItem child in printJob.GetChildren())
        {
            if (child is Bendable)
            {
                // Only nodes whose kind is Foot count; other node kinds on bendable children are
                // ignored.
                IEnumerable<BeamNode> nodes = ((Bendable)child).Nodes().Where(let => let.GetKind() == SegmentKind.Foot);
                foreach (BeamNode node in nodes)
                {
                    Vector3 point = node.GetPosition();
                    // Height is zeroed so every foot point lies on the plate, whatever the node's
                    // own height.
                    point.Height = 0f;
                    all.Add(point);
                }
            }
        }
        BoundingBox box = printJob.GetPrimaryBox();

        // With no feet found, the secondary box drives both the height check below and the corner
        // fallback at the end.
        if (all.Count == 0)
        {
            box = printJob.GetSecondaryBox();
        }

        // Extra points are gathered only when the box bottom lies within h of the base height; for
        // example, with h = 2 a bottom 0.5 above base qualifies and 3 above does not.
        if (box.GetMin().Height - printJob.GetBaseHeight() < h)
        {
            try
            {
                List<BatchItem> dims = new List<BatchItem>
                {
                    new BatchItem(2.0f * h, h, 0),
                };
                TimelineBuilder slicer = new TimelineBuilder(dims, AppSettings.GetSettings().CPUSlicingMultiThreaded)
                {
                    CancelCheck = () => false,
                    Processors = new List<ActionHandlerBase>() { new DefaultModifier() },
                    UseSeparateTracks = true
                };
                slicer.AddEntriesFromProvider(printJob);
                slicer.BuildTimeline(AppSettings.GetPrintProfile().CurveReductionEpsilon);
                List<Contour> curves = slicer.Channels[0].GetContours();
                foreach (Contour contour in curves)
                {
                    // Each contour adds a single point: its center at the contour's Z.
                    all.Add(GeometryExtensions.ToVector3d(new Coordinate3D(contour.GetCenter(), contour.Z)));
                }
                // This throw sends an empty result into the catch below, so the vertex fallback
                // runs whenever slicing gave no contours and no feet were found. Any exception
                // from the slicer lands there too.
                if (curves.Count == 0 && all.Count == 0)
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                // Only the first mesh's world vertices are examined.
                Vector3[] vertices = printJob.GetMeshes().First().GetWorldVertices();

                List<Vector3> triangleMesh = new List<Vector3>();
                foreach (Vector3 point in vertices)
                {
                    // The test uses absolute height against h, not height above the base.
                    if (Math.Abs(point.Height) < h)
                        triangleMesh.Add(point);
                }
                // At least five low vertices are needed before splitting; fewer add nothing.
                if (triangleMesh.Count > 4)
                {
                    Tuple<List<Vector3>, int[]> r = TriangleSplitter.Split(triangleMesh, 0.5);
                    all.AddRange(r.Item1);
                }
            }
        }

        // Fewer than three points cannot span an area, so the list is replaced with the four
        // bottom corners of whichever box was chosen above. For example, two feet become four
        // corners.
        if (all.Count < 3)
        {
            all.Clear();
            all.Add(box.GetLowerCorner());
            all.Add(box.GetCornerMaxXMinYMinZ());
            all.Add(box.GetCornerMaxXMaxYMinZ());
            all.Add(box.GetCornerMinXMaxYMinZ());
        }
        return all;
    }
    public void AddConnectorMesh()
    {
        // Clearing first means each rebuild replaces the old mesh instead of stacking another one.
        ClearChildren();
        FSupportFeetConnectorSettings settings = (FSupportFeetConnectorSettings)GetSettings();
        List<Vector3> points = CollectSamplePoints(GetModel(), settings.Height);

        List<Triangle> supports = new List<Triangle>();
        // If the Smoother build returns no triangles (which includes its exception path), the
        // grid-like builder runs; for Smoother it uses cluster edges.
        if (settings.Type == FeetConnectorType.Smoother)
        {
            supports = mountSmootherSupports(settings, points);
            if (supports.Count == 0)
            {
                supports = mountGridLikeSupports(settings, points);
            }
        }
        else
        {
            supports = mountGridLikeSupports(settings, points);
        }

        FaceMesh a = new FaceMesh(AppSettings.GetSettings().NodeColor, supports);
        GetChildren().Add(a);
    }

    private List<Triangle> mountGridLikeSupports(FSupportFeetConnectorSettings settings, List<Vector3> points)
    {
        List<Triangle> render = new List<Triangle>();
        List<PointPair> lines = new List<PointPair>();
        // With fewer than four points the cluster edge builder is used whatever the type.
        if (points.Count < 4)
        {
            lines = ClusterEdgeBuilder.BuildClusterEdges(points);
        }
        else
        {
            try
            {
                if (settings.Type == FeetConnectorType.Minimal || settings.Type == FeetConnectorType.Smoother)
                    lines = ClusterEdgeBuilder.BuildClusterEdges(points);
                else if (settings.Type == FeetConnectorType.Spider)
                {
                    // Spider links each point to the points' x/y average; for example, (0,0),
                    // (4,0) and (2,6) all connect to (2,2).
                    float gridX = points.Average(let => let.X);
                    float gridY = points.Average(let => let.Y);

                    foreach (Vector3 point in points)
                    {
                        lines.Add(new PointPair(new Vector3(point.X, point.Y, 0), new Vector3(gridX, gridY, 0)));
                    }
                }
                else if (settings.Type == FeetConnectorType.Grid)
                {
                    BoundingBox rect = GetModel().GetPrimaryBox();
                    float BaseWidth = settings.Width * 6;
                    for (float x = rect.GetMin().X; x < rect.GetMax().X; x += BaseWidth)
                    {
                        lines.Add(new PointPair(new Vector3(x, rect.GetMin().Y, 0), new Vector3(x, rect.GetMax().Y, 0)));
                    }

                    for (float y = rect.GetMin().Y; y < rect.GetMax().Y; y += BaseWidth)
                    {
                        lines.Add(new PointPair(new Vector3(rect.GetMin().X, y, 0), new Vector3(rect.GetMax().X, y, 0)));
                    }
                }
                else if (settings.Type == FeetConnectorType.GridBuildPlate)
                {
                    Vector3 min = AppSettings.GetSelectedMachine().GetMinBuildPlate();
                    Vector3 max = AppSettings.GetSelectedMachine().GetMaxBuildPlate();
                    float sz = AppSettings.GetSettings().GridSizeMm;
                    // Starts half a cell in, so lines fall at cell centres; for example, min.X 0
                    // and size 10 give x = 5, 15, 25 and so on.
                    for (float x = min.X + sz / 2; x < max.X; x += sz)
                    {
                        lines.Add(new PointPair(new Vector3(x, min.Y, 0), new Vector3(x, max.Y, 0)));
                    }

                    for (float y = min.Y + sz / 2; y < max.Y; y += sz)
                    {
                        lines.Add(new PointPair(new Vector3(min.X, y, 0), new Vector3(max.X, y, 0)));
                    }
                }
            }
            catch (Exception)
            {
                // Any exception in the type-specific code falls back to cluster edges.
                lines = ClusterEdgeBuilder.BuildClusterEdges(points);
            }
        }

        if (lines.Count == 0)
        {
            return new List<Triangle>();
        }

        List<PointPair> linesU = new List<PointPair>();
        foreach (PointPair t in lines)
        {
            // Drops a line if it matches a kept line in either direction within 0.001 in x/y. Each
            // new line is checked against every kept line.
            if (!linesU.Any(let => (t.p1 - let.p1).size2D() < 0.001f && (t.p2 - let.p2).size2D() < 0.001f) &&
                !linesU.Any(let => (t.p1 - let.p2).size2D() < 0.001f && (t.p2 - let.p1).size2D() < 0.001f))
            {
                linesU.Add(t);
            }
        }

        List<List<Vector2>> renderArea = new List<List<Vector2>>();
        // Strips are built half as wide as Width (W/4 on each side) and then offset outward by
        // separation. For example, W = 2 gives strips 1 wide, and the 0.5 offset restores a width
        // of 2.
        float separation = settings.Width / 4;
        foreach (PointPair t in linesU)
        {
            Vector2 deltaLine = (t.p2.getVector() - t.p1.getVector()).getNorm();
            Vector2 q = new Vector2(-deltaLine.Y, deltaLine.X); // Perpendicular vector
            float diffHeight = 0.5f * settings.Width - separation;

            List<Vector2> all = new List<Vector2>() { t.p1.getVector() - q * diffHeight,
                            t.p2.getVector() - q * diffHeight,
                            t.p2.getVector() + q * diffHeight,
                            t.p1.getVector() + q * diffHeight
            };
            renderArea.Add(all);
        }

        List<List<Vector2>> merged = GeometryUtil.FromClipperPaths(GeometryUtil.OffsetPaths(GeometryUtil.IntersectPaths(GeometryUtil.ToClipperPaths(renderArea)), separation, true));
        List<List<Vector2>> outlines = new List<List<Vector2>>();
        foreach (List<Vector2> outline in merged)
        {
            // Outlines are simplified at a tolerance of 0.01 and then subdivided using three times
            // the width.
            outlines.Add(PathGeometry.SubdividePolygon(PathGeometry.SimplifyPath(outline, 0.01f), settings.Width * 3f));
        }

        bool done = false;
        // Up to 50 tries. After a failed try, every outline is shifted by one shared random jitter
        // and triangulated again. If all 50 fail, the last attempt's triangles are returned
        // anyway.
        for (int attempt = 0; attempt < 50 && !done; attempt++)
        {
            render.Clear();
            done = polygonatorRecursive(outlines, render, settings);
            if (!done)
            {
                DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582396396) + attempt.ToString());
                Vector2 jitter = new Vector2(ArrayUtil2.RandomFloatScaled(0.05f));
                foreach (List<Vector2> outline in outlines)
                {
                    for (int i = 0; i < outline.Count; i++)
                    {
                        outline[i] += jitter;
                    }
                }
            }
        }
        return render;
    }

    private List<Triangle> mountSmootherSupports(FSupportFeetConnectorSettings settings, List<Vector3> points)
    {
        // Taper is clamped to no less than -W/4, so the outer offset W/2 + Taper stays at least
        // W/4. For example, W = 2 with Taper -1 becomes -0.5, giving an outer offset of 0.5. This
        // writes back into the settings object itself.
        if (settings.Taper < -settings.Width / 4)
        {
            settings.Taper = -settings.Width / 4;
        }

        List<Triangle> meshToRender = new List<Triangle>();
        DebugDrawing.FlushAll();
        try
        {
            float DIVIDE = 1000;
            // Points are scaled by 1000 into integer points for the triangulation, and equal
            // integer points are removed. The vertices are divided by the same factor below.
            List<LongVector> corners = PolygonGeometry.ToIntegerPoints(points.Select(let => let.getVector()).ToArray(), (int)DIVIDE, false, 0).ToList().Distinct().ToList();

            foreach (TriangleNode node in Delaunay.Triangulate(new List<LongVector[]>(), corners))
            {
                Vector2 p0 = new Vector2(node.PointA.X / DIVIDE, node.PointA.Y / DIVIDE);
                Vector2 p1 = new Vector2(node.PointB.X / DIVIDE, node.PointB.Y / DIVIDE);
                Vector2 p2 = new Vector2(node.PointC.X / DIVIDE, node.PointC.Y / DIVIDE);
                // A null child marks an edge with no neighbouring triangle; those edges get outer
                // walls further down.
                bool openA = node.ChildA == null;
                bool openB = node.ChildB == null;
                bool openC = node.ChildC == null;

                Vector2[] inner = new Vector2[] { p0, p1, p2 };
                bool innerOk = GeometryUtil.TryInflateArcs(settings.Width / 2f, inner, openA, openB, openC);
                Vector2[] outer = new Vector2[] { p0, p1, p2 };
                bool outerOk = GeometryUtil.TryInflateArcs(settings.Width / 2f + settings.Taper, outer, openA, openB, openC);

                Vector3[] bottom = new Vector3[] { new Vector3(p0), new Vector3(p1), new Vector3(p2) };
                Vector3[] top = new Vector3[] { new Vector3(p0.X, p0.Y, settings.Height), new Vector3(p1.X, p1.Y, settings.Height), new Vector3(p2.X, p2.Y, settings.Height) };

                // If both inflations succeed, the triangle becomes a solid: side bands from the
                // base ring at 0 to the top ring at Height, plus a band closing the top and one
                // closing the bottom, using the arrays as left by TryInflateArcs. Otherwise only
                // flat top and bottom caps are emitted.
                if (outerOk & innerOk)
                {
                    Vector3[] baseRing = new Vector3[] { new Vector3(inner[0]), new Vector3(inner[1]), new Vector3(inner[2]) };
                    Vector3[] topRing = new Vector3[] { new Vector3(outer[0].X, outer[0].Y, settings.Height), new Vector3(outer[1].X, outer[1].Y, settings.Height), new Vector3(outer[2].X, outer[2].Y, settings.Height) };

                    meshToRender.Add(new Triangle(baseRing[1], baseRing[0], topRing[1]));
                    meshToRender.Add(new Triangle(topRing[1], baseRing[0], topRing[0]));
                    meshToRender.Add(new Triangle(baseRing[2], baseRing[1], topRing[2]));
                    meshToRender.Add(new Triangle(topRing[2], baseRing[1], topRing[1]));
                    meshToRender.Add(new Triangle(baseRing[0], baseRing[2], topRing[0]));
                    meshToRender.Add(new Triangle(topRing[0], baseRing[2], topRing[2]));

                    meshToRender.Add(new Triangle(top[0], top[1], topRing[1]));
                    meshToRender.Add(new Triangle(top[0], topRing[1], topRing[0]));
                    meshToRender.Add(new Triangle(top[1], top[2], topRing[2]));
                    meshToRender.Add(new Triangle(top[1], topRing[2], topRing[1]));
                    meshToRender.Add(new Triangle(top[2], top[0], topRing[0]));
                    meshToRender.Add(new Triangle(top[2], topRing[0], topRing[2]));

                    meshToRender.Add(new Triangle(bottom[1], bottom[0], baseRing[1]));
                    meshToRender.Add(new Triangle(baseRing[1], bottom[0], baseRing[0]));
                    meshToRender.Add(new Triangle(bottom[2], bottom[1], baseRing[2]));
                    meshToRender.Add(new Triangle(baseRing[2], bottom[1], baseRing[1]));
                    meshToRender.Add(new Triangle(bottom[0], bottom[2], baseRing[0]));
                    meshToRender.Add(new Triangle(baseRing[0], bottom[2], baseRing[2]));
                }
                else
                {
                    meshToRender.Add(new Triangle(new Vector3(p0, settings.Height), new Vector3(p1, settings.Height), new Vector3(p2, settings.Height)));
                    meshToRender.Add(new Triangle(new Vector3(p1, 0f), new Vector3(p0, 0f), new Vector3(p2, 0f)));
                }

                // Edge A is p0–p1, B is p1–p2 and C is p2–p0. Each open edge gets a vertical quad
                // from 0 to Height.
                if (openA)
                {
                    meshToRender.Add(new Triangle(bottom[0], bottom[1], top[1]));
                    meshToRender.Add(new Triangle(bottom[0], top[1], top[0]));
                }
                if (openB)
                {
                    meshToRender.Add(new Triangle(bottom[1], bottom[2], top[2]));
                    meshToRender.Add(new Triangle(bottom[1], top[2], top[1]));
                }
                if (openC)
                {
                    meshToRender.Add(new Triangle(bottom[2], bottom[0], top[0]));
                    meshToRender.Add(new Triangle(bottom[2], top[0], top[2]));
                }
            }
            return meshToRender;
        }
        catch (Exception)
        {
            // Any failure returns an empty list, which makes AddConnectorMesh fall back to the
            // grid-like builder.
            return new List<Triangle>();
        }
    }

    /// <summary>
    /// Emits bottom caps at 0 and top caps at Height, then two side triangles per outline edge,
    /// with the last point closing back to the first. Returns false when there are fewer cap
    /// triangles (top and bottom together) than outline edges. For example, 40 edges give 80 side
    /// triangles and need at least 40 caps.
    /// </summary>
    bool polygonatorRecursive(List<List<Vector2>> areas, List<Triangle> render, FSupportFeetConnectorSettings settings)
    {
        List<Triangle> bottomFaces = HatchBuilder.BuildSegmentsFromGroups(areas, 0f, true);
        List<Triangle> topFaces = HatchBuilder.BuildSegmentsFromGroups(areas, settings.Height, false);
        render.AddRange(bottomFaces);
        render.AddRange(topFaces);

        int sideCount = 0;
        int capCount = render.Count;
        foreach (List<Vector2> area in areas)
        {
            for (int j = 0; j < area.Count; j++)
            {
                Vector2 p0 = area[j];
                Vector2 p1 = area[j == area.Count - 1 ? 0 : j + 1];

                Triangle upper = new Triangle(new Vector3(p1.X, p1.Y, settings.Height), new Vector3(p0.X, p0.Y, settings.Height), new Vector3(p0.X, p0.Y, 0f));
                Triangle lower = new Triangle(new Vector3(p1.X, p1.Y, settings.Height), new Vector3(p0.X, p0.Y, 0f), new Vector3(p1.X, p1.Y, 0f));
                sideCount += 2;
                render.Add(upper);
                render.Add(lower);
            }
        }

        if (capCount < sideCount / 2)
        {
            return false;
        }
        return true;
    }

    public override void OnSettingsChanged(FAttachedObjectSettings settings)
    {
        // The order matters: settings first, then the rebuild, then styles on the new child, then
        // Select(0u).
        SetSettings((FSupportFeetConnectorSettings)settings);
        AddConnectorMesh();
        ResetStyles();
        Select(0u);
    }

    public override void RenderItem()
    {
        if (AppSettings.IsOverlayShown)
        {
            return;
        }
        // A negative drag height shrinks the first child to 0.3 scale and, when drain is enabled,
        // skips drawing. Otherwise the scale returns to 1.
        if (AppSettings.DragOffset.Height < 0f)
        {
            if (GetChildren().Count > 0)
            {
                GetChildren().First().SetScale(0.3f);
            }
            if (AppSettings.IsDrainEnabled)
            {
                return;
            }
        }
        else if (GetChildren().Count > 0)
        {
            GetChildren().First().SetScale(1f);
        }
        base.RenderItem();
    }

    public override void ApplyTransform(float x, float y, float z, Vector3 center)
    {
        // Only transforms where z alone is nonzero reach the children; all others are ignored.
        if (z != 0f && x == 0f && y == 0f)
        {
            foreach (Mesh mesh in GetChildren())
            {
                mesh.ApplyTransform(x, y, z, center, false);
            }
        }
    }

    public override void Translate(float x, float y, float z)
    {
        // The z part is always dropped, and a translation along z alone changes nothing, so the
        // connector stays on the plate.
        if (x != 0f || y != 0f)
        {
            foreach (Mesh mesh in GetChildren())
            {
                mesh.Translate(x, y, 0f);
            }
        }
    }
}
