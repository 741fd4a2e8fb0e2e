/*
 * Captioned property that holds a single SkiaSharp color and has handlers for change notification.
 */
#nullable enable
using System;
using SkiaSharp;

public interface IColorProperty : ICaptionedItem, IPropertyBag
{
    SKColor GetColor();
    void SetColor(SKColor color);
    void AddChangedHandler(EventHandler handler);
    void RemoveChangedHandler(EventHandler handler);
}
