/// <summary>
/// Records one slice's index, a start and end point, and a validity flag.
/// </summary>
public struct PlaneSpan
{
    public int SliceIndex;
    public Vector3 Start;
    public Vector3 End;
    public bool IsValid;

    public PlaneSpan(int sliceIndex, Vector3 start, Vector3 end, bool isValid)
    {
        SliceIndex = sliceIndex;
        End = end;
        Start = start;
        IsValid = isValid;
    }
}
