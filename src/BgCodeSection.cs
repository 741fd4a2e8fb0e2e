/// <summary>The background G-code entry of a machine's G-code settings (type, value, default and how it is shown).</summary>
internal sealed class BgCodeSection
{
    public string Type { get; set; }
    public string currentvalue { get; set; }
    public string defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
