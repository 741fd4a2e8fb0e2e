/*
 * Slice block header: integer id, version, flags, count, offset, length and reserved, then min,
 * max and origin vectors.
 */
#nullable enable
public struct SliceHeader
{
    public int Id;
    public int Version;
    public int Flags;
    public int Count;
    public int Offset;
    public int Length;
    public int Reserved;
    public Vector3 Min;
    public Vector3 Max;
    public Vector3 Origin;
}
