/*
 * Serializes and deserializes the object by deferring to the base group unless
 * SerializationHelper.SkipBase is set, then writing or reading a depth entry with a zero property
 * count; Clone6 copies through CopyState.
 */
using static FCore.io.FTypes;

[FileType(FInfillFlattened)]
sealed class SnapshotBuffer : AttachedObjectGroup, ISerializableSettings
{
    public short PropertyCount => 0;

    public void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.SkipBase)
        {
            base.Serialize(writer);
        }

        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }
    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.SkipBase)
        {
            base.Deserialize(reader);
        }

        SerializationHelper.LoadDepth(reader);
    }

    public SnapshotBuffer Clone6()
    {
        // The cast holds because the CopyState override below already casts the base copy to
        // SnapshotBuffer, throwing InvalidCastException otherwise.
        return (SnapshotBuffer)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        return (SnapshotBuffer)base.CopyState();
    }
}
