/// <summary>
/// The empty box meshes start with: inverted, min at float.MaxValue and max at float.MinValue, so
/// the first point added sets both ends.
/// </summary>
public sealed partial class BoundingBox2
{
    public BoundingBox2() : this(new Vector3(float.MaxValue), new Vector3(float.MinValue))
    {
    }
}

public sealed partial class BoundingBox2
{
    /// <summary>A copy of the box, typed as a box (the base Clone returns a VisitorBase).</summary>
    public new BoundingBox2 Clone() => (BoundingBox2)base.Clone();
}
