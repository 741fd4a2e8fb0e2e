/// <summary>
/// Holds the settings of one adjustable parameter: its type, current and default values, range,
/// alarm bounds, step, tooltip, display name, unit, and visible and enabled flags.
/// </summary>
internal sealed class ControlParameter
{
    public string Type { get; set; }
    public int currentvalue { get; set; }
    public int defaultvalue { get; set; }
    public int maxvalue { get; set; }
    public int minvalue { get; set; }
    public int maxalarmvalue { get; set; }
    public int minalarmvalue { get; set; }
    public int stepvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public string Unit { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
