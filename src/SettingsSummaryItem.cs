/*
 * Manages the machines in the settings. It lists them sorted by name, each with a thumbnail and a
 * last-updated or remark note, and lets the user set a default, show details, import, export,
 * duplicate, delete, add, check for updates and apply updates. Most actions that change Machines2
 * publish a ProfileChangedMessage on EventBus and then rebuild the list through InitControl.
 * InitControl ends in CalculateButtons, so button states follow the current selection. Update
 * checks and downloads run through ProjectActions with callbacks, and applying updates drains
 * _updateQueue one machine type per download, with each finished download starting the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FCore.pelleria;
using FCore.fui.Configuration.Dialogs;

internal sealed class SettingsSummaryItem : EditorPage
{
    private IImageItem _btnCheckForUpdates;
    private IImageItem _btnApplyUpdates;
    private IImageItem _btnImport;
    private IImageItem _btnExport;
    private IImageItem _btnDuplicate;
    private IImageItem _btnNew;
    private IImageItem _btnDelete;
    private IImageItem _btnSetDefault;
    private IImageItem _btnShowDetails;
    /// <summary>
    /// Chosen once in OnApplyUpdatesClick and read by OnMachineDownloaded for every download in the
    /// same batch, together with _supportMergeOption.
    /// </summary>
    private MachineUpdateOptions.MergeOptions _printMergeOption;
    private MachineUpdateOptions.MergeOptions _supportMergeOption;
    private IDisplaySettings _displaySettings = AppHost.Controls.CreateDisplaySettings(null);
    /// <summary>
    /// The same item height sizes both the list and the bitmaps rendered for its entries in
    /// InitControl.
    /// </summary>
    private IImageExporter _machineList = AppHost.Controls.CreateMachineList(_columnItemHeight);
    private IIntSettings _progress = AppHost.Controls.CreateProgressBar();
    private IColorItem _statusLabel = AppHost.Controls.CreateLabel(string.Empty);
    /// <summary>
    /// Machine type ids still to download; the first is dequeued in OnApplyUpdatesClick and each of
    /// the rest in OnMachineDownloaded.
    /// </summary>
    private Queue<Guid> _updateQueue = new Queue<Guid>();
    private ProjectActions _actions = new ProjectActions();

    public SettingsSummaryItem() : base(ResourceStrings.GetString(1582502915), ResourceStrings2.PageDescription(), typeof(LayerSetup), null)
    {
    }

    static readonly int _columnItemHeight = 100;

    public override void Initialize()
    {
        // Handlers are attached before the first fill so events raised by the list are handled
        // from the start.
        _machineList.AddSavedHandler(OnMachineUpdateChecked);
        _machineList.AddLoadedHandler(OnMachineLoaded);
        InitControl();
    }

    private void OnMachineUpdateChecked(object sender, EventArgs e)
    {
        // Runs whenever the list raises its saved event, so button states track selection changes.
        CalculateButtons();
    }

    public override bool ShouldConfirmClose()
    {
        // Closing this page never asks for confirmation.
        return false;
    }

    private void InitControl()
    {
        Machine mm = default;
        // Rebuilds the list from scratch, so calling it after any change to Machines2 shows the
        // current set.
        _machineList.Clear();

        List<Machine> machines = AppSettings.GetSettings().Machines2;

        foreach (Machine item in machines.OrderBy(a => a.Name).ToList())
        {
            mm = item;
            string note = AppSettings.GetMachineUpdateNote(mm);
            string text = string.Empty;
            if (!string.IsNullOrEmpty(note))
            {
                // The note text holds the last-updated line followed by the update note.
                text = ResourceStrings2.LastUpdated() + ResourceStrings.GetString(1582503739) + mm.LastUpdated.ToString() + Environment.NewLine;
                text += note;
            }
            else
            {
                text = ResourceStrings2.LastUpdated() + ResourceStrings.GetString(1582503739) + mm.LastUpdated.ToString() + Environment.NewLine;
                if (!string.IsNullOrEmpty(mm.UserRemarks))
                {
                    // When the machine has user remarks, this assignment replaces the last-updated
                    // line, so the text holds the remark heading and the remarks only.
                    text = ResourceStrings2.LastCommentOfUser() + ResourceStrings.GetString(1582503551) + Environment.NewLine + mm.UserRemarks;
                }
            }
            _machineList.AddImage(mm.Name, mm.RenderBitmap(_columnItemHeight, false, true), text, mm);
        }
        CalculateButtons();
    }

    private void CalculateButtons()
    {
        // The tags are the selected machines, the same source GetSelectedMachines reads.
        int count = _machineList.GetTags().Count;
        // Apply Updates starts disabled and is re-enabled below only if a selected machine has an
        // update.
        _btnApplyUpdates.SetEnabled(false);

        if (count == 0)
        {
            _btnExport.SetEnabled(false);
            _btnDuplicate.SetEnabled(false);
            _btnDelete.SetEnabled(false);
            _btnSetDefault.SetEnabled(false);
            _btnShowDetails.SetEnabled(false);
            return;
        }

        if (count > 0)
        {
            _btnExport.SetEnabled(true);
            _btnDuplicate.SetEnabled(true);
            _btnDelete.SetEnabled(true);
            // Delete is disabled when every machine is selected, matching the guard in
            // OnDeleteClick; example: 3 machines with all 3 selected leave Delete off.
            if (count == AppSettings.GetSettings().Machines2.Count)
            {
                _btnDelete.SetEnabled(false);
            }
            _btnSetDefault.SetEnabled(false);
            _btnShowDetails.SetEnabled(false);
            // Set Default and Show Details act on a single machine, so they are enabled only when
            // exactly one is selected.
            if (count == 1)
            {
                _btnSetDefault.SetEnabled(true);
                _btnShowDetails.SetEnabled(true);
            }
            int updatable = 0;
            foreach (object item in _machineList.GetTags())
            {
                if (AppSettings.IsMachineUpdateAvailable((Machine)item))
                {
                    updatable++;
                }
            }
            if (updatable > 0)
            {
                _btnApplyUpdates.SetEnabled(true);
                return;
            }
            _btnApplyUpdates.SetEnabled(false);
        }
    }

    private List<Machine> GetSelectedMachines()
    {
        // Returns a new list on each call, so callers may change Machines2 while enumerating it.
        List<Machine> result = new List<Machine>();
        foreach (object item in _machineList.GetTags())
        {
            result.Add((Machine)item);
        }
        return result;
    }

    private void OnSetDefaultClick(object sender, EventArgs e)
    {
        Machine selectedItem = GetSelectedMachines().FirstOrDefault();
        if (selectedItem != null)
        {
            // ToggleDefault is applied to the first selected machine; the list is rebuilt even
            // when nothing is selected.
            selectedItem.ToggleDefault();
            EventBus.Instance().Register(new ProfileChangedMessage());
        }
        InitControl();
    }

    private void OnMachineLoaded(object sender, EventArgs e)
    {
        // The sender of the loaded event is cast to Machine; the machine's id is appended to a
        // resource prefix to build the node message.
        Machine machine = (Machine)sender;
        EventBus.Instance().Register(new NodeChangedMessage(ResourceStrings.GetString(1582382908) + machine.Id.ToString()));
    }

    private void OnShowDetailsClick(object sender, EventArgs e)
    {
        // First() needs a selection; CalculateButtons enables this button only when exactly one
        // machine is selected.
        Guid id = GetSelectedMachines().First().Id;
        EventBus.Instance().Register(new NodeChangedMessage(ResourceStrings.GetString(1582382908) + id.ToString()));
    }

    private void OnExportClick(object sender, EventArgs e)
    {
        string info = default;
        if (GetSelectedMachines().Count == 0)
        {
            AppHost.Messages().ShowInfo(ResourceStrings2.NoMachineSelected());
            return;
        }

        if (GetSelectedMachines().Count == 1)
        {
            Machine machine = GetSelectedMachines().First();
            // A single machine goes to a file chosen in the export session; more than one goes
            // into a folder, one file per machine.
            using (IDocumentSession session = AppHost.Dialogs.CreateExportSession())
            {
                session.SaveRecords(new List<ExportFileName> { new ExportFileName(ThemeConfig.GetRetryText(), ThemeConfig.GetRetryText()) }, false);
                if (session.IsOpen())
                {
                    try
                    {
                        machine.ExportToFile(session.Path());
                        info = string.Empty;
                        // The export still succeeds, but the user is told when any print profile
                        // has PCanExport false.
                        if (machine.printprofiles.Count(p => !p.PCanExport) > 0)
                        {
                            info = Environment.NewLine + Environment.NewLine + ResourceStrings2.ExportedButPrintProfilesMissing();
                        }
                        AppHost.Messages().ShowInfo(ResourceStrings2.MachineExported() + Environment.NewLine + session.Path() + info);
                    }
                    catch (Exception ex)
                    {
                        AppHost.Messages().ShowError(ResourceStrings2.ErrorExportingMachine() + ResourceStrings.GetString(1582503739) + ex.Message);
                    }
                }
            }
        }
        else if (GetSelectedMachines().Count > 1)
        {
            // Each file is named from the chosen folder, the directory separator, the machine's
            // safe name and the text from ThemeConfig.GetRetryText().
            using (Compositor folderDialog = AppHost.Dialogs.CreateFolderDialog())
            {
                if (folderDialog.ShowDialog())
                {
                    try
                    {
                        string folderInfo = string.Empty;
                        // An exception stops the loop, so machines before the failing one stay
                        // exported and the rest are skipped.
                        foreach (Machine item in GetSelectedMachines())
                        {
                            item.ExportToFile(folderDialog.SelectedPath() + FileUtils.GetDirectorySeparator() + item.GetSafeName() + ThemeConfig.GetRetryText());
                            if (item.printprofiles.Count(p => !p.PCanExport) > 0)
                            {
                                // Set once if any machine in the batch has a print profile with
                                // PCanExport false, and never cleared by a later machine.
                                folderInfo = Environment.NewLine + Environment.NewLine + ResourceStrings2.ExportedButPrintProfilesMissing();
                            }
                        }
                        AppHost.Messages().ShowInfo(ResourceStrings2.MachineExported() + Environment.NewLine + folderDialog.SelectedPath() + folderInfo);
                    }
                    catch (Exception ex)
                    {
                        AppHost.Messages().ShowError(ResourceStrings2.ErrorExportingMachine() + ResourceStrings.GetString(1582503739) + ex.Message);
                    }
                }
            }
        }
    }

    private void OnImportClick(object sender, EventArgs e)
    {
        using (ProfileFileDialog dialog = AppHost.Dialogs.CreateOpenFileDialog())
        {
            if (dialog.ShowDialog(ThemeConfig.ExtraLabels, true, true, ResourceStrings2.MachineFile(), -1))
            {
                string[] files = dialog.FileNames();

                // Each file is imported and reported separately, so a failing file does not stop
                // the others; the list is rebuilt once at the end.
                for (int i = 0; i < files.Length; i++)
                {
                    MachineImporter.ImportFile(files[i], out bool success, out string message);
                    AppHost.Messages().ShowResult(message, !success);
                }
                InitControl();
            }
        }
    }

    private void OnDuplicateClick(object sender, EventArgs e)
    {
        if (GetSelectedMachines().Count == 0)
        {
            AppHost.Messages().ShowInfo(ResourceStrings2.NoMachineSelected());
            return;
        }

        foreach (Machine item in GetSelectedMachines())
        {
            // The clone is added to Machines2 before MakeMachineNameUnique is called on it.
            Machine copy = item.CloneMachine();
            AppSettings.GetSettings().Machines2.Add(copy);
            AppSettings.MakeMachineNameUnique(copy);
        }

        EventBus.Instance().Register(new ProfileChangedMessage());
        InitControl();
    }

    private void OnDeleteClick(object sender, EventArgs e)
    {
        // Checked before the empty-selection case, so with only one machine this warning appears
        // even when nothing is selected.
        if (AppSettings.GetSettings().Machines2.Count == 1 || GetSelectedMachines().Count == AppSettings.GetSettings().Machines2.Count)
        {
            AppHost.Messages().ShowInfo(ResourceStrings2.CantDeleteLastMachine(), ResourceStrings2.Warning());
            return;
        }
        if (GetSelectedMachines().Count == 0)
        {
            AppHost.Messages().ShowInfo(ResourceStrings2.NoMachineSelected());
            return;
        }
        if (AppHost.Messages().Confirm(ResourceStrings2.ConfirmDeleteMachines(), ResourceStrings2.DeleteTitle()))
        {
            bool removedSelected = false;
            // If the active machine is deleted, another one is selected; at least one remains
            // because selecting all machines was rejected above.
            foreach (Machine item in GetSelectedMachines())
            {
                AppSettings.GetSettings().Machines2.Remove(item);
                if (!ReferenceEquals(item, AppSettings.GetSelectedMachine()))
                    continue;
                removedSelected = true;
            }
            if (removedSelected)
                AppSettings.SelectMachineById(AppSettings.GetSettings().Machines2.First().Id);
        }

        // Runs even when the user declines the confirmation.
        EventBus.Instance().Register(new ProfileChangedMessage());
        InitControl();
    }

    private void OnNewMachineClick(object sender, EventArgs e)
    {
        // The download page runs first; afterwards the profile change is published and the list
        // rebuilt whether or not a machine was added.
        new MachineDownloadPage(AppHost.Dialogs.GetDialogTitle(ResourceStrings.GetString(1582376858), true)).Refresh();
        EventBus.Instance().Register(new ProfileChangedMessage());
        InitControl();
    }

    /// <summary>
    /// Disabling the controls shows the progress bar and enabling hides it; the status label is
    /// cleared either way.
    /// </summary>
    private void SetControlsEnabled(bool enabled)
    {
        _machineList.SetEnabled(enabled);
        _btnApplyUpdates.SetEnabled(enabled);
        _btnCheckForUpdates.SetEnabled(enabled);
        _progress.SetVisible(!enabled);
        _statusLabel.SetText(string.Empty);
    }

    private void OnCheckForUpdatesClick(object sender, EventArgs e)
    {
        SetControlsEnabled(false);
        // The progress and finish callbacks are OnUpdateProgress and OnCheckForUpdatesFinished.
        _actions.BeginDownloadText(2, new LogCallback(OnUpdateProgress), new CommandCallback(OnCheckForUpdatesFinished), false);
    }

    private void OnCheckForUpdatesFinished(bool failed, object result, string message)
    {
        SetControlsEnabled(true);
        if (failed)
        {
            AppHost.Messages().ShowError(message.Replace(ResourceStrings.GetString(1582503938), string.Empty));
        }
        else
        {
            // A successful result is taken as the list of available machine updates and stored for
            // IsMachineUpdateAvailable and later checks.
            AppSettings.MachineUpdates = (List<FMachineListDto>)result;
            int updateCount = 0;
            foreach (Machine machine in AppSettings.GetSettings().Machines2)
            {
                FMachineListDto update = AppSettings.MachineUpdates.FirstOrDefault(dto => dto.TypeId == machine.TypeId);
                // A machine is counted only when an update exists for its TypeId, is newer than
                // its LastUpdated, and has a non-empty comment; an empty comment is not counted.
                if (update != null && machine.LastUpdated < update.LastUpdate && !string.IsNullOrEmpty(update.LastUpdateComment))
                {
                    AppSettings.hasUpdatedMachines = true;
                    updateCount++;
                }
            }

            InitControl();
            if (updateCount == 0)
            {
                AppHost.Messages().ShowInfo(ResourceStrings2.MachineSettingsAreLatest());
            }
            else
            {
                AppHost.Messages().ShowInfo(ResourceStrings2.NewLibraryDownloaded() + Environment.NewLine + ResourceStrings2.PleaseCheckInformationBelow());
            }
        }
        // Set whether the check failed or not.
        AppSettings.machineListReady = true;
        SetControlsEnabled(true);
        // SetControlsEnabled turns Apply Updates on unconditionally, so CalculateButtons resets it
        // to match the selection.
        CalculateButtons();
    }

    private void OnApplyUpdatesClick(object sender, EventArgs e)
    {
        foreach (Machine machine in GetSelectedMachines())
        {
            if (!AppSettings.IsMachineUpdateAvailable(machine))
            {
                continue;
            }
            // Ids are queued by type, so two selected machines of the same type cause one
            // download, which updates both in OnMachineDownloaded.
            if (!_updateQueue.Contains(machine.TypeId))
            {
                _updateQueue.Enqueue(machine.TypeId);
            }
        }
        if (_updateQueue.Count <= 0)
        {
            return;
        }

        ImportDialog2 dialog = new ImportDialog2(AppHost.Dialogs.GetDialogTitle(ResourceStrings.GetString(1582386451), true));
        dialog.ShowDialog();
        // A cancelled dialog returns with the ids still queued.
        if (dialog.Cancelled)
        {
            return;
        }
        _printMergeOption = dialog.PrintMergeOption;
        _supportMergeOption = dialog.SupportMergeOption;
        // Keeping neither old print nor old support profiles needs an extra yes/no confirmation.
        if (_printMergeOption == MachineUpdateOptions.MergeOptions.ImportOnly && _supportMergeOption == MachineUpdateOptions.MergeOptions.ImportOnly && !AppHost.Messages().Confirm(ResourceStrings2.NoMergeConfirmation(), ResourceStrings2.PleaseConfirm(), ItemKind.YesNo))
        {
            return;
        }
        SetControlsEnabled(false);
        _statusLabel.SetText(ResourceStrings2.MachineSettingsAreUpdated());
        // Only the first type is started here; the rest are chained from OnMachineDownloaded.
        StartMachineUpdate(_updateQueue.Dequeue());
    }

    private void StartMachineUpdate(Guid typeId)
    {
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582386482) + Thread.CurrentThread.ManagedThreadId.ToString());
        // Progress goes to OnUpdateProgress and the result to OnMachineDownloaded.
        _actions.DownloadMachine(101, typeId, true, new LogCallback(OnUpdateProgress), new CommandCallback(OnMachineDownloaded));
    }

    private void OnUpdateProgress(string text, int progress, int total, string state)
    {
        DebugDrawing.LogDebugMessage(text + ResourceStrings.GetString(1582386531) + Thread.CurrentThread.ManagedThreadId.ToString());
        // The thread id is logged both outside and inside the delegate given to Profiler.Run,
        // which updates the label and progress bar.
        Profiler.Run(() =>
        {
            DebugDrawing.LogDebugMessage(text + ResourceStrings.GetString(1582386531) + Thread.CurrentThread.ManagedThreadId.ToString());
            _statusLabel.SetText(text);
            _progress.Spacing(progress);
        });
    }

    private void OnMachineDownloaded(bool failed, object result, string message)
    {
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582386639) + Thread.CurrentThread.ManagedThreadId.ToString());
        if (failed)
        {
            // On failure nothing is dequeued, so any remaining type ids stay in _updateQueue.
            if (!string.IsNullOrEmpty(message))
            {
                AppHost.Messages().ShowError(message.Replace(ResourceStrings.GetString(1582503938), string.Empty));
            }
            SetControlsEnabled(true);
            CalculateButtons();
            return;
        }

        if (result != null)
        {
            Machine downloaded = (Machine)result;
            foreach (Machine machine in GetSelectedMachines())
            {
                if (machine == null)
                {
                    continue;
                }
                // Only selected machines with an available update and the downloaded TypeId are
                // replaced.
                if (!AppSettings.IsMachineUpdateAvailable(machine) || !(machine.TypeId == downloaded.TypeId))
                {
                    continue;
                }
                string name = machine.Name;
                // The old machine is removed and a clone of the download is added under the old
                // name, with ToggleDefault applied when the old one was the default.
                AppSettings.GetSettings().Machines2.Remove(machine);
                Machine updated = downloaded.CloneMachine();
                updated.Name = name;
                if (machine.Default)
                {
                    updated.ToggleDefault();
                }
                AppSettings.GetSettings().Machines2.Add(updated);
                // ImportOnly keeps only the downloaded profiles; TakeOld clears them and copies in
                // every old one; Merge adds old profiles whose name is not among the downloaded;
                // any other option adds every old profile next to the downloaded. Example with
                // downloaded A, B and old B, C: Merge gives A, new B and C, and TakeOld gives old
                // B and C.
                if (_printMergeOption != MachineUpdateOptions.MergeOptions.ImportOnly)
                {
                    if (_printMergeOption == MachineUpdateOptions.MergeOptions.TakeOld)
                    {
                        updated.printprofiles.Clear();
                    }
                    foreach (PrintProfile profile in machine.printprofiles)
                    {
                        if (_printMergeOption != MachineUpdateOptions.MergeOptions.Merge || !updated.printprofiles.Any(p => p.PName.Equals(profile.PName)))
                        {
                            updated.printprofiles.Add(profile.CloneForMachine(machine, updated, false, string.Empty));
                        }
                    }
                }
                // Support profiles follow the same four cases, matched by SName.
                if (_supportMergeOption != MachineUpdateOptions.MergeOptions.ImportOnly)
                {
                    if (_supportMergeOption == MachineUpdateOptions.MergeOptions.TakeOld)
                    {
                        updated.supportprofiles.Clear();
                    }
                    foreach (SupportProfile profile in machine.supportprofiles)
                    {
                        if (_supportMergeOption != MachineUpdateOptions.MergeOptions.Merge || !updated.supportprofiles.Any(p => p.SName.Equals(profile.SName)))
                        {
                            updated.supportprofiles.Add(profile.Duplicate(updated.Id, false, string.Empty));
                        }
                    }
                }
                // If the replaced machine was active, the new clone becomes active so the
                // selection does not point at a removed machine.
                if (AppSettings.GetSelectedMachine().Id == machine.Id)
                {
                    AppSettings.SelectMachineById(updated.Id);
                }
                EventBus.Instance().Register(new NodeRemovedMessage(ResourceStrings.GetString(1582382908) + machine.Id.ToString()));
            }
        }

        // Downloads run one at a time; the next queued type starts only after this one finishes.
        if (_updateQueue.Count > 0)
        {
            StartMachineUpdate(_updateQueue.Dequeue());
            return;
        }
        EventBus.Instance().Register(new ProfileChangedMessage());
        SetControlsEnabled(true);
        // The list is rebuilt after the last download, so removed machines leave the selection
        // only now.
        InitControl();
        CalculateButtons();
    }

    public override void OnDeactivated()
    {
    }
}
