/*
 * Loads, lists, deletes and resizes bitmaps by name, and formats a slice format value as text.
 */
#nullable enable
using System.Collections.Generic;
using SkiaSharp;

internal interface IImageStore
{
    /// <summary>
    /// Both LoadImage and ListNames may return null.
    /// </summary>
    SKBitmap? LoadImage(string name);
    List<string>? ListNames(string folder);
    bool HasImage();
    void DeleteImage(string name);
    object ResizeImage(SKBitmap bitmap, int width, int height);
    string FormatSlice(FCore.pelleria.SliceFormat format);
}
