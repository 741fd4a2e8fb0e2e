/// <summary>
/// Where a 2D ray meets a 3D segment seen from above: whether they meet, the point (Z taken along
/// the segment), and the parameters along the segment (0 to 1) and along the ray.
/// </summary>
internal struct SegmentIntersection
{
    public bool Intersects;

    public Vector3 Point;

    public float SegmentParameter;

    public float RayParameter;
}
