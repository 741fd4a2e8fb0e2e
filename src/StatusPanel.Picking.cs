/// <summary>
/// The pick pass under the names the mesh, curve and point drawers use. Each begin call binds the
/// transform, the first pick id and whether the object counts as picked; triangles are drawn in
/// the pick layer, lines and points in the overlay layer (which widens lines so thin shapes stay
/// pickable). The end calls restore the line width.
/// </summary>
internal sealed partial class StatusPanel
{
    private static RenderLayer LayerFor(PrimitiveKind kind) => kind == PrimitiveKind.Triangles ? RenderLayer.Pick : RenderLayer.Overlay;

    private static RenderLayer LayerFor(PickTarget target) => target == PickTarget.Faces ? RenderLayer.Pick : RenderLayer.Overlay;

    public void BeginPick(Matrix4 transform, PrimitiveKind kind, uint firstId, bool picked) => ApplyState(transform, LayerFor(kind), firstId, picked);

    public void BeginPick(Matrix4 transform, PickTarget target, uint firstId, bool picked) => ApplyState(transform, LayerFor(target), firstId, picked);

    public void DrawPicks(Matrix4 transform, PrimitiveKind kind, uint firstId, bool picked) => ApplyState(transform, LayerFor(kind), firstId, picked);

    public void Prepare(Matrix4 transform, PrimitiveKind kind, uint firstId, bool picked) => ApplyState(transform, LayerFor(kind), firstId, picked);

    public void End() => OnLoad();

    public void EndPick() => OnLoad();

    public void CheckAntiAliasing() => OnLoad();

    public override void ResetScale() => OnLoad();
}
