/// <summary>
/// Holds one text setting, mirroring CheckSettings and SliderSettings but with string values: a
/// type tag, current and default text, tooltip, display name, and visibility and enabled flags.
/// </summary>
internal sealed class TextSettings
{
    private string settingType, current, initial, toolTipText, displayName;
    private bool isVisible, isEnabled;
    public string type { get { return settingType; } set { settingType = value; } }
    public string currentvalue { get { return current; } set { current = value; } }
    public string defaultvalue { get { return initial; } set { initial = value; } }
    public string tooltip { get { return toolTipText; } set { toolTipText = value; } }
    public string showname { get { return displayName; } set { displayName = value; } }
    public bool visible { get { return isVisible; } set { isVisible = value; } }
    public bool enable { get { return isEnabled; } set { isEnabled = value; } }
}
