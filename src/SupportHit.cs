/// <summary>
/// What the pointer hovers while placing a basic support: the hit Point on the part, the surface
/// Normal there, and the Origin the support stands on (its Z is the build plate level).
/// </summary>
internal sealed class SupportHit
{
    public Vector3 Origin;

    public Vector3 Point;

    public Vector3 Normal;

    public SupportHit(Vector3 origin, Vector3 point, Vector3 normal)
    {
        Origin = origin;
        Point = point;
        Normal = normal;
    }
}
