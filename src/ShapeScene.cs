using SkiaSharp;

/// <summary>
/// Icon drawn for transparent view.
/// </summary>
internal sealed class ShapeScene : IconDrawer
{
    public ShapeScene(int size)
        : base(size, nameof(ShapeScene))
    {
    }

    protected override void OnPaintContent()
    {
        DrawCube(GetAccentColor(), 1f);
        DrawDotGrid(GetContrastColor(), 1f);
    }
}
