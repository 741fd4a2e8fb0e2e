/// <summary>
/// Plain data record for a boolean setting: current and default value, display text, and visibility
/// and enabled flags.
/// </summary>
sealed class SettingItem
{
    public string ValueType { get; set; }

    public bool currentvalue { get; set; }

    public bool defaultvalue { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }
}
