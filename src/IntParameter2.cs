/// <summary>
/// Integer counterpart of DoubleParameter2 without the `decimal` count: value, default, bounds,
/// alarm bounds, step, display texts and flags, stored as plain properties with no range checks.
/// </summary>
internal sealed class IntParameter2
{
    public string type { get; set; }
    public int currentvalue { get; set; }
    public int defaultvalue { get; set; }
    public int maxvalue { get; set; }
    public int minvalue { get; set; }
    public int maxalarmvalue { get; set; }
    public int minalarmvalue { get; set; }
    public int stepvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public string unit { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
