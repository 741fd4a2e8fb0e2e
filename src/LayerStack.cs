/*
 * Collects Chunk layers in order and tracks a running bounding box. MinZ and MaxZ are widened by
 * each added layer's Min and Max. The point total is summed on demand from every layer's
 * PointList.
 */
using System;
using System.Collections.Generic;

internal sealed class LayerStack
{

    public Guid Id = Guid.NewGuid();

    private List<Chunk> layers = new List<Chunk>();

    /// <summary>
    /// Starts at double.MaxValue (and MaxZ at MinValue) so the first AddLayer replaces both bounds
    /// with that layer's values; an empty stack keeps these extremes.
    /// </summary>
    public DoublePoint MinZ = new DoublePoint(double.MaxValue);

    public DoublePoint MaxZ = new DoublePoint(double.MinValue);

    public LayerStack() {
    }


    public List<Chunk> GetLayers() {
        return layers;
    }


    public void AddLayer(Chunk layer) {
        MinZ = DoublePoint.Min(MinZ, layer.Min);
        MaxZ = DoublePoint.Max(MaxZ, layer.Max);
        layers.Add(layer);
    }


    public void AddLayers(List<Chunk> newLayers) {
        foreach (Chunk item in newLayers) {
            AddLayer(item);
        }
    }


    public int GetTotalPointCount() {
        int num = 0;
        foreach (Chunk item in layers) {
            num += item.PointList.Count;
        }

        return num;
    }
}
