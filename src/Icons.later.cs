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

/// <summary>Icon of a shown part in the object tree: an eye (outline with a filled pupil).</summary>
internal sealed class VisibleGlyph : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.8f, GetContrastColor(), true);
        DrawDot(new SKPoint(0.5f, 0.5f), 0.35f, ColorPalette.GetStrokePaint(), false);
    }
}
