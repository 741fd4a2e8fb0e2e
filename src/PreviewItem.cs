/*
 * Thumbnail bitmap with a title and a description, all of them nullable.
 */
#nullable enable
using SkiaSharp;

public sealed class PreviewItem
{
    public SKBitmap? Thumbnail;
    public string? Title;
    public string? Description;
}
