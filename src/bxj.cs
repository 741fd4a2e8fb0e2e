/// <summary>
/// Hover preview while aligning a face: the triangle under the pointer (aexq) and its normal
/// (aexo).
/// </summary>
public sealed class bxj : ObjectBase, IModelItem
{
    public Triangle aexq;
    public Vector3 aexo;

    public bxj(Triangle triangle, Vector3 normal)
    {
        aexq = triangle;
        aexo = normal;
    }
}
