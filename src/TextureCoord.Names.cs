/// <summary>
/// Names used by the separating-axis projection callers: adss is the interval minimum (U),
/// adst the interval maximum (V).
/// </summary>
internal partial struct TextureCoord
{
    public float adss
    {
        get { return U; }
        set { U = value; }
    }

    public float adst
    {
        get { return V; }
        set { V = value; }
    }
}
