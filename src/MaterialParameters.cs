/// <summary>
/// The materialParameters object of a job folder's project file (ProjectManifest): the resin's
/// name, cost and density per mm³, currency, colour ("#RRGGBB", possibly with alpha after it) and
/// the shrink ratios in X and Y. Property names are the JSON names.
/// </summary>
internal sealed class MaterialParameters
{
    public string name { get; set; }

    public float cost_mm3 { get; set; }

    public float density_kg_mm3 { get; set; }

    public string costCurrency { get; set; }

    public string color { get; set; }

    public float shrinkRatioX { get; set; }

    public float shrinkRatioY { get; set; }
}
