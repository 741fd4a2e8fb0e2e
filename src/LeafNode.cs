using FCore.io;

/// <summary>
/// Test object of the settings stream: the three values of ObjectSettings plus one value of its
/// own, written after them.
/// </summary>
[CriticalFeature(FTypes.IfTestObj4)]
internal sealed class LeafNode : ObjectSettings
{
    private int leafValue = 4444;

    public int GetLeafValue() => leafValue;

    public new void ReadModel(IValueReader reader)
    {
        base.ReadModel(reader);
        leafValue = reader.ReadInt();
    }

    public new void LoadModel(IValueSetter writer)
    {
        base.LoadModel(writer);
        writer.Assign(leafValue);
    }
}
