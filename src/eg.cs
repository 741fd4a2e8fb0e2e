using SkiaSharp;

/// <summary>
/// Icon drawn for attached objects in the tree.
/// </summary>
internal sealed class eg : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawCube(GetBaseColor(), 1f);
    }
}
