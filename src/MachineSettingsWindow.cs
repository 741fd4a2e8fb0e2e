/// <summary>
/// Defaults of the machine settings window that other code reads without opening it.
/// </summary>
internal static class MachineSettingsWindow
{
    /// <summary>
    /// Default preview background colour of a machine export file, as the hex text the export
    /// page stores (DrawingHelpers.ToHexString); white.
    /// </summary>
    public static readonly string VForgroundColor = DrawingHelpers.ToHexString(SkiaSharp.SKColors.White);
}
