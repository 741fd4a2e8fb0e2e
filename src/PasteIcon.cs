using SkiaSharp;

/// <summary>Icon of the paste command: a clipboard board with a sheet laid over it.</summary>
internal sealed class PasteIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        // The board with its clip, then the pasted sheet in front.
        DrawRectangle(0.2f, 0.2f, 0.45f, 0.65f, GetContrastColor(), true, 1f);
        DrawRectangle(0.32f, 0.12f, 0.2f, 0.12f, GetContrastColor(), false, 1f);
        DrawRectangle(0.42f, 0.42f, 0.4f, 0.45f, ColorPalette.GetStrokePaint(), false, 1f);
    }
}

/// <summary>Icon of the support dimensions command: a support seen from the side (tip, trunk, base).</summary>
internal sealed class SupportDimensionsIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Tip cone at the top, the trunk down the middle, the base plate at the bottom.
        DrawLine(0.5f, 0.1f, 0.5f, 0.25f, GetContrastColor(), 1f);
        DrawRectangle(0.44f, 0.25f, 0.12f, 0.5f, GetContrastColor(), false, 1f);
        DrawRectangle(0.25f, 0.75f, 0.5f, 0.12f, ColorPalette.GetStrokePaint(), false, 1f);
    }
}
