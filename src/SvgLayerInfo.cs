/// <summary>
/// One layer of an SVG export: it keeps the layer's number, height, thickness and the name of
/// the SVG file written for it, and holds no image data.
/// </summary>
internal sealed class SvgLayerInfo : Layer
{
    public SvgLayerInfo(int index, float z, float thickness, string filename = null) : base(index, z, thickness, filename)
    {
    }

    public void SetLayerFile(string filename) => Filename = filename;

    public override long GetMemorySize()
    {
        return 0L;
    }

    public override void Dispose()
    {
    }
}
