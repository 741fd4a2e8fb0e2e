/*
 * Runs a mesh reduction task on the selected slice-layer objects from a settings panel. The
 * constructor builds the controls and subscribes to change and selection messages, so the enabled
 * state follows the selection. OnSaveRequested copies the control values into a ReduceSettings and
 * starts background work through AppHost. OnReduceCompleted then logs the outcome and ends
 * processing on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FCore.objects;

internal sealed class FilterPanel : ProgressPageBase
{
    private LabelControl panel;

    private IFrameSettings frameSettings;

    private INamedColorItem colorItem;

    private IFloatSettings resolutionInput;

    private CheckBoxInput reduceMeshInput;

    private DecimalBox reducePctInput;

    private CheckBoxInput keepSliceCurvesInput;

    public FilterPanel(IToolItem maincontrol)
        : base(maincontrol, LocalizedStrings.LocalizedText0983(), typeof(ArrowSymbolsDrawing))
    {
        this.InitializeUI();
        // Both subscriptions are keyed by this instance's id and call RefreshView, so enablement
        // is re-evaluated whenever objects change or the selection moves.
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(delegate
        {
            this.RefreshView();
        }, this.GetInstanceId());
        MessageBus.GetInstance().Subscribe<SelectionEvent>(this.OnSelectionChanged, this.GetInstanceId());
        this.RefreshView();
    }

    /// <summary>
    /// Creates the group, a rule set and the inputs, fills the rule set through ApplyValues, puts
    /// it into the group, and registers the group with tableLayout on the owner.
    /// </summary>
    protected override void BuildLayout()
    {
        this.InitializeControls(true);
        this.panel = AppStartup.notifier.CreateGroup(LocalizedStrings.LocalizedText0983(), null);

        this.frameSettings = AppStartup.notifier.CreateRuleSet(null);

        this.colorItem = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText0993());

        this.resolutionInput = AppStartup.notifier.CreateSlider(EncodedStringTable.LookupString(-2032599852), 0.1f, 0.05f, 1f, 0.01f, EncodedStringTable.LookupString(-2032500861), string.Empty);
        this.reduceMeshInput = AppStartup.notifier.CreateTextItem(EncodedStringTable.LookupString(-2032600281), LocalizedStrings.LocalizedText1532(), true, string.Empty);
        this.reducePctInput = AppStartup.notifier.CreateIntSlider(EncodedStringTable.LookupString(-2032600272), 70, 0, 95, 1, EncodedStringTable.LookupString(-2032502504), string.Empty);
        this.keepSliceCurvesInput = AppStartup.notifier.CreateTextItem(EncodedStringTable.LookupString(-2032600320), LocalizedStrings.ResourceText267(), false, string.Empty);

        this.frameSettings.SetValues(new[] { 40f, 60f });
        this.frameSettings.ApplyValues(new object[] { this.colorItem });
        this.frameSettings.ApplyValues(new object[] { LocalizedStrings.ResourceText1732(), this.resolutionInput });

        this.frameSettings.ApplyValues(new object[] { this.reduceMeshInput });

        this.frameSettings.ApplyValues(new object[] { LocalizedStrings.LocalizedText1502(), this.reducePctInput });
        this.frameSettings.ApplyValues(new object[] { this.keepSliceCurvesInput });
        this.panel.SetGroupContent(this.frameSettings);
        this.Owner.AddItems(new IPersistable[] { this.panel, this.tableLayout });
    }

    protected override void OnInitializeLayout()
    {
        base.OnInitializeLayout();
    }

    private void OnSelectionChanged(SelectionEvent msg)
    {
        if (this.isCollapsed)
        {
            return;
        }

        this.RefreshView();
    }

    /// <summary>
    /// When idle, copies the control values into settings and calls BeginProcessing before the
    /// background call. If that call reports anything other than BackgroundWorkStarted,
    /// SetStatus(null) is applied at once. When busy, only the status is refreshed.
    /// </summary>
    protected override void OnSaveRequested(object sender, EventArgs e)
    {
        if (!isBusy)
        {

            ReduceSettings settings = new ReduceSettings();

            settings.ReducePct = reducePctInput.GetNumber();

            settings.XyResolution = resolutionInput.GetWidth();

            settings.KeepSliceCurves = keepSliceCurvesInput.IsBoxChecked();

            settings.ReduceMesh = reduceMeshInput.IsBoxChecked();

            // The selection is snapshotted here, so objects selected later do not join this run.
            settings.selectedParts = GetSelectedObjects();

            BeginProcessing();
            if (AppHost.lrw.lbr(new LogCallback(this.ReportProgress), new MessageCallback(this.OnReduceCompleted), settings) != CommandResult.BackgroundWorkStarted)
            {
                SetStatus(null);
            }
            return;
        }
        RefreshStatus();
    }

    /// <summary>
    /// The body is marshalled to the UI thread through InvokeOnUiThread before it writes the error
    /// text to the active workspace log and ends processing.
    /// </summary>
    private void OnReduceCompleted(bool success, object result, string error)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            SceneState.GetActiveWorkspace().WriteLog(error);
            this.FinishTask(null);
        });
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
        if (!this.isCollapsed)
        {
            this.RefreshView();
        }
    }

    private List<ObjectGroup> GetSelectedObjects()
    {
        // Only objects passing xhf() that are on a slice-file layer (SLC, SVG, CLI) count; the result
        // is a snapshot list.
        return SceneState.stlObjects.Where((ObjectGroup s) => s.GetSelected()).Where((ObjectGroup s) => s.GetAlignment() == DisplayLayer.SliceContours || s.GetAlignment() == DisplayLayer.Svg || s.GetAlignment() == DisplayLayer.Slices).ToList();
    }

    /// <summary>
    /// Because of the early return, the enabled state is recomputed only while GetActiveWorkspace()
    /// returns null. isCollapsed is raised during the update, so OnSelectionChanged and
    /// OnValueChanged, which skip while it is set, do not start another refresh meanwhile.
    /// </summary>
    protected override void RefreshView()
    {
        if (SceneState.GetActiveWorkspace() != null) return;

        isCollapsed = true;

        int count = GetSelectedObjects().Count;

        this.SetSecondaryEnabled(count > 0);

        isCollapsed = false;

    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// Also activates or deactivates the group panel, so its controls follow the same state as the
    /// base.
    /// </summary>
    protected override void SetSecondaryEnabled(bool v)
    {
        base.SetSecondaryEnabled(v);
        this.panel.SetActive(v);
    }

    [DebuggerHidden]
    private void FinishTask(string message)
    {
        base.EndProcessing(message);
    }
}
