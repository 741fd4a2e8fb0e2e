/// <summary>
/// The names the job settings panel uses for the background-job steps of SettingsPanelBase.Job.cs
/// and for the panel's subscription id.
/// </summary>
internal abstract partial class SettingsPanelBase
{
    /// <summary>True while the panel's job runs.</summary>
    protected bool Starting => ggg;

    protected System.Guid GetLevel() => GetSubscriberId();

    protected void BeginWork() => __n3e2b1432df9f91725a12a5ac();

    protected void ThreadCanceled() => __n5bcbc444fea8b56fb0f0887a();

    protected void ImportThread_RunWorkerCompleted(object result) => __n0a1daff4b4c6cd93407b250c(result);

    protected void ExceptionMessageErr(object result) => __n0a1daff4b4c6cd93407b250c(result);

    /// <summary>Builds the controls and applies the saved UI settings.</summary>
    protected void InitializeComponent() => LoadSettings();
}
