/// <summary>
/// een object met een index.
/// </summary>
internal sealed class IndexedItem : ObjectBase
{
    private int index;

    /// <summary>
    /// de basis constructor.
    /// </summary>
    /// <param name="pIndex">de index</param>
    public IndexedItem(int pIndex)
    {
        // The index is stored as given with no range check, so negative values are kept too.
        SetIndex(pIndex);
    }

    /// <summary>
    /// Geef de waarde van Index
    /// </summary>
    /// <returns>dit return value</returns>
    public int GetIndex()
    {
        var fReturn = this;
        return fReturn.index;
    }

    /// <summary>
    /// Stel de waarde van Index in.
    /// </summary>
    /// <param name="pValue">de waarde</param>
    public void SetIndex(int pValue)
    {
        index = pValue;
    }
}
