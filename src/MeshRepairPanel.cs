/*
 * Builds the mesh repair page and runs a MeshRepairTask on the edit selection. The constructor
 * sets the local-repair checkbox from the command router's availability and whether the tool file
 * exists on disk. Saving installs the task as the active workspace and starts it; FileWork later
 * reports the result on the UI thread. Errors returned in an ExportContext are listed in the alert
 * field, and ChangedMessage2 messages re-run RefreshView to enable the content by selection size.
 */
using FCore.objects;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// 
/// This is MeshRepair command form<br />
/// 
/// </summary>
internal sealed class MeshRepairPanel : ProgressPageBase
{
    private LabelControl pnlMain;
    private IFrameSettings FlpMain;
    private INamedColorItem lblMain;
    private CheckBoxInput chkUseLocalRepair;
    private IOptionItem lblAlertLabel;

    /// <inheritdoc />
    public MeshRepairPanel(IToolItem a) : base(a, LocalizedStrings.LocalizedText1702(), typeof(TreeIcon))
    {
        this.InitializeUI();
        // The tool path is the executable directory, then the platform separator, then
        // MeshRepairTask.ToolFileName.
        string fullPath = AppStartup.GetExecutableDirectory() + FileSystemHelper.GetSeparator() + MeshRepairTask.ToolFileName;
        // When the router is available and the tool file exists, the box is left unchecked, hidden
        // and active. Otherwise it is checked, shown and inactive, and a localized text is
        // appended to lblMain's title.
        if (AppStartup.GetCommandRouter().IsAvailable()
            && File.Exists(fullPath))
        {
            this.chkUseLocalRepair.SetActive(true);
            this.chkUseLocalRepair.SetVisible(false);
            this.chkUseLocalRepair.SetValue(false);
        }
        else
        {
            this.chkUseLocalRepair.SetActive(false);
            this.chkUseLocalRepair.SetVisible(true);
            this.chkUseLocalRepair.SetValue(true);
            var uterNagMsg = this.lblMain;
            uterNagMsg.SetTitle(uterNagMsg.GetTitle() + LocalizedStrings.LocalizedText111());
        }

        // Under an attached debugger the box is shown in both cases.
        if (System.Diagnostics.Debugger.IsAttached)
        {
            this.chkUseLocalRepair.SetVisible(true);
        }

        MessageBus.GetInstance().Subscribe<ChangedMessage2>(delegate (ChangedMessage2 t) { this.RefreshView(); }, this.GetInstanceId());
        this.RefreshView();
    }

    /// <inheritdoc />
    protected override void BuildLayout()
    {
        this.InitializeControls(true);
        this.pnlMain = AppStartup.notifier.CreatePanel(LocalizedStrings.LocalizedText1702(), null);
        FlpMain = AppStartup.notifier.CreateTable(null);
        lblMain = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText1712());
        chkUseLocalRepair = AppStartup.notifier.CreateCheckBox("Use Local Repair", LocalizedStrings.ResourceText0802(), true, string.Empty);
        // The alert field fills its cell at height 100 and holds the error lines that FileWork
        // collects.
        lblAlertLabel = AppStartup.notifier.CreateTextField("Alert", string.Empty);
        lblAlertLabel.SetDockFill(true);
        lblAlertLabel.SetFlag(true);
        lblAlertLabel.SetHeight(100);
        FlpMain.SetValues(new float[2] { 70.0f,30.0f });
        FlpMain.ApplyValues(new object[] { lblMain });
        FlpMain.ApplyValues(new object[] { chkUseLocalRepair });
        FlpMain.ApplyValues(new object[] { lblAlertLabel });
        pnlMain.SetContent(FlpMain);
        this.Owner.AddItems(new IPersistable[] { pnlMain, this.tableLayout });
    }

    /// <inheritdoc />
    protected override void OnInitializeLayout()
    {
        base.OnInitializeLayout();
    }

    /// <inheritdoc />
    protected override void OnSaveRequested(object a, EventArgs d)
    {
        if (!this.isBusy)
        {
            // ConfirmAndQueueItems decides on the edit selection; when it returns false, nothing
            // starts.
            if (!SelectionHelper.ConfirmAndQueueItems(SceneState.GetSelectionForEdit().ToList<ObjectGroup>()))
            {
                return;
            }
            // The previous alert is cleared. The task becomes the active workspace before it
            // starts, so RefreshView leaves the controls alone while it is set.
            this.lblAlertLabel.SetTitle(string.Empty);
            this.showTimestamp = true;
            SceneState.SetActiveWorkspace(new MeshRepairTask(new LogCallback(this.ReportProgress), new MessageCallback(this.FileWork), SceneState.GetSelectionForEdit().ToList<ObjectGroup>(), this.chkUseLocalRepair.GetValue()));
            this.BeginProcessing();
            SceneState.GetActiveWorkspace().Start2(false);
        }
        else
        {
            this.RefreshStatus();
        }
    }

    /// <summary>
    /// On the UI thread, a non-empty message is only logged. Without a message, a failed run with
    /// an ExportContext adds its worker as a new mesh when the worker has children, and lists its
    /// messages in the alert one per line; for example, ["a","b"] becomes "a", newline, "b",
    /// newline.
    /// </summary>
    private void FileWork(bool success, object? outputObject, string message)
    {
        Action action = delegate
        {
            if (!string.IsNullOrEmpty(message))
            {
                SceneState.GetActiveWorkspace().WriteLog(message);
            }
            else if (!success && outputObject != null)
            {
                ExportContext meshToOpen = (ExportContext)outputObject;
                if (meshToOpen.GetWorker() != null && meshToOpen.GetWorker().HasChildren())
                {
                    SceneState.undoHistory.AddNewMesh(meshToOpen.GetWorker(), false);
                }

                if (meshToOpen.GetMessages() != null)
                {
                    string errors = string.Empty;
                    foreach (string item in meshToOpen.GetMessages())
                    {
                        errors = errors + item + Environment.NewLine;
                    }
                    lblAlertLabel.SetTitle(errors);
                }
            }
            // The status is cleared on every path, success included.
            base.UpdateStatus(null);
        };
        SelectionHelper.InvokeOnUiThread(action);
    }

    protected override void RefreshView()
    {
        // The content is left untouched while a workspace is active; otherwise it is enabled only
        // when the selection is not empty.
        if (SceneState.GetActiveWorkspace() != null)
        {
            return;
        }
        this.isCollapsed = true;
        this.SetContentEnabled(SceneState.CountSelectionSize() > 0);
        this.isCollapsed = false;
    }

    /// <inheritdoc />
    public override void Dispose()
    {
        base.Dispose();
    }

    /// <inheritdoc />
    protected override void SetContentEnabled(bool z)
    {
        base.SetContentEnabled(z);
        this.pnlMain.SetActive(z);
    }
}
