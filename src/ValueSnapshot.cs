/// <summary>
/// Holds a minimum position, an offset and two indices. Reset sets the minima to int.MaxValue and
/// both indices to -1, so any other coordinate compares lower. CopyFrom copies every field, while
/// CopyIndices copies only the two indices. HasChanged is true when (x, y) differs from this
/// snapshot's minima or when either index differs from the other snapshot's; the offsets are never
/// compared.
/// </summary>
internal struct ValueSnapshot
{
    public int MinX;
    public int MinY;
    public int OffsetX;
    public int OffsetY;
    public int IndexA;
    public int IndexB;

    public void Reset()
    {
        MinX = int.MaxValue;
        MinY = int.MaxValue;
        OffsetX = 0;
        OffsetY = 0;
        IndexA = -1;
        IndexB = -1;
    }

    public void CopyFrom(ValueSnapshot other)
    {
        MinX = other.MinX;
        MinY = other.MinY;
        OffsetX = other.OffsetX;
        OffsetY = other.OffsetY;
        IndexA = other.IndexA;
        IndexB = other.IndexB;
    }

    public void CopyIndices(ValueSnapshot other)
    {
        IndexA = other.IndexA;
        IndexB = other.IndexB;
    }

    public bool HasChanged(int x, int y, ValueSnapshot other)
    {
        ValueSnapshot current = this;
        int deltaX = x - current.MinX;
        int deltaY = y - current.MinY;
        int deltaA = current.IndexA - other.IndexA;
        int deltaB = current.IndexB - other.IndexB;
        return deltaX != 0 || deltaY != 0 || deltaA != 0 || deltaB != 0;
    }
}
