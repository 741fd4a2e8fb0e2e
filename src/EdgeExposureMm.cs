/// <summary>
/// Describes one numeric setting: current and default values, hard limits, alarm thresholds, step,
/// decimal count, tooltip, label, unit, and visible and enabled flags.
/// </summary>
class EdgeExposureMm
{
    //type='number' currentvalue='999' defaultvalue='999' maxvalue='9999' minvalue='0' maxalarmvalue='5000' minalarmvalue='500' stepvalue='1' decimal='2' tooltip='曝光时间' showname='曝光时间' unit='秒' 
    public string ItemType { get; set; }
    public double currentvalue { get; set; }
    public double defaultvalue { get; set; }
    public double maxvalue { get; set; }
    public double minvalue { get; set; }
    public double maxalarmvalue { get; set; }
    public double minalarmvalue { get; set; }
    public double stepvalue { get; set; }
    /// <summary>
    /// The @ prefix lets the C# keyword decimal serve as the property name.
    /// </summary>
    public int @decimal { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public string Unit { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
