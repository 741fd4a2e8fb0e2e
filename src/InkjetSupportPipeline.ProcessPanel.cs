/// <summary>The pipeline's per-layer steps on a layer image that the caller already holds.</summary>
internal sealed partial class InkjetSupportPipeline
{
    /// <summary>
    /// The steps HandleFrame runs between reading and writing the layer: support under overhangs,
    /// its pattern, the depth carried to the next lower layer, walls, the gap to the model and the
    /// bucket. Layers must come from the top down, as HandleFrame's callers give them.
    /// </summary>
    public void ProcessPanel(byte[] panel)
    {
        if (panel == null || panel.Length != ScreenWidth * ScreenHeight)
        {
            return;
        }
        if (supportDepthMask == null)
        {
            supportDepthMask = new byte[ScreenWidth * ScreenHeight];
        }
        if (wallMask == null)
        {
            wallMask = new byte[ScreenWidth * ScreenHeight];
        }
        MarkSupportUnderMask(panel);
        ApplySupportPattern(panel);
        UpdateSupportDepth(panel);
        ApplySupportWalls(panel);
        ErodeSupportEdges(panel);
        WriteBucketLayout(panel);
    }
}
