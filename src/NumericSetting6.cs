/// <summary>
/// Holds one numeric setting as plain properties: double current, default, range, alarm-limit and
/// step values, an int decimal count, display text, a unit and visibility flags, with no checks
/// between them.
/// </summary>
internal sealed class NumericSetting6
{
    #region - Properties -
    public string Type { get; set; }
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
    #endregion
}
