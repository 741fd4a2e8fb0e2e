/// <summary>
/// The names the layer renderers use: Build, Rasterize and Render all decode the renderer's rows
/// into the layer data, and ExposedPixels is the number of nonzero pixels written so far.
/// </summary>
sealed partial class PartitionBuilder
{
	public int ExposedPixels => (int)pixelCount;

	public void Build(ILayerData layer, IMeshOperations primary, IMeshBuffer primaryBuffer, IMeshOperations secondary, IMeshBuffer secondaryBuffer, int layerIndex) => Decode(layer, primary, primaryBuffer, secondary, secondaryBuffer, layerIndex);

	public void Rasterize(ILayerData layer, IMeshOperations primary, IMeshBuffer primaryBuffer, IMeshOperations secondary, IMeshBuffer secondaryBuffer, int layerIndex) => Decode(layer, primary, primaryBuffer, secondary, secondaryBuffer, layerIndex);

	public void Render(ILayerData layer, IMeshOperations primary, IMeshBuffer primaryBuffer, IMeshOperations secondary, IMeshBuffer secondaryBuffer, int layerIndex) => Decode(layer, primary, primaryBuffer, secondary, secondaryBuffer, layerIndex);
}
