/// <summary>
/// Wraps one mutable Vector3 in a reference type that implements IModelItem.
/// </summary>
internal sealed class VectorHolder : IModelItem
{
    public Vector3 Vector;

    public VectorHolder(Vector3 vector)
    {
        Vector = vector;
    }
}
