using SkiaSharp;

/// <summary>
/// Icon of the volume support command: a lattice of columns filling a box.
/// </summary>
internal sealed class VolumeSupportIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.8f, GetContrastColor(), true, 1f);
        DrawLine(0.3f, 0.1f, 0.3f, 0.9f, GetContrastColor(), 1f);
        DrawLine(0.5f, 0.1f, 0.5f, 0.9f, GetContrastColor(), 1f);
        DrawLine(0.7f, 0.1f, 0.7f, 0.9f, GetContrastColor(), 1f);
        DrawLine(0.1f, 0.5f, 0.9f, 0.5f, GetContrastColor(), 1f);
    }
}
