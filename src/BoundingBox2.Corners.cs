/// <summary>
/// The four bottom corners of the box (at its lowest Z), counter-clockwise from the minimum.
/// </summary>
public sealed partial class BoundingBox2
{
    public Vector3 GetCorner1() => GetMin();

    public Vector3 GetCorner2() => new Vector3(GetMax().X, GetMin().Y, GetMin().Z);

    public Vector3 GetCorner3() => new Vector3(GetMax().X, GetMax().Y, GetMin().Z);

    public Vector3 GetCorner4() => new Vector3(GetMin().X, GetMax().Y, GetMin().Z);
}
