/// <summary>Names the orientation optimizer uses on a triangle.</summary>
public partial struct Triangle2
{
    /// <summary>The area of the triangle of the three points projected onto the XY plane.</summary>
    public float amln(ref Vector3 a, ref Vector3 b, ref Vector3 c) => ComputeProjectedArea(ref a, ref b, ref c);
}
