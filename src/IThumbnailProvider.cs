/*
 * Returns an SKBitmap thumbnail for an integer index.
 */
using SkiaSharp;

internal interface IThumbnailProvider
{
    SKBitmap GetThumbnail(int index);
}
