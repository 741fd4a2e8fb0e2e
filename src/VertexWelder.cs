/// <summary>
/// Tests on face normals used when welding vertices and finding crease edges.
/// </summary>
public static class VertexWelder
{
    /// <summary>
    /// Cosine of the crease angle: faces whose normals are more than 30 degrees apart meet at a
    /// crease.
    /// </summary>
    public const float CreaseCosine = 0.8660254f;

    /// <summary>
    /// True when the two (unit) normals differ by more than the crease angle.
    /// </summary>
    public static bool NormalsDiffer(ref Vector3 a, ref Vector3 b)
    {
        float dot = a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        return dot < CreaseCosine;
    }

    /// <summary>
    /// True when the edge between faces with these normals is a crease.
    /// </summary>
    public static bool IsCreaseEdge(ref Vector3 a, ref Vector3 b)
    {
        return NormalsDiffer(ref a, ref b);
    }
}
