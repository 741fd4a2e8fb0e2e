/*
 * Runs an interactive triangle-selection screen with click, brush, plane, region, connected, angle
 * and lasso modes, keeping the current mode in one field that every handler branches on. Enter
 * subscribes the handlers to the message bus and calls ApplyMode, which resets the mode buttons,
 * busy/pending flags and cursor. Picks and placed items go to flood fills over mesh adjacency or
 * to direct lookups, and each result is pushed onto SceneState.undoHistory as a command. Brush
 * hits pile up in _SelectedPoints across updates and are committed when a ProbeResult arrives.
 * Lasso strokes are painted into an RGBA buffer, closed and filled on ProbeResult, then every
 * marked pixel is picked for ids.
 */
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SelectionTool : ScreenBase
{
    // Member vars //
    private DialogMode MVPMode;
    /// <summary>
    /// Created only when ApplyMode enters brush mode and set to null in Exit. It is passed to
    /// PickInCircle and refreshed with null-conditional calls, so in other modes it may be null or
    /// left over from an earlier brush session.
    /// </summary>
    public SelectionTracker overlay;

    // Selection approach //
    private bool SelectWholeObjectWherePossible = true;

    // Brush/click selection lists //
    // this _SelectedPoints stores the selected triangles //
    private List<Triangle6> _SelectedPoints = new List<Triangle6>();
    /// <summary>
    /// Snapshot of scaleLayer triangles taken in OnRenderSettings in brush mode and passed to
    /// FindByIds while the overlay is visible; the ProbeResult handler sets it to null.
    /// </summary>
    private List<Triangle6> _PointsInViewportFromPoints = new List<Triangle6>();

    // Lasso variables for selections //
    private byte[] Bitmap;
    private int BitmapWidth;
    private int BitmapHeight;
    /// <summary>
    /// Texture holding Bitmap. It is re-uploaded after every lasso update, drawn in Render and
    /// handed to RenderQueue in OnExited.
    /// </summary>
    private ImageHolder BitmapText;
    /// <summary>
    /// Used both as the stamp radius and as the spacing between stamps. Radius-5 circles placed 5
    /// pixels apart overlap, so the outline has no gaps for the fill in SelectLasso to leak
    /// through.
    /// </summary>
    private int StrokeStep = 5;

    /// <summary>
    /// Screen points of the current lasso stroke. SelectLasso takes its bounding box and winding
    /// test from them.
    /// </summary>
    private List<Vector22> Brush_Selection_Stroke = new List<Vector22>();

    /// <summary>
    /// The no-mode-change callback becomes the enter action and the go-home callback becomes the
    /// exit action, which Exit invokes.
    /// </summary>
    public SelectionTool(DialogMode ParentProgramMode, Action GoBackToHomeAction_NewProgMode = null, Action GoBackAction_NoProgModeChange = null) : base(LocalizedStrings.LocalizedText154(), true, true, true)
    {
        SetMode(ParentProgramMode);
        SetEnterAction(GoBackAction_NoProgModeChange);
        SetExitAction(GoBackToHomeAction_NewProgMode);
    }

    /// <summary>
    /// Brush diameter in pixels; PickInCircle gets half of it as the radius. It is static, so the
    /// size carries over between instances and later sessions.
    /// </summary>
    public static int BrushSize = 30;

    public DialogMode GetMode()
    {
        return MVPMode;
    }

    public void SetMode(DialogMode AppMode)
    {
        MVPMode = AppMode;
    }

    /// <summary>
    /// Exposes SelectWholeObjectWherePossible under the keep-selection name.
    /// </summary>
    public bool GetKeepSelection()
    {
        return SelectWholeObjectWherePossible;
    }

    public void SetKeepSelection(bool keepSelection)
    {
        SelectWholeObjectWherePossible = keepSelection;
    }

    /// <summary>
    /// Returns the live list rather than a copy. Callers that add to it change the tool's pending
    /// brush selection.
    /// </summary>
    public List<Triangle6> GetSelectedItems()
    {
        return _SelectedPoints;
    }

    /// <summary>
    /// Stores the reference as given. Null makes SelectUnderBrush return at once until
    /// OnRenderSettings installs a new list.
    /// </summary>
    public void SetSelectedItems(List<Triangle6> SelectionList)
    {
        _SelectedPoints = SelectionList;
    }

    public List<Triangle6> GetReferenceItems()
    {
        return _PointsInViewportFromPoints;
    }

    public void SetReferenceItems(List<Triangle6> ListOfPoints)
    {
        _PointsInViewportFromPoints = ListOfPoints;
    }

    /// <summary>
    /// Unchecks all seven mode buttons, clears both flags and the cursor image, then checks only
    /// the button that matches AppMode, so at most one stays checked.
    /// </summary>
    public void ApplyMode(DialogMode AppMode)
    {
        SetMode(AppMode);
        string title = BuildTitle();
        // BuildTitle also sets the screen name as a side effect, so the name follows the mode even
        // when no hint is shown.
        if (!string.IsNullOrEmpty(title))
        {
            AppStartup.GetMainWindow().Viewport.ClearHint();
            AppStartup.GetMainWindow().Viewport.ShowHint(title);
        }
        AppHost.ClickSelectButton.SetChecked(false);
        AppHost.BrushSelectButton.SetChecked(false);
        AppHost.PlaneSelectButton.SetChecked(false);
        AppHost.RegionSelectButton.SetChecked(false);
        AppHost.ConnectedSelectButton.SetChecked(false);
        AppHost.AngleSelectButton.SetChecked(false);
        AppHost.LassoSelectButton.SetChecked(false);
        SetIsPending(false);
        SetIsBusy(false);
        AppStartup.GetMainWindow().SetCursorImage(null);

        if (AppMode == DialogMode.Click)
        {
            AppHost.ClickSelectButton.SetChecked(true);
            // Click mode marks the screen busy rather than pending.
            SetIsBusy(true);
        }
        else if (AppMode == DialogMode.Brush)
        {
            AppHost.BrushSelectButton.SetChecked(true);
            SetIsPending(true);
            // Rebuilds the sized cursor icon and starts a new tracker for PickInCircle.
            SetBrushSize(BrushSize);
            overlay = new SelectionTracker();
        }
        else if (AppMode == DialogMode.Plane)
        {
            AppHost.PlaneSelectButton.SetChecked(true);
        }
        else if (AppMode == DialogMode.Region)
        {
            AppHost.RegionSelectButton.SetChecked(true);
        }
        else if (AppMode == DialogMode.Connected)
        {
            AppHost.ConnectedSelectButton.SetChecked(true);
        }
        else if (AppMode == DialogMode.Angle)
        {
            AppHost.AngleSelectButton.SetChecked(true);
        }
        else if (AppMode == DialogMode.Lasso)
        {
            AppHost.LassoSelectButton.SetChecked(true);
            // Lasso gets its own fixed 16-pixel cursor image in place of the sized brush icon.
            ApplyBrushOverlay();
            SetIsPending(true);
        }
        // Runs for every mode. For modes with no image of their own, it applies the custom shape
        // after the image was set to null above.
        AppStartup.GetMainWindow().Viewport.SetCursorShape(CursorShape.Custom);
    }

    /// <summary>
    /// Chooses the name from the mode, then leaves the title to the base class. A mode matching
    /// none of the branches keeps the previous name.
    /// </summary>
    public override string BuildTitle()
    {
        if (GetMode() == DialogMode.Click)
        {
            SetName(LocalizedStrings.LocalizedText154());
        }
        else if (GetMode() == DialogMode.Brush)
        {
            SetName(LocalizedStrings.LocalizedText3022());
        }
        else if (GetMode() == DialogMode.Plane)
        {
            SetName(LocalizedStrings.LocalizedText3062());
        }
        else if (GetMode() == DialogMode.Region)
        {
            SetName(LocalizedStrings.LocalizedText3042());
        }
        else if (GetMode() == DialogMode.Connected)
        {
            SetName(LocalizedStrings.LocalizedText3072());
        }
        else if (GetMode() == DialogMode.Angle)
        {
            SetName(LocalizedStrings.LocalizedText3032());
        }
        else if (GetMode() == DialogMode.Lasso)
        {
            SetName(LocalizedStrings.LocalizedText3052());
        }
        return base.BuildTitle();
    }

    public void SetBrushSize(int size)
    {
        BrushSize = size;
        StatusIcon icon = new StatusIcon(BrushSize);
        AppStartup.GetMainWindow().SetCursorImage(icon.Bitmap);
        AppStartup.GetMainWindow().Viewport.SetCursorShape(CursorShape.Custom);
        // Publishes the same flag set as ApplyBrushOverlay whenever the brush cursor changes.
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }

    public void ApplyBrushOverlay()
    {
        IconDrawer page = IconDrawer.Create(typeof(CurveDemoPage), 16);
        AppStartup.GetMainWindow().SetCursorImage(page.Bitmap);
        AppStartup.GetMainWindow().Viewport.SetCursorShape(CursorShape.Custom);
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }

    public override void OnPick(SliceInfo info)
    {
        // Rejects the pick when info.End has a positive dot product with the ray direction. With
        // direction (0,0,-1), an End of (0,0,1) gives -1 and the pick goes ahead.
        if (Vector33.Dot(info.End, info.Source.Direction) > 0f)
        {
            return;
        }
        // With keep-selection on, picking an object already in scaleLayer clears the layer before
        // the new selection.
        if (GetKeepSelection() && AppStartup.GetMainWindow().SceneView.scaleLayer.ContainsObject(info.Style.Id))
        {
            AppStartup.GetMainWindow().SceneView.scaleLayer.Clear();
        }
        if (GetMode() == DialogMode.Brush)
        {
            SelectUnderBrush(true, info.RowIndex, info.ColumnIndex, info.Level, true);
            return;
        }
        if (GetMode() == DialogMode.Plane)
        {
            SelectPlane(info.Style, info.Id, true);
            return;
        }
        if (GetMode() == DialogMode.Angle)
        {
            SelectByAngle(info.Style, info.Id, true);
            return;
        }
        if (GetMode() == DialogMode.Region)
        {
            SelectRegion(info.Style, info.Id, true);
            return;
        }
        if (GetMode() == DialogMode.Connected)
        {
            SelectConnected(info.Style, info.Id, true);
            return;
        }
        // Covers the remaining mode, click, and wraps one ItemSelectionHandler in a group. Lasso
        // ignores picks because it selects on ProbeResult.
        if (GetMode() != DialogMode.Lasso)
        {
            CompositeGroup group = new CompositeGroup();
            group.AddChild(new ItemSelectionHandler(info.Payload));
            SceneState.undoHistory.Execute(group, false);
        }
    }

    private void OnPlacedItem(PlacedItem item)
    {
        if (GetMode() == DialogMode.Brush)
        {
            // Brush placement only selects while the overlay is visible; otherwise nothing
            // happens.
            if (SceneState.IsOverlayVisible())
            {
                SelectUnderBrush(true, item.Row, item.Column, item.Level, true);
                return;
            }
        }
        else if (GetMode() == DialogMode.Plane)
        {
            item.Model.GetLabel();
            // The owning ObjectGroup is found by id. When none matches, the branch ends without
            // selecting.
            ObjectGroup owner = SceneState.stlObjects.FirstOrDefault(o => o.Id == item.Model.GetId());
            if (owner != null)
            {
                SelectPlane(owner, item.Model.GetLayer(), false);
                return;
            }
        }
        else if (GetMode() == DialogMode.Region)
        {
            item.Model.GetLabel();
            ObjectGroup owner = SceneState.stlObjects.FirstOrDefault(o => o.Id == item.Model.GetId());
            if (owner != null)
            {
                SelectRegion(owner, item.Model.GetLayer(), false);
                return;
            }
        }
        else if (GetMode() == DialogMode.Connected)
        {
            item.Model.GetLabel();
            ObjectGroup owner = SceneState.stlObjects.FirstOrDefault(o => o.Id == item.Model.GetId());
            if (owner != null)
            {
                SelectConnected(owner, item.Model.GetLayer(), false);
                return;
            }
        }
        else if (GetMode() == DialogMode.Angle)
        {
            item.Model.GetLabel();
            ObjectGroup owner = SceneState.stlObjects.FirstOrDefault(o => o.Id == item.Model.GetId());
            if (owner != null)
            {
                SelectByAngle(owner, item.Model.GetLayer(), false);
                return;
            }
        }
        else if (GetMode() != DialogMode.Lasso && item.Model != null)
        {
            if (SceneState.IsOverlayVisible())
            {
                // With the overlay visible, the placed triangle grows to every scaleLayer triangle
                // of the same object that it reaches through neighbor indices.
                List<Triangle6> connected = CollectConnected(item.Model, AppStartup.GetMainWindow().SceneView.scaleLayer.GetTriangles());
                SceneState.undoHistory.Execute(new ItemCollectionWrapper(connected, false), false);
                return;
            }
            SceneState.undoHistory.Execute(new SingleItemCommand(item.Model), false);
        }
    }

    /// <summary>
    /// Breadth-first walk over FirstIndex, SecondIndex and ThirdIndex, where -1 means no neighbor.
    /// Layers are marked visited when queued, so each is added at most once. The origin is always
    /// in the result. For example, origin layer 4 with neighbors 5, -1 and 7, all present, yields
    /// 4, 5 and 7 plus whatever those reach.
    /// </summary>
    private List<Triangle6> CollectConnected(Triangle6 origin, List<Triangle6> candidates)
    {
        Queue<Triangle6> pending = new Queue<Triangle6>();
        HashSet<int> visited = new HashSet<int>();
        pending.Enqueue(origin);
        // Only candidates from the origin's object can be reached.
        candidates = candidates.Where(c => c.GetId() == origin.GetId()).ToList();
        visited.Add(origin.GetLayer());

        List<Triangle6> result = new List<Triangle6>();
        while (pending.Count > 0)
        {
            Triangle6 current = pending.Dequeue();
            result.Add(current);
            if (current.FirstIndex != -1 && !visited.Contains(current.FirstIndex))
            {
                // A linear search for each neighbor. If two candidates share a layer, the first
                // one wins.
                Triangle6 neighbor = candidates.FirstOrDefault(c => c.GetLayer() == current.FirstIndex);
                if (neighbor != null)
                {
                    pending.Enqueue(neighbor);
                    visited.Add(neighbor.GetLayer());
                }
            }
            if (current.SecondIndex != -1 && !visited.Contains(current.SecondIndex))
            {
                Triangle6 neighbor = candidates.FirstOrDefault(c => c.GetLayer() == current.SecondIndex);
                if (neighbor != null)
                {
                    pending.Enqueue(neighbor);
                    visited.Add(neighbor.GetLayer());
                }
            }
            if (current.ThirdIndex != -1 && !visited.Contains(current.ThirdIndex))
            {
                Triangle6 neighbor = candidates.FirstOrDefault(c => c.GetLayer() == current.ThirdIndex);
                if (neighbor != null)
                {
                    pending.Enqueue(neighbor);
                    visited.Add(neighbor.GetLayer());
                }
            }
        }
        return result;
    }

    private void OnCodepointFilter(CodepointFilter filter)
    {
        HashSet<uint> codes = filter.GetAllowedCodes();
        // Drops codes at or above the fixed limit before they are treated as ids.
        List<uint> ids = codes.Where(code => code < 4228250625u).ToList();
        // With the overlay visible, ids are resolved in scaleLayer; otherwise they go to the
        // object groups and are culled against the filter's source ray.
        if (SceneState.IsOverlayVisible())
        {
            List<Triangle6> found = AppStartup.GetMainWindow().SceneView.scaleLayer.FindByIds(ids, null);
            if (found.Count > 0)
            {
                SceneState.undoHistory.Execute(new ItemCollectionWrapper(found, false), false);
                return;
            }
        }
        else
        {
            CompositeGroup group = BuildSelectionGroup(ids, filter.GetSource());
            if (group.HasChildren())
            {
                SceneState.undoHistory.Execute(group, false);
            }
        }
    }

    /// <summary>
    /// Builds the undo group for a batch of picked ids, as used by the codepoint filter and the
    /// lasso.
    /// </summary>
    private CompositeGroup BuildSelectionGroup(List<uint> ids, InverseRay ray)
    {
        List<Triangle6> hits = new List<Triangle6>();
        CompositeGroup group = new CompositeGroup();
        ObjectGroup owner = null;
        Dictionary<Guid, int> counts = new Dictionary<Guid, int>();

        foreach (uint id in ids)
        {
            // Caches the last owner, so runs of ids from the same object skip the search over
            // stlObjects.
            if (owner == null || !owner.ContainsId(id))
            {
                owner = SceneState.stlObjects.Where(o => o.ContainsId(id)).FirstOrDefault();
            }
            if (owner != null)
            {
                Triangle6 hit = owner.FindPointById(id, true);
                // Back-face test: a hit is kept only when its normal does not point along the ray
                // (dot product at most zero).
                if (hit != null && !(Vector33.Dot(hit.GetNormal(), ray.Direction) > 0f))
                {
                    hits.Add(hit);
                    if (counts.ContainsKey(owner.Id))
                    {
                        counts[owner.Id]++;
                    }
                    else
                    {
                        counts.Add(owner.Id, 1);
                    }
                }
            }
        }

        if (hits.Count > 0)
        {
            // Hits are counted per object and only the object with the most hits is kept. With
            // counts A=120 and B=30, only A's 120 triangles are selected.
            List<KeyValuePair<Guid, int>> ranked = counts.OrderByDescending(pair => pair.Value).ToList();
            Guid groupId = ranked[0].Key;
            if (ranked.Count > 0)
            {
                hits = hits.Where(h => h.GetId() == groupId).ToList();
            }
            // Triangles of other objects now in scaleLayer. With keep-selection on, they go into
            // the group as a command ahead of the new hits.
            List<Triangle6> others = AppStartup.GetMainWindow().SceneView.scaleLayer.GetTriangles().Where(s => !s.GetId().Equals(groupId)).ToList();
            if (GetKeepSelection() && others.Count > 0)
            {
                group.AddChild(new ItemCollectionWrapper(others, false));
            }
            group.AddChild(new DistinctItemList(hits, false));
        }
        return group;
    }

    private void OnRenderSettings(RenderSettings settings)
    {
        // The brush handler needs this message before painting: SelectUnderBrush does nothing
        // while the selected list is null, as it is after each ProbeResult.
        if (GetMode() == DialogMode.Brush)
        {
            SetReferenceItems(AppStartup.GetMainWindow().SceneView.scaleLayer.GetTriangles().ToList());
            SetSelectedItems(new List<Triangle6>());
            overlay?.RefreshAll();
            return;
        }
        if (GetMode() == DialogMode.Lasso)
        {
            BitmapHeight = AppStartup.GetMainWindow().Viewport.GetImageHeight();
            BitmapWidth = AppStartup.GetMainWindow().Viewport.GetImageWidth();
            // One byte per channel. An 800x600 image gives 1,920,000 zeroed bytes, which means
            // fully transparent and unfilled.
            Bitmap = new byte[BitmapHeight * BitmapWidth * 4];
            Brush_Selection_Stroke.Clear();
            BitmapText = new ImageHolder(EncodedStringTable.LookupString(-2032505213));
            // Uploads the cleared buffer so Render shows an empty overlay.
            BitmapText.LoadRaw(Bitmap, BitmapWidth, BitmapHeight, BufferFlags.Rgba);
        }
    }

    private void OnUpdate(UpdateArgs args)
    {
        // Brush updates always add to the selection.
        bool additive = true;
        if (GetMode() == DialogMode.Brush)
        {
            // Update hits are only accumulated (commit false) and are committed later by the
            // ProbeResult handler.
            SelectUnderBrush(false, args.GetX(), args.GetScreenY(), args.GetY(), additive);
            return;
        }
        if (GetMode() == DialogMode.Lasso)
        {
            PaintCircle(Bitmap, BitmapHeight, BitmapWidth, args.GetX(), args.GetY(), StrokeStep);
            Vector22 point = new Vector22((float)args.GetX(), (float)args.GetY());
            // Fills the space between samples. From last (0,0) to point (12,0), the distance is 12
            // > 5, so stamps go at x=5 and x=10 and the point itself was already stamped at 12.
            if (Brush_Selection_Stroke.Count > 0)
            {
                float distance = (Brush_Selection_Stroke.Last() - point).Length();
                if (distance > StrokeStep)
                {
                    Vector22 direction = (point - Brush_Selection_Stroke.Last()).Normalized();
                    float step = StrokeStep;
                    while (step < distance)
                    {
                        Vector22 between = Brush_Selection_Stroke.Last() + direction * step;
                        PaintCircle(Bitmap, BitmapHeight, BitmapWidth, (int)between.X, (int)between.Y, StrokeStep);
                        step += StrokeStep;
                    }
                }
            }
            Brush_Selection_Stroke.Add(point);
            // Re-uploads the whole buffer on every update.
            BitmapText.LoadRaw(Bitmap, BitmapWidth, BitmapHeight, BufferFlags.Rgba);
        }
    }

    public override void Render()
    {
        // Draws only while a lasso buffer exists. The ProbeResult handler clears it, which stops
        // the overlay.
        if (GetMode() == DialogMode.Lasso && BitmapText != null && Bitmap != null && BitmapHeight > 0 && BitmapWidth > 0)
        {
            AppStartup.GetMainWindow().Viewport.BeginOverlay(BitmapWidth, BitmapHeight);
            BitmapText.Bind(true);
            // A full-size quad centred at half the width and height, at depth 0.9.
            AppStartup.GetMainWindow().Viewport.Renderer.DrawTexturedQuad((float)BitmapWidth, (float)BitmapHeight, (float)(BitmapWidth / 2), (float)(BitmapHeight / 2), 0.9f);
            BitmapText.Unbind();
            AppStartup.GetMainWindow().Viewport.EndOverlay();
        }
    }

    public override void OnExited()
    {
        if (BitmapText != null)
        {
            // Passes the lasso texture to RenderQueue when the screen has exited.
            RenderQueue.Enqueue(BitmapText);
        }
    }

    /// <summary>
    /// Scans the 2r by 2r square from (cx-r, cy-r), skips pixels outside the buffer and paints
    /// opaque red where the squared distance is below r². With r=5 and cx=10, x runs 5..14; (14,
    /// cy) gives 16 &lt; 25 and is painted, (5, cy) gives 25 and is not. Opaque alpha makes these
    /// pixels walls for the lasso fill.
    /// </summary>
    private void PaintCircle(byte[] pixels, int height, int width, int centerX, int centerY, int radius)
    {
        int left = centerX - radius;
        int top = centerY - radius;
        int radiusSquared = radius * radius;
        for (int x = left; x < left + 2 * radius; x++)
        {
            for (int y = top; y < top + 2 * radius; y++)
            {
                if (x >= 0 && y >= 0 && x <= width - 1 && y <= height - 1)
                {
                    int index = y * width * 4 + x * 4;
                    if ((x - centerX) * (x - centerX) + (y - centerY) * (y - centerY) < radiusSquared)
                    {
                        pixels[index] = 255;
                        pixels[index + 1] = 0;
                        pixels[index + 2] = 0;
                        pixels[index + 3] = 255;
                    }
                }
            }
        }
    }

    /// <summary>
    /// x and y locate the brush circle for picking, and x with screenY builds the culling ray.
    /// commit also pushes the hits to undo history right away.
    /// </summary>
    private void SelectUnderBrush(bool commit, int x, int screenY, int y, bool additive)
    {
        if (GetSelectedItems() == null)
        {
            return;
        }
        // Radius uses integer division: BrushSize 31 gives 15.
        List<uint> ids = AppStartup.GetMainWindow().Viewport.GetPicker().PickInCircle(x, y, BrushSize / 2, overlay, additive);
        if (ids.Count > 0)
        {
            List<Triangle6> hits = new List<Triangle6>();
            if (SceneState.IsOverlayVisible())
            {
                // Restricted by the reference snapshot taken in OnRenderSettings.
                hits = AppStartup.GetMainWindow().SceneView.scaleLayer.FindByIds(ids, GetReferenceItems());
            }
            else
            {
                InverseRay ray = AppStartup.GetMainWindow().Viewport.CreateInverseRay(new SKPointI(x, screenY), null, null);
                foreach (uint id in ids)
                {
                    // The owner is searched for each id, with no caching as in
                    // BuildSelectionGroup.
                    ObjectGroup owner = SceneState.stlObjects.FirstOrDefault(o => o.ContainsId(id));
                    if (owner != null)
                    {
                        if (GetKeepSelection() && AppStartup.GetMainWindow().SceneView.scaleLayer.ContainsObject(owner.Id))
                        {
                            AppStartup.GetMainWindow().SceneView.scaleLayer.Clear();
                        }
                        Triangle6 hit = owner.FindPointById(id, true);
                        if (hit != null && !(Vector33.Dot(hit.GetNormal(), ray.Direction) > 0f))
                        {
                            hits.Add(hit);
                        }
                    }
                }
            }

            if (hits.Count > 0)
            {
                if (SceneState.IsOverlayVisible())
                {
                    foreach (Triangle6 hit in hits)
                    {
                        // Only triangles the layer accepts go into the pending list, but a commit
                        // passes every hit.
                        if (AppStartup.GetMainWindow().SceneView.scaleLayer.TryAdd(hit))
                        {
                            GetSelectedItems().Add(hit);
                        }
                    }
                    if (commit)
                    {
                        SceneState.undoHistory.Execute(new ItemCollectionWrapper(hits, true), false);
                        return;
                    }
                }
                else
                {
                    // Without the overlay, all culled hits go into the layer and the pending list.
                    AppStartup.GetMainWindow().SceneView.scaleLayer.AddItems(hits, true);
                    GetSelectedItems().AddRange(hits);
                    if (commit)
                    {
                        SceneState.undoHistory.Execute(new DistinctItemList(hits, true), false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs only once 30 or more triangles are pending. It adds neighbor triangles that are
    /// enclosed on at least two sides by layer triangles or mesh borders.
    /// </summary>
    private void FillBrushGaps()
    {
        if (GetSelectedItems() == null || GetSelectedItems().Count < 30)
        {
            return;
        }
        HashSet<int> neighbors = new HashSet<int>();
        Guid ownerId = Guid.Empty;
        foreach (Triangle6 item in GetSelectedItems())
        {
            // Neighbor indices are collected only from pending items that scaleLayer does not
            // report as contained.
            if (!AppStartup.GetMainWindow().SceneView.scaleLayer.Contains(item) && item.FirstIndex != -1)
            {
                neighbors.Add(item.FirstIndex);
            }
            if (!AppStartup.GetMainWindow().SceneView.scaleLayer.Contains(item) && item.SecondIndex != -1)
            {
                neighbors.Add(item.SecondIndex);
            }
            if (!AppStartup.GetMainWindow().SceneView.scaleLayer.Contains(item) && item.ThirdIndex != -1)
            {
                neighbors.Add(item.ThirdIndex);
            }
            // Ends holding the id of the last pending item, and that object's mesh is used for all
            // filling.
            ownerId = item.GetId();
        }

        ObjectGroup owner = SceneState.stlObjects.FirstOrDefault(o => o.Id.Equals(ownerId));
        MeshModel mesh = owner.GetMeshes().FirstOrDefault();
        if (mesh == null)
        {
            return;
        }

        List<Triangle6> filled = new List<Triangle6>();
        foreach (int index in neighbors)
        {
            // Skips indices beyond the mesh's triangle id count.
            if (index <= mesh.GetTriangleIdCount() - 1)
            {
                Triangle2 triangle = mesh.GetTriangles()[index];
                int covered = 0;
                // Counts sides that are mesh borders (negative adjacency) or already in the layer.
                // With adjacency {-1, 12, 40} and 12 in the layer, covered is 2 and the face is
                // added.
                for (int k = 0; k < 3; k++)
                {
                    int adjacent = triangle.Adjacent[k];
                    if (adjacent < 0)
                    {
                        covered++;
                    }
                    else if (AppStartup.GetMainWindow().SceneView.scaleLayer.Contains(adjacent, owner.Id))
                    {
                        covered++;
                    }
                }
                if (covered > 1)
                {
                    Triangle6 face = owner.GetMeshes().First().CreateFace(index, owner.Id);
                    filled.Add(face);
                }
            }
        }

        if (filled.Count > 0)
        {
            // Filled faces join the layer and the pending list before the ProbeResult handler
            // commits them.
            AppStartup.GetMainWindow().SceneView.scaleLayer.AddItems(filled, true);
            GetSelectedItems().AddRange(filled);
        }
    }

    /// <summary>
    /// Floods from start over triangle adjacency, accepting triangles whose normal nearly equals
    /// the start's. A rejected triangle is marked visited but not expanded, so the flood stops at
    /// it. A pick commits a DistinctItemList; a placed item commits an ItemCollectionWrapper.
    /// Region, connected and angle selection split the same way.
    /// </summary>
    private void SelectPlane(ObjectGroup owner, int start, bool fromPick)
    {
        MeshModel mesh = owner.GetMeshes().FirstOrDefault();
        if (mesh == null)
        {
            return;
        }
        List<Triangle6> faces = new List<Triangle6>();
        Vector33 normal = mesh.GetTriangles()[start].Normal;
        Queue<int> pending = new Queue<int>();
        pending.Enqueue(start);
        HashSet<int> visited = new HashSet<int>();
        visited.Add(start);
        while (pending.Count > 0)
        {
            int current = pending.Dequeue();
            if (ListUtil.NearlyEqual(mesh.GetTriangles()[current].Normal, normal))
            {
                Triangle6 face = mesh.CreateFace(current, owner.Id);
                faces.Add(face);
                foreach (int neighbor in mesh.GetTriangles()[current].GetAdjacent())
                {
                    if (neighbor != -1 && !visited.Contains(neighbor))
                    {
                        pending.Enqueue(neighbor);
                        visited.Add(neighbor);
                    }
                }
            }
        }
        if (faces.Count > 0)
        {
            if (fromPick)
            {
                SceneState.undoHistory.Execute(new DistinctItemList(faces, false), false);
                return;
            }
            SceneState.undoHistory.Execute(new ItemCollectionWrapper(faces, false), false);
        }
    }

    /// <summary>
    /// Floods from start but never crosses an edge listed in the mesh's creases.
    /// </summary>
    private void SelectRegion(ObjectGroup owner, int start, bool fromPick)
    {
        MeshModel mesh = owner.GetMeshes().FirstOrDefault();
        if (mesh == null)
        {
            return;
        }
        List<Triangle6> faces = new List<Triangle6>();
        _ = mesh.GetTriangles()[start];
        Queue<int> pending = new Queue<int>();
        pending.Enqueue(start);
        HashSet<int> visited = new HashSet<int>();
        visited.Add(start);

        HashSet<string> creases = new HashSet<string>();
        foreach (IndexPair2 crease in mesh.GetCreases())
        {
            // Each crease is stored as a string key in both orders, so lookups succeed whichever
            // triangle comes first. Crease (3,8) blocks a step from 3 to 8 and from 8 to 3.
            creases.Add(crease.ThirdIndex.ToString() + EncodedStringTable.LookupString(-2032505036) + crease.FourthIndex.ToString());
            creases.Add(crease.FourthIndex.ToString() + EncodedStringTable.LookupString(-2032505036) + crease.ThirdIndex.ToString());
        }

        while (pending.Count > 0)
        {
            int current = pending.Dequeue();
            Triangle6 face = mesh.CreateFace(current, owner.Id);
            faces.Add(face);
            foreach (int neighbor in mesh.GetTriangles()[current].GetAdjacent())
            {
                if (neighbor != -1 && !visited.Contains(neighbor)
                    && !creases.Contains(neighbor.ToString() + EncodedStringTable.LookupString(-2032505036) + current.ToString())
                    && !creases.Contains(current.ToString() + EncodedStringTable.LookupString(-2032505036) + neighbor.ToString()))
                {
                    pending.Enqueue(neighbor);
                    visited.Add(neighbor);
                }
            }
        }
        if (faces.Count > 0)
        {
            if (fromPick)
            {
                SceneState.undoHistory.Execute(new DistinctItemList(faces, false), false);
                return;
            }
            SceneState.undoHistory.Execute(new ItemCollectionWrapper(faces, false), false);
        }
    }

    /// <summary>
    /// Collects the whole component reachable from start through adjacency. The visited array is
    /// sized by the triangle id count, so neighbor indices must be below it.
    /// </summary>
    private void SelectConnected(ObjectGroup owner, int start, bool fromPick)
    {
        MeshModel mesh = owner.GetMeshes().FirstOrDefault();
        if (mesh == null)
        {
            return;
        }
        List<Triangle6> faces = new List<Triangle6>();
        _ = mesh.GetTriangles()[start];
        Queue<int> pending = new Queue<int>();
        pending.Enqueue(start);
        bool[] visited = new bool[mesh.GetTriangleIdCount()];
        visited[start] = true;
        while (pending.Count > 0)
        {
            int current = pending.Dequeue();
            Triangle6 face = mesh.CreateFace(current, owner.Id);
            faces.Add(face);
            foreach (int neighbor in mesh.GetTriangles()[current].GetAdjacent())
            {
                if (neighbor != -1 && !visited[neighbor])
                {
                    pending.Enqueue(neighbor);
                    visited[neighbor] = true;
                }
            }
        }
        if (faces.Count > 0)
        {
            if (fromPick)
            {
                SceneState.undoHistory.Execute(new DistinctItemList(faces, false), false);
                return;
            }
            SceneState.undoHistory.Execute(new ItemCollectionWrapper(faces, false), false);
        }
    }

    private void SelectByAngle(ObjectGroup owner, int start, bool fromPick)
    {
        // The angle flood is left to FloodByAngle with the scene's critical angle.
        List<Triangle6> faces = owner.FloodByAngle(start, SceneState.GetCriticalAngle(), false, null);
        if (faces.Count > 0)
        {
            if (fromPick)
            {
                SceneState.undoHistory.Execute(new DistinctItemList(faces, false), false);
                return;
            }
            SceneState.undoHistory.Execute(new ItemCollectionWrapper(faces, false), false);
        }
    }

    /// <summary>
    /// ray is used only for back-face culling in the no-overlay path.
    /// </summary>
    private void SelectLasso(InverseRay ray)
    {
        Vector22 min = new Vector22(float.MaxValue, float.MaxValue);
        Vector22 max = new Vector22(float.MinValue, float.MinValue);
        foreach (Vector22 point in Brush_Selection_Stroke)
        {
            min = Vector22.Min(min, point);
            max = Vector22.Max(max, point);
        }
        // The bounding box of the stroke gives the first seed guess (its centre) and the scan area
        // for picking.
        Vector22 center = (min + max) / 2f;
        Vector22 size = max - min;

        // Find a seed point inside the lasso outline
        Vector22 seed = center;
        CellState state = GeometryHelpers2.ClassifyPointWinding(Brush_Selection_Stroke, seed);
        if (state != CellState.Inside)
        {
            // Falls back to a grid with steps of one tenth of the box size, starting one step in
            // from min and scanning each column top to bottom. A box spanning x 100..300 tests x =
            // 120, 140, … 280.
            float stepX = size.X / 10f;
            float stepY = size.Y / 10f;
            float x = min.X + stepX;
            while (x < max.X)
            {
                float y = min.Y + stepY;
                while (y < max.Y)
                {
                    seed = new Vector22(x, y);
                    state = GeometryHelpers2.ClassifyPointWinding(Brush_Selection_Stroke, seed);
                    if (state == CellState.Inside)
                    {
                        break;
                    }
                    y += stepY;
                }
                if (state == CellState.Inside)
                {
                    break;
                }
                x += stepX;
            }
        }
        if (state != CellState.Inside)
        {
            // No interior point found, such as for a thin or self-cancelling stroke, so nothing is
            // selected.
            return;
        }

        // Fill the inside of the outline
        Queue<int> pending = new Queue<int>();
        // The flood is 4-connected over pixels with zero alpha and halts at stroke pixels, whose
        // alpha is 255.
        int seedIndex = (int)seed.Y * BitmapWidth * 4 + (int)seed.X * 4;
        pending.Enqueue(seedIndex);
        MarkPixel(seedIndex);
        while (pending.Count > 0)
        {
            int current = pending.Dequeue();
            int left = current - 4;
            int right = current + 4;
            int below = current + BitmapWidth * 4;
            int above = current - BitmapWidth * 4;
            if (left >= 0 && Bitmap[left + 3] == 0)
            {
                MarkPixel(left);
                pending.Enqueue(left);
            }
            if (right + 3 < Bitmap.Length && Bitmap[right + 3] == 0)
            {
                MarkPixel(right);
                pending.Enqueue(right);
            }
            if (below + 3 < Bitmap.Length && Bitmap[below + 3] == 0)
            {
                MarkPixel(below);
                pending.Enqueue(below);
            }
            if (above >= 0 && Bitmap[above + 3] == 0)
            {
                MarkPixel(above);
                pending.Enqueue(above);
            }
        }

        List<uint> ids = new List<uint>();
        // Picks an id for every marked pixel in the bounding box, covering both stroke and
        // interior, so the same id can appear many times.
        for (int x = (int)min.X; x < (int)max.X; x++)
        {
            for (int y = (int)min.Y; y < (int)max.Y; y++)
            {
                int index = 4 * (y * BitmapWidth + x);
                if (Bitmap[index + 3] != 0)
                {
                    ids.Add(AppStartup.GetMainWindow().Viewport.GetPicker().PickAt(x, y));
                }
            }
        }
        if (ids.Count == 0)
        {
            return;
        }

        // Same split as OnCodepointFilter: resolve ids in scaleLayer when the overlay is visible,
        // otherwise build a culled group.
        if (SceneState.IsOverlayVisible())
        {
            List<Triangle6> found = AppStartup.GetMainWindow().SceneView.scaleLayer.FindByIds(ids, null);
            if (found.Count > 0)
            {
                SceneState.undoHistory.Execute(new ItemCollectionWrapper(found, false), false);
                return;
            }
        }
        else
        {
            CompositeGroup group = BuildSelectionGroup(ids, ray);
            if (group.HasChildren())
            {
                SceneState.undoHistory.Execute(group, false);
            }
        }
    }

    /// <summary>
    /// Opaque white. Setting alpha to 255 stops the fill from queuing the pixel again, so each
    /// pixel is enqueued at most once.
    /// </summary>
    private void MarkPixel(int index)
    {
        Bitmap[index] = 255;
        Bitmap[index + 1] = 255;
        Bitmap[index + 2] = 255;
        Bitmap[index + 3] = 255;
    }

    /// <summary>
    /// Brush only: a positive index grows the brush by 3 up to 300, and zero or a negative index
    /// shrinks it by 3 down to 10. 298 becomes 300, not 301.
    /// </summary>
    private void OnIndexedItem(IndexedItem item)
    {
        if (GetMode() == DialogMode.Brush)
        {
            if (item.GetIndex() > 0)
            {
                SetBrushSize(Math.Min(300, BrushSize + 3));
                return;
            }
            SetBrushSize(Math.Max(10, BrushSize - 3));
        }
    }

    public override void Enter()
    {
        base.Enter();
        // Every handler is registered under this screen's id.
        MessageBus.GetInstance().Subscribe<CodepointFilter>(new Action<CodepointFilter>(OnCodepointFilter), GetId());
        MessageBus.GetInstance().Subscribe<RenderSettings>(new Action<RenderSettings>(OnRenderSettings), GetId());
        MessageBus.GetInstance().Subscribe<UpdateArgs>(new Action<UpdateArgs>(OnUpdate), GetId());
        // Ends a gesture. Brush commits the pending selection, then nulls both lists so later
        // updates are ignored until OnRenderSettings. Lasso closes and fills its outline and then
        // always discards the buffer and stroke.
        MessageBus.GetInstance().Subscribe<ProbeResult>(new Action<ProbeResult>((ProbeResult probe) =>
        {
            if (GetMode() == DialogMode.Brush)
            {
                overlay?.RefreshAll();
                if (GetSelectedItems() != null && GetSelectedItems().Count > 0)
                {
                    if (SceneState.IsOverlayVisible())
                    {
                        // With the overlay visible the pending triangles are committed as they
                        // are; otherwise FillBrushGaps first adds enclosed neighbors.
                        SceneState.undoHistory.Execute(new ItemCollectionWrapper(GetSelectedItems(), true), false);
                    }
                    else
                    {
                        FillBrushGaps();
                        SceneState.undoHistory.Execute(new DistinctItemList(GetSelectedItems(), true), false);
                    }
                    SetSelectedItems(null);
                }
                SetReferenceItems(null);
                return;
            }
            if (GetMode() == DialogMode.Lasso)
            {
                // Needs at least three points to form an area; shorter strokes are simply
                // discarded.
                if (Brush_Selection_Stroke.Count > 2)
                {
                    // Close the outline from the last point back to the first
                    Vector22 last = Brush_Selection_Stroke.Last();
                    Vector22 first = Brush_Selection_Stroke.First();
                    float gap = (last - first).Length();
                    if (gap > StrokeStep)
                    {
                        Vector22 direction = (first - last).Normalized();
                        float step = StrokeStep;
                        while (step < gap)
                        {
                            Vector22 between = last + direction * step;
                            PaintCircle(Bitmap, BitmapHeight, BitmapWidth, (int)between.X, (int)between.Y, StrokeStep);
                            step += StrokeStep;
                        }
                    }
                    // The probe's ray drives back-face culling in SelectLasso.
                    SelectLasso(probe.Ray());
                }
                Bitmap = null;
                BitmapHeight = 0;
                BitmapWidth = 0;
                Brush_Selection_Stroke.Clear();
            }
        }), GetId());
        MessageBus.GetInstance().Subscribe<PlacedItem>(new Action<PlacedItem>(OnPlacedItem), GetId());
        MessageBus.GetInstance().Subscribe<IndexedItem>(new Action<IndexedItem>(OnIndexedItem), GetId());
        // Hover is turned off while the tool is active and turned back on in Exit. The view's
        // select-mode bar (the buttons ApplyMode ticks) shows while the tool is active.
        AppStartup.GetMainWindow().Viewport.DisableHover();
        AppStartup.GetMainWindow().SceneView.AddDefaultWidgets();
        // Reapplied last so buttons, flags and cursor match the stored mode after the widgets are
        // added.
        ApplyMode(GetMode());
    }

    /// <summary>
    /// Undoes Enter's hover and widget changes, resets the cursor, drops the brush tracker and then
    /// runs the exit action.
    /// </summary>
    public override void Exit(bool cancel)
    {
        base.Exit(cancel);
        AppStartup.GetMainWindow().Viewport.EnableHover();
        AppStartup.GetMainWindow().SceneView.RemoveDefaultWidgets();
        AppStartup.GetMainWindow().SetCursorImage(null);
        AppStartup.GetMainWindow().Viewport.SetCursorShape(CursorShape.Custom);
        overlay = null;
        GetExitAction()?.Invoke();
    }
}
