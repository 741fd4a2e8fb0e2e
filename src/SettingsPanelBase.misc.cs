/// <summary>Names the misc panels use for SettingsPanelBase steps.</summary>
internal abstract partial class SettingsPanelBase
{
    /// <summary>Ends the panel's work state with the given result (the job did not start or has finished).</summary>
    protected void __ndd03df2bf453e731755a5c0e(object result) => __n0a1daff4b4c6cd93407b250c(result);
}
