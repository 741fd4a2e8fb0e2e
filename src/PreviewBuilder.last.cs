/// <summary>
/// Caller names for the static g-code variables: $VolumeMl (auby / 1000), $Weight and $Price.
/// </summary>
sealed partial class PreviewBuilder
{
}
