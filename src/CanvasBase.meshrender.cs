using SkiaSharp;

/// <summary>The drawing helpers under the names the triangle icons use (declaration order of CanvasBase).</summary>
internal partial class CanvasBase
{
    /// <summary>The theme's secondary colour.</summary>
    protected SKColor akes() => SecondaryColor();

    /// <summary>The tick marks along the icon's edge.</summary>
    protected void akey() => DrawTickMarks();
}
