/// <summary>
/// Holds one on/off setting: a type tag, a current and a default value, tooltip and display text,
/// and visibility and enabled flags. Each value sits behind a lowercase property over a private
/// field.
/// </summary>
internal sealed class CheckSettings
{
    #region Field
    private string settingType;
    private bool current, initial;
    private string toolTipText, displayName;
    private bool isVisible, isEnabled;
    #endregion
    public string type { get { return settingType; } set { settingType = value; } }
    public bool currentvalue { get { return current; } set { current = value; } }
    /// <summary>
    /// Kept apart from currentvalue; nothing here resets the current value to the default.
    /// </summary>
    public bool defaultvalue { get { return initial; } set { initial = value; } }
    public string tooltip { get { return toolTipText; } set { toolTipText = value; } }
    public string showname { get { return displayName; } set { displayName = value; } }
    public bool visible { get { return isVisible; } set { isVisible = value; } }
    public bool enable { get { return isEnabled; } set { isEnabled = value; } }
}
