using FCore.pelleria;

/// <summary>
/// The names other parts of the program use for members of <see cref="BoundingBox"/>.
/// </summary>
public sealed partial class BoundingBox
{
    public Vector3 GetMinimum() => GetMin();
    public Vector3 GetSideAnchor(BoundingBoxSideLocation location) => GetAnchor(location);

    /// <summary>Scales the box about <paramref name="center"/> by the given factors, keeping min below max.</summary>
    public void ScaleAbout(float x, float y, float z, Vector3 center)
    {
        Vector3 low = GetMin(), high = GetMax();
        Vector3 a = new Vector3(center.X + (low.X - center.X) * x, center.Y + (low.Y - center.Y) * y, center.Z + (low.Z - center.Z) * z);
        Vector3 b = new Vector3(center.X + (high.X - center.X) * x, center.Y + (high.Y - center.Y) * y, center.Z + (high.Z - center.Z) * z);
        SetMin(Vector3.ComponentMin(a, b));
        SetMax(Vector3.ComponentMax(a, b));
    }
}
