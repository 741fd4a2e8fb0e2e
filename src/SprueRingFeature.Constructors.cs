using FCore.objects;

/// <summary>Creating a sprue ring on a part (the sprue ring page's accept handler).</summary>
internal sealed partial class SprueRingFeature
{
    /// <summary>An empty ring, as the file reader creates it before reading it back.</summary>
    public SprueRingFeature()
    {
    }

    /// <summary>A ring of the part with its own settings; BuildRingGeometry gives it its nodes.</summary>
    public SprueRingFeature(ObjectGroup owner, FSprueRingSettings settings, string name)
        : base(owner, settings, name, false)
    {
    }
}
