using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A model imported from a CLI slice file: a render context that also keeps the file's header
/// lines, from which the unit and the layer thickness are read.
/// </summary>
internal sealed class LayerModel2 : RenderContext
{
    private List<string> headerLines = new List<string>();

    public LayerModel2(string fileName)
        : base(fileName)
    {
        // The slice-file kind the slice-curve commands look for, as SLC and SVG documents set theirs.
        SetMode(ItemKind3.Cli);
    }

    /// <summary>The CLI header lines.</summary>
    public List<string> GetHeaderLines() => headerLines;

    public void SetHeaderLines(List<string> lines) => headerLines = lines ?? new List<string>();

    /// <summary>
    /// Layer thickness in µm from a "$$LAYERTHICKNESS/t" header line, in the file's units
    /// ("$$UNITS/u", mm per unit, default 1); 0 when the header gives none.
    /// </summary>
    public double GetLayerThicknessMicrons()
    {
        double units = ReadValue("$$UNITS/", 1.0);
        double thickness = ReadValue("$$LAYERTHICKNESS/", 0.0);
        return thickness * units * 1000.0;
    }

    private double ReadValue(string key, double fallback)
    {
        foreach (string line in headerLines)
        {
            string trimmed = line.Trim();
            if (trimmed.StartsWith(key, System.StringComparison.OrdinalIgnoreCase)
                && double.TryParse(trimmed.Substring(key.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                return value;
            }
        }
        return fallback;
    }
}
