/// <summary>
/// Plain property bag for one setting: type, current and default values as strings, tooltip,
/// display name, and visibility and enabled flags.
/// </summary>
internal sealed class SettingDescriptor3
{
    public string type { get; set; }

    public string currentvalue { get; set; }

    public string defaultvalue { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }
}
