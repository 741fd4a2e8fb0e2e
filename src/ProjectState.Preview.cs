using System.IO;
using SkiaSharp;

/// <summary>The names the non-linear filter dialog (NonLinearDialog) uses for this filter.</summary>
internal sealed partial class ProjectState
{
    /// <summary>Set once the dialog has loaded a valid map into the filter.</summary>
    public bool IsActive { get; set; }

    /// <summary>Loads the map from a file of that name or from the text (LoadProfile).</summary>
    public bool TryLoad(string profile) => LoadProfile(profile);

    /// <summary>The black-to-white ramp before the map.</summary>
    public SKBitmap RenderIntensity(int width, int height) => RenderFirstPreview(width, height);

    /// <summary>The ramp after the map.</summary>
    public SKBitmap RenderPreview(int width, int height) => RenderSecondPreview(width, height);

    /// <summary>The full path of an existing file; any other text is returned as given.</summary>
    public string ResolvePath(string path)
    {
        if (!string.IsNullOrEmpty(path) && File.Exists(path))
            return Path.GetFullPath(path);
        return path ?? string.Empty;
    }
}
