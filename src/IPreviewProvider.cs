/*
 * Disposable holder of a named preview bitmap with an associated Type and a ready flag, plus
 * release and invalidate calls.
 */
#nullable enable
using System;
using SkiaSharp;

public interface IPreviewProvider : IDisposable
{
    string GetName();
    void SetName(string name);
    SKBitmap? GetBitmap();
    void SetBitmap(SKBitmap bitmap);
    Type GetType2();
    void SetType(Type type);
    bool IsReady();
    void SetReady(bool ready);
    void Release();
    void Invalidate();
}
