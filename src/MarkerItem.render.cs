using SkiaSharp;

/// <summary>Drawing of a note marker in the model view (ModelView.notes).</summary>
internal partial class MarkerItem
{
    /// <summary>Draws the marker's sphere at its position and size, tagged with its pick id.</summary>
    public void Draw()
    {
        Drawing2.aaau.DrawMeshWithFlags(kind, GetScale(), GetIsEnabled() ? SKColors.Orange : SKColors.Gray, identifier);
    }
}
