using System.Text.Json.Serialization;

/// <summary>
/// Description of a model stored in a work archive (read from its JSON info file).
/// </summary>
public sealed class ModelInfo
{
    public string name { get; set; }

    /// <summary>
    /// Archive entry the info was read from (not stored in the JSON).
    /// </summary>
    [JsonIgnore]
    public string SourceEntry { get; set; }
}
