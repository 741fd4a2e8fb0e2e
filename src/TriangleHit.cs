/// <summary>
/// Result of intersecting two segments A and B: whether they meet, where, at which parameters
/// along each segment, and whether the meeting point is an end point or the segments are collinear.
/// </summary>
public struct TriangleHit
{
    public bool Intersects;
    public bool Collinear;
    public bool AtStartA;
    public bool AtEndA;
    public bool AtStartB;
    public bool AtEndB;
    public float ParameterA;
    public float ParameterB;
    public Vector2F Point;
}
