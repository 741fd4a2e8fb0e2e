internal sealed partial class LayerGrid
{
    /// <summary>
    /// True when the faces the grid was built from form a closed surface: every edge of them is
    /// shared by exactly two of them (set by HoleDetectionJob).
    /// </summary>
    public bool IsClosed;
}
