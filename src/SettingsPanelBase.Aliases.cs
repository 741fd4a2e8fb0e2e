/// <summary>
/// The names the job settings panel uses for the background-job steps of SettingsPanelBase.Job.cs
/// and for the panel's subscription id.
/// </summary>
internal abstract partial class SettingsPanelBase
{
    /// <summary>True while the panel's job runs.</summary>
    protected bool Starting => ggg;

    protected System.Guid GetLevel() => GetSubscriberId();

    protected void BeginWork() => BeginJob();

    protected void ThreadCanceled() => CancelJob();

    protected void ImportThread_RunWorkerCompleted(object result) => FinishJob(result);

    protected void ExceptionMessageErr(object result) => FinishJob(result);

    /// <summary>Builds the controls and applies the saved UI settings.</summary>
    protected void InitializeComponent() => LoadSettings();
}
