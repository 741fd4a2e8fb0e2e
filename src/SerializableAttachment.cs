/// <summary>
/// Support attachment group with zero properties whose serialization only writes and reads depth
/// data through SerializationHelper.
/// </summary>
[FileType(FCore.io.FTypes.FSupport)]
internal sealed class SerializableAttachment : AttachedObjectGroup, ISerializableSettings
{
    public short PropertyCount => 0;

    public void Serialize(SettingsWriter writer)
    {
        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    public void Deserialize(IValueReader reader)
    {
        SerializationHelper.LoadDepth(reader);
    }
}
