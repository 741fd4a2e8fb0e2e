using System.Collections.Generic;

/// <summary>The hook the timeline builder runs once before a step processes the layers.</summary>
internal abstract partial class SupportProcessor
{
    /// <summary>Runs once with all layers before Process is called per layer; nothing unless overridden.</summary>
    public virtual void PrepareLayers(List<Layer> layers)
    {
    }
}
