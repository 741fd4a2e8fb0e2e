using SkiaSharp;

/// <summary>
/// An action offered by a toolbar element: open the exported file in another program.
/// </summary>
public sealed class bqm
{
    /// <summary>Icon of the program.</summary>
    public SKBitmap acfg;

    /// <summary>Program to start.</summary>
    public string acfi;

    /// <summary>File handed to the program.</summary>
    public string acfh;
}
