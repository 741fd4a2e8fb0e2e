/// <summary>
/// Describes one numeric setting as plain data: current and default values, a hard range and a
/// separate alarm range, a step, a decimal-place count, display text and unit, and visible and
/// enabled flags; nothing here enforces any range.
/// </summary>
internal sealed class NumericParameter3
{
    public string TypeName { get; set; }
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
