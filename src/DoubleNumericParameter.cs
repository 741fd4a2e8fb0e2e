/// <summary>
/// Plain property bag for one floating-point setting: current and default value, min/max limits, a
/// separate alarm range, step, decimal count, display text, unit and visible/enabled flags. It has
/// no logic, so nothing keeps currentvalue within the limits.
/// </summary>
internal sealed class DoubleNumericParameter
{
    public string ParameterType { get; set; }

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
