using SkiaSharp;

/// <summary>Icon of the paste command: a clipboard board with a sheet laid over it.</summary>
internal sealed class buq : IconDrawer
{
    protected override void OnPaintContent()
    {
        // The board with its clip, then the pasted sheet in front.
        DrawRectangle(0.2f, 0.2f, 0.45f, 0.65f, GetContrastColor(), true, 1f);
        DrawRectangle(0.32f, 0.12f, 0.2f, 0.12f, GetContrastColor(), false, 1f);
        DrawRectangle(0.42f, 0.42f, 0.4f, 0.45f, ColorPalette.GetStrokePaint(), false, 1f);
    }
}
