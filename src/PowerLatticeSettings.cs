using SkiaSharp;

/// <summary>
/// Icon of the power lattice command: crossed diagonals between two columns.
/// </summary>
internal sealed class PowerLatticeSettings : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.2f, 0.1f, 0.2f, 0.9f, GetContrastColor(), 2f);
        DrawLine(0.8f, 0.1f, 0.8f, 0.9f, GetContrastColor(), 2f);
        DrawLine(0.2f, 0.1f, 0.8f, 0.5f, GetContrastColor(), 1f);
        DrawLine(0.8f, 0.1f, 0.2f, 0.5f, GetContrastColor(), 1f);
        DrawLine(0.2f, 0.5f, 0.8f, 0.9f, GetContrastColor(), 1f);
        DrawLine(0.8f, 0.5f, 0.2f, 0.9f, GetContrastColor(), 1f);
    }
}
