/// <summary>
/// Plain data holder for one numeric setting: current and default values, limits, alarm limits,
/// step, decimal count, display texts, unit, and visibility and enable flags. No check ties them
/// together.
/// </summary>
internal sealed class NumericParameter8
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
