/*
 * Previews and applies the filling of open edge loops in the first mesh of a selected model, with
 * optional smoothing near the filled border. SelectModel builds the mesh's edge loops by vertex
 * and then calls UpdatePreview, which runs RefreshOpenEdges through Profiler.Run. That refresh
 * passes a duplicate mesh to BuildFillTriangles without write-back and draws the returned
 * triangles in the viewport overlay. OnSecondaryChanged runs the same builder with write-back,
 * compacts and optionally smooths the result, and pushes it through the undo stack. It then
 * reselects the model so the loops and the preview are rebuilt; selectedModel is the state all
 * these paths share.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PathRoutingView : SettingsPanelBase
{
    /// <summary>
    /// Auto-selects a model only when the choice is unambiguous: exactly one selected model wins,
    /// otherwise exactly one model in the document; in any other case the label keeps the no-model
    /// text and nothing is previewed. Event subscriptions are keyed by GetInstanceId.
    /// </summary>
    public PathRoutingView(ISceneNode main) : base(main, CommandRegistry.RepairOpenEdges)
    {
        LoadSettings();
        modelNameItem.SetText(ResourceStrings2.NoModelSelected());
        EventBus.GetInstance().Subscribe<ProgressArgs>(OnProgressReported, GetInstanceId());
        EventBus.GetInstance().Subscribe<DocumentLoadedArgs>(OnDocumentLoaded, GetInstanceId());
        EventBus.GetInstance().Subscribe<DimensionsEvent>(OnDimensionsChanged, GetInstanceId());
        // The depth and pass controls start enabled only if the smoothing toggle is checked,
        // matching what OnSmoothToggled does later.
        smoothPassesItem.IsActive(smoothToggle.IsChecked());
        smoothDepthItem.IsActive(smoothToggle.IsChecked());
        if (AppSettings.GetSelectedCount() == 1)
        {
            SelectModel(AppSettings.GetSelectedModels().First());
        }
        else if (AppSettings.GetModelCount() == 1)
        {
            SelectModel(AppSettings.GetModels().First());
        }
    }

    /// <summary>
    /// The model the panel works on; it is set only by SelectModel with a non-null model, and both
    /// the preview and the apply step return early while it is null.
    /// </summary>
    RenderContext selectedModel = null;
    INamedItem edgeGroup = AppHost.ItemFactory.CreateGroup(ResourceStrings2.OpenEdgesTitle(), null);
    IDisplaySettings edgeSettings = AppHost.ItemFactory.CreateTable(null);
    IToggleItem modelNameItem = AppHost.ItemFactory.CreateKeyValue(ResourceStrings.GetString(1582391798), string.Empty);
    IToggleItem edgeCountItem = AppHost.ItemFactory.CreateKeyValue(ResourceStrings.GetString(1582388395), string.Empty);
    /// <summary>
    /// Its Level() is the number of passes BuildFillTriangles makes over each edge loop.
    /// </summary>
    IScalableItem iterationsItem = AppHost.ItemFactory.CreateIntegerItem(ResourceStrings.GetString(1582391778), 1, 1, 30, 1, ResourceStrings.GetString(1582502986));
    /// <summary>
    /// Its Ratio() is the limit for the corner angle at the shared vertex; pairs whose corner
    /// exceeds it are not filled.
    /// </summary>
    IFloatItem maxAngleItem = AppHost.ItemFactory.CreateFloatItem(ResourceStrings.GetString(1582391693), 150, 10, 170, 1, ShaderStrings.LiteralThird);
    INamedItem smoothGroup = AppHost.ItemFactory.CreateGroup(ResourceStrings2.SmoothingTitle(), null);
    IDisplaySettings smoothSettings = AppHost.ItemFactory.CreateTable(null);
    IImageToggle smoothToggle = AppHost.ItemFactory.CreateImageToggle(ResourceStrings.GetString(1582391742), ResourceStrings2.SmoothingTitle(), true);
    /// <summary>
    /// Its Level() is the border distance used both to pick the smoothed vertices and to mark the
    /// preview boundary.
    /// </summary>
    IScalableItem smoothDepthItem = AppHost.ItemFactory.CreateIntegerItem(ResourceStrings.GetString(1582391723), 3, 0, 5, 1, ResourceStrings.GetString(1582502986));
    /// <summary>
    /// Its Level() is how many times SmoothVertices runs on apply.
    /// </summary>
    IScalableItem smoothPassesItem = AppHost.ItemFactory.CreateIntegerItem(ResourceStrings.GetString(1582391888), 1, 0, 10, 1, ResourceStrings.GetString(1582502986));

    private HashSet<Guid> processedIds = [];

    /// <summary>
    /// Builds two two-column tables, one for the open-edge readouts and fill limits and one for
    /// smoothing, wraps each in its group, and hands both groups plus ControlRow to BindingManager.
    /// </summary>
    protected override void BuildControls()
    {
        BuildFullLayout();
        edgeSettings.SetPalette([50, 50]);
        edgeSettings.SetOptions(ResourceStrings2.OpenEdgesHeader());
        modelNameItem.Reset();
        edgeSettings.SetOptions(ResourceStrings2.ModelLabel(), modelNameItem);
        edgeCountItem.Reset();
        edgeSettings.SetOptions(ResourceStrings2.EdgesLabel(), edgeCountItem);
        maxAngleItem.Tag(ResourceStrings2.MaxAngleTooltip());
        edgeSettings.SetOptions(ResourceStrings2.MaxAngleLabel(), maxAngleItem);
        iterationsItem.Tag(ResourceStrings2.IterationsTooltip());
        edgeSettings.SetOptions(ResourceStrings2.IterationsLabel(), iterationsItem);
        smoothSettings.SetPalette([50, 50]);
        smoothSettings.SetOptions(ResourceStrings2.SmoothingHeader());
        smoothSettings.SetOptions(smoothToggle);
        smoothSettings.SetOptions(ResourceStrings2.DepthLabel(), smoothDepthItem);
        smoothPassesItem.Tag(ResourceStrings2.IterationsTooltip());
        smoothSettings.SetOptions(ResourceStrings2.IterationsLabel(), smoothPassesItem);
        edgeGroup.AddChild(edgeSettings);
        smoothGroup.AddChild(smoothSettings);
        BindingManager.AddChildren(new IPropertyBag[] { edgeGroup, smoothGroup, ControlRow });
    }

    /// <summary>
    /// Changes to iterations, angle or depth refresh the preview; the toggle handler also switches
    /// which smoothing controls are active.
    /// </summary>
    protected override void OnLoaded()
    {
        iterationsItem.AddScaleChangedHandler(new EventHandler(OnValueChanged));
        maxAngleItem.AddScaleChangedHandler(new EventHandler(OnValueChanged));
        smoothDepthItem.AddScaleChangedHandler(new EventHandler(OnValueChanged));
        smoothToggle.AddLoadedHandler(new EventHandler(OnSmoothToggled));
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
        UpdatePreview();
    }

    private void OnDimensionsChanged(DimensionsEvent args)
    {
        UpdatePreview();
    }

    /// <summary>
    /// A newly loaded document refreshes the active tool and becomes the selected model, which
    /// rebuilds its loops and preview.
    /// </summary>
    private void OnDocumentLoaded(DocumentLoadedArgs args)
    {
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582391929));
        CommandRegistry.ActiveTool.Refresh();
        SelectModel(args.Model);
    }

    /// <summary>
    /// Shows the overlay's current triangle count followed by a separator string and the edges
    /// suffix, the same text RefreshOpenEdges sets.
    /// </summary>
    protected void OnProgressReported(ProgressArgs args)
    {
        edgeCountItem.SetText((string)(AppHost.GetInstance().Viewport.OverlayMesh.GetTriangleCount().ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.EdgesSuffix()));
    }

    /// <summary>
    /// Markers are cleared before the null check, so a null model also clears them; a null model
    /// only resets the label and leaves selectedModel and the overlay as they were.
    /// </summary>
    private void SelectModel(RenderContext model)
    {
        AppHost.GetInstance().Viewport.ClearMarkers();
        if (model == null)
        {
            modelNameItem.SetText(ResourceStrings2.NoModelSelected());
            return;
        }
        else
        {
            selectedModel = model;
            modelNameItem.SetText(model.Name);
            // Between Profiler.Begin and End, BuildEdgeLoopsByVertex fills the loops that
            // BuildFillTriangles later reads through GetEdgeLoops, ahead of the preview below.
            Profiler.Begin();
            ((FaceMesh)model.GetMeshes().First()).BuildEdgeLoopsByVertex();
            Profiler.End();
        }
        UpdatePreview();
    }

    /// <summary>
    /// Add triangles whose lines lack a neighbor triangle.
    /// </summary>
    /// <param name="mesh">The current selected mesh.</param>
    /// <param name="apply">If true the new triangles are written back to the mesh.</param>
    List<Triangle> BuildFillTriangles(FaceMesh mesh, bool apply)
    {
        List<List<IndexPair>> loops = mesh.GetEdgeLoops();
        List<Triangle> result = [];
        Triangle2[] tris = mesh.GetTriangles();
        float maxAngle = maxAngleItem.Ratio();

        foreach (List<IndexPair> line in loops)
        {
            // Each pass reads the loop as rewritten by the previous pass, so later passes can
            // close over edges created earlier.
            for (int pass = 0; pass < iterationsItem.Level(); pass++)
            {
                List<Triangle2> newTriangles = [];
                List<IndexPair> remaining = [];

                // Iterate edges, comparing with other edges.
                for (int i = 0; i < line.Count; i++)
                {
                    // k wraps to 0 on the last edge, so the loop is treated as closed and its last
                    // edge is paired with its first.
                    int k = (i + 1) % line.Count;
                    EdgePair pair = new EdgePair();
                    pair.FirstEdge = line[i];
                    pair.SecondEdge = line[k];

                    // Two edges of the same triangle are never filled across; as in every
                    // rejection below, the first edge is kept in remaining so the loop stays
                    // intact.
                    if (pair.FirstEdge.Tag == pair.SecondEdge.Tag)
                    {
                        remaining.Add(pair.FirstEdge);
                        continue;
                    }

                    // It is possible that the last and the first nodes should coincide and so
                    // form a triangle, but the intersecting search below can't find it because
                    // the first line must intersect the last line and it OnBasePlateClicked't because they are the same.
                    // This situation is usually encountered at T junctions.
                    if (i == line.Count - 1)
                    {
                        // slot is the side of line[0]'s triangle that matches that edge; any value
                        // other than -1 there means a triangle is already linked to that side,
                        // such as one built from line[0] earlier in this pass, so the wrap pair is
                        // not filled.
                        int slot = tris[pair.SecondEdge.Tag].FindEdgeIndex(pair.SecondEdge.Start, pair.SecondEdge.End);
                        if (tris[pair.SecondEdge.Tag].NeighborIndices[slot] != -1)
                        {
                            remaining.Add(pair.FirstEdge);
                            continue;
                        }
                    }

                    // If edge a intersects already built triangles we skip it.
                    // Edge intersection means triangle overlap.
                    if (newTriangles.Where(pair.MatchesFirstEdge).ToList().Count > 0)
                    {
                        remaining.Add(pair.FirstEdge);
                        continue;
                    }

                    if (newTriangles.Where(pair.MatchesSecondEdge).ToList().Count > 0)
                    {
                        remaining.Add(pair.FirstEdge);
                        continue;
                    }

                    // v3 is the vertex shared by both edges and v2 and v4 are the far ends, so the
                    // candidate triangle spans v2, v3, v4.
                    Vector3 v2 = mesh.GetVertex(pair.FirstEdge.Start);
                    Vector3 v3 = mesh.GetVertex(pair.FirstEdge.End);
                    Vector3 v4 = mesh.GetVertex(pair.SecondEdge.End);
                    // Because normal is cross(v3-v4, v2-v3), it equals the negative of
                    // cross(v3-v2, v4-v3), the vector the orientation check below uses.
                    Vector3 normal = Vector3.Cross(v3 - v4, v2 - v3).Normalized();
                    Vector3 v2v3 = v2 - v3;
                    Vector3 v4v3 = v4 - v3;
                    Vector3 v2v4 = v2 - v4;
                    Vector3 center = 1f / 3f * (v2 + v3 + v4);
                    // maxLength is the squared longest side and length the longest side: for sides
                    // 3, 4 and 5, maxLength is 25, the neighbor search keeps points within squared
                    // distance 50 of center, and the near-plane tolerance is 0.25.
                    float maxLength = Math.Max(Math.Max(v2v3.LengthSquared(), v4v3.LengthSquared()), v2v4.LengthSquared());
                    float length = (float)Math.Sqrt(maxLength);
                    Vector3 n2 = Vector3.Zero2;

                    // n2 sums the normals of the triangles owning the two edges; a Tag of -2 adds
                    // nothing, and when both Tags are -2 the orientation test is skipped.
                    if (pair.FirstEdge.Tag != -2)
                    {
                        n2 += tris[pair.FirstEdge.Tag].Normal;
                    }

                    if (pair.SecondEdge.Tag != -2)
                    {
                        n2 += tris[pair.SecondEdge.Tag].Normal;
                    }

                    if (n2 != Vector3.Zero2)
                    {
                        Vector3 n3v4 = Vector3.Cross(v3 - v2, v4 - v3).Normalized();

                        // n3v4 is the opposite of normal, so a positive dot means the neighbors
                        // face against the candidate's normal, and the pair is rejected.
                        if (Vector3.Dot(n2.Normalized(), n3v4) > 0)
                        {
                            remaining.Add(pair.FirstEdge);
                            continue;
                        }
                    }

                    if (MathUtil.AngleBetween(v2v3, v4v3) > maxAngle)
                    {
                        remaining.Add(pair.FirstEdge);
                        continue;
                    }

                    bool foundNear = false;

                    // Scans the start vertex of every edge in every loop, except the three
                    // corners, for one lying close to the candidate triangle; the first hit stops
                    // the scan and rejects the pair.
                    foreach (List<IndexPair> stack in loops)
                    {
                        foreach (IndexPair edge in stack)
                        {
                            int point = edge.Start;
                            if (pair.FirstEdge.Start == point || pair.FirstEdge.End == point || pair.SecondEdge.End == point)
                                continue;

                            Vector3 pt = mesh.GetVertex(point);
                            Vector3 ctp = pt - center;

                            // Cheap distance cut: a point is projected only if it lies within the
                            // square root of twice the squared longest side from center.
                            if (ctp.LengthSquared() > 2 * maxLength)
                                continue;

                            AxiralleToor projector = new AxiralleToor(normal, center);
                            Vector3 projected = projector.ProjectPoint(pt);
                            // pp is the in-plane gap between the projected point and the nearest
                            // point of the triangle; below 5% of the longest side the point counts
                            // as lying on the triangle.
                            Vector3 pp = GeometryIntersection.ClosestPointOnTriangle([v2, v4, v3], normal, projected) - projected;

                            if (pp.Length() < length * 0.05f)
                            {
                                // Point about to be processed is close to average triangle plane.
                                // This means there is a good chance to split folded triangles,
                                // and so, other parallel planes. We avoid those by not building them.
                                foundNear = true;
                            }
                        }

                        if (foundNear)
                            break;
                    }

                    if (foundNear)
                    {
                        remaining.Add(pair.FirstEdge);
                        continue;
                    }

                    // The last edge for our triangles is v4-v2, the line that doesn't intersect the first.
                    Triangle triangle = new Triangle(v2, v4, v3);
                    result.Add(triangle);

                    // triID is the index the triangle will have once newTriangles is appended to
                    // tris at the end of the pass: with 100 existing triangles and 2 built this
                    // pass, the next one gets 102.
                    int triID = tris.Length + newTriangles.Count;
                    // The closing edge runs from the first edge's start to the second edge's end
                    // and carries triID as its Tag, so later passes see it as an edge of the new
                    // triangle.
                    pair.NewEdge = new IndexPair(pair.FirstEdge.Start, pair.SecondEdge.End, triID);

                    remaining.Add(pair.NewEdge);
                    // Skips the second edge, which the new triangle consumed; the closing edge
                    // replaces both edges in remaining.
                    i++;

                    // Vertices are the first edge's start, the second edge's end and the shared
                    // vertex; the trailing indexes are -1 followed by the Tags of the second and
                    // first edges.
                    Triangle2 newTri = new(pair.FirstEdge.Start, pair.SecondEdge.End, pair.FirstEdge.End, normal, -1, pair.SecondEdge.Tag, pair.FirstEdge.Tag);
                    // The normal passed to the constructor is replaced by one computed from the
                    // mesh vertices.
                    newTri.Normal = newTri.ComputeNormal(mesh.GetVertices());

                    // Update helper arrays.
                    newTriangles.Add(newTri);

                    // For existing triangles add links to new ones.
                    if (pair.FirstEdge.Tag > -2)
                    {
                        int ii1 = tris[pair.FirstEdge.Tag].FindEdgeIndex(pair.FirstEdge.Start, pair.FirstEdge.End);
                        tris[pair.FirstEdge.Tag].NeighborIndices[ii1] = triID;
                    }

                    if (pair.SecondEdge.Tag > -2)
                    {
                        int ii2 = tris[pair.SecondEdge.Tag].FindEdgeIndex(pair.SecondEdge.Start, pair.SecondEdge.End);
                        tris[pair.SecondEdge.Tag].NeighborIndices[ii2] = triID;
                    }

                    int ii = remaining.Count(pair.IsReverseOfNewEdge);
                }

                // The list inside loops is rewritten in place, so the next pass reads the
                // shortened loop.
                line.Clear();
                line.AddRange(remaining);
                // New triangles are appended after the existing ones in creation order, which
                // keeps each triID equal to its index in tris.
                Triangle2[] newSaved = new Triangle2[tris.Length + newTriangles.Count];
                Array.Copy(tris, newSaved, tris.Length);
                Array.Copy(newTriangles.ToArray(), 0, newSaved, tris.Length, newTriangles.Count);
                tris = newSaved;
            }
        }

        // Only the apply path writes tris back; the preview passes false and uses just the
        // returned triangles.
        if (apply)
        {
            mesh.SetTriangles(tris);
        }

        return result;
    }

    /// <summary>
    /// Requires a selected, editable model. The fill runs with write-back on the mesh returned by
    /// Duplicate, and that mesh is what the DocumentJob carries to the undo stack.
    /// </summary>
    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        if (selectedModel == null)
            return;

        if (!Profiler.CanEdit(selectedModel))
            return;

        AppHost.GetInstance().Viewport.ClearMarkers();
        Profiler.Begin();

        SupportBatch batch = new();
        FaceMesh mesh = (FaceMesh)((FaceMesh)selectedModel.GetMeshes().First()).Duplicate();
        _ = BuildFillTriangles(mesh, true);

        mesh.Compact();
        mesh.AssignNeighbors(0, 100, false);

        if (smoothToggle.IsChecked())
        {
            int depth = smoothDepthItem.Level();
            // A vertex is smoothed when its border distance is at least 0 and below depth: with
            // depth 3, distances 0, 1 and 2 qualify, while 3 and negative values do not.
            int[] remap = mesh.ComputeBorderDistances(depth);
            List<int> list = [];

            for (int j = 0; j < remap.Length; j++)
            {
                if (remap[j] < depth && remap[j] > -1)
                    list.Add(j);
            }

            // The same vertex list is smoothed the chosen number of times, and normals are
            // recomputed once afterwards.
            int passes = smoothPassesItem.Level();
            for (int i = 0; i < passes; i++)
            {
                mesh.SmoothVertices(list);
            }

            mesh.RecalculateNormals();
        }

        batch.Add(new DocumentJob(selectedModel, mesh));
        AppSettings.UndoStack.Execute(batch, false);
        // Reselecting rebuilds the edge loops and the preview from the updated model.
        SelectModel(selectedModel);

        Profiler.End();
        EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage(true, false, false, true, false, true));
    }

    protected override void UpdatePreview()
    {
        Profiler.Run(new Action(RefreshOpenEdges));
    }

    /// <summary>
    /// After base disposal, clears the markers and the overlay, drops the model, and publishes a
    /// default ChangedMessage.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        AppHost.GetInstance().Viewport.ClearMarkers();
        AppHost.GetInstance().Viewport.ResetOverlay(true);
        selectedModel = null;
        EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage());
    }

    protected override void SetSecondaryControlEnabled(bool enabled)
    {
        base.SetSecondaryControlEnabled(enabled);
        edgeGroup.IsActive(enabled);
    }

    private void OnSmoothToggled(object sender, EventArgs e)
    {
        smoothPassesItem.IsActive(smoothToggle.IsChecked());
        smoothDepthItem.IsActive(smoothToggle.IsChecked());
        UpdatePreview();
    }

    /// <summary>
    /// isUpdating stays raised for the whole refresh and is lowered at the end, even when no model
    /// is selected.
    /// </summary>
    private void RefreshOpenEdges()
    {
        isUpdating = true;

        if (selectedModel != null)
        {
            AppHost.GetInstance().Viewport.ResetOverlay(true);
            AppHost.GetInstance().Viewport.ClearMarkers();
            Profiler.Begin();

            FaceMesh mesh = (FaceMesh)selectedModel.GetMeshes().First();
            DebugDrawing.FlushPoints();
            AppHost.GetInstance().Viewport.ClearPoints();

            if (smoothToggle.IsChecked())
            {
                // Marks vertices at exactly the depth distance: the first ring outside the
                // vertices OnSecondaryChanged smooths, since those stop below depth.
                int[] remap = mesh.ComputeBorderDistances(smoothDepthItem.Level());

                for (int i = 0; i < remap.Length; i++)
                {
                    if (remap[i] == smoothDepthItem.Level())
                    {
                        Vector3 point = mesh.GetVertex(i);
                        AppHost.GetInstance().Viewport.AddPoint(point);
                    }
                }
            }

            // The preview passes a copy of the live mesh to BuildFillTriangles.
            List<Triangle> triangles = BuildFillTriangles((FaceMesh)mesh.Duplicate(), false);

            AppHost.GetInstance().Viewport.OverlayMesh.SetTriangles(triangles, false);

            // The count shown is the overlay's triangle count, which here is the number of
            // triangles the fill would add.
            edgeCountItem.SetText((string)(AppHost.GetInstance().Viewport.OverlayMesh.GetTriangleCount().ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.EdgesSuffix()));
            Profiler.End();
            EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage(true, false, false, true, false, true));
        }

        isUpdating = false;
    }

    /// <summary>
    /// Holds the two consecutive loop edges under test and the closing edge built from them; its
    /// methods serve as predicates for Where and Count in BuildFillTriangles.
    /// </summary>
    private sealed class EdgePair
    {
        public IndexPair FirstEdge;
        public IndexPair SecondEdge;
        public IndexPair NewEdge;

        /// <summary>
        /// First portion of the Open Edge line coincides with the current line point1.
        /// </summary>
        internal bool MatchesFirstEdge(Triangle2 triangle)
        {
            if (FirstEdge.Start == triangle.VertexIndices[1])
            {
                return FirstEdge.End == triangle.VertexIndices[0];
            }
            return false;
        }

        /// <summary>
        /// Second portion of the Open Edge line coincides with the current line point2.
        /// </summary>
        internal bool MatchesSecondEdge(Triangle2 triangle)
        {
            if (SecondEdge.Start == triangle.VertexIndices[1])
            {
                return SecondEdge.End == triangle.VertexIndices[0];
            }
            return false;
        }

        /// <summary>
        /// The edge runs opposite to our new edge.
        /// </summary>
        internal bool IsReverseOfNewEdge(IndexPair edge)
        {
            if (edge.Start == NewEdge.End)
            {
                return edge.End == NewEdge.Start;
            }
            return false;
        }
    }
}
