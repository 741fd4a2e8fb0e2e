/// <summary>
/// Two classes with the same fourteen properties describing a numeric parameter: current, default,
/// limit, alarm-limit and step values, display decimals, type, tooltip, name, unit, and visible and
/// enable flags. Neither class holds any logic.
/// </summary>
internal sealed class ParameterSpec5
{
    public string type { get; set; }
    public double currentvalue { get; set; }
    public double defaultvalue { get; set; }
    public double maxvalue { get; set; }
    public double minvalue { get; set; }
    public double maxalarmvalue { get; set; }
    public double minalarmvalue { get; set; }
    public double stepvalue { get; set; }
    /// <summary>
    /// The @ prefix lets the keyword decimal serve as the property name. The property is an int.
    /// </summary>
    public int @decimal { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public string unit { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}

/// <summary>
/// Has the same members as ParameterSpec5, but is a separate type and cannot be used in its place.
/// </summary>
internal sealed class ParameterSpecAlt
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
