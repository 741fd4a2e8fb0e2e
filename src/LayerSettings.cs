/// <summary>
/// Holds one layer's settings under snake_case JSON names. The constructor sets only the index,
/// lift speed and lift height, taking the bottom-layer lift values from the print profile for early
/// layers. Exposure time, minimum height and thickness stay 0 until their setters run. The
/// JsonIgnore aliases read and write the same fields as the JSON properties, so ZPosition and
/// LayerMinHeight are always equal.
/// </summary>
internal sealed class LayerSettings
{                 
    float exposure_time;
    uint layer_index;
    float layer_minheight;
    float layer_thickness;
    float zup_height;
    float zup_speed;
    public LayerSettings(FCore.pelleria.Machine machineSettings, FCore.pelleria.PrintProfile printProfile, int layer_index)
    {
        this.layer_index = (uint)layer_index;
        // The profile speed is divided by 60, so 180 becomes 3.
        zup_speed = printProfile.ZLiftSpeed / 60.0f;
        // With ExposureNrOfBottomLayers at 3, layers 0 to 2 take the bottom speed and height, and
        // layer 3 onward keeps the normal values.
        if (layer_index < printProfile.ExposureNrOfBottomLayers)
        {
            zup_speed = printProfile.ZLiftSpeedBottom / 60.0f;
        }
        zup_height = printProfile.ZLiftDistance;
        // This is the same bottom-layer test as above, now choosing the lift distance instead of
        // the speed.
        if (layer_index < printProfile.ExposureNrOfBottomLayers)
        {
            zup_height = printProfile.ZLiftDistanceBottom;
        }

    }

    [System.Text.Json.Serialization.JsonPropertyName("exposure_time")]
    public float ExposureTime { get => exposure_time; set => exposure_time = value; }
    [System.Text.Json.Serialization.JsonPropertyName("layer_index")]
    public uint LayerIndex { get => layer_index; set => layer_index = value; }
    [System.Text.Json.Serialization.JsonPropertyName("layer_minheight")]
    public float LayerMinHeight { get => layer_minheight; set => layer_minheight = value; }
    [System.Text.Json.Serialization.JsonPropertyName("layer_thickness")]
    public float LayerThickness { get => layer_thickness; set => layer_thickness = value; }
    [System.Text.Json.Serialization.JsonPropertyName("zup_height")]
    public float ZUpHeight { get => zup_height; set => zup_height = value; }
    [System.Text.Json.Serialization.JsonPropertyName("zup_speed")]
    public float ZUpSpeed { get => zup_speed; set => zup_speed = value; }

    // The names the Anycubic zip job uses: the layer's bottom, thickness and lift.
    [System.Text.Json.Serialization.JsonIgnore]
    public float ZPosition { get => layer_minheight; set => layer_minheight = value; }
    [System.Text.Json.Serialization.JsonIgnore]
    public float Thickness { get => layer_thickness; set => layer_thickness = value; }
    [System.Text.Json.Serialization.JsonIgnore]
    public float LiftHeight { get => zup_height; set => zup_height = value; }
    [System.Text.Json.Serialization.JsonIgnore]
    public float LiftSpeed { get => zup_speed; set => zup_speed = value; }

    public override string ToString()
    {
        // The output is key/value pairs with no surrounding braces. The interpolated numbers use
        // the current culture, so a float may be written with a decimal comma.
        return $"\"exposure_time\":{ExposureTime}, \"layer_index\":{LayerIndex}, \"layer_minheight\":{LayerMinHeight}, \"layer_thickness\":{LayerThickness}, \"zup_height\":{ZUpHeight}, \"zup_speed\":{ZUpSpeed}";
    }
} 
