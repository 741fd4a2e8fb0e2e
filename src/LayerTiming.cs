using System.Text.Json.Serialization;
using FCore.pelleria;

/// <summary>
/// Timing entry of an Anycubic zip job (JSON): layer height, estimated print time and the
/// exposure times of normal and bottom layers.
/// </summary>
internal sealed class LayerTiming
{
    public LayerTiming()
    {
    }

    /// <summary>layerHeight in mm, printSeconds the estimated print time.</summary>
    public LayerTiming(PrintProfile profile, float layerHeight, float printSeconds)
    {
        LayerHeight = layerHeight;
        PrintTime = printSeconds;
        if (profile != null)
        {
            ExposureTime = profile.ExposureTime / 1000f;
            BottomExposureTime = profile.ExposureTimeBottom / 1000f;
            BottomLayers = profile.ExposureNrOfBottomLayers;
            OffTime = profile.ExposureOffTimeBetweenLayers / 1000f;
        }
    }

    [JsonPropertyName("version")]
    public string Version { get; set; } = "2.0.0";

    /// <summary>Layer height (mm).</summary>
    [JsonPropertyName("layer_height")]
    public float LayerHeight { get; set; }

    /// <summary>Estimated print time (s).</summary>
    [JsonPropertyName("print_time")]
    public float PrintTime { get; set; }

    /// <summary>Exposure of a normal layer (s).</summary>
    [JsonPropertyName("exposure_time")]
    public float ExposureTime { get; set; }

    /// <summary>Exposure of a bottom layer (s).</summary>
    [JsonPropertyName("bottom_exposure_time")]
    public float BottomExposureTime { get; set; }

    [JsonPropertyName("bottom_layers")]
    public int BottomLayers { get; set; }

    /// <summary>Light-off time between layers (s).</summary>
    [JsonPropertyName("off_time")]
    public float OffTime { get; set; }
}
