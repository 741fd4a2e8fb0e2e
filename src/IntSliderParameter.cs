/// <summary>
/// Integer counterpart of the slider parameter bag: value, default, limits, alarm range and step
/// are ints, and there is no decimal count. It holds no logic, so limits are not enforced.
/// </summary>
internal sealed class IntSliderParameter
{
    public string ParameterType { get; set; }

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
