/// <summary>
/// The pointer is over a surface: the point hit and the surface normal there.
/// </summary>
public sealed class SelectedEvent : ObjectBase, IModelItem
{
    public Vector3 InteractionPoint;
    public Vector3 InteractionNormal;

    public SelectedEvent()
    {
    }

    public SelectedEvent(Vector3 point, Vector3 normal)
    {
        InteractionPoint = point;
        InteractionNormal = normal;
    }
}
