/// <summary>
/// Names used by the segment/circle intersection callers: Count is the number of hits (index),
/// Start the first hit point (normU).
/// </summary>
internal partial struct Keyframe
{
    public int Count
    {
        get { return index; }
        set { index = value; }
    }

    public DoublePoint Start
    {
        get { return normU; }
        set { normU = value; }
    }
}
