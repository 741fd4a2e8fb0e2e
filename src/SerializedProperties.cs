/*
 * Stores two settings components, two integers, a 3-vector and a 4-vector, and writes and reads
 * them as one fixed sequence. Serialize and Deserialize must keep the same order and types,
 * because each read takes the next value from the stream. The base part comes first unless
 * SerializationHelper.SkipBase is set. ApplyDepth and LoadDepth run just before the fields.
 */
using FCore.io;

[FileType(FTypes.IfTestObj2)]
internal sealed class SerializedProperties : SerializableState, ISerializableSettings
{
    private TestSettings primarySettings = new TestSettings();
    private int firstValue = 2;
    private int secondValue = 22;
    private TestSettings secondarySettings = new TestSettings();
    private Vector33 vector3Value = Vector33.One;
    private Vector4 vector4Value = Vector4.One;
    /// <summary>
    /// PropertyCount returns this value and Serialize hands it to ApplyDepth; SetPropertyCount3
    /// changes it, and Deserialize never sets it.
    /// </summary>
    private short propertyCount = 6;

    public SerializedProperties() { }

    private Vector4 GetVector4Value()
    {
        return vector4Value;
    }

    public override short PropertyCount
    { get { return propertyCount; } }

    public void SetPropertyCount3(short count)
    { propertyCount = count; }

    public override void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.SkipBase)
        { base.Serialize(writer); }

        SerializationHelper.ApplyDepth(writer, this.PropertyCount);
        writer.Write(primarySettings);
        writer.Write(firstValue);
        writer.Write(secondValue);
        writer.Write(secondarySettings);
        writer.Write(vector3Value);
        // Written last, so ReadTransform must stay the final read; moving a write on either side
        // shifts every read after it.
        writer.Write(GetVector4Value());
    }

    /// <summary>
    /// Reads the values in the order Serialize writes them, base part first.
    /// </summary>
    public override void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.SkipBase)
        { base.Deserialize(reader); }

        SerializationHelper.LoadDepth(reader);
        primarySettings = reader.ReadComponent<TestSettings>();
        firstValue = reader.ReadInt();
        secondValue = reader.ReadInt();
        secondarySettings = reader.ReadComponent<TestSettings>();
        vector3Value = reader.ReadVertex();
        vector4Value = reader.ReadTransform();
    }
}
