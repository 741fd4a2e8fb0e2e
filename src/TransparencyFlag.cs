/// <summary>The "is transparent" parameter of a resin profile: a yes/no value with its default and how it is shown.</summary>
internal sealed class TransparencyFlag
{
    public string Type { get; set; }
    public bool currentvalue { get; set; }
    public bool defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public bool visible { get; set; }
    public bool enable { get; set; }
}
