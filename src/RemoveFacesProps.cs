using SkiaSharp;

/// <summary>
/// Icon drawn for removing faces.
/// </summary>
internal sealed class RemoveFacesProps : IconDrawer
{
    public RemoveFacesProps(int size)
        : base(size, nameof(RemoveFacesProps))
    {
    }

    protected override void OnPaintContent()
    {
        DrawHexagonFaces(GetAccentColor(), GetBaseColor(), GetShadeColor());
        DrawLine(0.2f, 0.2f, 0.8f, 0.8f, SKColors.Red, 2f);
    }
}
