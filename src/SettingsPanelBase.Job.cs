/// <summary>
/// The run of a panel's background job (support generation, mesh check, orientation...): the main
/// button starts it, turns into a Cancel button while it runs (ggg set), and the finish step puts
/// the panel back.
/// </summary>
internal abstract partial class SettingsPanelBase
{
    /// <summary>The job has been registered and is about to run.</summary>
    protected void __n3e2b1432df9f91725a12a5ac()
    {
        ggg = true;
        mainItem?.Heading(ResourceStrings2.CancelText());
        SetSecondaryControlEnabled(false);
    }

    /// <summary>Stops the running job; its finish callback then ends the run.</summary>
    protected void __n5bcbc444fea8b56fb0f0887a()
    {
        AppSettings.GetActiveView()?.Abort();
    }

    /// <summary>The job has finished: the main button starts a run again and the panel is refreshed.</summary>
    protected void __n0a1daff4b4c6cd93407b250c(object result)
    {
        ggg = false;
        mainItem?.Heading(ResourceStrings2.ApplyText());
        SetSecondaryControlEnabled(true);
        __n78dd573e308160cefd5fb3a9();
    }

    /// <summary>The job's progress, shown on the view's progress bar (as SliceCurvesCommand's): the job's own
    /// ProgressReporter.Log calls hand it here, so it isn't passed back there.</summary>
    protected void __nc7dc5f7556812d8ba8d7cee0(string message, int current, int total, string detail)
    {
        SelectionHelper.InvokeOnUiThread(() => AppStartup.GetMainWindow()?.SceneView?.UpdateProgress(current, total, message));
    }
}
