/// <summary>
/// Hover preview while aligning a face: the triangle under the pointer (Face) and its normal
/// (Normal).
/// </summary>
public sealed class FaceHoverPreview : ObjectBase, IModelItem
{
    public Triangle Face;
    public Vector3 Normal;

    public FaceHoverPreview(Triangle triangle, Vector3 normal)
    {
        Face = triangle;
        Normal = normal;
    }
}
