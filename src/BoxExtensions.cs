/// <summary>
/// The box members under the names the scene layer calls: vnl/vnj the min/max corner, vno the
/// centre, vnp the size, vnr..vnu the four bottom corners going round (min X min Y, max X min Y,
/// max X max Y, min X max Y), voj the overlap test.
/// </summary>
internal static class BoxExtensions
{
    public static Vector3 MinCorner(this BoundingBox2 box) => box.GetMin();

    public static Vector3 MaxCorner(this BoundingBox2 box) => box.GetMax();

    public static Vector3 GetSize(this BoundingBox2 box) => box.GetMax() - box.GetMin();

    public static Vector3 Dimensions(this BoundingBox2 box) => box.GetSize();

    public static Vector3 GetCenter(this BoundingBox2 box) => (box.GetMin() + box.GetMax()) / 2f;

    public static Vector3 GetCenterPoint(this BoundingBox2 box) => box.GetCenter();

    public static Vector3 MidPoint(this BoundingBox2 box) => box.GetCenter();

    public static Vector3 MinXMinYCorner(this BoundingBox2 box) => new Vector3(box.GetMin().X, box.GetMin().Y, box.GetMin().Z);

    public static Vector3 MaxXMinYCorner(this BoundingBox2 box) => new Vector3(box.GetMax().X, box.GetMin().Y, box.GetMin().Z);

    public static Vector3 MaxXMaxYCorner(this BoundingBox2 box) => new Vector3(box.GetMax().X, box.GetMax().Y, box.GetMin().Z);

    public static Vector3 MinXMaxYCorner(this BoundingBox2 box) => new Vector3(box.GetMin().X, box.GetMax().Y, box.GetMin().Z);

    /// <summary>True when the two boxes overlap.</summary>
    public static bool Overlaps(this BoundingBox2 box, BoundingBox2 other) => box.Intersects(other);

    /// <summary>Grows the box so that it also holds the other box.</summary>
    public static void Include(this BoundingBox2 box, BoundingBox2 other)
    {
        if (other == null)
            return;
        Vector3 a = box.GetMin(), b = box.GetMax(), c = other.GetMin(), d = other.GetMax();
        box.SetMin(new Vector3(System.Math.Min(a.X, c.X), System.Math.Min(a.Y, c.Y), System.Math.Min(a.Z, c.Z)));
        box.SetMax(new Vector3(System.Math.Max(b.X, d.X), System.Math.Max(b.Y, d.Y), System.Math.Max(b.Z, d.Z)));
    }

    public static BoundingBox2 Copy(this BoundingBox2 box) => new BoundingBox2(box.GetMin(), box.GetMax());

    /// <summary>Moves the box with the matrix: the new box holds the eight transformed corners.</summary>
    public static void Transform(this BoundingBox2 box, Matrix4 matrix)
    {
        Vector3 min = box.GetMin();
        Vector3 max = box.GetMax();
        var low = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        var high = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        for (int i = 0; i < 8; i++)
        {
            var corner = new Vector3((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z);
            Vector3 p = Vector3.TransformPosition(corner, matrix);
            low = new Vector3(System.Math.Min(low.X, p.X), System.Math.Min(low.Y, p.Y), System.Math.Min(low.Z, p.Z));
            high = new Vector3(System.Math.Max(high.X, p.X), System.Math.Max(high.Y, p.Y), System.Math.Max(high.Z, p.Z));
        }
        box.SetMin(low);
        box.SetMax(high);
    }

    public static Vector3 MinCorner(this BoundingBox box) => box.GetMin();

    public static Vector3 MaxCorner(this BoundingBox box) => box.GetMax();

    public static Vector3 Dimensions(this BoundingBox box) => box.GetMax() - box.GetMin();

    public static Vector3 MidPoint(this BoundingBox box) => (box.GetMin() + box.GetMax()) / 2f;
}
