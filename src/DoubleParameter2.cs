/// <summary>
/// Holds one floating-point setting as plain properties: current and default value, min and max
/// bounds, alarm bounds, step, the `decimal` count, tooltip, showname, unit, and visible and enable
/// flags. It has no logic, so nothing here keeps currentvalue inside its bounds.
/// </summary>
internal sealed class DoubleParameter2
{
    public string type { get; set; }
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
    public string unit { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
