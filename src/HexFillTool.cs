/*
 * Lets the user pick faces of a mesh object, previews a hexagonal grid of wall lines clipped to an
 * offset outline of those faces, and on save turns the kept lines into thin upright wall meshes
 * added as a new object with undo. Setting changes and selection events go through RefreshView,
 * which runs UpdatePreview on the UI thread; that calls ApplyPatternToFeature, which finds the
 * owning object and hands the faces to ComputeFillPlacements. ComputeFillPlacements draws the
 * preview and leaves its clipped segments and target in fillSegments and targetObject, the only
 * preview state OnSaveRequested reads. Face picking swaps in a SelectionTool and keeps the prior
 * selection in previousSelection so a cancel can restore it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FCore.objects;
using SkiaSharp;

internal sealed class HexFillTool : PersistentControl {
    private SelectionTool selectionTool;

    private INamedColorItem colorItem;

    /// <summary>
    /// Set by the selection tool's confirm callback; if the cancel callback then runs, it only
    /// clears this flag instead of restoring previousSelection.
    /// </summary>
    private bool selectionConfirmed;

    /// <summary>
    /// Object whose faces produced the current preview; null when there is none, which makes save
    /// return early.
    /// </summary>
    private ObjectGroup targetObject;

    private LabelControl groupLabel;

    private IFrameSettings settingsFrame;

    private IItemSelector<Triangle6> faceSelector;

    private EnumSelector<FCore.pelleria.VolumeSupportType> supportTypeSelector;

    private IFloatSettings cellSizeInput;

    private IFloatSettings wallThicknessInput;

    private IFloatSettings offsetInput;

    private CheckBoxInput allowBorderInput;

    /// <summary>
    /// Slice items present when face picking started, restored on cancel when not empty.
    /// </summary>
    private List<Triangle6> previousSelection;

    /// <summary>
    /// Clipped tiling segments from the latest preview; OnSaveRequested builds one wall per segment
    /// from them.
    /// </summary>
    private List<Span2> fillSegments;

    protected override void BuildLayout() {
        BuildFullLayout();
        settingsFrame.SetValues([50f, 50f]);
        // The first row holds a label alone; each later row pairs a localized label with the
        // control it names.
        settingsFrame.ApplyValues([LocalizedStrings.ResourceText1252()]);
        settingsFrame.ApplyValues([LocalizedStrings.LocalizedText2032500509(), faceSelector]);
        settingsFrame.ApplyValues([LocalizedStrings.ResourceText0452(), supportTypeSelector]);
        settingsFrame.ApplyValues([LocalizedStrings.LocalizedText0533(), cellSizeInput]);
        settingsFrame.ApplyValues([LocalizedStrings.LocalizedText3123(), wallThicknessInput]);
        settingsFrame.ApplyValues([LocalizedStrings.LocalizedText0202(), offsetInput]);
        settingsFrame.ApplyValues([EncodedStringTable.LookupString(-2032513257), allowBorderInput]);
        groupLabel.SetContent(settingsFrame);
        Owner.AddControls([groupLabel, tableLayout]);
    }

    protected override void OnInitializeLayout() {
        // Only these four inputs trigger a preview rebuild; allowBorderInput has no handler and is
        // read only at save time, so toggling it does not redraw.
        supportTypeSelector.AddValueChanged(OnSupportTypeChanged);
        cellSizeInput.AddChanged(OnCellSizeChanged);
        wallThicknessInput.AddChanged(OnWallThicknessChanged);
        offsetInput.AddChanged(OnOffsetChanged);
        faceSelector.AddSelectClicked(OnSelectClicked);
        faceSelector.AddConfirmClicked(OnConfirmClicked);
        faceSelector.AddCancelClicked(OnCancelClicked);
        faceSelector.AddClearClicked(OnClearClicked);
    }

    private void OnCancelClicked(object sender, EventArgs e) {
        SceneState.SetTool(new EmptyCommand(), true);
    }

    private void OnConfirmClicked(object sender, EventArgs e) {
        SceneState.activeMode.RunEnterAction();
    }

    private void OnClearClicked(object sender, EventArgs e) {
        // With the slice items emptied, the refresh below finds no selection, so
        // ApplyPatternToFeature wipes the preview and save has nothing to build.
        AppStartup.GetMainWindow().lza.ClearSliceItems();
        RefreshView();
    }

    private void OnSelectClicked(object sender, EventArgs e) {
        // On confirm the picked triangles come from the scale layer, are shown in faceSelector
        // and, when there are any, become the slice items the preview reads.
        SelectionTool tool = new SelectionTool(DialogMode.Confirm, () => OnSelectionCancelled(), () => {
            selectionConfirmed = true;
            faceSelector.SetItems(AppStartup.GetMainWindow().lza.scaleLayer.GetTriangles().ToList());
            if (faceSelector.GetItems().Count > 0) {
                AppStartup.GetMainWindow().lza.SetSliceItems(AppStartup.GetMainWindow().lza.scaleLayer.GetTriangles());
            }

            AppStartup.GetMainWindow().Viewport.Redraw();
            SceneState.ResetTool();
            faceSelector.SetSelecting(false);
            RefreshView();
            SetControlsEnabled(true);
        });
        tool.SetIsPersistent(false);
        tool.SetKeepSelection(true);
        // SetTool may refuse the tool; only when it is accepted is the current selection saved,
        // moved into the scale layer so picking starts from it, and the panel disabled until
        // confirm or cancel re-enables it.
        if (SceneState.SetTool(tool, false)) {
            faceSelector.SetSelecting(true);
            previousSelection = AppStartup.GetMainWindow().lza.GetSliceItems().ToList();
            AppStartup.GetMainWindow().lza.ClearSliceItems();
            AppStartup.GetMainWindow().lza.scaleLayer.SetTriangles(previousSelection, true);
            SetControlsEnabled(false);
        }

        RefreshView();
    }

    private void OnSelectionCancelled() {
        if (selectionConfirmed) {
            selectionConfirmed = false;
            return;
        }

        // Restores the selection saved when picking started; an empty one leaves the slice items
        // cleared.
        if (previousSelection.Count > 0) {
            AppStartup.GetMainWindow().lza.SetSliceItems(previousSelection);
        }

        AppStartup.GetMainWindow().Viewport.Redraw();
        faceSelector.SetSelecting(false);
        SetControlsEnabled(true);
        RefreshView();
    }

    protected void OnSelectionChanged(ChangedMessage message) {
    }

    public void ApplyPatternToFeature() {
        var selected = AppStartup.GetMainWindow().lza.GetSliceItems().ToList();
        // Overlays and the kept segments are cleared before the empty check, so an empty selection
        // also removes the old preview and leaves save nothing to build.
        AppStartup.GetMainWindow().Viewport.ClearOverlays(true);
        fillSegments = null;
        targetObject = null;
        if (selected.Count == 0) {
            return;
        }

        AppStartup.GetMainWindow().lza.SetSliceItems(selected);
        // The owning object is found from the first selected triangle's id alone; when none
        // matches, the preview stays cleared.
        ObjectGroup group = SceneState.stlObjects.FirstOrDefault((ObjectGroup item) => item.Id == selected[0].GetId());
        if (group != null) {
            int idCount = group.GetMeshModels().First().GetTriangleIdCount();
            Mesh.AssignTriangleIds(selected, idCount, null);
            ComputeFillPlacements(selected, group);
        }
    }

    public void ComputeFillPlacements(List<Triangle6> triangles, ObjectGroup target) {
        // For each triangle, the fourth-fifth, fifth-sixth and sixth-fourth index pairs are taken
        // as outline edges when IsLocked, IsFlipped and IsSwapped are set, respectively.
        List<IndexPair> edges = new List<IndexPair>();
        foreach (Triangle6 triangle in triangles) {
            if (triangle.IsLocked) {
                edges.Add(new IndexPair(triangle.FourthIndex, triangle.FifthIndex));
            }

            if (triangle.IsFlipped) {
                edges.Add(new IndexPair(triangle.FifthIndex, triangle.SixthIndex));
            }

            if (triangle.IsSwapped) {
                edges.Add(new IndexPair(triangle.SixthIndex, triangle.FourthIndex));
            }
        }

        List<List<IndexPair>> loops = new List<List<IndexPair>>();
        // AssembleLoops chains the edges into loops; each loop becomes a contour measured against
        // the first mesh model of the target.
        GeometryHelpers2.AssembleLoops(edges, loops);
        List<BoundingNode> contours = new List<BoundingNode>();
        foreach (List<IndexPair> loop in loops) {
            contours.Add(new BoundingNode(loop, target.GetMeshModels().First()));
        }

        if (contours.Count == 0) {
            return;
        }

        // The loop with the largest Volume becomes the outline and smaller loops are dropped; it
        // is flipped before offsetting when IsInverted is false.
        BoundingNode outline = contours.OrderByDescending((BoundingNode node) => node.Volume)
            .First();
        if (!outline.IsInverted) {
            outline.Flip();
        }

        float offset = offsetInput.GetWidth();
        // The offset distance comes straight from the offset input; if it yields no contour the
        // preview stays empty, otherwise the largest result becomes the fill area.
        List<BoundingNode> offsetContours = GeometryHelpers2.OffsetContour(outline, offset);
        if (offsetContours.Count == 0) {
            return;
        }

        BoundingNode area = offsetContours.OrderByDescending((BoundingNode node) => node.Volume).First();
        GenerateHexCenters(area);
        List<Span2> tiling = GenerateTriangleTiling(area);
        List<Span2> insideSegments = new List<Span2>();
        CellState startState = CellState.Unknown;
        CellState endState = CellState.Unknown;
        // startState and endState are passed by ref and carry over between iterations, starting
        // from Unknown only once. Segments with both ends inside are kept whole and ones with one
        // end inside are cut at the boundary hit with z 0; segments with both ends outside or in
        // any other state combination are dropped.
        for (int i = 0; i < tiling.Count; i++) {
            Span2 segment = tiling[i];
            Vector22 start = segment.Start.ToXY();
            GeometryHelpers2.ClassifyPointWinding(ref startState, area.Vertices, ref start);
            segment = tiling[i];
            Vector22 end = segment.End.ToXY();
            GeometryHelpers2.ClassifyPointWinding(ref endState, area.Vertices, ref end);
            if (startState == CellState.Inside && endState == CellState.Inside) {
                insideSegments.Add(tiling[i]);
            }
            else if (startState == CellState.Outside && endState == CellState.Inside) {
                // Outside to inside: the kept piece runs from the segment's End to where
                // FindRayPolygonHit meets the area outline.
                Span2 clippedStart = tiling[i];
                Vector22 startHit = GeometryHelpers2.FindRayPolygonHit(ref clippedStart, area.Vertices);
                insideSegments.Add(new Span2(clippedStart.End,
                    new Vector33(startHit, 0f)));
            }
            else if (startState == CellState.Inside && endState == CellState.Outside) {
                // Inside to outside: the kept piece runs from the segment's Start to the hit.
                Span2 clippedEnd = tiling[i];
                Vector22 endHit = GeometryHelpers2.FindRayPolygonHit(ref clippedEnd, area.Vertices);
                insideSegments.Add(new Span2(clippedEnd.Start, new Vector33(endHit, 0f)));
            }
        }

        foreach (Span2 line in insideSegments) {
            AppStartup.GetMainWindow().Viewport.DrawLine(line.Start, line.End, SKColors.Red, 2f);
        }

        AppStartup.GetMainWindow().Viewport.DrawContour(area, 0f, SKColors.Red);
        // Kept for save; on the early returns above, the values cleared by ApplyPatternToFeature
        // stay cleared.
        fillSegments = insideSegments;
        targetObject = target;
    }

    public List<BoundingNode> GenerateHexCenters(BoundingNode area) {
        float cellSize = cellSizeInput.GetWidth();
        // gap is the wall thickness times 2/sqrt(3), and each cell's hexagon shrinks by half of
        // it. Example: cellSize 10 and wall 1 give gap 1.155 and radius 9.42, while the grid steps
        // stay those of radius 10, leaving room between neighbours.
        float gap = wallThicknessInput.GetWidth() / (0.5f * (float)Math.Sqrt(3.0));
        // Columns step 1.5 radii apart and rows sqrt(3) radii apart, with odd columns raised half
        // a row. Example: cellSize 10 gives steps 15 and 17.32 and a shift of 8.66.
        float columnStep = 1.5f * cellSize;
        float rowStep = (float)Math.Sqrt(3.0) * cellSize;
        List<Vector22> hexagon = GeometryHelpers2.GenerateCirclePoints(Vector22.Zero,
            cellSize - gap / 2f, 6, true);
        float rowShift = rowStep / 2f;
        List<BoundingNode> cells = new List<BoundingNode>();
        int column = 0;
        // The grid starts one cellSize before the area's bounds and runs until one past them, so
        // cells cut by the border are included. Example: X bounds 0 to 30 with cellSize 10 give
        // columns at -10, 5, 20 and 35.
        for (float y = area.MinBound.Y - cellSize;
             y < area.MaxBound.Y + cellSize;
             y += rowStep) {
            // column restarts each row so the odd-column shift lines up from row to row.
            column = 0;
            for (float x = area.MinBound.X - cellSize; x < area.MaxBound.X + cellSize;
                 x += columnStep) {
                float shift = ((column % 2 == 0) ? 0f : rowShift);
                Vector22[] points = new Vector22[hexagon.Count];
                for (int i = 0; i < hexagon.Count; i++) {
                    points[i].X = hexagon[i].X + x;
                    points[i].Y = hexagon[i].Y + y + shift;
                }

                cells.Add(new BoundingNode(points));
                column++;
            }
        }

        return cells;
    }

    /// <summary>
    /// Uses the same grid as GenerateHexCenters but with the full cellSize radius and no gap, and
    /// returns edges rather than cells, with z left at 0.
    /// </summary>
    public List<Span2> GenerateTriangleTiling(BoundingNode area) {
        float cellSize = cellSizeInput.GetWidth();
        wallThicknessInput.GetWidth();
        float columnStep = 1.5f * cellSize;
        float rowStep = (float)Math.Sqrt(3.0) * cellSize;
        List<Vector22> hexagon = GeometryHelpers2.GenerateCirclePoints(Vector22.Zero, cellSize, 6, true);
        float rowShift = rowStep / 2f;
        List<Span2> segments = new List<Span2>();
        int column = 0;
        float shift = 0f;
        for (float y = area.MinBound.Y - cellSize;
             y < area.MaxBound.Y + cellSize;
             y += rowStep) {
            column = 0;
            for (float x = area.MinBound.X - cellSize; x < area.MaxBound.X + cellSize;
                 x += columnStep) {
                shift = ((column % 2 == 0) ? 0f : rowShift);
                // Even columns emit every hexagon edge except the one from point 0 to point 1;
                // with six points that is edges 1-2, 2-3, 3-4, 4-5 and 5-0.
                if (column % 2 == 0) {
                    for (int i = 0; i < hexagon.Count; i++) {
                        int next;
                        if (i == 0) {
                            continue;
                        }

                        next = (i + 1) % hexagon.Count;
                        Span2 edge = default(Span2);
                        edge.Start.X = hexagon[i].X + x;
                        edge.Start.Y = hexagon[i].Y + y;
                        edge.End.X = hexagon[next].X + x;
                        edge.End.Y = hexagon[next].Y + y;
                        segments.Add(edge);
                    }
                }
                else {
                    // Odd columns, raised half a row, emit only the edge from point 3 to point 4.
                    Span2 edge2 = default(Span2);
                    edge2.Start.X = hexagon[3].X + x;
                    edge2.Start.Y = hexagon[3].Y + y + shift;
                    edge2.End.X = hexagon[4].X + x;
                    edge2.End.Y = hexagon[4].Y + y + shift;
                    segments.Add(edge2);
                }

                column++;
            }
        }

        return segments;
    }

    public List<Triangle6> GeneratePatternShapes(List<Span2> segments, ObjectGroup target, float thickness, float offset, float maxLength, bool allowBorder) {
        // Each segment becomes one upright wall: a 2D profile along the segment is given
        // thickness, then turned and moved onto the segment. Segments run in parallel and collect
        // into a ConcurrentBag, so the order of the returned triangles is not fixed.
        int samples = 6;
        ConcurrentBag<Triangle6> allResults = new ConcurrentBag<Triangle6>();
        ParallelRunner.TimedParallelFor(true, 0, segments.Count, delegate(int index, ParallelLoopState state) {
            Span2 segment = segments[index];
            float length = segment.Length();
            // Segments shorter than the wall thickness yield no triangles.
            if (!(length < thickness)) {
                float[] heights = new float[samples];
                List<Triangle6> triangles = new List<Triangle6>();
                // Samples are spaced evenly from Start to End with both ends included: a 15-long
                // segment gives a sample every 3.
                Vector22 step = (segment.End.ToXY() - segment.Start.ToXY()) / (samples - 1);
                Vector22 position = segment.Start.ToXY();
                for (int j = 0; j < samples; j++) {
                    // Each sample casts a ray from z 0.1 along +Z into the target's triangulation.
                    InverseRay ray = new InverseRay(
                        new Vector33(position, 0.1f), Vector33.UnitZ);
                    List<MeshTriangle> hits = target.GetTriangulation().IntersectRay(ray, target.GetMeshModels().First());
                    // Height starts at the magnitude of the offset; if the hit with the lowest
                    // corner C z faces down (normal z not above 0) that z is added, while an
                    // upward-facing one adds nothing. With no hit the height stays at the offset
                    // magnitude.
                    heights[j] = Math.Abs(offset);
                    if (hits.Count > 0) {
                        IOrderedEnumerable<MeshTriangle> sorted = hits.OrderBy((MeshTriangle hit) => hit.GetCornerC().Z);
                        MeshTriangle lowest = sorted.First();
                        if (target.GetMeshModels().First().GetFaceNormal(lowest.FaceIndex)
                                .Z > 0f) {
                            heights[j] += 0f;
                        }
                        else {
                            heights[j] += lowest.GetCornerC().Z;
                        }
                    }

                    position += step;
                }

                // The wall height used for hole placement is the lower of the two end samples,
                // less the thickness.
                float height = Math.Min(heights[0], heights[^1]) - thickness;
                List<List<Vector22>> outlines =
                    new List<List<Vector22>>();
                List<Vector22> outline =
                    new List<Vector22>();
                // The profile has x along the segment and y as height: it runs along the bottom
                // from 0 to length, then back over the sampled heights from the last sample to the
                // first, so its top follows the surface found above.
                outline.Add(new Vector22(0f, 0f));
                float sampleSpacing = length / (samples - 1);
                // Hole radius is 1.5 sample spacings: a 15-long segment gives spacing 3 and radius
                // 4.5.
                float holeRadius = 0.5f * sampleSpacing * (samples - 3);
                // Only even-indexed segments get the bottom notch, and only when the wall is
                // taller than one hole diameter and borders are allowed; the notch keeps the
                // circle points with y above -0.001, centred on the segment's bottom midpoint.
                bool hasBorderHole = index % 2 == 0 && height > 2f * holeRadius && allowBorder;
                if (hasBorderHole) {
                    List<Vector22> arc = (from
                            x in GeometryHelpers2.GenerateCircleArray(new Vector22(0.5f * length, 0f), holeRadius, 10, false)
                        where x.Y > -0.001f
                        select x).ToList();
                    outline.AddRange(arc);
                }

                outline.Add(new Vector22(length, 0f));
                for (int k = 0; k < samples; k++) {
                    int sampleIndex = samples - k - 1;
                    outline.Add(new Vector22(0f + sampleIndex * sampleSpacing, heights[sampleIndex]));
                }

                outlines.Add(outline);
                // Extra round holes go only into segments at least maxLength long (within 0.001)
                // when borders are allowed; OnSaveRequested passes cellSize, which is the side
                // length of an uncut tiling edge when the six hexagon points are evenly spaced.
                if (allowBorder && length > maxLength - 0.001f) {
                    float holeStart = 2f * holeRadius;
                    if (hasBorderHole) {
                        holeStart += holeRadius;
                    }

                    // Holes stack from 2r (3r above a notch) in steps of 3r while below the height
                    // minus 2r. Example: r 4.5 and height 30 give one hole at 9; with a notch, one
                    // at 13.5.
                    for (float holeY = holeStart; holeY < height - 2f * holeRadius; holeY += 3f * holeRadius) {
                        Vector22[] hole =
                            GeometryHelpers2.GenerateCircleArray(new Vector22(0.5f * length, holeY), holeRadius, 10,
                                false);
                        outlines.Add(hole.ToList());
                    }
                }

                float halfThickness = 0.5f * thickness;
                // Caps are built from all outlines, holes included, with halfThickness; each is
                // copied, moved down by the full thickness and flipped to form the opposite face.
                List<Triangle6> caps = MeshBuilder2.BuildTriangles(outlines, halfThickness, false, 5000f);
                triangles.AddRange(caps);
                foreach (Triangle6 cap in caps) {
                    Triangle6 copy = cap.Clone();
                    copy.Translate(new Vector33(0f, 0f, 0f - thickness));
                    copy.Flip();
                    triangles.Add(copy);
                }

                // Side walls join each outline point to the next, wrapping to the first, with two
                // triangles spanning z from -halfThickness to +halfThickness.
                foreach (List<Vector22> loop in outlines) {
                    for (int l = 0; l < loop.Count; l++) {
                        int next = (l + 1) % loop.Count;
                        Vector33 bottomA = new Vector33(
                            loop[l], 0f - halfThickness);
                        Vector33 bottomB = new Vector33(
                            loop[next], 0f - halfThickness);
                        Vector33 topA = new Vector33(
                            loop[l], halfThickness);
                        Vector33 topB = new Vector33(
                            loop[next], halfThickness);
                        Triangle6 first = new Triangle6(bottomA, bottomB, topB);
                        Triangle6 second = new Triangle6(bottomA, topB, topA);
                        triangles.Add(first);
                        triangles.Add(second);
                    }
                }

                // The transform combines a 90-degree turn about X that stands the profile up, a
                // turn about Z by the segment's atan2 angle, and a move to the segment's Start.
                float angle = (float)Math.Atan2(step.Y, step.X);
                Matrix42 transform = Matrix42.CreateRotationX(MathUtil.DegreesToRadians * 90f) * Matrix42.CreateRotationZ(angle) * Matrix42.CreateTranslation(segment.Start);
                foreach (Triangle6 triangle in triangles) {
                    triangle.Transform(transform);
                    // Any vertex ending below z 0 is flattened onto z 0, so no part of the wall
                    // lies below z 0.
                    if (triangle.VertexB.Z < 0f) {
                        triangle.VertexB = new Vector33(triangle.VertexB.ToXY(), 0f);
                    }

                    if (triangle.VertexC.Z < 0f) {
                        triangle.VertexC = new Vector33(triangle.VertexC.ToXY(), 0f);
                    }

                    if (triangle.VertexA.Z < 0f) {
                        triangle.VertexA = new Vector33(triangle.VertexA.ToXY(), 0f);
                    }

                    allResults.Add(triangle);
                }
            }
        });
        return allResults.ToList();
    }

    protected override void OnSaveRequested(object sender, EventArgs e) {
        // Nothing is built unless the last preview kept a target and at least one segment.
        if (targetObject == null || fillSegments == null || fillSegments.Count == 0) {
            return;
        }

        SelectionHelper.SetModeThree();
        // Wall thickness, offset and cell size are read again at save time, and cellSize is passed
        // as the full-edge length that decides where extra holes go.
        List<Triangle6> triangles = GeneratePatternShapes(fillSegments, targetObject, wallThicknessInput.GetWidth(), offsetInput.GetWidth(),
            cellSizeInput.GetWidth(), allowBorderInput.GetChecked());
        Mesh mesh = new Mesh(SceneState.GetSettings().NodeLineColor, triangles);
        BasicMeshObject meshObject = new BasicMeshObject(targetObject, mesh, LocalizedStrings.ResourceText1242());
        ObjectTracker tracker = new ObjectTracker(targetObject, meshObject);
        // The new mesh object goes onto the undo history through an ObjectTracker tied to the
        // target.
        SceneState.undoHistory.Push(tracker, false);
        AppStartup.GetMainWindow().Viewport.Redraw();
        AppStartup.GetMainWindow().Viewport.ClearOverlays(true);
        faceSelector.ClearItems();
        SelectionHelper.SetModeOne();
        MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, true, false, true));
    }

    protected override void RefreshView() {
        // UpdatePreview touches controls and the viewport, so it is sent to the UI thread; the
        // message is then published from the calling thread.
        SelectionHelper.InvokeOnUiThread(UpdatePreview);
        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    public override void Dispose() {
        base.Dispose();
        // Besides the base cleanup, preview overlays are removed, the side panel is closed and the
        // cursor is reset to the creation shape.
        AppStartup.GetMainWindow().Viewport.ClearOverlays(true);
        AppStartup.GetMainWindow().Viewport.Redraw();
        AppStartup.GetMainWindow().SetSidePanel(null);
        AppStartup.GetMainWindow().Viewport.SetCursor(CursorShape.Creation);
        MessageBus.GetInstance().Publish(new OptionFlags());
    }

    protected override void SetControlsEnabled(bool enabled) {
        base.SetControlsEnabled(enabled);
    }

    private void OnSupportTypeChanged(object sender, EventArgs e) {
        RefreshView();
    }

    private void OnCellSizeChanged(object sender, EventArgs e) {
        RefreshView();
    }

    private void OnWallThicknessChanged(object sender, EventArgs e) {
        RefreshView();
    }

    private void OnOffsetChanged(object sender, EventArgs e) {
        RefreshView();
    }

    private void UpdatePreview() {
        isCollapsed = true;
        cellSizeInput.SetActive(true);
        // The secondary action is usable only when faces have been picked.
        secondaryAction.SetActive(faceSelector.HasItems());
        ApplyPatternToFeature();
        isCollapsed = false;
    }
}
