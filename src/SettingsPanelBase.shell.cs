/// <summary>The other name some panels use for the finish step of their background job.</summary>
internal abstract partial class SettingsPanelBase
{
    /// <summary>The job has finished (or never started): same as the finish step.</summary>
    protected void __ndd03df2bf453e731755a5c0e(object result) => __n0a1daff4b4c6cd93407b250c(result);
}
