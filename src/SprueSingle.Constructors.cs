using FCore.objects;

/// <summary>Creating a single sprue on a part (the sprue command's pick handler).</summary>
internal sealed partial class SprueSingle
{
    /// <summary>An empty sprue, as the file reader creates it before reading it back.</summary>
    public SprueSingle()
    {
    }

    /// <summary>A sprue of the part with its own settings; AddSprueSegment gives it its rod.</summary>
    public SprueSingle(ObjectGroup owner, FSprueSingleSettings settings, string name)
        : base(owner, settings, name, true)
    {
    }
}
