/// <summary>
/// The pick pass under the names the linked copy uses: DrawId binds the transform and pick id
/// (the stencil pen writes into the pick layer, the normal pen into the overlay), Flush ends the
/// pass.
/// </summary>
internal sealed partial class StatusPanel
{
    public void DrawId(Matrix4 transform, PenStyle pen, uint id, bool picked) => ApplyState(transform, pen == PenStyle.Stencil ? RenderLayer.Pick : RenderLayer.Overlay, id, picked);

    public void Flush() => OnLoad();
}
