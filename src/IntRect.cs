/// <summary>
/// Integer rectangle by its four edges. Normalize swaps edges so that Left &lt;= Right and Top
/// &lt;= Bottom, changing this instance and returning a copy; (5,0,1,3) becomes (1,0,5,3).
/// </summary>
internal struct IntRect
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    public IntRect(int left, int top, int right, int bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    public IntRect Normalize()
    {
        int swap;
        if (Left > Right)
        {
            swap = Left;
            Left = Right;
            Right = swap;
        }
        if (Top > Bottom)
        {
            swap = Top;
            Top = Bottom;
            Bottom = swap;
        }
        return this;
    }
}
