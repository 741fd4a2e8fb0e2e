/*
 * Settings record for a scale control with double values: current, default and step values, the
 * range and alarm limits, a decimal count, display name, tooltip, unit, and visible and enable
 * flags.
 */
using OpenTK.Graphics.OpenGL4;


internal sealed class ScaleSettings
{
    public string Kind { get; set; }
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
