#nullable enable
struct PlaneInfo
{
    public bool HasPlane;

    public Vector33 Origin;

    public Vector33 Normal;

    public float Offset;

    /// <summary>
    /// The parameter is ignored; this always builds a value with HasPlane false.
    /// </summary>
    public PlaneInfo(bool empty)
    {
        HasPlane = false;
        Origin = Vector33.Zero;
        Offset = 0f;
        Normal = Vector33.Zero;
    }

    public PlaneInfo(Vector33 origin, Vector33 direction, float offset)
    {
        HasPlane = true;
        Origin = origin;
        // The normal is stored after passing through Normalized, not as given.
        Normal = direction.Normalized();
        Offset = offset;
    }
}
