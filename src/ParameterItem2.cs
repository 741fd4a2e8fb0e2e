/// <summary>
/// Describes one on/off setting as plain data: current and default values, tooltip, display name,
/// and visible and enabled flags.
/// </summary>
internal sealed class ParameterItem2
{
    public string TypeName { get; set; }
    public bool currentvalue { get; set; }
    public bool defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
