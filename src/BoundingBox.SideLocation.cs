/// <summary>The anchor point name the pixel alignment uses on a linked copy's box.</summary>
public sealed partial class BoundingBox
{
    public Vector3 GetAnchorPoint(BoundingBoxSideLocation location) => ((BoundingBox2)this).GetAnchor(location);
}
