/// <summary>
/// Draws two parallel lines, three units wide, in the foreground color.
/// </summary>
sealed class EmptyCanvas3d : CanvasBase
{
    protected override void DrawContent()
    {
        DrawLine(0.3f, 0.2f, 0.3f, 0.8f, ForegroundColor(), 3f);
        DrawLine(0.7f, 0.2f, 0.7f, 0.8f, ForegroundColor(), 3f);
    }
}
