/*
 * Draws two overlapping foreground-colour rectangles and declares a JSON-mapped toggle setting.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

internal sealed class SkiaOverlay : CanvasBase
{
    protected override void DrawCanvas()
    {
        SkiaSharp.SKColor skColor = ForegroundColor();
        // Same 0.6 by 0.8 size, shifted 0.2 along X then Y; the true/false flag differs.
        DrawRectangle(0.2f, 0f, 0.6f, 0.8f, skColor, true, 2f);
        DrawRectangle(0f, 0.2f, 0.6f, 0.8f, skColor, false, 2f);
    }
}
internal sealed class ToggleSetting
{
    /// <summary>
    /// JSON name "type"; others keep their own names.
    /// </summary>
    [JsonPropertyName("type")]
    public string TypeName { get; set; }
    public bool currentvalue { get; set; }
    public bool defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
