/// <summary>The name the platform panel uses for the box's footprint.</summary>
public sealed partial class BoundingBox
{
    /// <summary>The bottom rectangle (XY footprint) of the box.</summary>
    public Placement abjy() => GetBottomRectangle();
}
