using System;
using System.Globalization;
using System.IO;
using System.Linq;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// The non-linear grayscale output filter: a map of 256 output levels, one per input gray level
/// (first for black, last for white), read from the print profile's NonLinearGrayScaleFilter
/// text (numbers 0-255 separated by commas, semicolons or white space). Vector slice chains carry
/// no gray levels, so Apply leaves them as they are; raster writers map each pixel with Map. The
/// previews show a black-to-white ramp before and after the map.
/// </summary>
internal sealed partial class ProjectState : CorrectionBase
{
    /// <summary>Output level per input level.</summary>
    public float[] Values = Enumerable.Range(0, 256).Select(i => (float)i).ToArray();

    public bool ProfileLoaded;

    public ProjectState()
        : base("Non-linear grayscale filter")
    {
    }

    public ProjectState(PrintProfile printProfile, Machine machine)
        : base("Non-linear grayscale filter")
    {
        if (printProfile != null)
            ProfileLoaded = Parse(printProfile.NonLinearGrayScaleFilter);
    }

    public override void Apply(BuildLayer layer)
    {
    }

    public byte Map(byte level)
    {
        float value = Values[level];
        return (byte)Math.Max(0, Math.Min(255, (int)Math.Round(value)));
    }

    /// <summary>
    /// Name of the filter profile that belongs to a machine file: the file name without folder
    /// and extension.
    /// </summary>
    public string GetProfileName(string machineFilePath)
    {
        return string.IsNullOrEmpty(machineFilePath) ? string.Empty : Path.GetFileNameWithoutExtension(machineFilePath);
    }

    /// <summary>
    /// Loads the map from a file of that name (if it exists) or from the text itself. False
    /// (and the map unchanged) when it does not hold 256 levels.
    /// </summary>
    public bool LoadProfile(string profile)
    {
        if (string.IsNullOrEmpty(profile))
            return false;
        string text = File.Exists(profile) ? File.ReadAllText(profile) : profile;
        return Parse(text);
    }

    private bool Parse(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
            return false;
        string[] parts = text.Split(new[] { ',', ';', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 256)
            return false;
        float[] values = new float[256];
        for (int i = 0; i < 256; i++)
        {
            if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                return false;
        }
        Values = values;
        return true;
    }

    /// <summary>Black-to-white ramp as input.</summary>
    public SKBitmap RenderFirstPreview(int width, int height) => Ramp(width, height, false);

    /// <summary>The same ramp after the map.</summary>
    public SKBitmap RenderSecondPreview(int width, int height) => Ramp(width, height, true);

    private SKBitmap Ramp(int width, int height, bool mapped)
    {
        width = Math.Max(1, width);
        height = Math.Max(1, height);
        SKBitmap bitmap = new SKBitmap(width, height);
        for (int x = 0; x < width; x++)
        {
            byte level = (byte)(width == 1 ? 0 : x * 255 / (width - 1));
            if (mapped)
                level = Map(level);
            SKColor color = new SKColor(level, level, level);
            for (int y = 0; y < height; y++)
                bitmap.SetPixel(x, y, color);
        }
        return bitmap;
    }
}
