/// <summary>
/// Holds one boolean setting: its current and default values, tooltip, display name, and visible
/// and enable flags.
/// </summary>
internal sealed class BooleanParameter
{
    public string DataType { get; set; }
    public bool currentvalue { get; set; }
    public bool defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
