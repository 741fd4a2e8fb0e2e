/*
 * Provides a tool page that builds an infill layer for the currently selected object groups.
 * BuildLayout creates the group's controls, and RefreshView enables them only while something is
 * selected and no build is active. OnSaveRequested hands the selection, spacing, thickness and
 * option flag to an InfillLayerBuilder, installs it as the active workspace and starts it. The
 * builder reports back through OnBuildFinished, which commits the result to undo history on the UI
 * thread and then ends the progress display.
 */
using FCore.objects;
using System;
using System.Linq;

internal sealed class InfillPage : ProgressPageBase
{
    private LabelControl groupLabel;
    private IFrameSettings frame;
    private INamedColorItem headerItem;
    private INamedColorItem thicknessLabel;
    private IFloatSettings thicknessInput;
    private INamedColorItem spacingLabel;
    private IFloatSettings spacingInput;
    private CheckBoxInput optionCheckBox;
    private CheckBoxInput afterFinishCheckBox;

    /// <summary>
    /// The page refreshes itself whenever a ChangedMessage2 is published, registered under this
    /// instance's id, and once straight after the UI is built.
    /// </summary>
    public InfillPage(IToolItem a) : base(a, LocalizedStrings.ResourceText168(), typeof(DiagonalCrossShape))
    {
        InitializeUI();
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(new Action<ChangedMessage2>(message =>
        {
            RefreshView();
        }), GetInstanceId());
        RefreshView();
    }

    protected override void BuildLayout()
    {
        InitializeControls(true);
        groupLabel = AppStartup.notifier.CreateLabelControl(LocalizedStrings.ResourceText168(), null);
        frame = AppStartup.notifier.CreateFrame(null);
        headerItem = AppStartup.notifier.CreateTextItem(LocalizedStrings.ResourceText169());
        thicknessLabel = AppStartup.notifier.CreateTextItem(LocalizedStrings.LocalizedText2032496836());
        thicknessInput = AppStartup.notifier.CreateFloatSetting(EncodedStringTable.LookupString(-2032654581), 1f, 0.1f, 30f, 0.1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
        spacingLabel = AppStartup.notifier.CreateTextItem(LocalizedStrings.SpacingLabelText());
        spacingInput = AppStartup.notifier.CreateFloatSetting(EncodedStringTable.LookupString(-2032614201), 8f, 2f, 100f, 0.1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
        optionCheckBox = AppStartup.notifier.CreateCheckBox(EncodedStringTable.LookupString(-2032614186), LocalizedStrings.ResourceText252(), true, string.Empty);
        afterFinishCheckBox = AppStartup.notifier.CreateCheckBox(EncodedStringTable.LookupString(-2032614617), LocalizedStrings.LocalizedText2983(), false, string.Empty);
        // The frame receives these two values before any items are added; each ApplyValues call
        // that follows adds one group of items, pairing a label with its input.
        frame.SetValues(new float[]{70f, 30f});
        frame.ApplyValues(new object[]{headerItem});
        frame.ApplyValues(new object[]{thicknessLabel, thicknessInput});
        frame.ApplyValues(new object[]{spacingLabel, spacingInput});
        frame.ApplyValues(new object[]{afterFinishCheckBox});
        groupLabel.SetContent(frame);
        // The group label, which now wraps the frame, is registered with the owner together with
        // the base class's table layout.
        Owner.AddItems(new IPersistable[]{groupLabel, tableLayout});
    }

    protected override void OnSaveRequested(object a, EventArgs d)
    {
        // A new build starts only when the page is idle; otherwise the status display is refreshed
        // instead.
        if (!isBusy)
        {
            // The selection is copied into a list, so the builder works on the groups selected at
            // this moment. Note the argument order: spacing comes before thickness.
            SceneState.SetActiveWorkspace(new InfillLayerBuilder(new LogCallback(ReportProgress), new MessageCallback(OnBuildFinished), SceneState.GetSelectionForEdit().ToList<ObjectGroup>(), spacingInput.GetWidth(), thicknessInput.GetWidth(), optionCheckBox.GetValue()));
            BeginProgress();
            // The builder must be set as the active workspace and progress begun before it is
            // started, because the callbacks read it back from SceneState.
            SceneState.GetActiveWorkspace().Start2(false);
            return;
        }
        RefreshStatus();
    }

    private void OnBuildFinished(bool cancelled, object result, string message)
    {
        // Builder callbacks may arrive off the UI thread, so all handling is marshalled onto it.
        SelectionHelper.InvokeOnUiThread(new Action(() =>
        {
            if (SceneState.GetActiveWorkspace() == null)
            {
                return;
            }
            SceneState.GetActiveWorkspace().WriteLog(message);
            // The result counts as success only if the build was not cancelled and produced no
            // message. A non-empty message is logged and nothing is committed.
            if (!cancelled && string.IsNullOrEmpty(message))
            {
                CompositeGroup group = (CompositeGroup)result;
                // Executing the group through the undo history makes the new infill undoable.
                SceneState.undoHistory.Execute(group, false);
                if (afterFinishCheckBox.GetValue())
                {
                    CommandRegistry.TransparentMode.PerformClick();
                }
                // The tip appears after each successful build until the user ticks its checkbox.
                // That choice is then saved to settings at once.
                if (SceneState.GetSettings().FinishInfillShowTip)
                {
                    SettingsPanel tip = new SettingsPanel(AppStartup.dialogFactory.CreateDialog(EncodedStringTable.LookupString(-2032654543), true), string.Concat(LocalizedStrings.LocalizedText3173(), EncodedStringTable.LookupString(-2032513939), LocalizedStrings.ResourceText0422()), LocalizedStrings.ResourceText0022(), IconCache.GetIcon(typeof(SampleShapes), null));
                    tip.ShowDialog();
                    if (tip.IsChecked())
                    {
                        SceneState.GetSettings().FinishInfillShowTip = false;
                        SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
                    }
                }
            }
            base.EndProgress(null);
        }));
    }

    protected override void RefreshView()
    {
        // While a build is running, the view is left alone, so the selection cannot re-enable
        // controls mid-build.
        if (SceneState.GetActiveWorkspace() != null)
        {
            return;
        }
        // isCollapsed is held true only for the duration of the UpdateEnabled call.
        isCollapsed = true;
        UpdateEnabled(SceneState.CountSelectionSize() > 0);
        isCollapsed = false;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void UpdateEnabled(bool a)
    {
        base.UpdateEnabled(a);
        // The group label follows the same enabled state as the base controls.
        groupLabel.SetActive(a);
    }
}
