/*
 * JSON-bound position in millimetres, read from "x_mm" and "y_mm"; any other properties are
 * collected in ExtraValues and written back on serialization.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

internal sealed class PositionData {

    private float xMm;
    private float yMm;
    private Dictionary<string, JsonElement> extraValues;
    [JsonPropertyName("x_mm")]
    public float XMm { get => xMm; set => xMm = value; }
    [JsonPropertyName("y_mm")]
    public float YMm { get => yMm; set => yMm = value; }
    [JsonExtensionData]
    public Dictionary<string, JsonElement> ExtraValues { get => extraValues; set => extraValues = value; }
}
