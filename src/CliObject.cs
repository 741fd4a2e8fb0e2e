using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A part read from a CLI (common layer interface) file: its header lines and its layers of
/// curves (the CurvesDisplay meshes). Its layer thickness is the smallest step between layers.
/// </summary>
public sealed class CliObject : ObjectGroup
{
    private List<string> headerLines = new List<string>();

    public CliObject(string name)
        : base(name)
    {
    }

    public List<string> GetHeaderLines() => headerLines;

    public void SetHeaderLines(List<string> value) => headerLines = (value ?? new List<string>()).Select(line => line.Trim()).ToList();

    /// <summary>
    /// Smallest distance between two layer heights, in microns (as the print profile keeps it);
    /// 0 when there are fewer than two layers.
    /// </summary>
    public float GetLayerThickness()
    {
        List<float> heights = GetLayers().OfType<CurvesDisplay>().SelectMany(curves => curves.GetLayers().Keys).Distinct().OrderBy(z => z).ToList();
        float step = float.MaxValue;
        for (int i = 1; i < heights.Count; i++)
        {
            float dz = heights[i] - heights[i - 1];
            if (dz > 1e-6f && dz < step)
                step = dz;
        }
        return step == float.MaxValue ? 0f : (float)Math.Round(step * 1000f, 1);
    }
}
