using System;
using System.Collections.Generic;

/// <summary>
/// Plain holder for one numeric setting's limits, alarm levels, step, display text and flags.
/// Nothing here checks that currentvalue lies within minvalue and maxvalue.
/// </summary>
internal sealed class ParameterDescriptor
{
    public string Type { get; set; }
    public double currentvalue { get; set; }
    public double defaultvalue { get; set; }
    public double maxvalue { get; set; }
    public double minvalue { get; set; }
    public double maxalarmvalue { get; set; }
    public double minalarmvalue { get; set; }
    public double stepvalue { get; set; }
    /// <summary>
    /// The @ lets the C# keyword decimal serve as the property name.
    /// </summary>
    public int @decimal { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public string Unit { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
