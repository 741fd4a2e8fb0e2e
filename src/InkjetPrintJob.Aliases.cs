/// <summary>
/// The names the arc-map layers use for the circular inkjet geometry: one radial slice per nozzle,
/// starting at the inner radius, one nozzle pitch apart, with arcs sampled at the pixel width.
/// </summary>
internal sealed partial class InkjetPrintJob
{
    public int SliceCount => NozzleCount;

    public float StartRadius => InnerRadiusMm;

    public float RadiusStep => PixelHeightMm;

    public float Resolution => PixelWidthMm;
}
