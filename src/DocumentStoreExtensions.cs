/// <summary>Caller names for <see cref="IDocumentStore"/> (the tabbed settings pages).</summary>
internal static class DocumentStoreExtensions
{
    /// <summary>The width the store was given with SetOrder (its control's width), 0 when it is not a control.</summary>
    public static int GetWidth(this IDocumentStore store)
    {
        return store is System.Windows.Forms.Control control ? control.Width : 0;
    }
}
