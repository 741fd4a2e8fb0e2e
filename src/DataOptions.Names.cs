using FCore.objects;

/// <summary>Caller names for the exporter's layers, counts, parts and id.</summary>
public abstract partial class DataOptions
{
    public List<Layer> Layers { get => Slices; set => Slices = value; }

    public int LayerCount { get => SliceCount; set => SliceCount = value; }

    public List<RenderContext> Objects => Parts;

    public void SetLayers(List<Layer> layers) => ApplyLayers(layers);

    public Guid LayerId() => GetJobId();
}
