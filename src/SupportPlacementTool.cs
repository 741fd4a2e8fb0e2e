/*
 * Places a row, ring or grid of supports on one target object from points the user picks, showing
 * a live preview and committing the result as one entry in the undo history. Message-bus handlers
 * set targetObject from picks. In critical-surface mode they also pull an outer contour loop and
 * hole loops from the mesh. RefreshView runs UpdateView, which relabels the panel and calls
 * ProcessPoints(false) for the preview, while saving calls ProcessPoints(true). ProcessPoints
 * chains ComputeCandidatePoints, SampleSurface and CreateSupports: it spaces candidates along a
 * path or on a grid, finds a mesh hit for each by ray, and builds supports of the chosen type.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using static AppStartup;
using MiteZa.pelleria;
using MiteZa.objects;

/// <summary>
/// Pick handlers write targetObject, selectedSupports, bestGroup and holePoints, and every
/// UpdateView pass reads them again, so a change to any of them only shows after the next refresh.
/// </summary>
class SupportPlacementTool : PersistentControl
{
    /// <summary>
    /// Support set toggled by OnScreenRequest in SelectedSupport mode; the reference is kept even
    /// after a deselect, which is why HasSelection also checks xhd().
    /// </summary>
    public SupportLattice selectedSupports;
    /// <summary>
    /// Object that candidates are ray-cast against and supports are attached to; set by the first
    /// pick while null and reset to null by ClearSelection.
    /// </summary>
    ObjectGroup targetObject;
    /// <summary>
    /// Counts preview build calls in the current UpdateView pass: one per support for single and
    /// basic, one per tree group, one for the lattice, one per SplitLattice call; commit builds
    /// never add to it.
    /// </summary>
    int supportCount;
    IEnumSetting<ArrayPlaceSupportType> supportTypeSetting;
    IEnumSetting<ArrayPlaceSupportDirection> supportDirectionSetting;

    /// <summary>
    /// Output of xhl for the last critical-surface pick; refilled in place by Clear and AddRange
    /// instead of being replaced.
    /// </summary>
    public List<Triangle6> contourLines = new List<Triangle6>();
    /// <summary>
    /// Each entry is one closed loop of vertex index pairs filled by xhl; OnSliceSelected sorts
    /// them into the outer loop and holes by winding.
    /// </summary>
    public List<List<IndexPair>> contourGroups = new List<List<IndexPair>>();
    /// <summary>
    /// Counter-clockwise loop with the largest signed area; ProcessPoints rebuilds its positions
    /// and normals from the First index of each pair.
    /// </summary>
    public List<IndexPair> bestGroup = new List<IndexPair>();
    public List<Vector33> bestPoints = new List<Vector33>();
    /// <summary>
    /// Clockwise loops, in transformed mesh coordinates; grid points inside them are dropped and
    /// DrawPreview outlines them in both surface modes.
    /// </summary>
    public List<List<Vector33>> holePoints = new List<List<Vector33>>();
    /// <summary>
    /// Lists of boxes per object Id; DrawSupportBoxes reads the list stored under targetObject.Id.
    /// </summary>
    public Dictionary<Guid, List<LayerGrid>> supportBoxes = new Dictionary<Guid, List<LayerGrid>>();

    LabelControl titleLabel = AppStartup.Controls.CreateGroup(LocalizedStrings.rcu(), null);
    LabelControl modeLabel = AppStartup.Controls.CreateGroup(LocalizedStrings.LocalizedText2032497364(), null);
    LabelControl hintLabel = AppStartup.Controls.CreateGroup(LocalizedStrings.LocalizedText1493(), null);

    IFrameSettings headerFrame = AppStartup.Controls.CreateRuleSet(null);
    IFrameSettings settingsFrame = AppStartup.Controls.CreateRuleSet(null);
    IFrameSettings footerFrame = AppStartup.Controls.CreateRuleSet(null);

    IOptionItem infoItem = AppStartup.Controls.CreateNamedItem(EncodedStringTable.LookupString(-2032610865), string.Empty);
    /// <summary>
    /// Read through GetWidth as the step for resampling paths and as the grid pitch in surface
    /// modes; moving it triggers a refresh through OnSpacingChanged.
    /// </summary>
    IFloatSettings spacingSetting = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032461937), 4f, 0.1f, 1000, 0.1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
    /// <summary>
    /// Margin used only in surface modes: the outline is offset by its negative value and each hole
    /// by its positive value, both for candidates and for the light-blue preview loops.
    /// </summary>
    IFloatSettings offsetSetting = AppStartup.Controls.CreateSlider(EncodedStringTable.LookupString(-2032610849), 0, 0f, 100f, 0.1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
    /// <summary>
    /// When set and exactly two points are picked, ProcessPoints overwrites the spacing from the
    /// distance between them.
    /// </summary>
    CheckBoxInput divideCheckBox = AppStartup.Controls.CreateTextItem(EncodedStringTable.LookupString(-2032611285), LocalizedStrings.LocalizedText2602(), true, string.Empty);
    /// <summary>
    /// Number of consecutive tops grouped into each tree in TreeSupport mode; UpdateView shows it
    /// only in that mode.
    /// </summary>
    DecimalBox treeGroupSizeBox = AppStartup.Controls.CreateIntSlider(EncodedStringTable.LookupString(-2032611275), 3, 1, 10, 1,
        EncodedStringTable.LookupString(-2032513267), string.Empty);

    /// <summary>
    /// Subscriptions are registered under GetInstanceId(), tying them to this instance. The offset
    /// slider shares OnSpacingChanged because both only need a refresh. The closing RefreshView
    /// draws the first preview.
    /// </summary>
    public SupportPlacementTool(IToolItem a) : base(a, AppHost.lrk)
    {
        InitializeUI();
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(OnChangedMessage, GetInstanceId());
        MessageBus.GetInstance().Subscribe<SliceInfo>(OnSliceSelected, GetInstanceId());
        MessageBus.GetInstance().Subscribe<ScreenRequest>(OnScreenRequest, GetInstanceId());
        MessageBus.GetInstance().Subscribe<ItemArgs>(OnItemSelected, GetInstanceId());
        MessageBus.GetInstance().Subscribe<ProfileLoadedArgs>(OnProfileLoaded, GetInstanceId());

        spacingSetting.AddChanged(OnSpacingChanged);
        treeGroupSizeBox.__ne0fddaf972cf17d5da0707a1(OnGroupSizeChanged);
        offsetSetting.AddChanged(OnSpacingChanged);

        RefreshView();
    }
    /// <summary>
    /// Static, so every instance shares it; guards List.Add in the parallel loop bodies of
    /// ComputeCandidatePoints and SampleSurface, because List&lt;T&gt; does not support concurrent
    /// writes.
    /// </summary>
    public static object lockObject = new object();
    /// <summary>
    /// Hooks the started events of the type and direction settings here, separately from the slider
    /// hooks made in the constructor.
    /// </summary>
    protected override void OnInitializeLayout()
    {
        supportTypeSetting.AddStarted(OnSupportTypeStarted);
        supportDirectionSetting.AddStarted(OnDirectionStarted);
    }
    private ArrayPlaceSupportDirection GetDirection()
    {
        return supportDirectionSetting.GetOption();
    }
    private ArrayPlaceSupportType GetSupportType()
    {
        return supportTypeSetting.GetOption();
    }
    /// <summary>
    /// False for SelectedSupport and CrossSupport, which add their own children to the group; for
    /// every other type CreateSupports creates an ExportBatch on the target when committing.
    /// </summary>
    private bool CreatesSupportGroup()
    {
        if (supportTypeSetting.GetOption() == ArrayPlaceSupportType.SelectedSupport)
            return false;
        if (supportTypeSetting.GetOption() == ArrayPlaceSupportType.CrossSupport)
            return false;
        return true;
    }
    /// <summary>
    /// Runs the committing pass with the same SetModeThree/SetModeOne bracketing as UpdateView's
    /// preview pass. ClearSelection then drops the target so the next pick starts a new placement,
    /// and RefreshView redraws the now empty preview.
    /// </summary>
    protected override void OnSaveRequested(object a, EventArgs aa)
    {
        SelectionHelper.SetModeThree();
        ProcessPoints(true);
        SelectionHelper.SetModeOne();
        GetMainWindow().lza.gmg();
        ClearSelection();
        RefreshView();
    }
    /// <summary>
    /// Returns while UpdateView is running (isCollapsed is true), so setting changes made during a
    /// refresh do not queue another one.
    /// </summary>
    private void OnSpacingChanged(object a, EventArgs aa)
    {
        if (isCollapsed)
            return;
        RefreshView();
    }
    private void OnGroupSizeChanged(object a, EventArgs aa)
    {
        RefreshView();
    }
    /// <summary>
    /// Adopts the item's target only when none is set, so an item pick never moves the tool to
    /// another object.
    /// </summary>
    private void OnItemSelected(ItemArgs args)
    {
        if (targetObject == null)
            targetObject = args.item.Target;
        RefreshView();
    }
    private void OnProfileLoaded(ProfileLoadedArgs args)
    {
        if (targetObject == null)
            return;
        RefreshView();
    }
    /// <summary>
    /// Unlike a direction change, a type change also calls ClearSelection, dropping the target and
    /// deselecting any selected supports.
    /// </summary>
    private void OnSupportTypeStarted(object a, EventArgs aa)
    {
        if (isCollapsed)
            return;
        AppStartup.GetMainWindow().lza.gmg();
        ClearSelection();
        RefreshView();
    }
    private void OnDirectionStarted(object a, EventArgs aa)
    {
        if (isCollapsed)
            return;
        AppStartup.GetMainWindow().lza.gmg();

        RefreshView();
    }
    /// <summary>
    /// Relays every ChangedMessage2 as a fresh OptionFlags publish.
    /// </summary>
    private void OnChangedMessage(ChangedMessage2 message)
    {
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }
    private void OnSliceSelected(SliceInfo slice)
    {
        // First pick sets the target; when alla() is 0 the pick's object always becomes the
        // target.
        if (targetObject == null)
            targetObject = slice.Style;
        if (AppStartup.GetMainWindow().lza.ghn.alla() == 0)
            targetObject = slice.Style;
        // With alla() above zero, picking a different object first calls lza.gmg() and then
        // switches the target.
        if (AppStartup.GetMainWindow().lza.ghn.alla() > 0)
        {
            if (targetObject != slice.Style)
            {
                AppStartup.GetMainWindow().lza.gmg();
                targetObject = slice.Style;
            }
        }

        // Line, Circle, Surface and Arc3Point each record the pick as an ItemSelection wrapping a
        // HelperTip through SceneState.undoHistory.mdn.
        if (GetDirection() == ArrayPlaceSupportDirection.Line)
        {
            SceneState.undoHistory.mdn(new ItemSelection(new HelperTip(slice.Style, slice.Start, slice.End, null, null, 0.5f)), false);
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.Circle)
        {
            // Skips the pick when alla() is already 3, matching the exactly-three-points rule in
            // ComputeCandidatePoints and DrawPreview.
            if (AppStartup.GetMainWindow().lza.ghn.alla() == 3)
                return;
            SceneState.undoHistory.mdn(new ItemSelection(new HelperTip(slice.Style, slice.Start, slice.End, null, null, 0.5f)), false);
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.Surface)
        {
            SceneState.undoHistory.mdn(new ItemSelection(new HelperTip(slice.Style, slice.Start, slice.End, null, null, 0.5f)), false);
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.Arc3Point)
        {
            if (AppStartup.GetMainWindow().lza.ghn.alla() == 3)
                return;
            SceneState.undoHistory.mdn(new ItemSelection(new HelperTip(slice.Style, slice.Start, slice.End, null, null, 0.5f)), false);
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.CriticalSurface)
        {
            // Fresh lists so loops from an earlier critical-surface pick do not carry over into
            // the new classification.
            contourGroups = new List<List<IndexPair>>();
            holePoints = new List<List<Vector33>>();
            bestPoints = new List<Vector33>();
            bestGroup = new List<IndexPair>();
            contourLines.Clear();
            contourLines.AddRange(targetObject.xhl(slice.Id, SceneState.GetCriticalAngle(), true, contourGroups));

            // Starting at float.MinValue lets the first counter-clockwise loop win; with
            // counter-clockwise areas 5, 12 and 3, the loop of area 12 is kept. With no
            // counter-clockwise loop, bestGroup stays empty and ProcessPoints stops at its
            // fewer-than-two-points check.
            float bestArea = float.MinValue;
            MeshModel mesh = slice.Style.xgx().First();

            foreach (var circle in contourGroups)
            {
                // Each loop's positions come from the First index of every pair, transformed by
                // the first mesh of slice.Style; area and winding use the aszf projection of those
                // positions.
                List<Vector33> points = circle.Select(t => mesh.GetTransformedVertex(t.First)).ToList();

                float area = GeometryHelpers2.SignedArea(points.Select(t => t.aszf()).ToArray());

                if (GeometryHelpers2.IsCounterClockwise(points.Select(t => t.aszf()).ToList()))
                {
                    if (area > bestArea)
                    {
                        bestArea = area;
                        bestPoints = points;
                        bestGroup = circle;
                    }
                }
                else
                {
                    // Clockwise loops are kept as holes whatever their area.
                    holePoints.Add(points);
                }
            }
        }
        RefreshView();
    }
    private void OnScreenRequest(ScreenRequest request)
    {
        // Acts only in SelectedSupport mode. request.timeoutMs is passed as the id argument to
        // toggle that id between selected and deselected, and the context is then stored as
        // selectedSupports.
        if (GetSupportType() != ArrayPlaceSupportType.SelectedSupport)
            return;
        if (request.context.HasSelectedId(request.timeoutMs))
            request.context.Deselect(request.timeoutMs);
        else
            request.context.Select(request.timeoutMs);
        selectedSupports = request.context;
        RefreshView();
    }
    private bool HasSelection()
    {
        // True only when a support set is stored and its xhd() returns true.
        if (selectedSupports == null || !selectedSupports.xhd())
            return false;

        return true;
    }
    protected override void RefreshView()
    {
        // Every refresh in this class goes through SelectionHelper.InvokeOnUiThread with
        // UpdateView instead of calling UpdateView directly.
        SelectionHelper.InvokeOnUiThread(UpdateView);
    }
    private void ProcessPoints(bool commit)
    {
        // Positions and alignments come from lza.ghn.alkz, one pair per entry, so locs and
        // nodePoses stay index-aligned for DrawPreview.
        var locs = GetMainWindow().lza.ghn.alkz.Select(t => t.Position).ToList();
        var nodePoses = GetMainWindow().lza.ghn.alkz.Select(t => t.Alignment).ToList();
        // Critical-surface mode replaces both lists with bestGroup's transformed vertices and
        // vertex normals, taken from the First index of each pair.
        if (GetDirection() == ArrayPlaceSupportDirection.CriticalSurface && targetObject != null)
        {
            locs.Clear();
            nodePoses.Clear();
            MeshModel mesh = targetObject.xgx().First();
            foreach (var pair in bestGroup)
            {
                locs.Add(mesh.GetTransformedVertex(pair.First));
                nodePoses.Add(mesh.GetTransformedVertexNormal(pair.First));
            }
        }
        // Fewer than two points gives nothing to preview or build.
        if (locs.Count < 2)
            return;
        // Example: two points whose difference has asyg() of 10 set the spacing to 9.999.
        if (divideCheckBox.__ndc79fa97a52efe56bfe026c7() && locs.Count == 2)
        {
            spacingSetting.SetWidth((locs[0] - locs[1]).asyg() - 0.001f);
        }
        // One stopwatch times each stage in turn, and every stage's time is logged through
        // DebugDraw.LogTimedMessage.
        var sp = new Stopwatch();
        sp.Restart();
        DrawPreview(locs, nodePoses);

        sp.Stop();
        DebugDraw.LogTimedMessage(EncodedStringTable.LookupString(-2032611204), sp);
        sp.Restart();
        List<Vector33> candidates = ComputeCandidatePoints(locs);
        sp.Stop();
        DebugDraw.LogTimedMessage(EncodedStringTable.LookupString(-2032611261), sp);
        // No candidates, for example an invalid circle or an outline too small for any grid point,
        // ends the pass before any ray casting.
        if (candidates.Count == 0)
            return;
        sp.Restart();
        List<VectorPair> samples = SampleSurface(candidates);
        sp.Stop();

        DebugDraw.LogTimedMessage(EncodedStringTable.LookupString(-2032611160), sp);
        sp.Restart();
        // CreateSupports receives both the hits and the candidates; SelectedSupport mode uses the
        // candidates, the other types use the hits.
        CreateSupports(samples, candidates, commit);
        sp.Stop();

        DebugDraw.LogTimedMessage(EncodedStringTable.LookupString(-2032611185), sp);
    }
    private List<Vector33> ComputeCandidatePoints(List<Vector33> locs)
    {
        List<Vector33> candidates = new List<Vector33>();
        if (GetDirection() == ArrayPlaceSupportDirection.Line)
        {
            // Line mode resamples the open polyline through the picked points at the spacing.
            candidates = PolylineMath.ResampleAlongPath(locs, spacingSetting.GetWidth(), 0f, false, false);
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.Circle
            || GetDirection() == ArrayPlaceSupportDirection.Arc3Point)
        {
            // Circle and arc modes need exactly three points; any other count returns the empty
            // list.
            if (locs.Count != 3)
                return candidates;
            PlaneInfo circle = CurveMath2.CircleThrough(locs[0], locs[1], locs[2]);

            // When CircleThrough reports abaa as false there is no circle, so no candidates are
            // produced.
            if (circle.abaa == false)
                return candidates;
            // Both modes start from 100 samples of the full circle; Arc3Point replaces them with
            // samples of the arc through the three picked points.
            List<Vector33> arcPoints = CurveMath2.SampleArc(circle.abac, circle.abab, circle.abad, 100);
            if (GetDirection() == ArrayPlaceSupportDirection.Arc3Point)
            {
                arcPoints = CurveMath2.BuildArcPoints(circle.abac, circle.abab, locs[0], locs[1], locs[2], circle.abad, 100);
            }
            // Only the full circle is resampled as closed, so spacing continues across the joint
            // between the last and first sample.
            bool closed = true;
            if (GetDirection() == ArrayPlaceSupportDirection.Arc3Point)
                closed = false;
            candidates = PolylineMath.ResampleAlongPath(arcPoints, spacingSetting.GetWidth(), 0f, false, closed);
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.Surface || GetDirection() == ArrayPlaceSupportDirection.CriticalSurface)
        {
            // Bounds come from the raw picked points, not from the offset outline, so the grid
            // covers the whole picked area.
            BoundingBox2 bounds = new BoundingBox2(locs);
            List<dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd> outline = locs.Select(t => t.aszf()).ToList();
            // The outline is forced counter-clockwise, so the negative offset below and the
            // winding tests behave the same for either pick order.
            if (!(GeometryHelpers2.IsCounterClockwise(outline)))
            {
                outline.Reverse();
            }
            if (offsetSetting.GetWidth() > 0)
            {
                outline = GeometryHelpers2.OffsetPolygon(outline, -offsetSetting.GetWidth());
            }
            List<List<dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd>> holes = new List<List<dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd>>();
            // Hole loops come from holePoints, which only the critical-surface branch of
            // OnSliceSelected fills.
            foreach (var loop in holePoints)
            {
                List<dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd> points2d = loop.Select(t => t.aszf()).ToList();
                if (offsetSetting.GetWidth() > 0)
                {
                    points2d = GeometryHelpers2.OffsetPolygon(points2d, offsetSetting.GetWidth());
                }
                holes.Add(points2d);
            }
            // An outline of two or fewer points after offsetting produces no grid.
            if (outline.Count > 2)
            {
                List<dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd> grid = new List<dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd>();
                // Grid rows run from vnl() up to but not including vnj(); with x bounds 0 to 10
                // and spacing 4, x takes 0, 4 and 8, and y is stepped the same way.
                for (float x = bounds.vnl().dje_z4YYDLJFR_ejd; x < bounds.vnj().dje_z4YYDLJFR_ejd; x += spacingSetting.GetWidth())
                {
                    for (float y = bounds.vnl().dje_zSSQQKY5C_ejd; y < bounds.vnj().dje_zSSQQKY5C_ejd; y += spacingSetting.GetWidth())
                    {
                        grid.Add(new dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd(x, y));
                    }

                }
                // Each grid point is classified in parallel. It is kept when ClassifyPointWinding
                // against the outline returns anything other than CellState.og and every hole
                // returns CellState.og for it. Kept points get a Z of 0.
                ParallelRunner.TimedParallelFor(true, 0, grid.Count, (index, state) =>
                {
                    var point = grid[index];
                    if (GeometryHelpers2.ClassifyPointWinding(outline, point) != CellState.og)
                    {
                        bool insideHole = false;
                        foreach (var item in holes)
                        {
                            if (GeometryHelpers2.ClassifyPointWinding(item, point) != CellState.og)
                            {
                                insideHole = true;
                                break;
                            }
                        }
                        if (!(insideHole))
                        {
                            lock (lockObject)
                            {
                                candidates.Add(new Vector33(point, 0));
                            }
                        }
                    }
                });

                // Parallel adds arrive in any order, so candidates are sorted by X and then Y,
                // giving the same order on each run.
                candidates = candidates.OrderBy(a => a.dje_z4YYDLJFR_ejd).ThenBy(a => a.dje_zSSQQKY5C_ejd).ToList();
            }
        }
        return candidates;
    }
    private void DrawPreview(List<Vector33> locs, List<Vector33> nodePoses)
    {
        // Line preview: each segment's ends are lifted by 0.01 times their entry in nodePoses.
        if (GetDirection() == ArrayPlaceSupportDirection.Line)
        {
            for (int i = 0; i < locs.Count - 1; i++)
            {
                AppStartup.GetMainWindow().lza.glt(locs[i] + nodePoses[i] * 0.01f,
                    locs[i + 1] + nodePoses[i + 1] * 0.01f, SKColors.Gray, 2);
            }
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.Circle || GetDirection() == ArrayPlaceSupportDirection.Arc3Point)
        {
            // Uses the same three-point and circle-validity checks and the same arc sampling as
            // ComputeCandidatePoints, so the preview matches the candidates.
            if (locs.Count != 3)
                return;
            PlaneInfo circle = CurveMath2.CircleThrough(locs[0], locs[1], locs[2]);

            if (circle.abaa == false)
                return;
            List<Vector33> arcPoints = CurveMath2.SampleArc(circle.abac, circle.abab, circle.abad, 100);
            if (GetDirection() == ArrayPlaceSupportDirection.Arc3Point)
            {
                arcPoints = CurveMath2.BuildArcPoints(circle.abac, circle.abab, locs[0], locs[1], locs[2], circle.abad, 100);
            }
            for (int i = 0; i < arcPoints.Count - 1; i++)
            {
                AppStartup.GetMainWindow().lza.glt(arcPoints[i], arcPoints[i + 1], SKColors.Gray, 2);
            }
            // Only the full circle gets the closing segment from the last sample back to the
            // first.
            if (GetDirection() == ArrayPlaceSupportDirection.Circle)
                AppStartup.GetMainWindow().lza.glt(arcPoints[arcPoints.Count - 1], arcPoints[0], SKColors.Gray, 2);

        }
        else if (GetDirection() == ArrayPlaceSupportDirection.Surface || GetDirection() == ArrayPlaceSupportDirection.CriticalSurface)
        {
            // Outline and holes are drawn twice: in the selection color at their own height, then
            // in gray with Z set to 0.1 by the bool overload of DrawLoop.
            DrawLoop(locs, false, SceneState.GetSettings().SelectionColor);
            foreach (var pg in holePoints)
            {
                DrawLoop(pg, false, SceneState.GetSettings().SelectionColor);
            }
            DrawLoop(locs, true, SKColors.Gray);
            foreach (var pg in holePoints)
            {
                DrawLoop(pg, true, SKColors.Gray);
            }
            // With a positive offset, the offset outline and holes are drawn in light blue at Z
            // 0.1, using the same signs as the candidate grid.
            if (offsetSetting.GetWidth() > 0)
            {
                List<dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd> outline = locs.Select(t => t.aszf()).ToList();
                if (!(GeometryHelpers2.IsCounterClockwise(outline)))
                {
                    outline.Reverse();
                }
                var wideLine = GeometryHelpers2.OffsetPolygon(outline, -offsetSetting.GetWidth());
                DrawLoop(wideLine, 0.1f, SKColors.LightBlue);
                foreach (var pg in holePoints)
                {
                    List<dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd> forInnerLine = pg.Select(t => t.aszf()).ToList();
                    forInnerLine = GeometryHelpers2.OffsetPolygon(forInnerLine, offsetSetting.GetWidth());
                    DrawLoop(forInnerLine, 0.1f, SKColors.LightBlue);
                }
            }
        }
    }
    private void DrawLoop(List<dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd> poins, float dese, SKColor color)
    {
        // Loops of fewer than three points are not drawn; otherwise each point joins the next, and
        // the last index wraps to 0 to close the loop.
        if (poins.Count < 3)
            return;
        for (int i = 0; i < poins.Count; i++)
        {
            int next = (i + 1) == poins.Count ? 0 : i + 1;
            // 2D points are lifted to 3D with dese as Z.
            var p1 = new Vector33(poins[i], dese);
            var p2 = new Vector33(poins[next], dese);
            AppStartup.GetMainWindow().lza.glt(p1, p2, color, 2);
        }
    }
    /// <summary>
    /// Same closed-loop drawing for 3D points; when dese is true both ends of each segment get Z
    /// 0.1 instead of their own height.
    /// </summary>
    private void DrawLoop(List<Vector33> locs, bool dese, SKColor color)
    {
        if (locs.Count < 3)
            return;
        for (int i = 0; i < locs.Count; i++)
        {
            int next = (i + 1) == locs.Count ? 0 : i + 1;
            var p1 = locs[i];
            var p2 = locs[next];
            if (dese == true)
            {
                p1.dje_zQ2HGKRSG_ejd = 0.1f;
                p2.dje_zQ2HGKRSG_ejd = 0.1f;
            }
            AppStartup.GetMainWindow().lza.glt(p1, p2, color, 2);
        }
    }
    private List<VectorPair> SampleSurface(List<Vector33> candidates)
    {
        // Only the surface modes set the parallel flag, because their candidate grids are the
        // large ones.
        List<VectorPair> samples = new List<VectorPair>();
        bool parallel = false;
        if (GetDirection() == ArrayPlaceSupportDirection.Surface || GetDirection() == ArrayPlaceSupportDirection.CriticalSurface)
        {
            parallel = true;
        }
        ParallelRunner.TimedParallelFor(parallel, 0, candidates.Count, (index, state) =>
        {
            var point = candidates[index];
            // The ray starts 10 units below the candidate in Z and runs along
            // Vector33.dje_zUD6HX7RF_ejd.
            var ray = new InverseRay(new Vector33(point.dje_z4YYDLJFR_ejd, point.dje_zSSQQKY5C_ejd, point.dje_zQ2HGKRSG_ejd - 10f), Vector33.dje_zUD6HX7RF_ejd);
            // Candidates with no hit are dropped, so samples can be shorter than candidates.
            if (targetObject.FindNearestPoint(ray).HasValue)
            {
                MeshTriangle? hit = targetObject.FindNearestPointCandidate(ray);
                if (hit.HasValue)
                {
                    // Each sample pairs the hit triangle's GetCornerC() with its normal
                    // transformed by the target's first mesh.
                    var top = hit.Value.GetCornerC();
                    var normal = targetObject.xgx().First().TransformNormal(hit.Value.agpl);
                    lock (lockObject)
                    {
                        samples.Add(new VectorPair(top, normal));
                    }
                }
            }
        });
        // Lock-guarded parallel adds land in any order, so the samples are sorted by X and then Y
        // of abce.
        if (parallel)
        {
            samples = samples.OrderBy(s => s.abce.dje_z4YYDLJFR_ejd).ThenBy(s => s.abce.dje_zSSQQKY5C_ejd).ToList();
        }
        return samples;
    }
    /// <summary>
    /// to create supports finally
    /// </summary>
    private void CreateSupports(List<VectorPair> samples, List<Vector33> locs, bool commit)
    {
        // tops and bottoms are index-aligned with samples and passed by ref to the builders. In
        // preview the builders write into lza.ghf, lza.ghg and lza.ghh; on commit they write into
        // the batch's Parts, Supports and Bases.
        var tops = samples.Select(t => t.abce).ToArray();
        var bottoms = samples.Select(t => t.Maximum).ToArray();
        var profile = SceneState.GetSupportProfile();
        CompositeGroup group = new CompositeGroup();
        // batch stays null unless this is a commit of a type for which CreatesSupportGroup returns
        // true.
        ExportBatch batch = null;
        if (CreatesSupportGroup() && commit)
        {
            batch = new ExportBatch(targetObject.EnsureAttachedObject(group), null, null, null, false);
        }
        if (GetSupportType() == ArrayPlaceSupportType.SingleSupport)
        {
            // Single and basic supports make one builder call per sample.
            for (int i = 0; i < tops.Length; i++)
            {
                if (commit)
                {
                    SingleSupport2.BuildSupport(ref tops[i], ref bottoms[i], profile.SupportSingleSetting, targetObject, batch.Parts, batch.Supports, batch.Bases);
                }
                else
                {
                    SingleSupport2.BuildSupport(ref tops[i], ref bottoms[i], profile.SupportSingleSetting, targetObject, AppStartup.GetMainWindow().lza.ghf, AppStartup.GetMainWindow().lza.ghg, AppStartup.GetMainWindow().lza.ghh);
                    supportCount++;
                }
            }
        }
        else if (GetSupportType() == ArrayPlaceSupportType.SupportBasic)
        {
            for (int i = 0; i < tops.Length; i++)
            {
                if (commit)
                {
                    PoleFootingShape.BuildFootingGeometry(ref tops[i], ref bottoms[i], profile.SupportBasicSettings, targetObject, batch.Parts, batch.Supports, batch.Bases);
                }
                else
                {
                    PoleFootingShape.BuildFootingGeometry(ref tops[i], ref bottoms[i], profile.SupportBasicSettings, targetObject, AppStartup.GetMainWindow().lza.ghf, AppStartup.GetMainWindow().lza.ghg, AppStartup.GetMainWindow().lza.ghh);
                    supportCount++;
                }
            }
        }
        else if (GetSupportType() == ArrayPlaceSupportType.LatticeSupport)
        {
            if (commit)
            {
                // All tops and bottoms go to qt.jiq in one call, and the preview counts it as one.
                qt.jiq(tops.ToList(), bottoms.ToList(), profile.SupportLatticeSetting, targetObject, batch.Parts, batch.Supports, batch.Bases, null);
            }
            else
            {
                qt.jiq(tops.ToList(), bottoms.ToList(), profile.SupportLatticeSetting, targetObject, AppStartup.GetMainWindow().lza.ghf, AppStartup.GetMainWindow().lza.ghg, AppStartup.GetMainWindow().lza.ghh, null);
                supportCount++;
            }
        }
        else if (GetSupportType() == ArrayPlaceSupportType.TreeSupport)
        {
            // Example: 7 tops with group size 3 give groups at i=0 and i=3; the group at i=6 holds
            // only one top and fails the more-than-one check, so it is skipped.
            for (int i = 0; i < tops.Length; i += treeGroupSizeBox.__ndc79fa97a52efe56bfe026c7())
            {
                List<Vector33> groupTops = tops.Skip(i).Take(Math.Min(treeGroupSizeBox.__ndc79fa97a52efe56bfe026c7(), tops.Length - i)).ToList();
                List<Vector33> groupBottoms = bottoms.Skip(i).Take(Math.Min(treeGroupSizeBox.__ndc79fa97a52efe56bfe026c7(), tops.Length - i)).ToList();
                if (groupTops.Count > 1)
                {
                    if (commit)
                    {
                        SupportTreeGenerator.BuildSupportTree(groupTops, groupBottoms, profile.SupportTreeSetting, targetObject, batch.Parts, batch.Supports, batch.Bases);
                    }
                    else
                    {
                        SupportTreeGenerator.BuildSupportTree(groupTops, groupBottoms, profile.SupportTreeSetting, targetObject, AppStartup.GetMainWindow().lza.ghf, AppStartup.GetMainWindow().lza.ghg, AppStartup.GetMainWindow().lza.ghh);
                        supportCount++;
                    }
                }
            }
        }
        else if (GetSupportType() == ArrayPlaceSupportType.CrossSupport)
        {
            if (commit)
            {
                // Builds only on commit, so this type has no preview. The surface flag is true for
                // Surface only, not for CriticalSurface.
                bool surface = GetDirection() == ArrayPlaceSupportDirection.Surface ? true : false;
                var cross = new SupportCrossObject(targetObject, tops.ToList(), bottoms.ToList(), surface, profile.SupportCrossSettings);
                group.AddChild(new ObjectTracker(targetObject, cross));
            }
        }
        else if (GetSupportType() == ArrayPlaceSupportType.SelectedSupport)
        {
            if (HasSelection())
            {
                // The batch wraps the selected supports themselves instead of the target object.
                var selectionBatch = new ExportBatch(selectedSupports, null, null, null, false);

                // One SplitLattice call for each candidate after the first, with a matrix from
                // that candidate's offset to the first one; with 4 candidates that is 3 calls.
                for (int i = 1; i < locs.Count; i++)
                {
                    var locSet = Matrix42.xav(locs[i] - locs[0]);
                    if (commit)
                    {
                        selectedSupports?.SplitLattice(ref locSet, false, selectionBatch.Parts, selectionBatch.Supports, selectionBatch.Bases);
                    }
                    else
                    {
                        selectedSupports?.SplitLattice(ref locSet, false, AppStartup.GetMainWindow().lza.ghf, AppStartup.GetMainWindow().lza.ghg, AppStartup.GetMainWindow().lza.ghh);
                        supportCount++;
                    }
                }
                if (commit)
                {
                    group.AddChild(selectionBatch);
                }
            }
        }
        // The type-dependent batch joins the group last, after any children added above.
        if (CreatesSupportGroup() & commit)
        {
            group.AddChild(batch);
        }
        // Only committing branches add children, so preview passes never push anything onto the
        // undo history.
        if (group.HasChildren())
        {
            SceneState.undoHistory.mdn(group, false);
        }
    }
    private void DrawNodePath(List<Vector33> locs)
    {
        // Marks every point with lza.gmd and joins consecutive points in NodeLineColor; a single
        // point is only marked.
        if (locs.Count == 0)
            return;
        for (int i = 0; i < locs.Count - 1; i++)
        {
            AppStartup.GetMainWindow().lza.gmd(locs[i]);
            AppStartup.GetMainWindow().lza.glt(locs[i], locs[i + 1], SceneState.GetSettings().NodeLineColor, 2);
        }
        AppStartup.GetMainWindow().lza.gmd(locs.Last());
    }
    private void DrawSupportBoxes()
    {
        LayerGrid box = default;
        // Requires an entry for targetObject.Id, because the Dictionary indexer throws
        // KeyNotFoundException otherwise. Non-solid boxes are skipped.
        foreach (var item in supportBoxes[targetObject.Id])
        {
            box = item;
            if (!box.IsSolid)
                continue;
            // afad holds eight corners: 0 to 3 form one loop, 4 to 7 the other, and the last four
            // lines join each corner i to corner i+4.
            AppStartup.GetMainWindow().lza.glt(box.afad[0], box.afad[1], SKColors.Gray, 2f);
            AppStartup.GetMainWindow().lza.glt(box.afad[1], box.afad[2], SKColors.Gray, 2f);
            AppStartup.GetMainWindow().lza.glt(box.afad[2], box.afad[3], SKColors.Gray, 2f);
            AppStartup.GetMainWindow().lza.glt(box.afad[3], box.afad[0], SKColors.Gray, 2f);

            AppStartup.GetMainWindow().lza.glt(box.afad[4], box.afad[5], SKColors.Gray, 2f);
            AppStartup.GetMainWindow().lza.glt(box.afad[5], box.afad[6], SKColors.Gray, 2f);
            AppStartup.GetMainWindow().lza.glt(box.afad[6], box.afad[7], SKColors.Gray, 2f);
            AppStartup.GetMainWindow().lza.glt(box.afad[7], box.afad[4], SKColors.Gray, 2f);

            AppStartup.GetMainWindow().lza.glt(box.afad[0], box.afad[4], SKColors.Gray, 2f);
            AppStartup.GetMainWindow().lza.glt(box.afad[1], box.afad[5], SKColors.Gray, 2f);
            AppStartup.GetMainWindow().lza.glt(box.afad[2], box.afad[6], SKColors.Gray, 2f);
            AppStartup.GetMainWindow().lza.glt(box.afad[3], box.afad[7], SKColors.Gray, 2f);
        }
    }
    private void ClearSelection()
    {
        // Deselects with id 0 before dropping the reference, then clears the target so the next
        // pick sets a new one.
        if (selectedSupports != null)
        {
            selectedSupports.Deselect(0u);
            selectedSupports = null;
        }
        targetObject = null;
    }
    public override void Dispose()
    {
        // After the base dispose, clears the preview and state and publishes OptionFlags once
        // more.
        base.Dispose();
        AppStartup.GetMainWindow().lza.gmg();
        ClearSelection();
        supportBoxes.Clear();
        AppStartup.GetMainWindow().lza.gmj(true);
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }
    private void UpdateView()
    {
        // Set for the whole pass, so setting handlers return instead of refreshing again while
        // this method changes settings, as with SetOption below.
        isCollapsed = true;
        AppStartup.GetMainWindow().lza.gmj(true);
        AppStartup.GetMainWindow().lza.gmi();
        // Reset before the preview pass so the count reflects only this pass.
        supportCount = 0;

        if (targetObject == null)
            infoItem.SetTitle(LocalizedStrings.LocalizedText236());
        else
            infoItem.SetTitle(targetObject.atpq);
        modeLabel.SetActive(true);
        // Tree group size is shown only for TreeSupport and the offset only for the two surface
        // modes.
        treeGroupSizeBox.SetActive(GetSupportType() == ArrayPlaceSupportType.TreeSupport ? true : false);
        offsetSetting.SetActive(GetDirection() == ArrayPlaceSupportDirection.Surface || GetDirection() == ArrayPlaceSupportDirection.CriticalSurface ? true : false);
        infoItem.SetTitle(string.Empty);
        // SelectedSupport forces Line direction and hides the mode label; the info title shows 1
        // or 0 for whether a selection exists.
        if (GetSupportType() == ArrayPlaceSupportType.SelectedSupport)
        {
            int a = HasSelection() ? 1 : 0;
            infoItem.SetTitle(a.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2513() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2762());
            if (GetDirection() != ArrayPlaceSupportDirection.Line)
            {
                supportDirectionSetting.SetOption(ArrayPlaceSupportDirection.Line);
            }
            modeLabel.SetActive(false);
        }
        // Circle and Arc3Point use the same label text; critical surface uses a single localized
        // string.
        if (GetDirection() == ArrayPlaceSupportDirection.Line)
        {
            valueLabel.SetTitle(LocalizedStrings.LocalizedText2622() + EncodedStringTable.LookupString(-2032611174) + LocalizedStrings.LocalizedText0812());
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.Circle)
        {
            valueLabel.SetTitle(LocalizedStrings.LocalizedText2622() + EncodedStringTable.LookupString(-2032611091) + LocalizedStrings.LocalizedText0812());
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.Surface)
        {
            valueLabel.SetTitle(LocalizedStrings.LocalizedText2622() + EncodedStringTable.LookupString(-2032611097) + LocalizedStrings.LocalizedText0812());
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.Arc3Point)
        {
            valueLabel.SetTitle(LocalizedStrings.LocalizedText2622() + EncodedStringTable.LookupString(-2032611091) + LocalizedStrings.LocalizedText0812());
        }
        else if (GetDirection() == ArrayPlaceSupportDirection.CriticalSurface)
        {
            valueLabel.SetTitle(LocalizedStrings.LocalizedText2632());
        }
        SelectionHelper.SetModeThree();
        // Preview pass; its supportCount result decides below whether the secondary action is
        // enabled.
        ProcessPoints(false);
        SelectionHelper.SetModeOne();
        secondaryAction.SetActive((supportCount > 0) ? true : false);
        isCollapsed = false;

        // Publishes OptionFlags after each refresh, as Dispose and OnChangedMessage also do.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
    }
}
