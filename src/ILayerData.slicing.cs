/// <summary>The name the PNG job uses for the rendered pixels of a layer.</summary>
public static class LayerDataPixelExtensions
{
    public static byte[] __n5caed46f5e195050899b1489(this ILayerData data) => data.GetData();
}
