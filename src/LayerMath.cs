/*
 * Maps heights to layer indices, builds a list of layers and finds the height range of a set of
 * models from their bounding boxes. ComputeLayerIndex counts layer boundaries with rounding, and
 * LastLayerIndex and CreateLayers are built on it. GetSingleObjectHeight wraps GetMaxHeight for
 * one model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal static partial class LayerMath
{
    public static int ComputeLayerIndex(float layerHeight, float z)
    {
        // Rounds to the nearest boundary: with layerHeight 0.5, z 1.3 gives floor(1.55 / 0.5) = 3,
        // while z 1.2 gives floor(2.9) = 2.
        return (int)Math.Floor((z + 0.5 * layerHeight) / layerHeight);
    }

    public static int LastLayerIndex(float height, float layerHeight)
    {
        int index = ComputeLayerIndex(layerHeight, height) - 1;
        // Clamps to 0, so a height under half a layer still yields layer 0 rather than -1.
        if (index < 0)
        {
            index = 0;
        }
        return index;
    }

    public static float GetMaxHeight(List<RenderContext> models)
    {
        float maxHeight = float.MinValue;
        // With no models and no supports loaded, the machine's build height SizeZ is used.
        if (AppSettings.LoadedModels.Count == 0 && AppSettings.SupportObjects.Count == 0)
        {
            maxHeight = AppSettings.GetSelectedMachine().SizeZ;
        }
        else
        {
            foreach (RenderContext model in models.Where(m => m.Visible))
            {
                // Boxes are built on demand before their top is read.
                if (model.GetSecondaryBox() == null)
                {
                    model.RefreshBoxes();
                }
                Vector3 top = model.GetSecondaryBox().GetMax();
                if (top.Height > maxHeight)
                {
                    maxHeight = top.Height;
                }
            }
        }
        // Also falls back to SizeZ when no visible model reaches above 0, including when every
        // model is hidden and the value is still float.MinValue.
        if (maxHeight <= 0f)
        {
            maxHeight = AppSettings.GetSelectedMachine().SizeZ;
        }
        return maxHeight;
    }

    public static float GetMinHeight(List<RenderContext> models)
    {
        float minHeight = float.MaxValue;
        foreach (RenderContext model in models)
        {
            minHeight = Math.Min(minHeight, model.GetPrimaryBox().GetMinimum().Height);
        }
        // An empty list leaves the start value, which is reported as 0.
        if (minHeight.Equals(float.MaxValue))
        {
            return 0f;
        }
        return minHeight;
    }

    public static float GetSingleObjectHeight(RenderContext model)
    {
        List<RenderContext> models = new List<RenderContext>();
        models.Add(model);
        return GetMaxHeight(models);
    }

    public static List<BatchItem> CreateLayers(float height, float layerHeight)
    {
        int count = ComputeLayerIndex(layerHeight, height);
        List<BatchItem> layers = new List<BatchItem>();
        float halfLayer = 0.5f * layerHeight;
        for (int i = 0; i < count; i++)
        {
            // Each layer sits at the middle of its slab: height 1.3 with layerHeight 0.5 gives 3
            // layers at 0.25, 0.75 and 1.25.
            BatchItem layer = new BatchItem(layerHeight, i * layerHeight + halfLayer, i);
            layers.Add(layer);
        }
        return layers;
    }
}
