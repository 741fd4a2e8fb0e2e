/// <summary>Drawing of a box in the model view (ModelView's gray items).</summary>
public sealed partial class BoundingBox2
{
    /// <summary>An empty box: both corners at the origin until the owner sets them.</summary>
    public BoundingBox2()
        : this(Vector3.Zero2, Vector3.Zero2)
    {
    }

    /// <summary>
    /// The scene's part boxes (BoundingBox, from linked copies) as boxes of this kind, same corners.
    /// A null box stays null.
    /// </summary>
    public static implicit operator BoundingBox2(BoundingBox box)
    {
        return box == null ? null : new BoundingBox2(box.Min, box.Max);
    }
}
