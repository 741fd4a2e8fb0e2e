/// <summary>Names the orientation optimizer uses on a triangle.</summary>
public partial struct Triangle2
{
    /// <summary>The area of the triangle of the three points projected onto the XY plane.</summary>
    public float ComputeXYArea(ref Vector3 a, ref Vector3 b, ref Vector3 c) => ComputeProjectedArea(ref a, ref b, ref c);
}

/// <summary>The normal as the tube builder (Gallaren.cs) asks for it.</summary>
public partial struct Triangle2
{
    /// <summary>Computes the unit normal of the triangle from the vertex positions.</summary>
    public void ComputeNormal(Vector3[] points, out Vector3 normal) => normal = ComputeNormal(points);
}
