/// <summary>The registry names the slice analysis overlay (SliceAnalysisOverlay) reads.</summary>
internal static partial class CommandRegistry
{
    /// <summary>
    /// Showing the analysis: the critical surface preview, the view toggle that shows or hides the
    /// critical build areas (cups, islands, large cross sections) on the parts.
    /// </summary>
    public static CriticalSurfacePreview AnalysisCommand => ViewCommand27;

    /// <summary>The overlay of the analysis results: the same critical surface toggle.</summary>
    public static CriticalSurfacePreview OverlayCommand => ViewCommand27;

    /// <summary>
    /// Automatic analysis while editing: the live intersection toggle, which switches the live
    /// calculation of the print checks on or off (the Print checks command runs them on demand).
    /// </summary>
    public static LiveIntersectionCommand AutoAnalyzeCommand => ViewCommand29;
}
