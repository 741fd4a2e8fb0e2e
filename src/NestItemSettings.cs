/// <summary>
/// Nesting settings of one part group chosen in the nesting dialog: spacing, orientation
/// optimization, support profile and whether it takes part.
/// </summary>
internal sealed partial class NestItemSettings
{
    /// <summary>
    /// Spacing to the neighbouring parts in mm.
    /// </summary>
    public float Distance { get; set; }

    public FCore.pelleria.AutoOrientateOptimization Optimization { get; set; }

    /// <summary>
    /// Name of the support profile the parts are supported with.
    /// </summary>
    public string ProfileName { get; set; }

    public bool IsSelected { get; set; }
}
