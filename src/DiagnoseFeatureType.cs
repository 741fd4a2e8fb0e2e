/// <summary>Marks the slice-diagnosis command and its panel (element type of DiagnoseSliceJob, ParameterPanel2).</summary>
internal sealed class DiagnoseFeatureType
{
}
