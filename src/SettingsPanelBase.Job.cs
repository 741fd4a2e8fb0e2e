/// <summary>
/// The run of a panel's background job (support generation, mesh check, orientation...): the main
/// button starts it, turns into a Cancel button while it runs (ggg set), and the finish step puts
/// the panel back.
/// </summary>
internal abstract partial class SettingsPanelBase
{
    /// <summary>The job has been registered and is about to run.</summary>
    protected void BeginJob()
    {
        ggg = true;
        mainItem?.Heading(ResourceStrings2.CancelText());
        SetSecondaryControlEnabled(false);
    }

    /// <summary>Stops the running job; its finish callback then ends the run.</summary>
    protected void CancelJob()
    {
        AppSettings.GetActiveView()?.Abort();
    }

    /// <summary>The job has finished: the main button starts a run again and the panel is refreshed.</summary>
    protected void FinishJob(object result)
    {
        ggg = false;
        mainItem?.Heading(ResourceStrings2.ApplyText());
        SetSecondaryControlEnabled(true);
        RefreshPanel();
    }

    /// <summary>The job's progress, shown on the view's progress bar (as SliceCurvesCommand's): the job's own
    /// ProgressReporter.Log calls hand it here, so it isn't passed back there.</summary>
    protected void ReportJobProgress(string message, int current, int total, string detail)
    {
        SelectionHelper.InvokeOnUiThread(() => AppStartup.GetMainWindow()?.SceneView?.UpdateProgress(current, total, message));
    }
}
