/// <summary>
/// The by-reference dot product under the name the mesh code calls it (same result as Dot).
/// </summary>
public partial struct Vector3
{
    public static float DotProduct(ref Vector3 a, ref Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
}
