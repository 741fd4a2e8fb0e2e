/// <summary>
/// Holds two corner vectors, an optional range and an index. The index is -1 when none is given.
/// </summary>
internal sealed class SurfacePlacement
{
    private Vector33 m_first;
    private Vector33 m_second;
    /// <summary>
    /// Null means no range was supplied.
    /// </summary>
    private Vector33? m_range;
    private int m_index;

    public SurfacePlacement(Vector33 first, Vector33 second, Vector33? range, int index = -1)
    {
        SetFirst(first);
        SetSecond(second);
        SetIndex(index);
        SetRange(range);
    }

    public Vector33 GetFirst()
    {
        return m_first;
    }

    public void SetFirst(Vector33 value)
    {
        m_first = value;
    }

    public Vector33 GetSecond()
    {
        return m_second;
    }

    public void SetSecond(Vector33 value)
    {
        m_second = value;
    }

    public Vector33? GetRange()
    {
        return m_range;
    }

    public void SetRange(Vector33? value)
    {
        m_range = value;
    }

    public int GetIndex()
    {
        return m_index;
    }

    public void SetIndex(int value)
    {
        m_index = value;
    }
}
