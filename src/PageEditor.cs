/*
 * Chart page that reports a compute job's progress and takes the job's value when it ends.
 * InitializeLayout attaches display settings carrying a text item and integer settings to the
 * model. QueueTextWrite and the two completion methods run their updates through Profiler.Run.
 * Both completion methods publish the active job's commands, clear it, reset spacing to 0 and
 * invalidate the model, and only SetValueAndNotify stores a value. Attach must be called before
 * CanClose, since CanClose reads the job field.
 */
using System;

/// <summary>
/// Editor page that shows the progress of a compute job and updates its value when the job finishes.
/// </summary>
internal sealed class PageEditor : ChartViewBase
{
    private IComputeJob job;
    public object Value;

    /// <summary>The job's result under the name the job import (ImportJob2) reads.</summary>
    public object Result => Value;
    private IDisplaySettings displaySettings = AppHost.Factory.CreateDisplaySettings(null);
    private IColorItem colorItem = AppHost.Factory.CreateColorItem(string.Empty);
    private IIntSettings intSettings = AppHost.Factory.CreateIntSettings();

    public PageEditor(ItemEventArgs owner, string title) : base(owner, title, false, true, false)
    {
        InitializeLayout();
        // The owner asks CanClose before closing, so a running job can keep the page open.
        owner.AddCloseHandler(new Func<bool>(CanClose));
    }

    private void InitializeLayout()
    {
        BuildChart(true);
        Model.SetHeight(400);
        displaySettings.SetPalette(new float[] { 100f });
        displaySettings.SetOptions(new object[] { colorItem });
        displaySettings.SetOptions(new object[] { intSettings });
        primarySeries.IsLocked(false);
        intSettings.IsLocked(true);
        ((ISceneNode)Model).AddChildren(new IPropertyBag[] { displaySettings, layout });
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }

    public void QueueTextWrite(string text, int length, int offset, string tag)
    {
        Profiler.Run(() =>
        {
            colorItem.SetText(text);
            // The offset argument goes to Width and the length argument to Spacing.
            intSettings.Width(offset);
            intSettings.Spacing(length);
        });
    }

    public void SetValueAndNotify(bool notify, object value, string key)
    {
        Profiler.Run(() =>
        {
            // The active job is read before it is cleared on the next line.
            AppSettings.GetActiveJob()?.PublishCommands(key);
            AppSettings.SetActiveJob(null);
            intSettings.Spacing(0);
            Value = value;
            Model.Invalidate();
        });
    }

    public void ScheduleClear(bool notify, string key)
    {
        Profiler.Run(() =>
        {
            AppSettings.GetActiveJob()?.PublishCommands(key);
            AppSettings.SetActiveJob(null);
            intSettings.Spacing(0);
            Model.Invalidate();
        });
    }

    public bool CanClose()
    {
        // A running job is aborted and the first close request is refused; a later request
        // succeeds once the job reports it is no longer running.
        if (!job.IsRunning())
            return true;
        job.Abort();
        return false;
    }

    public void Attach(IComputeJob computeJob)
    {
        job = computeJob;
        // The job becomes the app-wide active job and is unsuspended before the page refreshes.
        AppSettings.SetActiveJob(computeJob);
        AppSettings.GetActiveJob().SetSuspended(false);
        base.Refresh();
    }
}
