#nullable enable
using System;
using SkiaSharp;

/// <summary>
/// Container node with children, an optional SkiaSharp bitmap, a color, an enabled flag and an
/// integer size, and a changed notification.
/// </summary>
public interface IImageNode : IContainerItem, IPropertyBag
{
    /// <summary>
    /// AddChild has overloads for property bags and for scene nodes.
    /// </summary>
    void AddChild(IPropertyBag child);
    void AddChild(ISceneNode child);
    SKBitmap? GetImage();
    void SetImage(SKBitmap image);
    SKColor GetColor();
    void SetColor(SKColor color);
    void AddChangedHandler(EventHandler handler);
    void RemoveChangedHandler(EventHandler handler);
    void Clear2();
    bool IsEnabled();
    void SetEnabled(bool enabled);
    SKSizeI GetSize();
}
