/*
 * Result of a point query: position, hit flag, score and weight.
 */
#nullable enable
internal struct PointHit
{
    public Vector3 Position;
    public bool IsHit;
    public float Score;
    public float Weight;
}
