/// <summary>
/// A drain hole was placed: where on the part, the surface normal there and the face hit.
/// </summary>
public sealed class HoleEventArgs : ObjectBase, IModelItem
{
    public Vector3 Position;
    public Vector3 Normal;
    public int FaceIndex;

    public HoleEventArgs(Vector3 position, Vector3 normal, int faceIndex)
    {
        Position = position;
        Normal = normal;
        FaceIndex = faceIndex;
    }
}
