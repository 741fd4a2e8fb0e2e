/*
 * Builds the auto-orientation page and starts orientation jobs. OnSaveRequested turns the control
 * values into an AutoOrientationSettings and passes it to AppHost.commandRunner, with
 * ReportProgress for progress and FileWorkStl for completion; FileWorkStl logs and clears the
 * status on the UI thread. ChangedMessage2 messages and changes to the optimization choice re-run
 * RefreshView, which sets whether the content is enabled from the selection size. The reset button
 * re-arranges each part in the edit selection.
 */
using FCore.pelleria;
using FCore.objects;
using System;
using System.Collections.Generic;

/// <summary>
/// 
/// This is Auto orientation command form<br />
/// 
/// </summary>
internal sealed class AutoOrientPanel : ProgressPageBase
{
    private LabelControl pnlMain;
    private IFrameSettings optionsGrid;
    private IEnumSetting<AutoOrientateOptimization> autoOrientationOptionsValueControl;
    private ComboControl threeOptimizedNumberControl;
    private IFloatSettings heightAbovePlatformControl;
    private IFloatSettings criticalAngleControl;
    private Button2 btnResetOrientation;

    /// <inheritdoc />
    public AutoOrientPanel(IToolItem c) : base(c, LocalizedStrings.AutoOrientationTitle(), typeof(ArcIcon))
    {
        this.InitializeUI();
        // Any ChangedMessage2 re-runs RefreshView; the subscription is keyed by this panel's
        // instance id.
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(delegate (ChangedMessage2 t) { this.RefreshView(); }, this.GetInstanceId());
        this.RefreshView();
    }

    /// <summary>
    /// The controls the panel reads, with AutoOrientationSettings' own ranges and defaults (64
    /// calculations, 5 mm, 30°), in the hollowing page's layout (MemoryMonitorPanel).
    /// </summary>
    protected override void BuildLayout()
    {
        InitializeControls(true);
        pnlMain = AppStartup.notifier.CreateGroupLabel(LocalizedStrings.AutoOrientationTitle(), null);
        optionsGrid = AppStartup.notifier.CreateTable(null);
        // Changing the optimization choice calls FlowChanged, which refreshes the view unless
        // RefreshView is already part-way through an update.
        autoOrientationOptionsValueControl = AppStartup.notifier.CreateEnumRadioGroup<AutoOrientateOptimization>(nameof(AutoOrientationSettings.OptimizeOrientationFor), FlowChanged);
        threeOptimizedNumberControl = AppStartup.notifier.CreateIntegerInput(nameof(AutoOrientationSettings.AmountOfCalculations), 64, 16, 324, 1, "-", false, string.Empty);
        heightAbovePlatformControl = AppStartup.notifier.CreateFloatInput(nameof(AutoOrientationSettings.MoveToHeightAbovePlatform), 5f, 0f, 100f, 1f, "mm", string.Empty);
        criticalAngleControl = AppStartup.notifier.CreateFloatInput(nameof(AutoOrientationSettings.CriticalBuildAngle), 30f, 10f, 90f, 1f, "°", string.Empty);
        btnResetOrientation = AppStartup.notifier.CreateButton(null, LocalizedStrings.ButtonResetText(), null);
        optionsGrid.SetValues(new float[] { 100f });
        optionsGrid.ApplyValues(new object[] { autoOrientationOptionsValueControl });
        optionsGrid.ApplyValues(new object[] { threeOptimizedNumberControl });
        optionsGrid.ApplyValues(new object[] { heightAbovePlatformControl });
        optionsGrid.ApplyValues(new object[] { criticalAngleControl });
        optionsGrid.ApplyValues(new object[] { btnResetOrientation });
        pnlMain.SetContent(optionsGrid);
        Owner.AddItems(new IPersistable[] { pnlMain, tableLayout });
    }

    protected override void OnInitializeLayout()
    {
        this.btnResetOrientation.AddClickHandler(new EventHandler(OrientationReset));
    }

    /// <inheritdoc />
    protected override void OnSaveRequested(object a, EventArgs d)
    {
        DebugDraw.LogMessage("Fill" + isBusy.ToString());
        if (!isBusy)
        {
            // Parts come from the edit selection first. If that is empty, the plain selection is
            // used; if both are empty, nothing runs.
            List<ObjectGroup> stlToOrient = SceneState.GetSelectionForEdit();
            if (stlToOrient.Count == 0)
            {
                stlToOrient = SceneState.GetSelectedObjects();
            }
            if (stlToOrient.Count == 0)
            {
                return;
            }
            // Only the truncated integer square root of the entered count becomes
            // AmountOfCalculations: the default 64 gives 8, the maximum 324 gives 18, the minimum
            // 16 gives 4 and 50 gives 7.
            var samples = (int)Math.Sqrt(threeOptimizedNumberControl.GetWidth());
            var procerssor = new AutoOrientationSettings
            {
                AmountOfCalculations = samples,
                CriticalBuildAngle = criticalAngleControl.GetWidth(),
                MoveToHeightAbovePlatform = heightAbovePlatformControl.GetWidth(),
                OptimizeOrientationFor = autoOrientationOptionsValueControl.GetOption(),
                selectedParts = stlToOrient
            };
            // Progress is shown before the runner starts. If Run reports anything other than
            // BackgroundWorkStarted, SetStatus(null) resets the status at once; otherwise
            // resetting the status is left to FileWorkStl.
            this.ShowProgress();
            if (AppHost.commandRunner.Run(new LogCallback(this.ReportProgress), new ExportContext2(this.FileWorkStl), procerssor) != CommandResult.BackgroundWorkStarted)
            {
                this.SetStatus(null);
                return;
            }
        }
        else
        {
            this.RefreshStatus();
        }
    }

    /// <summary>
    /// The body runs on the UI thread through InvokeOnUiThread. A non-empty message goes to the
    /// active workspace's log, and UpdateStatus(null) runs in either case.
    /// </summary>
    private void FileWorkStl(bool success, string? message)
    {
        DebugDraw.LogMessage("Orientation" + isBusy.ToString());
        Action action = () =>
       {
           if (!string.IsNullOrEmpty(message))
           {
               SceneState.GetActiveWorkspace().WriteLog(message);
           }
           base.UpdateStatus(null);
       };
        SelectionHelper.InvokeOnUiThread(action);
    }

    private void FlowChanged(object sender, EventArgs e)
    {
        // isCollapsed is true only while RefreshView is toggling the content, so change events
        // raised by that toggling do not call RefreshView again.
        if (this.isCollapsed)
        {
            return;
        }

        this.RefreshView();
    }

    protected override void RefreshView()
    {
        // Nothing changes while an active workspace exists. Otherwise the content is enabled
        // exactly when the selection count is above zero: 0 selected disables it and 2 selected
        // enables it.
        if (SceneState.GetActiveWorkspace() != null)
        {
            return;
        }
        this.isCollapsed = true;
        this.SetContentEnabled(SceneState.CountSelectionSize() > 0);
        this.isCollapsed = false;
    }

    private void OrientationReset(object? sender, EventArgs e)
    {
        // The reset is gated on ValidateSelection for the edit selection; when validation fails,
        // no part is touched.
        if (!SelectionHelper.ValidateSelection(SceneState.GetSelectionForEdit(), false))
        {
            return;
        }
        foreach (ObjectGroup item in SceneState.GetSelectionForEdit())
        {
			// Each part gets two steps, ResetRenderCache and then ArrangeItems(0). Each step is
			// wrapped by setting isBatchUpdate to true and clearing it, and each is followed by
			// ApplyMoveGroup(false) with the flag already false.
			SceneState.isBatchUpdate = true;
			item.ResetRenderCache();
			SceneState.isBatchUpdate = false;
			SceneState.ApplyMoveGroup(false);
			SceneState.isBatchUpdate = true;
			item.ArrangeItems(0.0f);
			SceneState.isBatchUpdate = false;
			SceneState.ApplyMoveGroup(false);
        }

    }

    /// <inheritdoc />
    public override void Dispose()
    {
        base.Dispose();
    }

    /// <inheritdoc />
    protected override void SetContentEnabled(bool z)
    {
        // The group panel's active state follows the same flag as the base page's content.
        base.SetContentEnabled(z);
        this.pnlMain.SetActive(z);
    }
}
