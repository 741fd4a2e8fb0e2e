/// <summary>
/// The answer of SurfaceTypeDialog (the files that use it name it DialogResult through a using
/// alias, because a global DialogResult would hide System.Windows.Forms.DialogResult): the surface
/// type chosen with one of the dialog's buttons, and the answers of the oversize-part scale prompt
/// (ScalePart scale this part, ScaleAll scale all, KeepPart keep this part, KeepAll keep all, CancelScale cancel).
/// </summary>
internal enum SurfaceTypeChoice
{
    FFullPlateAreaInput,
    FFootprintMinInput,
    FFootprintMaxInput,
    FFSurfaceIncludesOnlyFreeHHC,
    ScalePart,
    KeepPart,
    ScaleAll,
    CancelScale,
    KeepAll
}
