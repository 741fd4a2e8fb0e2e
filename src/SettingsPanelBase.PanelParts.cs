using System;

/// <summary>Members of the panel under the names the attached-settings editor uses.</summary>
internal abstract partial class SettingsPanelBase
{
    /// <summary>The main (apply) button.</summary>
    protected IImageItem ApplyButton { get => mainItem; set => mainItem = value; }

    /// <summary>Sets the panel's title.</summary>
    protected void SetTitle(string title) => SetName(title);

    /// <summary>The panel's control row (grid), as the selected-item panel adds it under its source.</summary>
    protected IDisplaySettings ContentBag => grid;

    /// <summary>The control row under the name the measurement panel uses.</summary>
    protected IDisplaySettings headerItem => grid;

    /// <summary>The control row under the name the cost summary uses.</summary>
    protected IDisplaySettings HeaderSource => grid;

    /// <summary>The panel's root node and its control row, as the chart pages name them.</summary>
    protected ISceneNode ContentRoot => node;

    protected IDisplaySettings ActionBar => grid;

    /// <summary>Lays out the control row as LayOutControlRow does: set, the value label and the secondary button join
    /// the main button (the diagnosis page runs its job from the secondary one); else the caption.</summary>
    protected void SetCompact(bool compact) => LayOutControlRow(compact);

    /// <summary>The job is about to run: the main button turns into Cancel.</summary>
    protected void ShowProgress() => BeginJob();

    /// <summary>Stops the running job.</summary>
    protected void Cancel() => CancelJob();

    /// <summary>The job's progress.</summary>
    protected void WriteLog(string message, int current, int total, string detail) => ReportJobProgress(message, current, total, detail);

    // The same steps under the names the infill page uses.
    protected void InitializePage() => LoadSettings();

    protected Guid GetSubscriptionId() => GetInstanceId();

    /// <summary>Lays out the control row, with the value label and secondary button when set.</summary>
    protected void EnableActionButton(bool withSecondary) => LayOutControlRow(withSecondary);

    protected ISceneNode ParentNode => node;

    protected IDisplaySettings ButtonBar => grid;

    /// <summary>True while the panel's job runs.</summary>
    protected bool IsBusy => ggg;

    protected void ReportProgress(string message, int current, int total, string detail) => ReportJobProgress(message, current, total, detail);

    protected void BeginOperation() => BeginJob();

    protected void CancelOperation() => CancelJob();

    protected void EndOperation(object result) => FinishJob(result);
}
