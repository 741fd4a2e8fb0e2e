/// <summary>The name the platform panel uses for the box's footprint.</summary>
public sealed partial class BoundingBox
{
}
