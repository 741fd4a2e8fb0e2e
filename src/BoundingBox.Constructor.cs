/// <summary>The empty box the binary readers start from.</summary>
public sealed partial class BoundingBox
{
    /// <summary>
    /// An empty box, inverted like the point-list constructor's start (min at float.MaxValue, max
    /// at float.MinValue), so the first point added sets both ends.
    /// </summary>
    public BoundingBox()
    {
        SetMin(new Vector3(float.MaxValue));
        SetMax(new Vector3(float.MinValue));
    }
}
