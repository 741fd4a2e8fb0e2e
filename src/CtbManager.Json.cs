/*
 * Holds one change-log entry bound to JSON, and any properties not mapped to the four strings are
 * kept in ExtraValues.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

internal sealed class ChangeLogEntry
{
    public string timestamp { get; set; }
    public string operation { get; set; }
    public string user { get; set; }
    public string model { get; set; }

    [JsonExtensionData]
    public Dictionary<string, JsonElement> ExtraValues { get; set; }
}
