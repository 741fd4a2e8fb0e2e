/// <summary>The face normal when an Extents holds a triangle.</summary>
public partial struct Extents
{
    /// <summary>
    /// Unit normal of the triangle in Corners (counter-clockwise winding faces the viewer); a
    /// degenerate triangle gives a zero-length vector normalised as Vector3 does.
    /// </summary>
    public Vector33 Normal => Vector33.Cross(Corners[1] - Corners[0], Corners[2] - Corners[0]).Normalized();
}
