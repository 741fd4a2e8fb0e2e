/// <summary>
/// Settings for mesh reduction, with editor names, ranges and units attached by attributes.
/// Defaults are 30 percent reduction, mesh reduction on, slice curves off and 0.1 mm XY resolution.
/// </summary>
internal sealed class ReduceSettings : PartSearchFilter
{
    public ReduceSettings()
    {
    }

    [IntegerRangeParameter("ReducePct", null, 0, 99, 1, "%", false)]
    public int ReducePct { get; set; } = 30;

    [BoolPropertyEditor("ReduceMesh", null)]
    public bool ReduceMesh { get; set; } = true;

    [BoolPropertyEditor("KeepSliceCurves", null)]
    public bool KeepSliceCurves { get; set; } = false;

    [BoundedFloatProperty("XyResolution", null, 0.05f, 0.1f, 0.01f, "mm")]
    public float XyResolution { get; set; } = 0.1f;
}
