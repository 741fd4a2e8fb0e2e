/// <summary>
/// Dot products taking their vectors by reference, as the mesh and cone code calls them (same
/// result as the by-value forms).
/// </summary>
public partial struct Vector3
{
    public static float Dot(ref Vector3 a, ref Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

    public static float DotProduct(ref Vector3 a, ref Vector3 b) { return Dot(ref a, ref b); }

    public static float asyt(ref Vector3 a, ref Vector3 b) { return Dot(ref a, ref b); }
}
