#nullable enable
using System;
using System.Collections.Generic;

/// <summary>
/// Property bag that collects named SkiaSharp bitmaps with captions and tag objects, can be
/// cleared, raises loaded and saved notifications and returns the collected tags as a list.
/// </summary>
public interface IImageExporter : IPropertyBag
{
    void AddImage(string name, SkiaSharp.SKBitmap bitmap, string caption, object tag);
    void Clear();
    void AddLoadedHandler(EventHandler handler);
    void RemoveLoadedHandler(EventHandler handler);
    void AddSavedHandler(EventHandler handler);
    void RemoveSavedHandler(EventHandler handler);
    List<object> GetTags();
}
