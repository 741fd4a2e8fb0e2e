/// <summary>
/// Plain mutable data holder; Index starts at -1 until a caller sets it.
/// </summary>
internal sealed class ShapeParams
{
    public float Size;
    public Vector33 Kind;
    public int Count;
    public int Index = -1;
}
