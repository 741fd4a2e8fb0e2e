/// <summary>
/// A mutable pair of integer width and height; as a struct, copies never share later setter
/// changes.
/// </summary>
internal struct LayerSize
{
    private int width;

    private int height;

    /// <summary>
    /// index1 becomes the width and index2 the height.
    /// </summary>
    public LayerSize(int index1, int index2)
    {
        SetWidth(index1);
        SetHeight(index2);
    }

    public readonly int GetWidth()
    {
        return width;
    }

    public void SetWidth(int index)
    {
        width = index;
    }

    public readonly int GetHeight()
    {
        return height;
    }

    public void SetHeight(int index)
    {
        height = index;
    }
}
