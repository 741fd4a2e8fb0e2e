/// <summary>Names the crash reporter and nesting panel use for the progress bar.</summary>
internal static class ProgressBarMiscExtensions
{
    /// <summary>Sets the percentage (0..100) shown, keeping the bar's text.</summary>
    public static void SetWidth(this ProgressBar bar, int percent) => bar.SetProgress(bar.Text, percent, 100);

    /// <summary>Shows or hides the bar.</summary>
    public static void __n2372f629bb626197b4661359(this ProgressBar bar, bool visible) => bar.SetVisible(visible);
}
