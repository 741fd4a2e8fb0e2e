/// <summary>The name the PNG job uses for the rendered pixels of a layer.</summary>
public static class LayerDataPixelExtensions
{
    public static byte[] GetPixels(this ILayerData data) => data.GetData();
}
