/*
 * Disposable mapping from one SkiaSharp color to another, with a name.
 */
#nullable enable
using System;
using SkiaSharp;

public interface IColorMapper : IDisposable
{
    SKColor MapColor(SKColor color);
    string GetName();
}
