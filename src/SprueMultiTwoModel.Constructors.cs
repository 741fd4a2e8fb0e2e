using FCore.objects;

/// <summary>Creating a multi-point sprue on a part (the sprue command's accept handler in MachineSaveCommand.cs).</summary>
internal sealed partial class SprueMultiTwoModel
{
    /// <summary>An empty sprue, as the file reader creates it before reading it back.</summary>
    public SprueMultiTwoModel()
    {
    }

    /// <summary>A sprue of the part with its own settings; BuildGeometry gives it its branches.</summary>
    public SprueMultiTwoModel(ObjectGroup owner, FSprueMulti2Settings settings, string name)
        : base(owner, settings, name, false)
    {
    }
}
