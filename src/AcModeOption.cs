/// <summary>
/// Holds one checkbox setting: its type, current and default on/off state, tooltip, display label,
/// and visible and enabled flags.
/// </summary>
class AcModeOption
{
    //type='checkbox' currentvalue='true' defaultvalue='true' tooltip='打开体积编辑' showname='开启'
    public string ItemType { get; set; }
    public bool currentvalue { get; set; }
    public bool defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
