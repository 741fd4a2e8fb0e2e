#nullable enable
using SkiaSharp;

/// <summary>
/// Light settings are given by index together with enabled state and intensity.
/// </summary>
public interface IDisplaySettings : IContainerItem, IPropertyBag
{
    void ConfigureLight(int index, bool enabled, float intensity);
    /// <summary>
    /// The palette is passed as a flat float array.
    /// </summary>
    void SetPalette(float[] palette);
    void SetOptions(params object[] options);
    bool IsEnabled();
    void SetEnabled(bool enabled);
    SKColor GetColor();
    void SetColor(SKColor color);
    void SetIndex(int index);
    int GetIndex();
    void SetLevel(int level);
    void Clear();
}
