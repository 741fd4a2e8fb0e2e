/// <summary>
/// Names used by the separating-axis projection callers: IntervalMin is the interval minimum (U),
/// IntervalMax the interval maximum (V).
/// </summary>
internal partial struct TextureCoord
{
    public float IntervalMin
    {
        get { return U; }
        set { U = value; }
    }

    public float IntervalMax
    {
        get { return V; }
        set { V = value; }
    }
}
