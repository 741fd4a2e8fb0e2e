/// <summary>
/// Description of a boolean parameter shown in the settings.
/// </summary>
internal sealed class ParameterInfo
{
    /// <summary>
    /// Property names match the stored settings keys, so renaming them changes how they load.
    /// </summary>
    public string type { get; set; }

    public bool currentvalue { get; set; }

    public bool defaultvalue { get; set; }

    public string tooltip { get; set; }

    public string showname { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }
}
