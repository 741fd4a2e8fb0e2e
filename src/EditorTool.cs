/// <summary>
/// Draws a large DodgerBlue dot at the canvas centre and a white resource-string label.
/// </summary>
internal sealed class EditorTool : CanvasBase
{
    protected override void DrawCanvas() 
    {
        DrawDot( new SkiaSharp.SKPoint(.5f, .5f),.9f, SkiaSharp.SKColors.DodgerBlue, true);
        DrawLabel(SkiaSharp.SKColors.White,ResourceStrings.GetString( 1582503830),.35f, .14f, 1.1f, true);
    }
}
