/// <summary>
/// Holds the description of a numeric input: current and default values, min and max limits, alarm
/// limits, step, decimal places, display name, tooltip, unit, and visible and enabled flags. Data
/// only; nothing here keeps the current value inside its limits.
/// </summary>
internal sealed class NumericInputSettings
{
    public string Type { get; set; }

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
