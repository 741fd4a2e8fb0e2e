internal sealed partial class LayerGrid
{
    /// <summary>
    /// True when the piece was forced by the user (the clicked piece; set by HoleDetectionJob), as
    /// the orientation optimizer's "forced by the user".
    /// </summary>
    public bool IsClosed;
}
