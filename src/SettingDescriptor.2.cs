/// <summary>
/// Describes one integer setting: its current and default values, display name, tooltip, visibility
/// and enabled state, plus paired lists of shown labels and values.
/// </summary>
internal sealed class SettingDescriptor {
    public string Type { get; set; }

    public int currentvalue { get; set; }

    public int defaultvalue { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }

    public System.Collections.Generic.List<object> showlist { get; set; }

    public System.Collections.Generic.List<object> valuelist { get; set; }
}
