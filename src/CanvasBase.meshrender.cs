using SkiaSharp;

/// <summary>The drawing helpers under the names the triangle icons use (declaration order of CanvasBase).</summary>
internal partial class CanvasBase
{
}
