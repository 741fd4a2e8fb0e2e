internal abstract partial class LayoutElement
{
    private bool shown = true;

    /// <summary>Whether the container draws the element; elements start shown.</summary>
    public bool IsVisible() => shown;

    public void SetVisible(bool value)
    {
        shown = value;
    }
}
