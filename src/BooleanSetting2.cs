/// <summary>
/// Plain holder for one on/off setting: current and default values, tooltip, display name,
/// visibility and enabled state.
/// </summary>
internal sealed class BooleanSetting2
{
    public string Type { get; set; }//类型
    public bool currentvalue { get; set; }
    public bool defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
