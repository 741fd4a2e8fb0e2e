/*
 * Builds arrays of supports on a target model and previews them. The supports are placed along a
 * line, a fitted circle or arc, or on a grid inside a surface outline, and can be single, basic,
 * lattice, tree or cross supports, or copies of selected supports. Control changes and bus events
 * funnel into PlaceSupport, which refreshes the panel and calls PlaceSupportPreview(false) to
 * draw. OnSecondaryChanged calls PlaceSupportPreview(true) to build the objects, then resets the
 * tool. The pipeline runs from picked points to PlaceSupportArrayModel (sample positions), then
 * PlaceSupportArrayModelSortSos (vertical ray hits with normals), then CreateSupports. State
 * shared across calls is the target _tempFStl, SelectedBodies, and the contour lists filled on
 * document load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;

/// <summary>
/// Panel tool registered under CommandRegistry.SupportArray; every bus subscription made in the
/// constructor is keyed by GetInstanceId.
/// </summary>
internal sealed class SupportPlacementTool : SettingsPanelBase
{
    /// <summary>
    /// Static, so it serializes list additions across all instances, not just this one. It guards
    /// the Add calls made from inside ParallelRunner.For in PlaceSupportArrayModel and
    /// PlaceSupportArrayModelSortSos.
    /// </summary>
    public static object LockObject = new object();

    /// <summary>
    /// The model that supports are placed on and that rays are cast against; null means no model is
    /// chosen yet. It is set by point picks, context changes and document loads, and cleared by
    /// OnDispose.
    /// </summary>
    private RenderContext _tempFStl;

    /// <summary>
    /// Number of preview items drawn in the latest UpdatePreview pass; ChecksStatusBinder is shown
    /// only when it is above zero.
    /// </summary>
    private int _previewCount;

    private IChoiceSetting<ArrayPlaceSupportType> m_PlaceSupportArrayType = AppHost.ControlToolkit.CreateEnumRadioGroup<ArrayPlaceSupportType>(string.Empty, null);

    private IChoiceSetting<ArrayPlaceSupportDirection> m_PlaceSupportArrayDirection = AppHost.ControlToolkit.CreateEnumRadioGroup<ArrayPlaceSupportDirection>(string.Empty, null);

    /// <summary>
    /// Placed supports picked in SelectedSupport mode; each pick toggles membership, and every
    /// entry is re-selected on each refresh and model change.
    /// </summary>
    public List<Bendable> SelectedBodies = new();

    /// <summary>
    /// Refilled from GetPrintParts when a document loads in CriticalSurface mode.
    /// </summary>
    public List<Triangle> SupportResults = new();

    /// <summary>
    /// Contours written by GetPrintParts as index pairs into the first mesh's vertices.
    /// </summary>
    public List<List<IndexPair>> ContourGroups = new();

    /// <summary>
    /// The counter-clockwise contour with the largest signed area; in CriticalSurface mode its
    /// vertices replace the picked points as the outline.
    /// </summary>
    public List<IndexPair> SelectedContour = new();

    public List<Vector3> BestPoints = new();

    /// <summary>
    /// Vertex loops of the clockwise contours. The surface grid treats them as holes, and they are
    /// drawn as guides in both surface modes.
    /// </summary>
    public List<List<Vector3>> ContourPointGroups = new();

    public Dictionary<Guid, List<ItemRecord>> ObjectPaths = new();

    private INamedItem m_SSAC_lblType = AppHost.ControlFactory.CreateLabel(ResourceStrings2.SupportTypeTitle(), null);

    private INamedItem m_SSAC_lblDirection = AppHost.ControlFactory.CreateLabel(ResourceStrings2.DirectionTitle(), null);

    private INamedItem m_SSAC_lblOptions = AppHost.ControlFactory.CreateLabel(ResourceStrings2.OptionsTitle(), null);

    private IDisplaySettings m_SSAC_sepFirst = AppHost.ControlFactory.CreateSeparator(null);

    private IDisplaySettings m_SSAC_sepSecond = AppHost.ControlFactory.CreateSeparator(null);

    private IDisplaySettings m_SSAC_sepThird = AppHost.ControlFactory.CreateSeparator(null);

    private IToggleItem m_SSAC_txtFirstPos = AppHost.ControlFactory.CreateTextBox(ResourceStrings.GetString(1582388395), string.Empty);

    /// <summary>
    /// Spacing between array positions, used both as the resample step along paths and as the grid
    /// step on surfaces: default 4, range 0.1 to 1000. Adaptive edges can overwrite it.
    /// </summary>
    private IFloatItem m_SSAC_udsSupportToCriticalEdge = AppHost.ControlFactory.CreateDouble(ResourceStrings.GetString(1582445560),
        4f, 0.1f, 1000f, 0.1f, ResourceStrings.GetString(1582504287));

    /// <summary>
    /// Inset distance for surface outlines, range 0 to 100; only values above zero change the
    /// outline. It is shown only in the Surface and CriticalSurface directions.
    /// </summary>
    private IFloatItem m_SSAC_udsZOffset =
        AppHost.ControlFactory.CreateDouble(ResourceStrings.GetString(1582388571), 0f, 0f, 100f, 0.1f, ResourceStrings.GetString(1582504287));

    /// <summary>
    /// Checked by default; when exactly two points are picked, it resets the spacing to their
    /// distance.
    /// </summary>
    private IImageToggle m_SSAC_ckbIsAdaptiveEdges =
        AppHost.ControlFactory.CreateCheckBox(ResourceStrings.GetString(1582388551), ResourceStrings2.FitToLength(), true);

    /// <summary>
    /// How many consecutive hit points share one tree: default 3, range 1 to 10.
    /// </summary>
    private IScalableItem m_SSAC_ndsTreeCountPerTree =
        AppHost.ControlFactory.CreateInteger(ResourceStrings.GetString(1582388593), 3, 1, 10, 1, ResourceStrings.GetString(1582502986));

    /// <summary>
    /// LoadSettings runs before any handler is attached. The closing PlaceSupport call draws the
    /// initial state, which with no target only sets the prompt text.
    /// </summary>
    public SupportPlacementTool(ISceneNode owner) : base(owner, CommandRegistry.SupportArray)
    {
        LoadSettings();

        EventBus.Instance().Subscribe<ChangedEventArgs>(OnModelChanged, GetInstanceId());
        EventBus.Instance().Subscribe<DocumentLoadedArgs>(OnDocumentLoaded, GetInstanceId());
        // Handles viewport picks, but only in SelectedSupport mode. The picked owner must be a
        // Bendable with exactly one Tip node; any other pick raises a warning and changes nothing.
        EventBus.Instance().Subscribe<PointPickedEvent>((o) =>
        {
            if (ArrayType() != ArrayPlaceSupportType.SelectedSupport)
            {
                return;
            }

            if (o.owner is not Bendable bwTriangleObject || bwTriangleObject.Nodes().Count(x => x.GetKind() == SegmentKind.Tip) != 1)
            {
                AppHost.Notifications().ShowWarning(ResourceStrings2.SelectPlacedSupportWarning());

                return;
            }

            // A pick on a different store first drops the old selection and target, so
            // SelectedBodies never mixes bodies from two models.
            if (_tempFStl != null && o.store != _tempFStl)
            {
                OnDispose();
            }

            _tempFStl = o.store;

            if (SelectedBodies.Contains(bwTriangleObject))
            {
                // Deselected before removal because the loop below re-selects only the bodies
                // still in the list.
                bwTriangleObject.Deselect(0u);

                SelectedBodies.Remove(bwTriangleObject);
            }
            else
            {
                SelectedBodies.Add(bwTriangleObject);
            }

            foreach (var item in SelectedBodies)
            {
                item.Select(0u);
            }

            PlaceSupport();
        }, GetInstanceId());
        EventBus.Instance().Subscribe<ContextEvent>(OnContextChanged, GetInstanceId());
        EventBus.Instance().Subscribe<ProfileLoadedEvent>(OnProfileLoaded, GetInstanceId());
        m_SSAC_udsSupportToCriticalEdge.AddScaleChangedHandler(OnValueChanged);
        // Unlike OnValueChanged, this handler does not check IsUpdating, so any change to the
        // count triggers a redraw.
        m_SSAC_ndsTreeCountPerTree.AddScaleChangedHandler((_, _) =>
        {
            PlaceSupport();
        });
        m_SSAC_udsZOffset.AddScaleChangedHandler(OnValueChanged);
        PlaceSupport();
    }

    /// <summary>
    /// Each section label gets a separator with one 100-wide column holding its controls. The
    /// labels are then registered with ControlRow on the binding manager.
    /// </summary>
    protected override void BuildControls()
    {
        BuildFullLayout();
        m_SSAC_sepFirst.SetPalette(new float[] { 100f });
        m_SSAC_sepFirst.SetOptions(new object[] { m_PlaceSupportArrayType });
        m_SSAC_lblType.AddChild(m_SSAC_sepFirst);
        m_SSAC_sepSecond.SetPalette(new float[] { 100f });
        m_SSAC_sepSecond.SetOptions(new object[] { m_PlaceSupportArrayDirection });
        m_SSAC_lblDirection.AddChild(m_SSAC_sepSecond);
        m_SSAC_sepThird.SetPalette(new float[] { 100f });
        m_SSAC_sepThird.SetOptions(new object[] { m_SSAC_txtFirstPos });
        m_SSAC_sepThird.SetOptions(new object[] { m_SSAC_udsSupportToCriticalEdge });
        m_SSAC_sepThird.SetOptions(new object[] { m_SSAC_udsZOffset });
        m_SSAC_sepThird.SetOptions(new object[] { m_SSAC_ckbIsAdaptiveEdges });
        m_SSAC_sepThird.SetOptions(new object[] { m_SSAC_ndsTreeCountPerTree });
        m_SSAC_lblOptions.AddChild(m_SSAC_sepThird);
        BindingManager.AddChildren(new IPropertyBag[] { m_SSAC_lblType, m_SSAC_lblDirection, m_SSAC_lblOptions, ControlRow });
    }

    /// <summary>
    /// The direction handler clears picked points before redrawing, so the new shape starts from
    /// fresh picks.
    /// </summary>
    protected override void OnLoaded()
    {
        m_PlaceSupportArrayType.AddChangedHandler(OnTypeChanged);
        m_PlaceSupportArrayDirection.AddChangedHandler((_, _) =>
        {
            // UpdatePreview forces the direction to Line while IsUpdating is true; this guard
            // keeps that SetValue from re-entering PlaceSupport.
            if (IsUpdating)
            {
                return;
            }

            AppHost.Viewport().Preview.ClearPickedPoints();
            PlaceSupport();
        });
    }

    private ArrayPlaceSupportDirection DirectionType()
    {
        return m_PlaceSupportArrayDirection.GetValue();
    }

    private ArrayPlaceSupportType ArrayType()
    {
        return m_PlaceSupportArrayType.GetValue();
    }

    /// <summary>
    /// Commits the array. PlaceSupportPreview(true) builds the objects and executes them as one
    /// undo batch. It must run before OnDispose, because it reads _tempFStl and SelectedBodies,
    /// which OnDispose clears. The final PlaceSupport then redraws with no target.
    /// </summary>
    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        Profiler.Begin();
        PlaceSupportPreview(true);
        Profiler.End();
        AppHost.Viewport().Preview.ClearPickedPoints();
        OnDispose();
        PlaceSupport();
    }

    /// <summary>
    /// Adopts the context's owner only when no target is set, so an existing target survives
    /// context switches.
    /// </summary>
    private void OnContextChanged(ContextEvent o)
    {
        if (_tempFStl == null)
        {
            _tempFStl = o.Target.Owner;
        }

        PlaceSupport();
    }

    /// <summary>
    /// Redraws only when a target exists; without one there is nothing to place on.
    /// </summary>
    private void OnProfileLoaded(ProfileLoadedEvent o)
    {
        if (_tempFStl == null)
        {
            return;
        }

        PlaceSupport();
    }

    /// <summary>
    /// A type change clears picks, selection and target, because positions and selected bodies from
    /// one type do not carry over to another.
    /// </summary>
    private void OnTypeChanged(object sender, EventArgs e)
    {
        if (IsUpdating)
        {
            return;
        }

        AppHost.Viewport().Preview.ClearPickedPoints();
        OnDispose();
        PlaceSupport();
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
        if (IsUpdating)
        {
            return;
        }

        PlaceSupport();
    }

    /// <summary>
    /// Re-selects the chosen supports after any model change and broadcasts a ChangedMessage.
    /// </summary>
    private void OnModelChanged(ChangedEventArgs o)
    {
        foreach (Bendable item in SelectedBodies)
        {
            item.Select(0u);
        }

        EventBus.Instance().Register(new ChangedMessage());
    }

    /// <summary>
    /// After the three checks below, _tempFStl always equals o.Model; stale picked points from
    /// another model are cleared. Then a ParameterBinding is executed on the undo stack, except in
    /// Circle and Arc3Point mode with exactly three picked points, which return early without
    /// redrawing.
    /// </summary>
    private void OnDocumentLoaded(DocumentLoadedArgs o)
    {
        if (_tempFStl == null)
        {
            _tempFStl = o.Model;
        }

        if (AppHost.Viewport().Preview.PickedPoints.PointCount() == 0)
        {
            _tempFStl = o.Model;
        }

        if (AppHost.Viewport().Preview.PickedPoints.PointCount() > 0 && _tempFStl != o.Model)
        {
            AppHost.Viewport().Preview.ClearPickedPoints();
            _tempFStl = o.Model;
        }

        if (DirectionType() == ArrayPlaceSupportDirection.Line)
        {
            AppSettings.UndoStack.Execute(new ParameterBinding(new ItemModel(o.Model, o.PrimarySettings, o.SecondarySettings, null, null, 0.5f)), false);
        }
        else if (DirectionType() == ArrayPlaceSupportDirection.Circle)
        {
            if (AppHost.Viewport().Preview.PickedPoints.PointCount() == 3)
            {
                return;
            }

            AppSettings.UndoStack.Execute(new ParameterBinding(new ItemModel(o.Model, o.PrimarySettings, o.SecondarySettings, null, null, 0.5f)), false);
        }
        else if (DirectionType() == ArrayPlaceSupportDirection.Surface)
        {
            AppSettings.UndoStack.Execute(new ParameterBinding(new ItemModel(o.Model, o.PrimarySettings, o.SecondarySettings, null, null, 0.5f)), false);
        }
        else if (DirectionType() == ArrayPlaceSupportDirection.Arc3Point)
        {
            if (AppHost.Viewport().Preview.PickedPoints.PointCount() == 3)
            {
                return;
            }

            AppSettings.UndoStack.Execute(new ParameterBinding(new ItemModel(o.Model, o.PrimarySettings, o.SecondarySettings, null, null, 0.5f)), false);
        }
        else if (DirectionType() == ArrayPlaceSupportDirection.CriticalSurface)
        {
            // Contour state is reset before GetPrintParts fills ContourGroups, so outlines from an
            // earlier load never linger.
            ContourGroups = new List<List<IndexPair>>();
            ContourPointGroups = new List<List<Vector3>>();
            BestPoints = new List<Vector3>();
            SelectedContour = new List<IndexPair>();
            SupportResults.Clear();
            SupportResults.AddRange(_tempFStl.GetPrintParts(o.Id, AppSettings.GetOverhangAngle(), true, ContourGroups));

            // Starting at float.MinValue lets the first counter-clockwise contour always win. For
            // example, counter-clockwise areas of 12 and 30 select the 30 contour, while every
            // clockwise contour goes to ContourPointGroups as a hole.
            float largestArea = float.MinValue;
            Mesh surface = o.Model.GetMeshes().First();

            foreach (List<IndexPair> contour in ContourGroups)
            {
                // Each index pair contributes its Start vertex, transformed into world space; the
                // area and winding tests use only its XY projection.
                List<Vector3> contourPoints = contour.Select(p => surface.GetTransformedVertex(p.Start)).ToList();
                float area = GeometryUtil.SignedArea(contourPoints.Select(p => p.ToVector2()).ToArray());

                if (GeometryUtil.IsCounterClockwise(contourPoints.Select(p => p.ToVector2()).ToList()))
                {
                    if (area > largestArea)
                    {
                        largestArea = area;
                        BestPoints = contourPoints;
                        SelectedContour = contour;
                    }
                }
                else
                {
                    ContourPointGroups.Add(contourPoints);
                }
            }
        }

        PlaceSupport();
    }

    #region Functions

    /// <summary>
    /// Single entry point for redraws; every handler calls this rather than UpdatePreview directly.
    /// </summary>
    private void PlaceSupport() => UpdatePreview();

    protected override void UpdatePreview()
    {
        Profiler.Run(() =>
        {
            // IsUpdating stays true for the whole pass, so control changes made here, such as
            // forcing the direction, do not recurse into PlaceSupport.
            IsUpdating = true;
            AppHost.Viewport().Preview.ClearOverlay(true);
            AppHost.Viewport().Preview.ClearMarkers();
            _previewCount = 0;

            if (_tempFStl == null)
            {
                m_SSAC_txtFirstPos.SetText(ResourceStrings2.SelectModelPrompt());
            }
            else
            {
                m_SSAC_txtFirstPos.SetText(_tempFStl.Name);
            }

            m_SSAC_lblDirection.SetVisible(true);
            m_SSAC_ndsTreeCountPerTree.IsLocked(ArrayType() == ArrayPlaceSupportType.TreeSupport);
            // The Z offset is read only by the surface grid and the surface guides, so it is
            // hidden for the other directions.
            m_SSAC_udsZOffset.SetVisible(DirectionType() == ArrayPlaceSupportDirection.Surface ||
                                         DirectionType() == ArrayPlaceSupportDirection.CriticalSurface);
            m_SSAC_txtFirstPos.SetText(string.Empty);

            // SelectedSupport mode always works along a Line and hides the direction section. The
            // text shows the count of selected supports.
            if (ArrayType() == ArrayPlaceSupportType.SelectedSupport)
            {
                m_SSAC_txtFirstPos.SetText(SelectedBodies.Count + ResourceStrings.GetString(1582503020) +
                                           ResourceStrings2.SelectedSupportsText() + ResourceStrings.GetString(1582503020) +
                                           ResourceStrings2.SelectSupportHint());

                foreach (Bendable item in SelectedBodies)
                {
                    item.Select(0u);
                }

                if (DirectionType() != ArrayPlaceSupportDirection.Line)
                {
                    m_PlaceSupportArrayDirection.SetValue(ArrayPlaceSupportDirection.Line);
                }

                m_SSAC_lblDirection.SetVisible(false);
            }

            if (DirectionType() == ArrayPlaceSupportDirection.Line)
            {
                StatusText.SetText(ResourceStrings2.StatusPrefix() + ResourceStrings.GetString(1582388628) + ResourceStrings2.StatusSuffix());
            }
            else if (DirectionType() == ArrayPlaceSupportDirection.Circle)
            {
                // Circle and Arc3Point share the same status resource.
                StatusText.SetText(ResourceStrings2.StatusPrefix() + ResourceStrings.GetString(1582388617) + ResourceStrings2.StatusSuffix());
            }
            else if (DirectionType() == ArrayPlaceSupportDirection.Surface)
            {
                StatusText.SetText(ResourceStrings2.StatusPrefix() + ResourceStrings.GetString(1582388611) + ResourceStrings2.StatusSuffix());
            }
            else if (DirectionType() == ArrayPlaceSupportDirection.Arc3Point)
            {
                StatusText.SetText(ResourceStrings2.StatusPrefix() + ResourceStrings.GetString(1582388617) + ResourceStrings2.StatusSuffix());
            }
            else if (DirectionType() == ArrayPlaceSupportDirection.CriticalSurface)
            {
                StatusText.SetText(ResourceStrings2.CriticalSurfaceStatus());
            }

            Profiler.Begin();
            PlaceSupportPreview(false);
            Profiler.End();
            // The ChangedMessage is sent after IsUpdating is reset, so listeners see the panel in
            // a settled state.
            ChecksStatusBinder.SetVisible(_previewCount > 0);
            IsUpdating = false;
            EventBus.Instance().Register(new ChangedMessage());
        });
    }

    /// <summary>
    /// Reads picked positions (StartKind) and normals (EndKind) from the preview items. In
    /// CriticalSurface mode with a target, these are replaced by the selected contour's vertices
    /// and vertex normals. With fewer than two points nothing is drawn or built. Each stage is
    /// timed and logged.
    /// </summary>
    private void PlaceSupportPreview(bool apply)
    {
        List<Vector3> pickedPoints = ((IEnumerable<ItemModel>)AppHost.Viewport().Preview.PickedPoints.Items).Select(p => p.StartKind).ToList();
        List<Vector3> pickedNormals = ((IEnumerable<ItemModel>)AppHost.Viewport().Preview.PickedPoints.Items).Select(p => p.EndKind).ToList();

        if (DirectionType() == ArrayPlaceSupportDirection.CriticalSurface && _tempFStl != null)
        {
            pickedPoints.Clear();
            pickedNormals.Clear();
            Mesh surface = _tempFStl.GetMeshes().First();

            foreach (IndexPair pair in SelectedContour)
            {
                pickedPoints.Add(surface.GetTransformedVertex(pair.Start));
                pickedNormals.Add(surface.GetTransformedVertexNormal(pair.Start));
            }
        }

        if (pickedPoints.Count < 2)
        {
            return;
        }

        // With two points 10 units apart, the spacing becomes 9.999; the 0.001 is taken off the
        // measured length.
        if (m_SSAC_ckbIsAdaptiveEdges.IsChecked() && pickedPoints.Count == 2)
        {
            m_SSAC_udsSupportToCriticalEdge.Ratio((pickedPoints[0] - pickedPoints[1]).Length() - 0.001f);
        }

        Stopwatch _stopwatch = new Stopwatch();
        _stopwatch.Restart();
        DrawGuides(pickedPoints, pickedNormals);
        _stopwatch.Stop();
        DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582388542), _stopwatch);

        _stopwatch.Restart();
        List<Vector3> lModelArrayPos = PlaceSupportArrayModel(pickedPoints);
        _stopwatch.Stop();
        DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582388703), _stopwatch);

        // No positions means no ray casts and no supports, so the remaining stages are skipped.
        if (lModelArrayPos.Count == 0)
        {
            return;
        }

        _stopwatch.Restart();
        List<ConnectionPair> hits = PlaceSupportArrayModelSortSos(lModelArrayPos);
        _stopwatch.Stop();
        DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582388682), _stopwatch);

        _stopwatch.Restart();
        CreateSupports(hits, lModelArrayPos, apply);
        _stopwatch.Stop();
        DebugDrawing.LogDebugTiming(ResourceStrings.GetString(1582388715), _stopwatch);
    }

    /// <summary>
    /// Turns the picked points into candidate positions. A Line is resampled along the picked
    /// polyline. A Circle or Arc3Point needs exactly three points, fits a circle through them,
    /// takes 100 points on the circle or the arc, then resamples. Surface modes fill a grid. An
    /// empty list comes back for an unusable input.
    /// </summary>
    private List<Vector3> PlaceSupportArrayModel(List<Vector3> pickedPoints)
    {
        List<Vector3> lModelArrayPos = new();

        if (DirectionType() == ArrayPlaceSupportDirection.Line)
        {
            lModelArrayPos = PathGeometry.ResampleAlongPath(pickedPoints, 0f, m_SSAC_udsSupportToCriticalEdge.Ratio());
        }
        else if (DirectionType() == ArrayPlaceSupportDirection.Circle ||
                 DirectionType() == ArrayPlaceSupportDirection.Arc3Point)
        {
            if (pickedPoints.Count != 3)
            {
                return lModelArrayPos;
            }

            CircleFit lCircle = CircleGeometry.FitCircle(pickedPoints[0], pickedPoints[1], pickedPoints[2]);
            if (!lCircle.IsValid)
            {
                return lModelArrayPos;
            }

            List<Vector3> pos = CircleGeometry.CirclePoints(lCircle.Center, lCircle.Normal, lCircle.Radius, 100);

            if (DirectionType() == ArrayPlaceSupportDirection.Arc3Point)
            {
                pos = CircleGeometry.ArcPoints(lCircle.Center, lCircle.Normal, pickedPoints[0], pickedPoints[1], pickedPoints[2], lCircle.Radius,
                    100);
            }

            lModelArrayPos = PathGeometry.ResampleAlongPath(pos, 0f, m_SSAC_udsSupportToCriticalEdge.Ratio());
        }
        else if (DirectionType() == ArrayPlaceSupportDirection.Surface ||
                 DirectionType() == ArrayPlaceSupportDirection.CriticalSurface)
        {
            // The grid's extent comes from the unshrunk picked points; the inset outline then
            // filters the grid cells.
            BoundingBox lAreaSurface = new BoundingBox(pickedPoints);

            // The outline is made counter-clockwise before offsetting, so the negative offset
            // below acts with a consistent winding. Holes are offset by the positive value, the
            // same pair of offsets that DrawGuides shows in light blue.
            List<Vector2> outline = pickedPoints.Select(io => io.ToVector2()).ToList();
            if (!GeometryUtil.IsCounterClockwise(outline))
            {
                outline.Reverse();
            }

            if (m_SSAC_udsZOffset.Ratio() > 0f)
            {
                outline = GeometryUtil.OffsetPolygon(outline, -m_SSAC_udsZOffset.Ratio());
            }

            List<List<Vector2>> criticalPoints = new();
            foreach (List<Vector3> criticalEdge in ContourPointGroups)
            {
                List<Vector2> criticalPoint = criticalEdge.Select(ip => ip.ToVector2()).ToList();
                if (m_SSAC_udsZOffset.Ratio() > 0f)
                {
                    criticalPoint = GeometryUtil.OffsetPolygon(criticalPoint, m_SSAC_udsZOffset.Ratio());
                }

                criticalPoints.Add(criticalPoint);
            }

            // The grid is built only when the outline has at least three vertices; otherwise the
            // result stays empty.
            if (outline.Count > 2)
            {
                List<Vector2> tempArray = new List<Vector2>();
                // Half-open steps along both axes. With min X 0, max X 10 and spacing 4, the
                // columns are x = 0, 4 and 8.
                for (float x = lAreaSurface.GetMin().X; x < lAreaSurface.GetMax().X; x += m_SSAC_udsSupportToCriticalEdge.Ratio())
                {
                    for (float y = lAreaSurface.GetMin().Y; y < lAreaSurface.GetMax().Y; y += m_SSAC_udsSupportToCriticalEdge.Ratio())
                    {
                        tempArray.Add(new Vector2(x, y));
                    }
                }

                // Grid cells are filtered in parallel. A cell is kept when it is not outside the
                // outline and is outside every hole. Adds go through the lock, and their order is
                // nondeterministic, hence the X-then-Y sort afterwards.
                ParallelRunner.For(true, 0, tempArray.Count, (a, state) =>
                {
                    Vector2 p = tempArray[a];
                    if (GeometryUtil.WindingTest(outline, p) != PointLocation.Outside)
                    {
                        bool isInsideDirty = false;
                        foreach (List<Vector2> criticalPoint in criticalPoints)
                        {
                            if (GeometryUtil.WindingTest(criticalPoint, p) != PointLocation.Outside)
                            {
                                isInsideDirty = true;
                                break;
                            }
                        }

                        if (isInsideDirty == false)
                        {
                            lock (LockObject)
                            {
                                // Positions sit at Z 0; the ray cast later starts 10 below each
                                // position's Z and looks upward.
                                lModelArrayPos.Add(new Vector3(p, 0f));
                            }
                        }
                    }
                });

                lModelArrayPos = lModelArrayPos
                    .OrderBy(o => o.X)
                    .ThenBy(u => u.Y).ToList();
            }
        }

        return lModelArrayPos;
    }

    /// <summary>
    /// Draws gray construction guides for the current direction. Line segments are lifted 0.01
    /// along each point's normal, so pickedNormals needs at least as many entries as pickedPoints.
    /// A circle is closed back to its start; an arc is not.
    /// </summary>
    private void DrawGuides(List<Vector3> pickedPoints, List<Vector3> pickedNormals)
    {
        if (DirectionType() == ArrayPlaceSupportDirection.Line)
        {
            for (int i = 0; i < pickedPoints.Count - 1; i++)
            {
                AppHost.Viewport().Preview.DrawLine(pickedPoints[i] + pickedNormals[i] * 0.01f,
                    pickedPoints[i + 1] + pickedNormals[i + 1] * 0.01f, SKColors.Gray, 2f);
            }

            return;
        }

        if (DirectionType() == ArrayPlaceSupportDirection.Circle ||
            DirectionType() == ArrayPlaceSupportDirection.Arc3Point)
        {
            if (pickedPoints.Count != 3)
            {
                return;
            }

            CircleFit lCircle = CircleGeometry.FitCircle(pickedPoints[0], pickedPoints[1], pickedPoints[2]);
            if (!lCircle.IsValid)
            {
                return;
            }

            List<Vector3> pos = CircleGeometry.CirclePoints(lCircle.Center, lCircle.Normal, lCircle.Radius, 100);
            if (DirectionType() == ArrayPlaceSupportDirection.Arc3Point)
            {
                pos = CircleGeometry.ArcPoints(lCircle.Center, lCircle.Normal, pickedPoints[0], pickedPoints[1], pickedPoints[2], lCircle.Radius, 100);
            }

            for (int i = 0; i < pos.Count - 1; i++)
            {
                AppHost.Viewport().Preview.DrawLine(pos[i], pos[i + 1], SKColors.Gray, 2f);
            }

            if (DirectionType() == ArrayPlaceSupportDirection.Circle)
            {
                AppHost.Viewport().Preview.DrawLine(pos[pos.Count - 1], pos[0], SKColors.Gray, 2f);
            }
        }
        else if (DirectionType() == ArrayPlaceSupportDirection.Surface ||
                 DirectionType() == ArrayPlaceSupportDirection.CriticalSurface)
        {
            // Outline and holes are drawn twice: once in 3D in the selection color, once flattened
            // at Z 0.1 in gray.
            DrawPolygon(pickedPoints, false, AppSettings.GetSettings().SelectionColor);
            foreach (List<Vector3> criticalEdge in ContourPointGroups)
            {
                DrawPolygon(criticalEdge, false, AppSettings.GetSettings().SelectionColor);
            }

            DrawPolygon(pickedPoints, true, SKColors.Gray);
            foreach (List<Vector3> criticalEdge in ContourPointGroups)
            {
                DrawPolygon(criticalEdge, true, SKColors.Gray);
            }

            if (m_SSAC_udsZOffset.Ratio() > 0f)
            {
                List<Vector2> outline = pickedPoints.Select(p => p.ToVector2()).ToList();
                if (!GeometryUtil.IsCounterClockwise(outline))
                {
                    outline.Reverse();
                }

                List<Vector2> offsetOutline = GeometryUtil.OffsetPolygon(outline, -m_SSAC_udsZOffset.Ratio());
                DrawPolygon(offsetOutline, 0.1f, SKColors.LightBlue);

                foreach (List<Vector3> criticalEdge in ContourPointGroups)
                {
                    List<Vector2> criticalPoint = criticalEdge.Select(p => p.ToVector2()).ToList();
                    criticalPoint = GeometryUtil.OffsetPolygon(criticalPoint, m_SSAC_udsZOffset.Ratio());
                    DrawPolygon(criticalPoint, 0.1f, SKColors.LightBlue);
                }
            }
        }
    }

    /// <summary>
    /// Draws a closed loop at a fixed height; fewer than three vertices draws nothing.
    /// </summary>
    private void DrawPolygon(List<Vector2> polygon, float height, SKColor color)
    {
        if (polygon.Count < 3)
        {
            return;
        }

        for (int i = 0; i < polygon.Count; i++)
        {
            // Wraps the last vertex to the first: with 4 vertices, i = 3 gives next = 0.
            int next = (i + 1) % polygon.Count;
            Vector3 start = new Vector3(polygon[i], height);
            Vector3 end = new Vector3(polygon[next], height);
            AppHost.Viewport().Preview.DrawLine(start, end, color, 2f);
        }
    }

    /// <summary>
    /// Same closed loop for 3D points; with flatten set, both ends are drawn at Z 0.1 instead of
    /// their own heights.
    /// </summary>
    private void DrawPolygon(List<Vector3> polygon, bool flatten, SKColor color)
    {
        if (polygon.Count < 3)
        {
            return;
        }

        for (int i = 0; i < polygon.Count; i++)
        {
            int next = (i + 1) % polygon.Count;
            Vector3 start = polygon[i];
            Vector3 end = polygon[next];
            if (flatten)
            {
                start.Z = 0.1f;
                end.Z = 0.1f;
            }

            AppHost.Viewport().Preview.DrawLine(start, end, color, 2f);
        }
    }

    /// <summary>
    /// Projects each position onto the target. A ray along +Z starts 10 below the position. When it
    /// hits, the nearest sample's center and its transformed normal from the first mesh are
    /// recorded. Positions without a hit are dropped, so the result can be shorter than the input.
    /// </summary>
    private List<ConnectionPair> PlaceSupportArrayModelSortSos(List<Vector3> lModelArrayPos)
    {
        List<ConnectionPair> result = new();

        // Only the surface grids run in parallel. Line and curve positions keep their path order,
        // which tree grouping relies on to pair consecutive points.
        bool isParallel = DirectionType() == ArrayPlaceSupportDirection.Surface ||
                          DirectionType() == ArrayPlaceSupportDirection.CriticalSurface;

        ParallelRunner.For(isParallel, 0, lModelArrayPos.Count, (index, state) =>
        {
            Vector3 cls = lModelArrayPos[index];
            Ray cSec = new Ray(new Vector3(cls.X, cls.Y, cls.Z - 10f), Vector3.UnitZ);
            if (_tempFStl.GetNearestPoint(cSec).HasValue)
            {
                Entity? gab = _tempFStl.FindNearestSample(cSec);
                if (gab.HasValue)
                {
                    Vector3 gac = gab.Value.GetCenter();
                    Vector3 gad = _tempFStl.GetMeshes().First().GetTransformedNormal(gab.Value.Index);
                    lock (LockObject)
                    {
                        result.Add(new ConnectionPair(gac, gad));
                    }
                }
            }
        });

        // Parallel adds arrive in any order, so surface hits are sorted by X then Y to give a
        // stable layout.
        if (isParallel)
        {
            result = result
                .OrderBy(o => o.First.X)
                .ThenBy(u => u.First.Y).ToList();
        }

        return result;
    }

    /// <summary>
    /// With apply, one ModelCommand per built object goes into a single batch, executed once at the
    /// end so the commit is one undo step. Without apply, each item is only drawn and _previewCount
    /// is incremented.
    /// </summary>
    private void CreateSupports(List<ConnectionPair> hits, List<Vector3> lModelArrayPos, bool apply)
    {
        List<Vector3> positions = hits.Select(h => h.First).ToList();
        List<Vector3> normals = hits.Select(h => h.Second).ToList();
        SupportBatch batch = new SupportBatch();

        switch (ArrayType())
        {
            case ArrayPlaceSupportType.SingleSupport:
                for (int i = 0; i < positions.Count; i++)
                {
                    if (apply)
                    {
                        SupportSingleObject support = new SupportSingleObject(_tempFStl, positions[i], normals[i], true,
                            AppSettings.GetSupportProfile().SupportSingleSetting);
                        batch.Add(new ModelCommand(_tempFStl, support));
                    }
                    else
                    {
                        DrawSupportPath(SupportSingleObject.CreateSupportPoints(_tempFStl, positions[i], normals[i]));
                        _previewCount++;
                    }
                }

                break;
            // The basic support is built from the position alone, though its preview path also
            // takes the normal.
            case ArrayPlaceSupportType.BasicSupport:
                for (int i = 0; i < positions.Count; i++)
                {
                    if (apply)
                    {
                        SupportBasicObject support = new SupportBasicObject(_tempFStl, positions[i], true,
                            AppSettings.GetSupportProfile().SupportBasicSettings);
                        batch.Add(new ModelCommand(_tempFStl, support));
                    }
                    else
                    {
                        DrawSupportPath(SupportBasicObject.CreateSupportPoints(_tempFStl, positions[i], normals[i]));
                        _previewCount++;
                    }
                }

                break;
            // One lattice covers all hit positions, so its preview counts as a single item.
            case ArrayPlaceSupportType.LatticeSupport:
                if (apply)
                {
                    SupportLatticeBuilder lattice = new SupportLatticeBuilder(ResourceStrings.GetString(1582502986), positions, normals, _tempFStl,
                        AppSettings.GetSupportProfile().SupportLatticeSetting);
                    batch.Add(new ModelCommand(_tempFStl, lattice));
                }
                else
                {
                    DrawSupportPath(SupportLatticeBuilder.ExtractSupportPoints(_tempFStl, positions));
                    _previewCount++;
                }

                break;
            case ArrayPlaceSupportType.TreeSupport:
                // Hits are split into chunks of Level points. With 7 hits and Level 3, the chunks
                // are 0–2, 3–5 and 6. The last one-point chunk is skipped by the Count > 1 check.
                for (int i = 0; i < positions.Count; i += m_SSAC_ndsTreeCountPerTree.Level())
                {
                    List<Vector3> cl = positions
                        .Skip(i)
                        .Take(Math.Min(m_SSAC_ndsTreeCountPerTree.Level(), positions.Count - i)).ToList();
                    List<Vector3> ch = normals
                        .Skip(i)
                        .Take(Math.Min(m_SSAC_ndsTreeCountPerTree.Level(), positions.Count - i)).ToList();

                    if (cl.Count > 1)
                    {
                        if (apply)
                        {
                            SupportTreeBuilder tree = new SupportTreeBuilder(ResourceStrings2.TreeSupportName(), _tempFStl,
                                AppSettings.GetSupportProfile().SupportTreeSetting, cl, ch);
                            batch.Add(new ModelCommand(_tempFStl, tree));
                        }
                        else
                        {
                            // The preview links Item1 to Item2, then Item2 to each Item3 entry,
                            // and each Item3 entry to the Item4 entry at the same index.
                            var lTow = SupportTreeBuilder.ComputeSupportLayout(cl, _tempFStl);
                            AppHost.Viewport().Preview.DrawPoint(lTow.Item1);
                            AppHost.Viewport().Preview.DrawPoint(lTow.Item2);
                            AppHost.Viewport().Preview.DrawLine(lTow.Item1, lTow.Item2,
                                AppSettings.GetSettings().NodeLineColor, 2f);

                            for (int index = 0; index < lTow.Item3.Count; index++)
                            {
                                AppHost.Viewport().Preview.DrawPoint(lTow.Item3[index]);
                                AppHost.Viewport().Preview.DrawPoint(lTow.Item4[index]);
                                AppHost.Viewport().Preview.DrawLine(lTow.Item2, lTow.Item3[index],
                                    AppSettings.GetSettings().NodeLineColor, 2f);
                                AppHost.Viewport().Preview.DrawLine(lTow.Item3[index], lTow.Item4[index],
                                    AppSettings.GetSettings().NodeLineColor, 2f);
                            }

                            _previewCount++;
                        }
                    }
                }

                break;
            case ArrayPlaceSupportType.CrossSupport:
                if (apply)
                {
                    // Only Surface sets this flag; CriticalSurface passes false.
                    bool isSurface = DirectionType() == ArrayPlaceSupportDirection.Surface;
                    SupportCrossBuilder cross = new SupportCrossBuilder(_tempFStl, positions, normals, isSurface,
                        AppSettings.GetSupportProfile().SupportCrossSettings);
                    batch.Add(new ModelCommand(_tempFStl, cross));
                }
                else
                {
                    for (int i = 0; i < positions.Count; i++)
                    {
                        DrawSupportPath(SupportSingleObject.CreateSupportPoints(_tempFStl, positions[i], normals[i]));
                        _previewCount++;
                    }
                }

                break;
            // Uses the raw array positions, not the ray hits. The first position is the origin,
            // and each later position gets copies of every selected body shifted by its offset
            // from it. With positions at x = 0, 4 and 8, copies are shifted by 4 and 8.
            case ArrayPlaceSupportType.SelectedSupport:
            {
                for (int i = 1; i < lModelArrayPos.Count; i++)
                {
                    Vector3 offset = lModelArrayPos[i] - lModelArrayPos[0];
                    Matrix4 translation = Matrix4.CreateTranslation(offset);

                    foreach (Bendable v in SelectedBodies)
                    {
                        if (apply)
                        {
                            Bendable cloneModel = v.CreateCopy();
                            cloneModel.Move(offset.X, offset.Y, offset.Z);
                            cloneModel.Deselect(0u);
                            batch.Add(new ModelCommand(_tempFStl, cloneModel));
                        }
                        else
                        {
                            foreach (Mesh mesh in v.GetChildren())
                            {
                                AppHost.Viewport().Preview.DrawMesh(mesh, translation, null, 0.5f);
                            }

                            _previewCount++;
                        }
                    }
                }

                break;
            }
        }

        // Nothing reaches the undo stack when no object was built, for example in preview mode.
        if (batch.HasItems())
        {
            AppSettings.UndoStack.Execute(batch, false);
        }
    }

    /// <summary>
    /// Draws a polyline with a point at every vertex; the last point is drawn after the loop
    /// because the loop stops one short.
    /// </summary>
    private void DrawSupportPath(List<Vector3> points)
    {
        if (points.Count == 0)
        {
            return;
        }

        for (int i = 0; i < points.Count - 1; i++)
        {
            AppHost.Viewport().Preview.DrawPoint(points[i]);
            AppHost.Viewport().Preview.DrawLine(points[i], points[i + 1], AppSettings.GetSettings().NodeLineColor, 2f);
        }

        AppHost.Viewport().Preview.DrawPoint(points.Last());
    }

    #endregion

    /// <summary>
    /// Deselects and forgets the chosen supports and drops the target. It runs on a target switch,
    /// a type change, a commit and Dispose.
    /// </summary>
    private void OnDispose()
    {
        foreach (Bendable item in SelectedBodies)
        {
            item.Deselect(0u);
        }

        SelectedBodies.Clear();
        _tempFStl = null;
    }

    /// <summary>
    /// The base cleanup runs first; then picked points, selection, target, ObjectPaths and the
    /// overlay are cleared, and a ChangedMessage is broadcast.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();

        AppHost.Viewport().Preview.ClearPickedPoints();
        OnDispose();
        ObjectPaths.Clear();
        AppHost.Viewport().Preview.ClearOverlay(true);

        EventBus.Instance().Register(new ChangedMessage());
    }
}
