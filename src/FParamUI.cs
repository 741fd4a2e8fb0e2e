/*
 * Declares two property bags with identical members that describe one numeric parameter: its
 * current, default, bound, alarm and step values, its display texts and unit, and its visibility
 * and enable flags.
 */
using System;
internal sealed class ParameterSettings2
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
    /// The @ prefix lets the keyword decimal serve as a property name.
    /// </summary>
    public int @decimal { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public string Unit { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
internal sealed class ParameterDescriptor11
{
    public string Type { get; set; }
    /// <summary>
    /// Setters do no checking, so nothing keeps currentvalue between minvalue and maxvalue.
    /// </summary>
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
