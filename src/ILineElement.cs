using System.Drawing;
using SkiaSharp;

/// <summary>
/// A coloured separator line of a settings page (SeparatorLine implements it under the name ILineElement).
/// </summary>
public interface ILineElement : IPersistable
{
    Color GetLineColor();

    void SetLineColor(Color color);

    SKColor GetSkColor();

    void SetSkColor(SKColor color);
}
