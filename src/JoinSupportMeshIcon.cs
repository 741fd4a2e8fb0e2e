using SkiaSharp;

/// <summary>
/// Icon of the join support mesh command: two support columns merged at a plus sign.
/// </summary>
internal sealed class JoinSupportMeshIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.25f, 0.1f, 0.25f, 0.9f, GetContrastColor(), 2f);
        DrawLine(0.75f, 0.1f, 0.75f, 0.9f, GetContrastColor(), 2f);
        DrawPlus(0.5f, 0.5f, GetContrastColor(), 0.3f);
    }
}
