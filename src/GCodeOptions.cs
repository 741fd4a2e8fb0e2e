/// <summary>
/// G-code sections and their visibility.
/// </summary>
internal sealed class GCodeOptions
{
    /// <summary>
    /// Lower-case property names match the keys of the stored settings.
    /// </summary>
    public bool visible { get; set; }

    public ParameterEntry bgcode { get; set; }

    public StringParameter startgcode { get; set; }

    public LayerGCodeParameter layergcode { get; set; }

    public EndGCodeParameter endgcode { get; set; }
}
