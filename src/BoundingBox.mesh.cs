/// <summary>
/// The empty box of the merged copy (BoundingBox.cs): it starts inverted, min at float.MaxValue and
/// max at float.MinValue, so the first point added sets both ends.
/// </summary>
public sealed partial class BoundingBox
{
    public BoundingBox()
    {
        SetMin(new Vector3(float.MaxValue));
        SetMax(new Vector3(float.MinValue));
    }
}
