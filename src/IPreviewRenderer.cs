/*
 * Renders a preview bitmap at the requested size, and the result may be null.
 */
#nullable enable
using SkiaSharp;

internal interface IPreviewRenderer
{
    SKBitmap? RenderPreview(int size);
}
