using SkiaSharp;

/// <summary>
/// Icon drawn for shell copies.
/// </summary>
internal sealed class ShellCopyTool : IconDrawer
{
    public ShellCopyTool(int size)
        : base(size, nameof(ShellCopyTool))
    {
    }

    protected override void OnPaintContent()
    {
        DrawOvalOutline(GetContrastColor(), 0.1f, 0.1f, 0.8f, 0.8f, 2f);
        DrawOvalOutline(GetAccentColor(), 0.25f, 0.25f, 0.5f, 0.5f, 1f);
    }
}
