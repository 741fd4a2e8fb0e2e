
/// <summary>
/// Holds a plain set of values for one numeric parameter: current and default values, min/max and
/// alarm bounds, step, decimal count, tooltip, display name, unit, and visible and enable flags.
/// Nothing checks these values against each other.
/// </summary>
internal sealed class ParameterDescriptor4
{
    public string ValueType { get; set; }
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
