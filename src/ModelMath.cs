using System;
using System.Collections.Generic;

/// <summary>Sizes of a print job taken from its parts: height, volume and the layer stack.</summary>
internal static class ModelMath
{
    /// <summary>The highest top (bounding box max Z) of the parts; 0 for none.</summary>
    public static float GetMaxHeight(List<ObjectGroup> parts)
    {
        float height = 0f;
        if (parts == null)
        {
            return height;
        }
        foreach (ObjectGroup part in parts)
        {
            height = Math.Max(height, part.GetPrimaryBounds().GetMax().Z);
        }
        return height;
    }

    /// <summary>Sum of the parts' mesh volumes (children included).</summary>
    public static float GetTotalVolume(List<ObjectGroup> parts)
    {
        float volume = 0f;
        if (parts == null)
        {
            return volume;
        }
        foreach (ObjectGroup part in parts)
        {
            volume += part.GetSourceDepth();
        }
        return volume;
    }

    /// <summary>Layers needed to reach <paramref name="totalHeight"/>: ceil(height / thickness); 0 for
    /// a thickness of 0 or less. For example 10 mm at 0.05 mm gives 200.</summary>
    public static int CountLayers(float layerThickness, float totalHeight)
    {
        if (layerThickness <= 0f || totalHeight <= 0f)
        {
            return 0;
        }
        // The small tolerance keeps 10 / 0.05 at 200 despite float rounding.
        return (int)Math.Ceiling(totalHeight / layerThickness - 1e-4);
    }

    /// <summary>Equal layers from 0 up to <paramref name="maxHeight"/>: layer i is
    /// <paramref name="layerThickness"/> thick and centred at (i + 0.5) * thickness.</summary>
    public static List<Segment2> CreateLayers(float maxHeight, float layerThickness)
    {
        int count = CountLayers(layerThickness, maxHeight);
        List<Segment2> layers = new List<Segment2>(count);
        for (int i = 0; i < count; i++)
        {
            layers.Add(new Segment2(layerThickness, (i + 0.5f) * layerThickness, i));
        }
        return layers;
    }
}
