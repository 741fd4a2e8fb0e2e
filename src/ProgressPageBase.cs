/*
 * Base for panels that run a long operation in the active workspace and show its progress.
 * InitializeControls creates the two buttons, the label and the progress bar, and the other
 * methods rely on them. BeginProcessing turns the secondary button into Cancel and locks the rest
 * of the panel. ReportProgress updates the bar and label on the UI thread, and RefreshStatus
 * cancels a running workspace. EndProcessing disposes the workspace and hands off to SetStatus,
 * which restores the idle layout. isBusy is true from BeginProcessing until SetStatus finishes.
 */
using System;

internal abstract partial class ProgressPageBase : PersistentControl
{
    #region field
    protected ProgressBar progressBar;
    protected bool showTimestamp;
    protected bool isBusy;
    #endregion

    protected ProgressPageBase(IToolItem areaProvider, string title, Type windowType)
        : base(areaProvider, title, windowType)
    {
    }

    /// <summary>
    /// Controls are always created, but they are placed only when bInit is true: first a row of
    /// three columns sized 30/40/30 holding close, progress bar and save, then a row holding the
    /// label.
    /// </summary>
    protected void InitializeControls(bool bInit)
    {
        tableLayout = AppStartup.Controls.CreateTableLayout(null);
        primaryAction = AppStartup.Controls.CreateButton(new EventHandler(OnPrimaryClicked), LocalizedStrings.CloseText(), IconCache.GetIcon(typeof(CrossMarker), null));
        secondaryAction = AppStartup.Controls.CreateButton(new EventHandler(OnSaveRequested), LocalizedStrings.LocalizedText284(), IconCache.GetIcon(typeof(ShapeSketchPage), null));
        valueLabel = AppStartup.Controls.CreateLabel(EncodedStringTable.LookupString(-2032513257));
        progressBar = AppStartup.Controls.CreateProgressBar();
        if (bInit)
        {
            tableLayout.SetValues(new float[] { 30f, 40f, 30f });
            tableLayout.ApplyValues(new object[] { primaryAction, progressBar, secondaryAction });
            tableLayout.ApplyValues(new object[] { valueLabel });
        }
    }

    protected override void ActivedUI(bool a)
    {
        // The same step as SetSecondaryActionEnabled, so panels overriding it under this
        // name follow the processing state too.
        SetSecondaryEnabled(a);
    }

    /// <summary>
    /// Locks the panel before the work starts. The secondary button stays active but becomes
    /// Cancel, the primary button is disabled, and the bar restarts at 0.
    /// </summary>
    protected virtual void BeginProcessing()
    {
        isBusy = true;
        ActivedUI(false);
        progressBar.SetVisible(true);
        valueLabel.SetVisible(true);
        secondaryAction.SetActive(true);
        secondaryAction.SetIcon(IconCache.GetIcon(typeof(CrossMarker), null));
        secondaryAction.SetTitle(LocalizedStrings.CancelText());
        progressBar.SetValue(0);
        valueLabel.SetTitle(EncodedStringTable.LookupString(-2032513257));
        primaryAction.SetActive(false);
        SceneState.ApplyViewSettings(false);
        Owner.Remove();
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032601715));
    }

    /// <summary>
    /// Handles a notice by running the same cancel check as RefreshStatus.
    /// </summary>
    private void OnNotice(Notice a)
    {
        RefreshStatus();
    }

    /// <summary>
    /// Returns the panel to its idle state. A null or empty argument restores the default save
    /// caption; any other text becomes the secondary button's caption. isBusy is cleared last.
    /// </summary>
    protected virtual void SetStatus(string a)
    {
        SceneState.ApplyViewSettings(true);
        progressBar.SetVisible(false);
        progressBar.SetValue(0);
        primaryAction.SetActive(true);
        ActivedUI(true);
        valueLabel.SetVisible(false);
        valueLabel.SetTitle(EncodedStringTable.LookupString(-2032513257));
        if (string.IsNullOrEmpty(a))
        {
            secondaryAction.SetTitle(LocalizedStrings.LocalizedText284());
        }
        else
        {
            secondaryAction.SetTitle(a);
        }
        secondaryAction.SetActive(true);
        secondaryAction.SetIcon(IconCache.GetIcon(typeof(ShapeSketchPage), null));
        Owner.Remove();
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032601697));
        isBusy = false;
    }

    /// <summary>
    /// Acts only when a workspace exists and is running. It disables the secondary button so Cancel
    /// cannot be pressed again, requests cancellation and shows the cancelling caption.
    /// </summary>
    protected virtual void RefreshStatus()
    {
        if (SceneState.GetActiveWorkspace() != null && SceneState.GetActiveWorkspace().IsRunning())
        {
            secondaryAction.SetActive(false);
            SceneState.GetActiveWorkspace()?.Cancel();
            secondaryAction.SetTitle(LocalizedStrings.CancellingText());
            valueLabel.SetTitle(EncodedStringTable.LookupString(-2032513257));
        }
    }

    /// <summary>
    /// Expects an active workspace, since it is dereferenced without a null check. The workspace is
    /// disposed and cleared before SetStatus and RefreshView run.
    /// </summary>
    protected virtual void EndProcessing(string a)
    {
        SceneState.GetActiveWorkspace().Dispose();
        SceneState.SetActiveWorkspace(null);
        SetStatus(a);
        RefreshView();
    }

    /// <summary>
    /// Ignores reports when no workspace is running. Otherwise the value and text are applied on
    /// the UI thread.
    /// </summary>
    protected virtual void ReportProgress(string sTitle, int iProgress, int iTotal, string sSubTitle)
    {
        if (SceneState.GetActiveWorkspace() == null)
        {
            return;
        }
        if (!SceneState.GetActiveWorkspace().IsRunning())
        {
            return;
        }
        SelectionHelper.InvokeOnUiThread(() =>
        {
            int iValue = iProgress;
            // Totals of 100 or 0 take iProgress as a percentage; other totals scale with integer
            // division, so 30 of 60 gives 50, and the result is clamped to 0 to 100.
            if (iTotal != 100 && iTotal != 0)
            {
                iValue = iProgress * 100 / iTotal;
            }
            progressBar.SetValue(MathUtil.Clamp(iValue, 0, 100));
            if (showTimestamp)
            {
                DateTime oNow = DateTime.Now;
                // When enabled, the current time is prefixed to the title. This changes the
                // captured sTitle, which the label lines below then use.
                sTitle = oNow.ToString(EncodedStringTable.LookupString(-2032601666)) + EncodedStringTable.LookupString(-2032513939) + sTitle;
            }
            // A non-empty subtitle is placed after the title between two fixed lookup strings;
            // otherwise the title is shown alone.
            if (!string.IsNullOrEmpty(sSubTitle))
            {
                valueLabel.SetTitle(sTitle + EncodedStringTable.LookupString(-2032513250) + sSubTitle + EncodedStringTable.LookupString(-2032509569));
                return;
            }
            valueLabel.SetTitle(sTitle);
        });
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
