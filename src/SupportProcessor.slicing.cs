using System.Collections.Generic;

/// <summary>The hook the timeline builder runs once before a step processes the layers.</summary>
internal abstract partial class SupportProcessor
{
    /// <summary>Runs once with all layers before Process is called per layer; nothing unless overridden.</summary>
    public virtual void __n08af5a37b1fadc77ea33ada0(List<Layer> layers)
    {
    }
}
