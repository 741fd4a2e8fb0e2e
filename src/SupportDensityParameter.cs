/// <summary>
/// Support density of the automatic support generation. A numeric setting of a support configuration file as read from
/// JSON: value, default, hard and alarm bounds, step, display decimals, texts and flags. Nothing
/// here clamps the value; readers do.
/// </summary>
internal sealed class SupportDensityParameter
{
    public string DataType { get; set; }

    public double currentvalue { get; set; }

    public double defaultvalue { get; set; }

    public double maxvalue { get; set; }

    public double minvalue { get; set; }

    public double maxalarmvalue { get; set; }

    public double minalarmvalue { get; set; }

    public double stepvalue { get; set; }

    public int @decimal { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public string Unit { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }
}
