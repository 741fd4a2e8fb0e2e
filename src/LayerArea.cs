/// <summary>A region found on a layer (an island or a large area shown in the layer view).</summary>
public sealed class LayerArea
{
    public int LayerIndex;

    /// <summary>Area in mm².</summary>
    public double Area;
}
