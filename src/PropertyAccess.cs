/*
 * Saves and loads objects as JSON files with System.Text.Json, using options from CreateOptions so
 * the same converter and field handling apply in both directions. Failures come back as return
 * values, either false or an OperationResult holding an error message, rather than as exceptions.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

internal static partial class PropertyAccess
{
    /// <summary>
    /// IncludeFields makes public fields serialize along with properties.
    /// </summary>
    public static JsonSerializerOptions CreateOptions(bool indented)
    {
        JsonSerializerOptions options = new JsonSerializerOptions
        {
            Converters = { new UnixMillisDateTimeConverter() },
            IncludeFields = true,
            WriteIndented = indented
        };
        return options;
    }

    /// <summary>
    /// File.Create overwrites any existing file, and an exception from opening or serializing is
    /// swallowed and returns false.
    /// </summary>
    public static bool Save<T>(T value, string path, bool indented)
    {
        try
        {
            using FileStream fs = File.Create(path);
            JsonSerializer.Serialize(fs, value, CreateOptions(indented));
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static OperationResult<T> Load<T>(string path)
    {
        try
        {
            using FileStream fs = File.Open(path, FileMode.Open);
            T configInfo = JsonSerializer.Deserialize<T>(fs, CreateOptions(false));
            // A JSON null literal deserializes to null for reference types and returns the
            // resource-string error instead of a value.
            if (configInfo != null)
            {
                return new OperationResult<T>(configInfo);
            }
            else
            {
                return new OperationResult<T>(ResourceStrings.GetString(1582301237));
            }
        }
        catch (Exception ex)
        {
            // A missing file and malformed JSON both end here with the exception's message.
            return new OperationResult<T>(ex.Message);
        }
    }
}
