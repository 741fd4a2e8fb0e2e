/// <summary>
/// The by-reference dot product under the name the mesh code calls it (same result as Dot).
/// </summary>
public partial struct Vector3
{
    public static float DotProduct(ref Vector3 a, ref Vector3 b) { return Dot(ref a, ref b); }
}
