/// <summary>
/// Plain settings record for a boolean option: its kind, current and default values, tooltip,
/// display name, visibility and enabled state.
/// </summary>
internal sealed class ControlDescriptor
{
    public string ValueKind { get; set; }

    public bool currentvalue { get; set; }

    public bool defaultvalue { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }
}
