public partial class DrawableElement
{
    /// <summary>
    /// For elements read back from a file: active, with a fresh id; name, colour, layer and owner
    /// are filled in by the reader.
    /// </summary>
    protected DrawableElement()
    {
        SetIsActive(true);
        SetItemId(System.Guid.NewGuid());
    }
}
