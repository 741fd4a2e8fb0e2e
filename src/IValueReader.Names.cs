/// <summary>
/// Caller names used by the ReadModel methods; each forwards to the ReadModel-side reader member
/// of the same type.
/// </summary>
public static class IValueReaderNames
{
    public static bool ReadBoolean(this IValueReader reader) => reader.ReadBool();

    public static System.Guid ReadGuidValue(this IValueReader reader) => reader.ReadGuid();

    public static float ReadSingle(this IValueReader reader) => reader.ReadFloat();

    public static List<int> ReadInt32List(this IValueReader reader) => reader.ReadIntList();

    public static List<System.Guid> ReadGuidValues(this IValueReader reader) => reader.ReadGuidList();
}
