/*
 * Defines a scene item with an id, label, visibility and color that serializes in a fixed order,
 * plus a base helper that links edge records into chains. It also holds a per-layer slice list, a
 * stateful segment clipper that passes clipped pieces to a rasterizer, several toolbar commands
 * and two icon painters. ModelItem writes five values and reads them back in the same order, so
 * Serialize, Deserialize and PropertyCount must change together. SegmentClipper keeps the last
 * point between calls: UpdateCursor sets it, Activate sets the clip rectangle, and each DrawTo
 * draws from that point and then moves it. SupportRegionCommand opens a tool whose callback
 * ApplySupportRegions turns marked faces into support regions and records them as undo steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;

[FileType(FCore.io.FTypes.FCriticalFeature)]
public class ModelItem : ISerializableSettings, IDisposable
{
    /// <summary>
    /// Both constructors set this to a new Guid; Deserialize then overwrites it with the stored
    /// one.
    /// </summary>
    private Guid itemId;
    private string label;
    private bool visible;
    private SKColor color;
    /// <summary>
    /// Neither written nor read by Serialize/Deserialize, so a reloaded item starts unlocked;
    /// CloneWithModel copies it.
    /// </summary>
    private bool locked;
    /// <summary>
    /// Not serialized; an item built by the protected constructor has no Model until one is
    /// assigned or SetModel is called.
    /// </summary>
    public ObjectGroup Model;

    /// <summary>For items read back from a file: visible, with a fresh id; the rest is read.</summary>
    protected ModelItem()
    {
        // Visibility and id get defaults here so an item is usable even before Deserialize
        // overwrites them.
        SetVisible(true);
        SetItemId(Guid.NewGuid());
    }

    public ModelItem(string label, SKColor color, ObjectGroup model)
    {
        // Model is set first; the setters below touch only this item's own fields.
        Model = model;
        SetVisible(true);
        SetLabel(label);
        SetItemId(Guid.NewGuid());
        SetColor(color);
    }

    public Guid GetItemId()
    {
        return itemId;
    }

    public void SetItemId(Guid id)
    {
        itemId = id;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public bool GetVisible()
    {
        return visible;
    }

    public void SetVisible(bool value)
    {
        visible = value;
    }

    public SKColor GetColor()
    {
        return color;
    }

    public void SetColor(SKColor value)
    {
        color = value;
    }

    public short PropertyCount
    {
        // Matches the five writes in Serialize, counting the fixed zero uint.
        get { return 5; }
    }

    public void Serialize(SettingsWriter writer)
    {
        // Passes PropertyCount ahead of the values; Deserialize must consume this with LoadDepth
        // before its first read.
        SerializationHelper.ApplyDepth(writer, PropertyCount);
        writer.Write(GetItemId());
        writer.Write(GetLabel());
        writer.Write(GetVisible());
        // A fixed zero uint fills the fourth position; Deserialize reads this slot and drops its
        // value so the color read stays aligned.
        writer.Write(0u);
        writer.Write(GetColor());
    }

    public void Deserialize(IValueReader reader)
    {
        // Reads run in exactly the order Serialize writes: id, label, visibility, the uint slot,
        // color.
        SerializationHelper.LoadDepth(reader);
        SetItemId(reader.ReadGuid());
        SetLabel(reader.ReadString());
        SetVisible(reader.ReadFlag());
        reader.ReadUInt();
        SetColor(reader.ReadSKColor());
    }

    public bool IsLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    public virtual ModelItem CloneWithModel(ObjectGroup model)
    {
        // MemberwiseClone is shallow: value fields are copied, and reference fields added in
        // subclasses stay shared with the original. Only Model is replaced.
        ModelItem copy = (ModelItem)MemberwiseClone();
        copy.Model = model;
        return copy;
    }

    public virtual bool ContainsFlag(uint flag)
    {
        // The base item matches no flag; subclasses may override.
        return false;
    }

    /// <summary>
    /// The base item draws nothing.
    /// </summary>
    public virtual void DrawGeometry(MeshModel mesh, List<Node> nodes, float scale, bool selected, float opacity, bool highlighted, float offset, Vector33[] vertices, Vector33[] normals, float[] values, bool[] masks)
    {
    }

    public virtual void SetModel(ObjectGroup model)
    {
        Model = model;
    }

    /// <summary>
    /// Consumes edges, removing each one it places, and appends one list per chain to chains. A
    /// chain starts with the first remaining edge and uses its Row as the open endpoint. It then
    /// repeatedly takes the first edge whose Column or Row equals that endpoint, flipping it when
    /// the match is on Row. Example: edges (Column,Row) (5,3), (3,7), (9,7) give the chain (5,3),
    /// (3,7), (7,9), with the endpoint going 3, 7, 9, and no match for 9. An empty list yields no
    /// chains.
    /// </summary>
    protected void ChainEdges(List<GridPosition> edges, List<List<HalfEdge>> chains)
    {
        // Counts the starting edges; the outer loop ends once each one has been placed in some
        // chain.
        int total = edges.Count;
        int used = 0;
        while (used < total)
        {
            List<HalfEdge> chain = new List<HalfEdge>();
            GridPosition start = edges.First();
            edges.Remove(start);
            chain.Add(new HalfEdge(start));
            used++;
            int currentEndpoint = start.Row;
            while (currentEndpoint != -1)
            {
                int endpoint = currentEndpoint;
                GridPosition next = edges.FirstOrDefault(e => e.Column == endpoint || e.Row == endpoint);
                // A returned position whose Column and Row are both 0 ends the current chain.
                if (next.Column == 0 && next.Row == 0)
                {
                    currentEndpoint = -1;
                }
                else if (next.Column == currentEndpoint)
                {
                    edges.Remove(next);
                    used++;
                    // Matched on Column, so the edge keeps its direction and its Row becomes the
                    // open endpoint.
                    chain.Add(new HalfEdge(next.Column, next.Row, next.ColumnValue, next.RowValue));
                    currentEndpoint = next.Row;
                }
                else if (next.Row == currentEndpoint)
                {
                    edges.Remove(next);
                    used++;
                    // Matched on Row, so the edge is stored reversed, values swapped with it, and
                    // its Column becomes the open endpoint.
                    chain.Add(new HalfEdge(next.Row, next.Column, next.RowValue, next.ColumnValue));
                    currentEndpoint = next.Column;
                }
            }
            chains.Add(chain);
        }
    }

    /// <summary>
    /// Removes every node whose Id equals this item's id and returns how many were removed; zero
    /// when none match.
    /// </summary>
    public virtual int RemoveOwnedItems(List<Node> nodes)
    {
        // ToList materializes the matches first, so removing from nodes does not alter the
        // sequence being looped over.
        List<Node> owned = nodes.Where(n => n.Id == GetItemId()).ToList();
        foreach (Node node in owned)
        {
            nodes.Remove(node);
        }
        return owned.Count;
    }

    public virtual void UpdateFromMesh(MeshModel mesh)
    {
        RenderSurface(mesh);
    }

    // UpdateFromMesh under the names the surface items override, each item one of them.
    public virtual void RenderSurface(MeshModel mesh)
    {
        Render(mesh);
    }

    /// <summary>
    /// The base Render is empty, so an item overriding none of UpdateFromMesh, RenderSurface or
    /// Render does nothing on update.
    /// </summary>
    public virtual void Render(MeshModel mesh)
    {
    }

    public virtual void Dispose()
    {
    }
}

/// <summary>
/// Holds one Segment2 per layer; the preview, hollow and capped flags are stored as given and not
/// read by this class.
/// </summary>
internal class SliceCollection
{
    private List<Segment2> slices;

    public SliceCollection(bool isPreview, bool isHollow, bool isCapped)
    {
        SetSliceList(new List<Segment2>());
        IsPreview = isPreview;
        IsHollow = isHollow;
        IsCapped = isCapped;
    }

    public bool IsPreview { get; set; }

    public bool IsHollow { get; set; }

    public bool IsCapped { get; set; }

    protected List<Segment2> GetSliceList()
    {
        return slices;
    }

    protected void SetSliceList(List<Segment2> value)
    {
        slices = value;
    }

    /// <summary>
    /// Replaces the list's contents. With a null profile the count stays 0 and the list is simply
    /// cleared; the profile is not otherwise read here. Max guards against a negative count from
    /// CountLayers.
    /// </summary>
    protected void RebuildSlices(PrintProfile profile, float totalHeight, float layerHeight)
    {
        int count = 0;
        if (profile != null)
        {
            count = ModelMath.CountLayers(layerHeight, totalHeight);
        }
        count = Math.Max(count, 0);
        GetSliceList().Clear();
        for (int i = 0; i < count; i++)
        {
            // The second argument is the centre of layer i: with layerHeight 0.05, layer 0 gets
            // 0.025 and layer 2 gets 0.125.
            Segment2 slice = new Segment2(layerHeight, (i + 0.5f) * layerHeight, i);
            GetSliceList().Add(slice);
        }
    }

    public int SliceCount
    {
        get
        {
            // Reports 0 if the list has been replaced with null through SetSliceList.
            if (GetSliceList() == null)
            {
                return 0;
            }
            return GetSliceList().Count;
        }
    }

    public Segment2 GetSlice(int index)
    {
        if (GetSliceList().Count == 0)
        {
            return null;
        }
        // Out-of-range indexes snap to the ends: with 10 slices, -3 gives slice 0 and 25 gives
        // slice 9.
        int clamped = MathUtil.Clamp(index, 0, GetSliceList().Count - 1);
        return GetSliceList()[clamped];
    }

    public List<Segment2> GetSlices()
    {
        // Returns the live list, so changes made by the caller change this collection.
        return GetSliceList();
    }
}

/// <summary>
/// Clips a polyline against a rectangle, one segment per DrawTo call. From how the code uses the
/// region code bits, 8 pairs with Top, 2 with Bottom, 1 with Right and 4 with Left.
/// </summary>
internal sealed class SegmentClipper
{
    public IntRect clipRect;
    private int lastX;
    private int lastY;
    /// <summary>
    /// Region code of (lastX, lastY); only recomputed while clipping is active.
    /// </summary>
    private int lastCode;
    private bool active;

    public SegmentClipper()
    {
        clipRect = new IntRect(0, 0, 0, 0);
        lastX = 0;
        lastY = 0;
        lastCode = 0;
        active = false;
    }

    /// <summary>
    /// Computes value * numerator / denominator in double precision, then rounds half away from
    /// zero.
    /// </summary>
    private int MulDiv(double value, double numerator, double denominator)
    {
        return RoundHalfAway(value * numerator / denominator);
    }

    public int ToRoundedPixel(double value)
    {
        return RoundHalfAway(value * PixelPacker.PixelScale);
    }

    public static int RoundHalfAway(double value)
    {
        // The int cast truncates toward zero, so adding ±0.5 first rounds halves away from zero:
        // 2.5 → 3, -2.5 → -3, 2.4 → 2.
        double rounded = value < 0d ? value - 0.5 : value + 0.5;
        return (int)rounded;
    }

    public void Deactivate()
    {
        active = false;
    }

    /// <summary>
    /// Activate does not recompute lastCode, so call UpdateCursor after it before the first DrawTo;
    /// otherwise the first segment uses a code from the earlier rectangle or state.
    /// </summary>
    public void Activate(int left, int top, int right, int bottom)
    {
        clipRect = new IntRect(left, top, right, bottom);
        clipRect.Normalize();
        active = true;
    }

    /// <summary>
    /// Moves the pen without drawing.
    /// </summary>
    public void UpdateCursor(int x, int y)
    {
        lastX = x;
        lastY = y;
        if (active)
        {
            lastCode = LineClipper.ComputeRegionCode(x, y, clipRect);
        }
    }

    private void ClipAndDraw(CellRasterizer rasterizer, int x0, int y0, int x1, int y1, int code0, int code1)
    {
        // Only the Top (8) and Bottom (2) bits matter here; Left/Right have already been handled
        // by DrawTo.
        code0 &= 10;
        code1 &= 10;
        if ((code0 | code1) == 0)
        {
            rasterizer.RasterizeSegment(x0, y0, x1, y1);
            return;
        }
        // Both ends are beyond the same vertical edge, so nothing is drawn.
        if (code0 == code1)
        {
            return;
        }
        int startX = x0;
        int startY = y0;
        int endX = x1;
        int endY = y1;
        if ((code0 & 8) != 0)
        {
            // Slides the start along the line to y = Top. Example: (0,0)-(10,20) with Top 10 gives
            // startX = 0 + round(10*10/20) = 5.
            startX = x0 + MulDiv(clipRect.Top - y0, x1 - x0, y1 - y0);
            startY = clipRect.Top;
        }
        if ((code0 & 2) != 0)
        {
            startX = x0 + MulDiv(clipRect.Bottom - y0, x1 - x0, y1 - y0);
            startY = clipRect.Bottom;
        }
        if ((code1 & 8) != 0)
        {
            endX = x0 + MulDiv(clipRect.Top - y0, x1 - x0, y1 - y0);
            endY = clipRect.Top;
        }
        if ((code1 & 2) != 0)
        {
            endX = x0 + MulDiv(clipRect.Bottom - y0, x1 - x0, y1 - y0);
            endY = clipRect.Bottom;
        }
        rasterizer.RasterizeSegment(startX, startY, endX, endY);
    }

    public void DrawTo(CellRasterizer rasterizer, int x, int y)
    {
        if (active)
        {
            int code = LineClipper.ComputeRegionCode(x, y, clipRect);
            // Both points share the same nonzero Top/Bottom bits, so the whole segment lies beyond
            // that edge; only the pen moves.
            if ((lastCode & 10) == (code & 10) && (lastCode & 10) != 0)
            {
                lastX = x;
                lastY = y;
                lastCode = code;
                return;
            }
            int startX = lastX;
            int startY = lastY;
            int startCode = lastCode;
            int firstY, firstCode, secondY, secondCode;
            // The key packs the start's Left/Right bits, shifted up one, with the end's. Example:
            // start inside and end beyond Right gives 0|1 = 1; start beyond Right and end beyond
            // Left gives 2|4 = 6.
            switch (((startCode & 5) << 1) | (code & 5))
            {
                case 0:
                    ClipAndDraw(rasterizer, startX, startY, x, y, startCode, code);
                    break;
                case 1:
                    // Finds the y where the segment crosses x = Right. Example: (0,0) to (20,10)
                    // with Right 10 gives firstY = 5. The part beyond Right is then drawn along
                    // the Right edge from y 5 to 10.
                    firstY = startY + MulDiv(clipRect.Right - startX, y - startY, x - startX);
                    firstCode = LineClipper.ComputeEdgeCode(firstY, clipRect);
                    ClipAndDraw(rasterizer, startX, startY, clipRect.Right, firstY, startCode, firstCode);
                    ClipAndDraw(rasterizer, clipRect.Right, firstY, clipRect.Right, y, firstCode, code);
                    break;
                case 2:
                    firstY = startY + MulDiv(clipRect.Right - startX, y - startY, x - startX);
                    firstCode = LineClipper.ComputeEdgeCode(firstY, clipRect);
                    ClipAndDraw(rasterizer, clipRect.Right, startY, clipRect.Right, firstY, startCode, firstCode);
                    ClipAndDraw(rasterizer, clipRect.Right, firstY, x, y, firstCode, code);
                    break;
                case 3:
                    // Both ends are beyond Right, so the segment collapses onto the Right edge,
                    // keeping its vertical span.
                    ClipAndDraw(rasterizer, clipRect.Right, startY, clipRect.Right, y, startCode, code);
                    break;
                case 4:
                    firstY = startY + MulDiv(clipRect.Left - startX, y - startY, x - startX);
                    firstCode = LineClipper.ComputeEdgeCode(firstY, clipRect);
                    ClipAndDraw(rasterizer, startX, startY, clipRect.Left, firstY, startCode, firstCode);
                    ClipAndDraw(rasterizer, clipRect.Left, firstY, clipRect.Left, y, firstCode, code);
                    break;
                // Crosses both vertical edges: it runs down Right, then across the rectangle
                // between the two crossing points, then down Left. Each piece is still clipped
                // against Top and Bottom.
                case 6:
                    firstY = startY + MulDiv(clipRect.Right - startX, y - startY, x - startX);
                    secondY = startY + MulDiv(clipRect.Left - startX, y - startY, x - startX);
                    firstCode = LineClipper.ComputeEdgeCode(firstY, clipRect);
                    secondCode = LineClipper.ComputeEdgeCode(secondY, clipRect);
                    ClipAndDraw(rasterizer, clipRect.Right, startY, clipRect.Right, firstY, startCode, firstCode);
                    ClipAndDraw(rasterizer, clipRect.Right, firstY, clipRect.Left, secondY, firstCode, secondCode);
                    ClipAndDraw(rasterizer, clipRect.Left, secondY, clipRect.Left, y, secondCode, code);
                    break;
                case 8:
                    firstY = startY + MulDiv(clipRect.Left - startX, y - startY, x - startX);
                    firstCode = LineClipper.ComputeEdgeCode(firstY, clipRect);
                    ClipAndDraw(rasterizer, clipRect.Left, startY, clipRect.Left, firstY, startCode, firstCode);
                    ClipAndDraw(rasterizer, clipRect.Left, firstY, x, y, firstCode, code);
                    break;
                case 9:
                    firstY = startY + MulDiv(clipRect.Left - startX, y - startY, x - startX);
                    secondY = startY + MulDiv(clipRect.Right - startX, y - startY, x - startX);
                    firstCode = LineClipper.ComputeEdgeCode(firstY, clipRect);
                    secondCode = LineClipper.ComputeEdgeCode(secondY, clipRect);
                    ClipAndDraw(rasterizer, clipRect.Left, startY, clipRect.Left, firstY, startCode, firstCode);
                    ClipAndDraw(rasterizer, clipRect.Left, firstY, clipRect.Right, secondY, firstCode, secondCode);
                    ClipAndDraw(rasterizer, clipRect.Right, secondY, clipRect.Right, y, secondCode, code);
                    break;
                case 12:
                    ClipAndDraw(rasterizer, clipRect.Left, startY, clipRect.Left, y, startCode, code);
                    break;
            }
            lastCode = code;
        }
        else
        {
            // With clipping inactive the segment goes to the rasterizer unchanged.
            rasterizer.RasterizeSegment(lastX, lastY, x, y);
        }
        // The pen always moves to the new point, drawn or not, so the next DrawTo starts here.
        lastX = x;
        lastY = y;
    }
}

internal sealed class LabelKeys
{
    /// <summary>
    /// Filled once from the string table when the type is first used.
    /// </summary>
    public static readonly string FirstKey = EncodedStringTable.LookupString(-2032505695);
    public static readonly string SecondKey = EncodedStringTable.LookupString(-2032505670);
    public static readonly string ThirdKey = EncodedStringTable.LookupString(-2032505715);
}

[ToolbarHint(CommandCategory.View, "Wireframe: draws only the triangle borders.", 0)]
internal sealed class WireframeView : ToolBase2
{
    /// <summary>
    /// Category and description both come from the same table entry; F6 is the shortcut.
    /// </summary>
    public WireframeView() : base(EncodedStringTable.LookupString(-2032532258))
    {
        SetCategory(EncodedStringTable.LookupString(-2032452813));
        SetDescription(EncodedStringTable.LookupString(-2032452813));
        SetElementType(typeof(CircleIcon));
        SetShortcut(FCore.fservices.KeyService.FKey.F6);
    }

    /// <summary>
    /// Title and Category return the same localized text.
    /// </summary>
    public override string Title
    {
        get { return LocalizedStrings.ResourceText1442(); }
    }

    public override string Category
    {
        get { return LocalizedStrings.ResourceText1442(); }
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // The view is prepared before the camera mode and read-only state are set, and the option
        // flags are published last.
        PrepareView();
        SceneState.cameraMode = CameraModeKind.Default;
        SetReadOnly(true);
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }
}

[ToolbarHint(CommandCategory.SupportGenerationAdvanced, "With this command you can mark regions where you want any supports generated. Other regions will not have supported generated. \r\nA model can't have no-support and support regions at the same time.", 0)]
internal sealed class SupportRegionCommand : ElementBase2
{
    public SupportRegionCommand() : base(EncodedStringTable.LookupString(-2032650821))
    {
        SetCategory(EncodedStringTable.LookupString(-2032445155));
        SetDescription(EncodedStringTable.LookupString(-2032445083));
        SetElementType(typeof(ArcSamplePattern));
        SetCompressed(false);
        SetPreview(false);
        Priority = 1250;
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText061();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText062();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // With no part in the scene the window's parts get regions: the window's face marking mode,
        // starting from the selected parts' current regions.
        if (SceneState.stlObjects.Count == 0)
        {
            // The tool receives DisableRegions and ApplySupportRegions as its two callbacks. It is
            // non-blocking and does not auto-save.
            GenerationRequest request = new GenerationRequest(GenerationMode.multiple, DisableRegions, ApplySupportRegions);
            request.SetBlocking(false);
            request.UseAutoSave(false);
            // If the tool is refused, the command stays as it was and nothing is pre-marked.
            if (AppSettings.SetTool(request, false))
            {
                SetHidden(true);
                SetReadOnly(true);
                foreach (RenderContext model in AppSettings.GetRegularModels().Where(m => m.Overlay?.GetPlan() != null && m.Overlay.GetPlan().IsSupport()))
                    AppHost.ajpy().pdd.aabv.amqy(model.Overlay.GetPlan().GetFaceIndices().Select(i => model.GetMeshList().First().CreateFaceTriangle(i, model.Id)).ToList(), false);
                AppHost.ajpy().pem();
            }
            // Returns so the scene-object path below does not also run.
            return;
        }
        SelectionTool tool = new SelectionTool(DialogMode.OkCancel, new Action(DisableRegions), new Action(ApplySupportRegions));
        tool.SetKeepSelection(false);
        tool.SetIsRunning(false);
        if (SceneState.SetTool(tool, false))
        {
            SetHidden(true);
            SetReadOnly(true);
            foreach (ObjectGroup group in SceneState.GetSelectedObjects())
            {
                // Only groups whose support settings report GetIsFlipped have their stored element
                // ids turned into faces of their first mesh and loaded into the scale layer.
                if (group.SupportSet != null && group.SupportSet.GetSupportSettings() != null && group.SupportSet.GetSupportSettings().GetIsFlipped())
                {
                    List<Triangle6> faces = new List<Triangle6>();
                    foreach (int elementId in group.SupportSet.GetSupportSettings().GetElementIds())
                    {
                        Triangle6 face = group.GetMeshes().First().CreateFace(elementId, group.Id);
                        faces.Add(face);
                    }
                    AppStartup.GetMainWindow().SceneView.scaleLayer.SetTriangles(faces, false);
                }
            }
            // Redraws once after all selected groups are processed.
            AppStartup.GetMainWindow().RefreshView();
        }
    }

    public void DisableRegions()
    {
        // Clears read-only only; the hidden state set in OnChanged is not reverted here.
        SetReadOnly(false);
    }

    public void ApplySupportRegions()
    {
        SelectionHelper.SetModeThree();
        CompositeGroup changes = new CompositeGroup();
        // Only active scene objects on DisplayLayer.Single are updated; each takes the scale-layer
        // faces carrying its id, using each face's GetLayer value as the face index.
        foreach (ObjectGroup model in SceneState.stlObjects.Where(m => m.GetAlignment() == DisplayLayer.Single && m.IsActive))
        {
            List<Triangle6> faces = AppStartup.GetMainWindow().SceneView.scaleLayer.GetTriangles().Where(f => f.GetId() == model.Id).ToList();
            if (model.SupportSet == null)
            {
                // Created directly on the model, outside the undo group built below.
                model.SupportSet = new SupportObjectSet();
            }
            List<int> faceIds = faces.Select(f => f.GetLayer()).ToList();
            if (model.SupportSet.GetSupportSettings() != null)
            {
                model.SupportSet.GetSupportSettings().Dispose();
            }
            // A model with no marked faces still gets a surface, with an empty face list.
            SupportSurface surface = new SupportSurface(true, EncodedStringTable.LookupString(-2032650850), faceIds, model);
            changes.AddChild(new SettingsBinding(model, surface));
        }
        if (changes.HasChildren())
        {
            // Pushed only when something changed, so an empty apply adds no undo entry.
            SceneState.undoHistory.Push(changes, false);
        }
        // The window's visible parts (when the scene holds none) each get the window's marks on their faces as their region,
        // as one undo step of the window's history.
        SupportBatch regions = new SupportBatch();
        // The stlObjects check inside the filter means this loop finds nothing while the scene
        // holds objects. The first loop finds nothing when it holds none, so at most one of the
        // two records a step.
        foreach (RenderContext model in AppSettings.LoadedModels.Where(m => SceneState.stlObjects.Count == 0 && m.GetMode() == (ItemKind3)FObjectType.mesh && m.IsShown))
        {
            // Creates an overlay if the model has none, then disposes any earlier plan before
            // replacing it.
            model.Overlay ??= new SupportData();
            model.Overlay.GetPlan()?.Dispose();
            List<int> faceIds = ((IEnumerable<Triangle>)AppHost.ajpy().pdd.aabv.amqw()).Where(f => f.GetUniqueId() == model.Id).Select(f => f.GetIndex()).ToList();
            regions.Add(new SupportPlanChange(model, new SupportPlan(true, EncodedStringTable.LookupString(-2032650850), faceIds, model)));
        }
        if (regions.HasAny())
        {
            AppSettings.UndoHistory.AddStep(regions, false);
        }
        // Mode and tool are reset whether or not any step was recorded.
        SelectionHelper.SetModeOne();
        SceneState.ResetTool();
    }
}

internal sealed class RemoveMachineCommand : ElementBase2
{
    public RemoveMachineCommand() : base(EncodedStringTable.LookupString(-2032634282))
    {
        SetCategory(EncodedStringTable.LookupString(-2032634282));
        SetDescription(EncodedStringTable.LookupString(-2032634282));
        SetDirty(false);
        SetPreview(true);
        SetSortOrder(1);
    }

    public override string GetTag()
    {
        return EncodedStringTable.LookupString(-2032634282);
    }

    public override string GetDescription()
    {
        return EncodedStringTable.LookupString(-2032634282);
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    public CommandResult RemoveMachine(MachineIdentity2 request)
    {
        // Taken before the list changes, to decide whether a new current machine must be chosen.
        bool wasCurrent = SceneState.GetMachine().Id.Equals(request.MachineId);
        Machine machine = SceneState.GetSettings().Machines2.FirstOrDefault(m => m.Id.Equals(request.MachineId));
        if (machine != null)
        {
            // Only the first machine with a matching id is removed.
            SceneState.GetSettings().Machines2.Remove(machine);
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634183) + machine.Id.ToString() + EncodedStringTable.LookupString(-2032513257) + machine.Name);
        }
        if (wasCurrent)
        {
            // First throws on an empty list, so at least one other machine must remain; Run makes
            // sure of this, but direct callers must too.
            SceneState.SelectMachine(SceneState.GetSettings().Machines2.First().Id);
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634233) + SceneState.GetMachine().Id.ToString() + EncodedStringTable.LookupString(-2032513257) + SceneState.GetMachine().Name + EncodedStringTable.LookupString(-2032509674));
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634130) + SceneState.GetPrintProfile().PId.ToString() + EncodedStringTable.LookupString(-2032513257) + SceneState.GetPrintProfile().PName + EncodedStringTable.LookupString(-2032509674));
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634125) + SceneState.GetSupportProfile().SId.ToString() + EncodedStringTable.LookupString(-2032513257) + SceneState.GetSupportProfile().SName + EncodedStringTable.LookupString(-2032509674));
        }
        // Reports success even when no machine matched.
        return CommandResult.Success;
    }

    public override CommandResult Run(params string[] args)
    {
        MachineIdentity2 request = new MachineIdentity2();
        if (!request.Parse(args))
        {
            return CommandResult.InvalidArguments;
        }
        // The existence check comes first, so with a single machine and an unknown id the
        // not-found message is logged.
        if (SceneState.GetSettings().Machines2.Count(m => m.Id.Equals(request.MachineId)) == 0)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634158));
            return CommandResult.Error;
        }
        // Refuses to remove the only machine, so a machine always stays available to select.
        if (SceneState.GetSettings().Machines2.Count() == 1)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634566));
            return CommandResult.Error;
        }
        return RemoveMachine(request);
    }

    public override void Save()
    {
        MachineIdentity2 identity = new MachineIdentity2();
        // Logs the command name with one table string removed, followed by a default
        // MachineIdentity2's attribute description.
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + identity.DescribeAttributes());
    }
}

internal sealed class TriangleDemoSetup : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Coordinates are fractions between 0.1 and 0.9; both shapes use the contrast color and a
        // width of 1.
        DrawPolygon(new SKPoint[] { new SKPoint(0.5f, 0.25f), new SKPoint(0.8f, 0.7f), new SKPoint(0.2f, 0.7f) }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.4f, GetContrastColor(), false, 1f);
    }
}

internal sealed class RingDemoSetup : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Draws a numbered dot with 10 as the number, using the palette's stroke paint.
        DrawNumberedDot(10, ColorPalette.GetStrokePaint());
    }
}
