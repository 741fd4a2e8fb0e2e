/// <summary>
/// Saves and loads values as JSON with System.Text.Json, using shared options that serialize public
/// fields as well as properties and route DateTime through UnixMillisDateTimeConverter. TrySaveJson
/// creates or overwrites the file and reports any failure only as false. LoadJson returns an
/// OperationResult holding either the value or an error text. That text is the exception message on
/// any failure, or a table message when the JSON yields null.
/// </summary>
internal sealed class JsonFile
{
    public static System.Text.Json.JsonSerializerOptions CreateJsonOptions(bool indented)
    {
        System.Text.Json.JsonSerializerOptions jsonSerializerOptions = new System.Text.Json.JsonSerializerOptions
        {
            Converters = { new UnixMillisDateTimeConverter() },
            IncludeFields = true
        };
        jsonSerializerOptions.WriteIndented = indented;
        return jsonSerializerOptions;
    }

    public static bool TrySaveJson<T>(T value, string path, bool indented)
    {
        try
        {
            using (System.IO.FileStream uTF8Json = System.IO.File.Create(path))
            {
                System.Text.Json.JsonSerializer.Serialize(uTF8Json, value, CreateJsonOptions(indented));
            }
            return true;
        }
        catch (System.Exception)
        {
        }
        return false;
    }

    public static OperationResult<T> LoadJson<T>(string path)
    {
        try
        {
            using (System.IO.FileStream fileStream = System.IO.File.OpenRead(path))
            {
                if (System.Text.Json.JsonSerializer.Deserialize<T>(fileStream, CreateJsonOptions(false)) is T val)
                {
                    return new OperationResult<T>(val);
                }
                return new OperationResult<T>(EncodedStringTable.LookupString(-2032593380));
            }
        }
        catch (System.Exception ex)
        {
            return new OperationResult<T>(ex.Message);
        }
    }
}
