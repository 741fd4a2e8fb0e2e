using FCore.pelleria;

/// <summary>
/// Inkjet supports built in the pixel stage of a DataOptions job: each layer image goes through
/// the InkjetSupportPipeline steps (the PrintJob copy runs the pipeline itself as a ScreenProcessor).
/// </summary>
internal sealed class InkjetSupportAddon : ExportAddon
{
    private readonly InkjetSupportPipeline pipeline;

    public InkjetSupportAddon(Machine machine, string fileName)
        : base(nameof(InkjetSupportAddon), machine, fileName)
    {
        pipeline = new InkjetSupportPipeline(machine, fileName);
    }

    protected internal override void Process(byte[] pixels, int width, int height, int layerIndex)
    {
        lock (pipeline)
        {
            pipeline.ProcessPanel(pixels);
        }
    }
}
