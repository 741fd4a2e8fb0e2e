/*
 * Holds the same parameter members as the two classes in FParamUI, as plain auto-properties with
 * no validation and no defaults beyond the type's zero, null or false.
 */
using System;
internal sealed class ParameterConfig2 {
    public string Type { get; set; }
    public double currentvalue { get; set; }
    public double defaultvalue { get; set; }
    public double maxvalue {get; set;}
    public double minvalue { get; set; }
    public double maxalarmvalue { get; set; }
    public double minalarmvalue { get; set; }
    public double stepvalue { get; set; }
    public int @decimal { get; set; }
    public string tooltip { get; set; }
    public string showname {get; set;}
    public string Unit {get; set;}
    public bool visible {get; set;}
    public bool enable {get;set;}
}
