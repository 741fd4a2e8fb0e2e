/// <summary>
/// An object that writes its own fields to a settings writer and reads them back in the same order.
/// Each class in a hierarchy writes its base part first (unless SerializationHelper skips it), then a
/// depth marker holding PropertyCount, then exactly PropertyCount values.
/// </summary>
public interface ISerializableSettings
{
    /// <summary>
    /// Number of values this class itself writes after its depth marker.
    /// </summary>
    short PropertyCount { get; }

    /// <summary>
    /// Writes the fields, base part first.
    /// </summary>
    void Serialize(SettingsWriter writer);

    /// <summary>
    /// Reads the fields in the order Serialize wrote them.
    /// </summary>
    void Deserialize(IValueReader reader);
}
