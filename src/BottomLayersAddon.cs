using FCore.pelleria;

/// <summary>
/// Inkjet: the first InkjetSupportBottomLayers layers become solid support layers under the
/// print (every pixel lit).
/// </summary>
internal sealed class BottomLayersAddon : ExportAddon
{
    private readonly int bottomLayers;

    public BottomLayersAddon(Machine machine, string fileName)
        : base(nameof(BottomLayersAddon), machine, fileName)
    {
        bottomLayers = machine == null ? 0 : machine.InkjetSupportBottomLayers;
    }

    protected internal override void Process(byte[] pixels, int width, int height, int layerIndex)
    {
        if (layerIndex >= bottomLayers || pixels == null)
        {
            return;
        }
        int count = System.Math.Min(pixels.Length, width * height);
        for (int i = 0; i < count; i++)
        {
            pixels[i] = 255;
        }
    }
}
