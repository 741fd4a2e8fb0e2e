using System.Diagnostics;

/// <summary>
/// The calibration step of one slice (LayerFadeRenderer does it for the PrintJob copy): lit pixels
/// of layers whose centre height lies in the start..end range dim from 255 towards 127, others
/// go to full brightness.
/// </summary>
internal sealed class CalibrationFilter : ExposureInfo
{
    private readonly LayerFadeRenderer fade;

    public CalibrationFilter(float start, float end, float layerThickness)
        : base(LocalizedStrings.ResourceText062(), true)
    {
        fade = new LayerFadeRenderer(start, end, layerThickness);
    }

    public override void ApplyEffect(byte[] bitMap, int layer)
    {
        Stopwatch watch = StartTiming();
        fade.WriteBytes(bitMap, layer);
        StopTiming(watch);
    }

    public override void FillRow(byte[] bytes, int row, int layer)
    {
        Stopwatch watch = StartTiming();
        fade.WriteBytesRange(bytes, row, layer);
        StopTiming(watch);
    }
}
