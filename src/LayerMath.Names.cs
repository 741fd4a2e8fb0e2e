using System.Collections.Generic;
using FCore.objects;

/// <summary>LayerMath under the names its callers use.</summary>
internal static partial class LayerMath
{
    /// <summary>How many layers of the thickness fill the height (the height rounded to the nearest layer boundary).</summary>
    public static int GetLayerCount(float layerHeight, float height) => ComputeLayerIndex(layerHeight, height);

    /// <summary>The layer boundary nearest to z.</summary>
    public static int GetLayerIndex(float z, float layerHeight) => ComputeLayerIndex(layerHeight, z);

    public static float GetModelHeight(RenderContext model) => GetSingleObjectHeight(model);

    public static float GetBounds(List<RenderContext> models) => GetMaxHeight(models);

    public static float PartBoundsMm(List<RenderContext> models) => GetMaxHeight(models);

    public static List<BatchItem> CreateLayerHeights(float height, float layerHeight) => CreateLayers(height, layerHeight);

    public static List<BatchItem> RoundXYThickness(float height, float layerHeight) => CreateLayers(height, layerHeight);
}
