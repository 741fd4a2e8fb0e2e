/// <summary>
/// Caller names used by the ReadModel methods; each forwards to the ReadModel-side reader member
/// of the same type.
/// </summary>
public static class IValueReaderNames
{
    public static bool __n0e3bccf5d6670b1add5b4606(this IValueReader reader) => reader.ReadBool();

    public static System.Guid __nf11d617789736c6baee2d3a4(this IValueReader reader) => reader.ReadGuid();

    public static float __naba042aa4640b5ce46f74d5f(this IValueReader reader) => reader.ReadFloat();

    public static List<int> __nb3edbce53db0b7f56c9d2a9a(this IValueReader reader) => reader.ReadIntList();

    public static List<System.Guid> __ne4aaea1a34a11ef260add08b(this IValueReader reader) => reader.ReadGuidList();
}
