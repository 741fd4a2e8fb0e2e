/// <summary>
/// Describes an adjustable numeric parameter
/// </summary>
internal sealed class ParameterDescriptor12
{
    #region Properties

    public string ParameterType { get; set; }

    public double currentvalue { get; set; }

    public double defaultvalue { get; set; }

    public double maxvalue { get; set; }

    public double minvalue { get; set; }

    public double maxalarmvalue { get; set; }

    public double minalarmvalue { get; set; }

    public double stepvalue { get; set; }

    public int @decimal { get; set; }

    /// <summary>
    /// represent the tooltip
    /// </summary>
    public string tooltip { get; set; }

    /// <summary>
    /// represent the name to show
    /// </summary>
    public string showname { get; set; }

    /// <summary>
    /// represent the unit of the values
    /// </summary>
    public string Unit { get; set; }

    public bool visible { get; set; }

    public bool enable { get; set; }

    #endregion
}
