using System.Text.Json;

/// <summary>
/// Names used by callers for the existing JSON helpers.
/// </summary>
internal static partial class PropertyAccess
{
    public static JsonSerializerOptions GetJsonOptions(bool indented)
    {
        return CreateOptions(indented);
    }

    public static JsonSerializerOptions GetJsonSerializerOptions(bool indented)
    {
        return CreateOptions(indented);
    }

    public static bool WriteJson<T>(T value, string path, bool indented)
    {
        return Save(value, path, indented);
    }

    public static bool WriteToJsonFile<T>(T value, string path, bool indented)
    {
        return Save(value, path, indented);
    }
}
