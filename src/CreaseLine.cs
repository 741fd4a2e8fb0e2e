/*
 * Scene element that wraps an EdgeTreeData of crease edges. It writes its four settings, emits
 * overlay items through the edge data, and draws the edge vertices as a wire mesh that is built
 * once and then cached. Clones get a new layer id, edge data copied for the new context, and their
 * own mesh.
 */
using FCore.objects;
using SkiaSharp;
using System.Collections.Generic;

[CriticalFeatureAttribute(FCore.io.FTypes.FCriticalEdge)]
sealed class CreaseLine : DrawableElement, IModelProvider
{
    private float tolerance;
    private float width;
    private Orientation2 creaseLook;
    private EdgeTreeData creaseProcessor;
    private WireMesh wireMesh = new(ResourceStrings.GetString(1582411937));
    public CreaseLine() : base()
    {

    }
    public CreaseLine(string name, EdgeTreeData CSN, Orientation2 N, float iD, float cut_angle_in_degrees, RenderContext parent) : base(AppSettings.ReserveNextId(1), name, SKColors.Red, parent)
    {
        SetCreaseProcessor(CSN);
        SetWidth(iD);
        SetTolerance(cut_angle_in_degrees);
        SetCreaseLook(N);
    }
    public float Tolerance()
    {
        return tolerance;
    }
    public void SetTolerance(float value)
    {
        this.tolerance = value;
    }
    public float Width()
    {
        return width;
    }
    public void SetWidth(float value)
    {
        this.width = value;
    }
    public Orientation2 CreaseLook()
    {
        return creaseLook;
    }
    public void SetCreaseLook(Orientation2 value)
    {
        this.creaseLook = value;
    }
    public EdgeTreeData CreaseProcessor()
    {
        return creaseProcessor;
    }
    public void SetCreaseProcessor(EdgeTreeData value)
    {
        this.creaseProcessor = value;
    }
    /// <summary>
    /// Hides the base count; LoadModel writes exactly these four values, in this order, after the
    /// depth marker.
    /// </summary>
    public new short PropertyCount => 4;
    public new void LoadModel(IValueSetter NODES3D)
    {
        // In compact mode the base element's fields are skipped and only the crease values are
        // written.
        if (!SerializationHelper.CompactMode)
            base.LoadModel(NODES3D);
        SerializationHelper.ApplyDepth(NODES3D, PropertyCount);
        NODES3D.Assign(Tolerance());
        NODES3D.Assign(Width());
        NODES3D.Assign((int)CreaseLook());
        NODES3D.Assign<EdgeTreeData>(CreaseProcessor());
    }
    public override void SetStyle(RenderContext rpool)
    {
        Style = rpool;
        // The edge data keeps its own owner reference, so it is moved to the new context along
        // with the element.
        CreaseProcessor().owner = rpool;
    }
    public override DrawableElement CloneWithStyle(RenderContext rpool)
    {
        // MemberwiseClone shares every reference field, so the edge data and wire mesh are
        // replaced below to stop the clone from drawing or handing off the original's mesh.
        CreaseLine clone = (CreaseLine)MemberwiseClone();
        clone.SetLayerIndex(AppSettings.ReserveNextId(1));
        clone.Style = rpool;
        clone.SetCreaseProcessor(CreaseProcessor().CloneFor(rpool));
        clone.wireMesh = new WireMesh(ResourceStrings.GetString(1582412114));
        return clone;
    }
    public override void DrawOverlay(Mesh SDK, List<IIdentifiedItem> V, bool FORCE_FULL_REORDER, float SIZE, float CONTROL_POINT, float[] CONTROL_POINTS = null)
    {
        RemoveMatchingItems(V);
        CreaseProcessor().Emit(SDK, CreaseLook(), V, Tolerance(), GetItemId(), FORCE_FULL_REORDER, SIZE, CONTROL_POINT, CONTROL_POINTS);
    }
    public override void UpdateBuffer(Mesh T)
    {
        if (!GetIsActive())
            return;
        // Vertices are gathered only while the wire mesh has no handle, so later calls reuse the
        // first built mesh.
        if (!wireMesh.HasHandle())
        {
            Vector3[] ALL_POINTS = CreaseProcessor().GatherVertices(T.GetVertices());
            wireMesh.BuildMesh(ALL_POINTS, null);
        }
        if (AppSettings.IsDrainEnabled)
        {
            // In drain mode the layer index is passed instead of a color, and the method returns
            // before the normal colored draw.
            Graphics2.LineShader().Begin(T.GetActiveTransform(false), GetLayerIndex());
            wireMesh.Draw();
            Graphics2.LineShader().End();
            return;
        }
        Graphics2.LineShader().Begin(T.GetActiveTransform(false), BitmapHelpers.ToNormalizedColor(ColorResult()), 8f);
        wireMesh.Draw();
        Graphics2.LineShader().End();
    }
    SKColor ColorResult()
    {
        SKColor COLOR = AppSettings.GetSettings().SupportedCreaseColor;
        if (GetIsLocked())
            COLOR = AppSettings.GetSettings().SelectionColor;
        // Hover brightens whichever color was chosen, including the selection color of a locked
        // element.
        if (AppHost.Instance().Viewport.HoveredLayer == GetLayerIndex())
            COLOR = BitmapHelpers.OffsetColor(COLOR, 30);
        return COLOR;
    }
    public override void Dispose()
    {
        if (wireMesh != null)
            ScaleCache.AddEntryLocked(wireMesh);
    }
}
