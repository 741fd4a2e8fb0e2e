using SkiaSharp;

/// <summary>Cursor drawing for sliding along X: a horizontal double arrow.</summary>
internal sealed class SlideXCursorIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKColor color = ForegroundColor();
        DrawLine(0.1f, 0.5f, 0.9f, 0.5f, color, 2f);
        DrawLine(0.1f, 0.5f, 0.3f, 0.3f, color, 2f);
        DrawLine(0.1f, 0.5f, 0.3f, 0.7f, color, 2f);
        DrawLine(0.9f, 0.5f, 0.7f, 0.3f, color, 2f);
        DrawLine(0.9f, 0.5f, 0.7f, 0.7f, color, 2f);
    }
}

/// <summary>Cursor drawing for dropping a part onto the plate: an arrow down onto a line.</summary>
internal sealed class FallCursorIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKColor color = ForegroundColor();
        DrawLine(0.5f, 0.1f, 0.5f, 0.75f, color, 2f);
        DrawLine(0.5f, 0.75f, 0.3f, 0.55f, color, 2f);
        DrawLine(0.5f, 0.75f, 0.7f, 0.55f, color, 2f);
        DrawLine(0.15f, 0.9f, 0.85f, 0.9f, color, 2f);
    }
}

/// <summary>Cursor drawing for moving: arrows to all four sides.</summary>
internal sealed class MoveCursorIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKColor color = ForegroundColor();
        DrawLine(0.1f, 0.5f, 0.9f, 0.5f, color, 2f);
        DrawLine(0.5f, 0.1f, 0.5f, 0.9f, color, 2f);
        DrawLine(0.1f, 0.5f, 0.25f, 0.35f, color, 2f);
        DrawLine(0.1f, 0.5f, 0.25f, 0.65f, color, 2f);
        DrawLine(0.9f, 0.5f, 0.75f, 0.35f, color, 2f);
        DrawLine(0.9f, 0.5f, 0.75f, 0.65f, color, 2f);
        DrawLine(0.5f, 0.1f, 0.35f, 0.25f, color, 2f);
        DrawLine(0.5f, 0.1f, 0.65f, 0.25f, color, 2f);
        DrawLine(0.5f, 0.9f, 0.35f, 0.75f, color, 2f);
        DrawLine(0.5f, 0.9f, 0.65f, 0.75f, color, 2f);
    }
}
