/// <summary>
/// Model item bundling a render context, a child item, a position and an optional mesh that
/// defaults to null.
/// </summary>
internal sealed class PointPickedEvent : IModelItem
{
    public RenderContext store;
    public ChildItem owner;
    public Vector3 position;
    public Mesh options;

    public PointPickedEvent(RenderContext objectDataBody, ChildItem fSurf, Vector3 dir, Mesh extend = null)
    {
        this.owner = fSurf;
        this.store = objectDataBody;
        this.position = dir;
        this.options = extend;
    }
}
