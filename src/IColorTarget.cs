/*
 * A bindable, persistable control that holds an SKColor and takes handlers for changes to that
 * color.
 */
using SkiaSharp;
using System;

public interface IColorTarget : IBindableControl, IPersistable
{
    SKColor GetColor();
    void SetColor(SKColor color);
    void AddColorChanged(EventHandler handler);
    void RemoveColorChanged(EventHandler handler);
}
