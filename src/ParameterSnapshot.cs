/// <summary>
/// Holds the same kind of parameter data as ParameterConfig: value, default, range, alarm limits,
/// step, decimals, tooltip, display name and flags. Its kind is named ParameterKind, and its
/// trailing text is Suffix rather than Unit.
/// </summary>
internal sealed class ParameterSnapshot
{
    public string ParameterKind { get; set; }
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
    public string Suffix { get; set; }

    public bool visible { get; set; }
    public bool enable { get; set; }
}
