using System.Diagnostics;
using FCore.pelleria;

/// <summary>
/// The non-linear grayscale output step on layer images: each pixel's gray level is replaced by
/// the profile's level for it (the map ProjectState reads from NonLinearGrayScaleFilter).
/// </summary>
internal sealed class GrayScaleFilter : ExposureInfo
{
    private readonly ProjectState map;

    public GrayScaleFilter(PrintProfile profile, Machine machine)
        : base("Non-linear grayscale filter", true)
    {
        map = new ProjectState(profile, machine);
    }

    public override void ApplyEffect(byte[] bitMap, int layer) => MapLevels(bitMap);

    public override void FillRow(byte[] bytes, int row, int layer) => MapLevels(bytes);

    private void MapLevels(byte[] pixels)
    {
        if (!map.ProfileLoaded)
        {
            return;
        }
        Stopwatch watch = StartTiming();
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = map.Map(pixels[i]);
        }
        StopTiming(watch);
    }
}
