/*
 * Shows the configured machines as a thumbnail list with buttons to add, duplicate, delete,
 * import, export, set as default, edit, check for updates and apply updates. Every handler reads
 * and changes the shared SceneState.GetSettings().Machines2 list. After a change it usually
 * publishes MachineListChangedMessage and calls LoadMachines, which rebuilds the view and resets
 * the buttons. OnActivate must run before the other handlers, because it creates the buttons that
 * UpdateButtons and SetControlsEnabled use. Updates run one machine type at a time: UpdateClick
 * fills updateQueue, DownloadNext starts a download, and OnMachineDownloaded applies the result
 * and starts the next queued download.
 */
using FCore.pelleria;
using FCore.fui.Configuration.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

internal sealed class MachineListPage : TreeCommandBase
{
    /// <summary>
    /// One size serves both the list view and each machine's RenderImage call in LoadMachines, so
    /// the thumbnails match the size the list was created with.
    /// </summary>
    private static readonly int ImageSize = 100;

    private Button2 checkUpdatesButton;
    private Button2 updateButton;
    private Button2 addButton;
    private Button2 exportButton;
    private Button2 duplicateButton;
    private Button2 importButton;
    private Button2 deleteButton;
    private Button2 setDefaultButton;
    private Button2 editButton;
    /// <summary>
    /// Set in UpdateClick from the update dialog. OnMachineDownloaded reads them again for every
    /// queued download, so one dialog choice applies to the whole batch.
    /// </summary>
    private MachineUpdateOptions.MergeOptions printMergeOption;
    private MachineUpdateOptions.MergeOptions supportMergeOption;
    /// <summary>
    /// These controls are created when the page is constructed, but OnActivate is what places them
    /// in the frame.
    /// </summary>
    private IFrameSettings frame = AppStartup.notifier.CreateFrame(null);
    private IListItemHost machineList = AppStartup.notifier.CreateListView(ImageSize);
    private ProgressBar progressBar = AppStartup.notifier.CreateProgressBar();
    private INamedColorItem statusLabel = AppStartup.notifier.CreateLabel(string.Empty);
    /// <summary>
    /// Holds machine TypeIds, not machine Ids. UpdateClick skips TypeIds already queued, so each
    /// type is downloaded at most once per batch even if several selected machines share it.
    /// </summary>
    private Queue<Guid> updateQueue = new Queue<Guid>();
    private SettingsManager settingsManager = new SettingsManager();

    public MachineListPage()
      : base(EncodedStringTable.LookupString(-2032513212), LocalizedStrings.LocalizedText044(), typeof(ThreeBarGraphic), null)
    {
    }

    /// <summary>
    /// The dialog runs this once, on the page's first selection, before OnDeactivate fills the
    /// list: the list over the row of the nine buttons, then the status line and progress bar.
    /// </summary>
    public override void OnActivate()
    {
      this.checkUpdatesButton = AppStartup.notifier.CreateButton(new EventHandler(this.CheckUpdatesClick), ResourceStrings2.PrinterUpdatesLabel(), null);
      this.updateButton = AppStartup.notifier.CreateButton(new EventHandler(this.UpdateClick), ResourceStrings2.UpdateAvailableLabel(), null);
      this.addButton = AppStartup.notifier.CreateButton(new EventHandler(this.AddClick), ResourceStrings2.New(), null);
      this.exportButton = AppStartup.notifier.CreateButton(new EventHandler(this.ExportClick), ResourceStrings2.ExportName(), null);
      this.duplicateButton = AppStartup.notifier.CreateButton(new EventHandler(this.DuplicateClick), ResourceStrings2.TxtCopy(), null);
      this.importButton = AppStartup.notifier.CreateButton(new EventHandler(this.ImportClick), ResourceStrings2.GetImportName(), null);
      this.deleteButton = AppStartup.notifier.CreateButton(new EventHandler(this.DeleteClick), ResourceStrings2.Delete(), null);
      this.setDefaultButton = AppStartup.notifier.CreateButton(new EventHandler(this.SetDefaultClick), ResourceStrings2.GetDefaultName(), null);
      this.editButton = AppStartup.notifier.CreateButton(new EventHandler(this.EditClick), ResourceStrings2.EditSelectedText(), null);
      this.frame.SetValues(new float[9] { 11f, 11f, 11f, 11f, 11f, 11f, 11f, 11f, 12f });
      this.frame.ApplyValues(this.machineList);
      // The buttons are placed in this order, which differs from the order in which they are
      // created above.
      this.frame.ApplyValues(this.checkUpdatesButton, this.updateButton, this.addButton, this.importButton, this.exportButton, this.duplicateButton, this.setDefaultButton, this.editButton, this.deleteButton);
      this.frame.ApplyValues(this.statusLabel);
      this.frame.ApplyValues(this.progressBar);
      this.GetResource().AddItems(new IPersistable[] { this.frame });
    }

    /// <summary>
    /// Hooks the list's selection and activation events and fills the list. Control creation is
    /// left to OnActivate.
    /// </summary>
    public override void OnDeactivate()
    {
      this.machineList.AddSelectionChanged(new EventHandler(this.OnSelectionChanged));
      this.machineList.AddItemActivated(new EventHandler(this.OnItemActivated));
      this.LoadMachines();
    }

    private void OnSelectionChanged(object a, EventArgs d) => this.UpdateButtons();

    public override bool IsReady() => false;

    /// <summary>
    /// Clears the list and adds one item per machine, sorted by Name, then refreshes the buttons,
    /// since the reset list has no selection.
    /// </summary>
    private void LoadMachines()
    {
      Machine machine = null;
      this.machineList.Reset();
      List<Machine> machines = SceneState.GetSettings().Machines2;
      // Sorting a ToList copy changes only the display order. The order of Machines2 itself is
      // unchanged; for example, machines stored as "B","A" are shown as A then B.
      foreach (Machine execution in machines.OrderBy(m => m.Name).ToList())
      {
        machine = execution;
        string str = SceneState.GetMachineUpdateMessage(machine);
        string sxlViewText = string.Empty;
        if (!string.IsNullOrEmpty(str))
        {
          // When an update message exists, the item text is the last-updated line followed by that
          // message.
          sxlViewText = LocalizedStrings.ResourceText1062() + EncodedStringTable.LookupString(-2032513939) + machine.LastUpdated.ToString() + Environment.NewLine;
          sxlViewText += str;
        }
        else
        {
          sxlViewText = LocalizedStrings.ResourceText1062() + EncodedStringTable.LookupString(-2032513939) + machine.LastUpdated.ToString() + Environment.NewLine;
          // This assignment replaces the text instead of appending to it. A machine with remarks
          // therefore shows the remarks label and remarks without the last-updated line.
          if (!string.IsNullOrEmpty(machine.UserRemarks))
            sxlViewText = LocalizedStrings.ResourceText0932() + EncodedStringTable.LookupString(-2032513792) + Environment.NewLine + machine.UserRemarks;
        }
        // The Machine itself is stored with the item. GetSelectedItems returns these objects, and
        // the handlers cast them back to Machine.
        this.machineList.AddItem(machine.Name, machine.RenderImage(ImageSize, false, true), sxlViewText, machine);
      }
      this.UpdateButtons();
    }

    /// <summary>
    /// Update starts disabled. With no selection, every selection button is off. Export, duplicate
    /// and delete need at least one selected machine; delete goes off again when every machine is
    /// selected. Set-default and edit need exactly one. For example, with 3 machines and all 3
    /// selected, delete is off and default and edit are off.
    /// </summary>
    private void UpdateButtons()
    {
      int count = this.machineList.GetSelectedItems().Count;
      this.updateButton.SetActive(false);
      if (count == 0)
      {
        this.exportButton.SetActive(false);
        this.duplicateButton.SetActive(false);
        this.deleteButton.SetActive(false);
        this.setDefaultButton.SetActive(false);
        this.editButton.SetActive(false);
      }
      else if (count > 0)
      {
        this.exportButton.SetActive(true);
        this.duplicateButton.SetActive(true);
        this.deleteButton.SetActive(true);
        if (count == SceneState.GetSettings().Machines2.Count)
          this.deleteButton.SetActive(false);
        this.setDefaultButton.SetActive(false);
        this.editButton.SetActive(false);
        if (count == 1)
        {
          this.setDefaultButton.SetActive(true);
          this.editButton.SetActive(true);
        }
        int num = 0;
        // Update is enabled if at least one selected machine reports an available update; a single
        // match is enough.
        foreach (Machine machine in this.machineList.GetSelectedItems())
        {
          if (SceneState.IsMachineUpdateAvailable(machine))
            ++num;
        }
        if (num > 0)
          this.updateButton.SetActive(true);
        else
          this.updateButton.SetActive(false);
      }
    }

    /// <summary>
    /// Builds a new list from the list view on every call, so each caller sees the current
    /// selection.
    /// </summary>
    private List<Machine> GetSelectedMachines()
    {
      List<Machine> machineList = new List<Machine>();
      foreach (Machine machine in this.machineList.GetSelectedItems())
        machineList.Add(machine);
      return machineList;
    }

    private void SetDefaultClick(object a, EventArgs d)
    {
      // Uses only the first selected machine; UpdateButtons enables this button only for a single
      // selection. The list is reloaded even when nothing is selected.
      Machine machine = this.GetSelectedMachines().FirstOrDefault<Machine>();
      if (machine != null)
      {
        machine.SetAsDefault();
        MessageBus.GetInstance().Publish<MachineListChangedMessage>(new MachineListChangedMessage());
      }
      this.LoadMachines();
    }

    private void OnItemActivated(object a, EventArgs d)
    {
      // The cast throws InvalidCastException unless the event sender is the activated item's
      // Machine.
      Machine machine = (Machine) a;
      MessageBus.GetInstance().Publish<TextMessage>(new TextMessage(EncodedStringTable.LookupString(-2032654425) + machine.Id.ToString()));
    }

    private void EditClick(object a, EventArgs d)
    {
      // First throws on an empty selection; the button is enabled only when exactly one machine is
      // selected. The message matches the one OnItemActivated publishes.
      Guid id = this.GetSelectedMachines().First<Machine>().Id;
      MessageBus.GetInstance().Publish<TextMessage>(new TextMessage(EncodedStringTable.LookupString(-2032654425) + id.ToString()));
    }

    /// <summary>
    /// Branches on the selection count. One machine goes to a chosen file; several go to a chosen
    /// folder, one file each.
    /// </summary>
    private void ExportClick(object a, EventArgs d)
    {
      string content;
      if (this.GetSelectedMachines().Count == 0)
      {
        AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText0652());
      }
      else if (this.GetSelectedMachines().Count == 1)
      {
        Machine machine = this.GetSelectedMachines().First<Machine>();
        using (IReportWriter dialog = AppStartup.dialogFactory.CreateSaveFileDialog())
        {
          dialog.WriteEntries(new List<TemplateEntry>()
          {
            new TemplateEntry(ColorPalette.MachineFileExtension(), ColorPalette.MachineFileExtension())
          }, false);
          if (dialog.IsOpen())
          {
            try
            {
              machine.ExportXml(dialog.GetName());
              content = string.Empty;
              // The shown path gains an extra note when any print profile of the machine has
              // PCanExport false.
              if (machine.printprofiles.Count<PrintProfile>(p => !p.PCanExport) > 0)
                content = Environment.NewLine + Environment.NewLine + LocalizedStrings.LocalizedText027();
              AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText2032500163() + Environment.NewLine + dialog.GetName() + content);
            }
            catch (Exception ex)
            {
              AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032499183() + EncodedStringTable.LookupString(-2032513939) + ex.Message);
            }
          }
        }
      }
      else if (this.GetSelectedMachines().Count > 1)
      {
        // For several machines, each file path is the chosen folder plus the separator, the
        // machine's safe file name and the machine file extension.
        using (ConfigurationSession dialog = AppStartup.dialogFactory.CreateFolderDialog())
        {
          if (dialog.ShowDialog())
          {
            // The try wraps the whole loop, so an exception on one machine stops the export of the
            // machines after it and shows only the error.
            try
            {
              content = string.Empty;
              foreach (Machine machine in this.GetSelectedMachines())
              {
                machine.ExportXml(dialog.GetSelectedPath() + FileSystemHelper.GetSeparator() + machine.GetSafeFileName() + ColorPalette.MachineFileExtension());
                // Once any exported machine has a non-exportable print profile, the note is kept
                // for the final message.
                if (machine.printprofiles.Count<PrintProfile>(p => !p.PCanExport) > 0)
                  content = Environment.NewLine + Environment.NewLine + LocalizedStrings.LocalizedText027();
              }
              AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText2032500163() + Environment.NewLine + dialog.GetSelectedPath() + content);
            }
            catch (Exception ex)
            {
              AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032499183() + EncodedStringTable.LookupString(-2032513939) + ex.Message);
            }
          }
        }
      }
    }

    /// <summary>
    /// Each chosen file is loaded on its own, and its own message is shown. The loaded flag is
    /// inverted and passed to ShowMessage, so a failed load is shown differently. The list is
    /// reloaded once, after all files.
    /// </summary>
    private void ImportClick(object a, EventArgs d)
    {
      using (DialogBase dialog = AppStartup.dialogFactory.CreateOpenFileDialog())
      {
        if (dialog.ShowOpenDialog(ColorPalette.MachineFileFilter, true, true, LocalizedStrings.ResourceText152(), -1))
        {
          string[] filenames = dialog.GetFileNames();
          for (int index = 0; index < filenames.Length; ++index)
          {
            bool loaded;
            string message;
            MachineSettingsHelper.LoadMachineFile(filenames[index], out loaded, out message);
            AppStartup.GetErrorLogger().ShowMessage(message, !loaded);
          }
          this.LoadMachines();
        }
      }
    }

    private void DuplicateClick(object a, EventArgs d)
    {
      if (this.GetSelectedMachines().Count == 0)
      {
        AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText0652());
      }
      else
      {
        foreach (Machine machine in this.GetSelectedMachines())
        {
          // Each selected machine is cloned. The clone is added to Machines2 before
          // EnsureUniqueMachineName is called on it.
          Machine clone = machine.CloneMachine();
          SceneState.GetSettings().Machines2.Add(clone);
          SceneState.EnsureUniqueMachineName(clone);
        }
        MessageBus.GetInstance().Publish<MachineListChangedMessage>(new MachineListChangedMessage());
        this.LoadMachines();
      }
    }

    /// <summary>
    /// Refuses when only one machine exists or every machine is selected, so at least one machine
    /// always remains and the First call below has an element.
    /// </summary>
    private void DeleteClick(object a, EventArgs d)
    {
      bool flag = false;
      if (SceneState.GetSettings().Machines2.Count == 1 || this.GetSelectedMachines().Count == SceneState.GetSettings().Machines2.Count)
      {
        AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText039(), LocalizedStrings.LocalizedText2032498833());
      }
      else
      {
        if (this.GetSelectedMachines().Count == 0)
        {
          AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText0652());
          return;
        }
        if (AppStartup.GetErrorLogger().Confirm(LocalizedStrings.LocalizedText038(), LocalizedStrings.LocalizedText0602()))
        {
          // flag records whether the machine currently in use was removed. If it was, the first
          // remaining machine is selected in its place.
          foreach (Machine machine in this.GetSelectedMachines())
          {
            SceneState.GetSettings().Machines2.Remove(machine);
            if (machine == SceneState.GetMachine())
              flag = true;
          }
          if (flag)
            SceneState.SelectMachine(SceneState.GetSettings().Machines2.First<Machine>().Id);
        }
        // This runs after the confirmation block whether the user confirmed or not, so the list is
        // announced and reloaded in both cases.
        MessageBus.GetInstance().Publish<MachineListChangedMessage>(new MachineListChangedMessage());
        this.LoadMachines();
      }
    }

    private void AddClick(object a, EventArgs d)
    {
      new MachineListScreen(AppStartup.dialogFactory.CreateHost(EncodedStringTable.LookupString(-2032649041), true)).EnsureDefaultMachine();
      MessageBus.GetInstance().Publish<MachineListChangedMessage>(new MachineListChangedMessage());
      this.LoadMachines();
    }

    /// <summary>
    /// Passing false locks the list, update and check buttons and shows the progress bar; passing
    /// true does the reverse. The status text is cleared both ways, so callers set any new status
    /// after calling this.
    /// </summary>
    private void SetControlsEnabled(bool a)
    {
      this.machineList.SetActive(a);
      this.updateButton.SetActive(a);
      this.checkUpdatesButton.SetActive(a);
      this.progressBar.SetVisible(!a);
      this.statusLabel.SetTitle(string.Empty);
    }

    private void CheckUpdatesClick(object a, EventArgs d)
    {
      this.SetControlsEnabled(false);
      // The list download reports progress through OnProgress and its result through
      // OnMachineListDownloaded. The controls stay locked until that result arrives.
      this.settingsManager.DownloadMachineList(2, new LogCallback(this.OnProgress), new MessageCallback(this.OnMachineListDownloaded), false);
    }

    /// <summary>
    /// On success the downloaded list is stored in SceneState, and each local machine whose TypeId
    /// matches an entry is counted. A match needs a newer LastUpdate and a non-empty
    /// LastUpdateComment. For example, a local LastUpdated earlier than an entry's LastUpdate with
    /// an empty comment is not counted.
    /// </summary>
    private void OnMachineListDownloaded(bool failed, object config, string error)
    {
      this.SetControlsEnabled(true);
      if (!failed)
      {
        SceneState.machineListDtos = (List<FMachineListDto>) config;
        int num = 0;
        foreach (Machine c in SceneState.GetSettings().Machines2)
        {
          FMachineListDto fmachineListDto = SceneState.machineListDtos.FirstOrDefault<FMachineListDto>(m => m.TypeId == c.TypeId);
          if (fmachineListDto != null && c.LastUpdated < fmachineListDto.LastUpdate && !string.IsNullOrEmpty(fmachineListDto.LastUpdateComment))
          {
            SceneState.machineUpdateAvailable = true;
            ++num;
          }
        }
        // Reloaded before the summary message, so the list already shows the new update messages
        // when the message appears.
        this.LoadMachines();
        if (num == 0)
          AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText221());
        else
          AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.ResourceText0672() + Environment.NewLine + LocalizedStrings.ResourceText0642());
      }
      else
        AppStartup.GetErrorLogger().ShowError(error.Replace(EncodedStringTable.LookupString(-2032500960), string.Empty));
      // Marked loaded on failure as well as success. The controls are unlocked and the buttons
      // refreshed on both paths.
      SceneState.machineListLoaded = true;
      this.SetControlsEnabled(true);
      this.UpdateButtons();
    }

    /// <summary>
    /// Queues the TypeIds of selected machines that have updates, asks for merge options, then
    /// starts the first download. The remaining downloads are chained from OnMachineDownloaded.
    /// </summary>
    private void UpdateClick(object a, EventArgs d)
    {
      foreach (Machine machine in this.GetSelectedMachines())
      {
        if (SceneState.IsMachineUpdateAvailable(machine) && !this.updateQueue.Contains(machine.TypeId))
          this.updateQueue.Enqueue(machine.TypeId);
      }
      if (this.updateQueue.Count <= 0)
        return;
      MachineUpdateDialog machineUpdatingFrm = new MachineUpdateDialog(AppStartup.dialogFactory.CreateHost(EncodedStringTable.LookupString(-2032609239), true));
      machineUpdatingFrm.ShowDialog();
      if (machineUpdatingFrm.IsDismissed)
        return;
      this.printMergeOption = machineUpdatingFrm.PrimaryMergeOptions;
      this.supportMergeOption = machineUpdatingFrm.SecondaryMergeOptions;
      // When neither merge option is chosen, the user must confirm updating without merging;
      // Cancel stops the update.
      if (this.printMergeOption == MachineUpdateOptions.MergeOptions.Unknown && this.supportMergeOption == MachineUpdateOptions.MergeOptions.Unknown && !AppStartup.GetErrorLogger().Confirm(LocalizedStrings.UpdateWithoutMergeText(), LocalizedStrings.UpdateWithoutMergeTitle(), MessageButtons.OkCancel))
        return;
      this.SetControlsEnabled(false);
      // Set after SetControlsEnabled(false), because that call clears the status text.
      this.statusLabel.SetTitle(LocalizedStrings.UpdatingMachinesText());
      this.DownloadNext(this.updateQueue.Dequeue());
    }

    private void DownloadNext(Guid machineGuid)
    {
      string s = EncodedStringTable.LookupString(-2032609270) + Thread.CurrentThread.ManagedThreadId.ToString();
      DebugDraw.LogMessage(s);
      this.settingsManager.DownloadMachine(101, machineGuid, true, new LogCallback(this.OnProgress), new MessageCallback(this.OnMachineDownloaded));
    }

    /// <summary>
    /// Logs on the calling thread, then switches to the UI thread to update the label and the bar.
    /// The two log lines show both thread ids.
    /// </summary>
    private void OnProgress(string msg, int progress, int maximum, string path)
    {
      DebugDraw.LogMessage(msg + EncodedStringTable.LookupString(-2032608807) + Thread.CurrentThread.ManagedThreadId.ToString());
      SelectionHelper.InvokeOnUiThread(() =>
      {
        DebugDraw.LogMessage(msg + EncodedStringTable.LookupString(-2032608807) + Thread.CurrentThread.ManagedThreadId.ToString());
        this.statusLabel.SetTitle(msg);
        this.progressBar.SetValue(progress);
      });
    }

    /// <summary>
    /// On failure the error is shown if there is one, and the controls are unlocked. On success the
    /// downloaded machine replaces every selected machine of the same TypeId that has an update,
    /// then the next queued TypeId is downloaded.
    /// </summary>
    private void OnMachineDownloaded(bool failed, object data, string error)
    {
      string str = EncodedStringTable.LookupString(-2032609179) + Thread.CurrentThread.ManagedThreadId.ToString();
      DebugDraw.LogMessage(str);
      if (failed)
      {
        if (!string.IsNullOrEmpty(error))
          AppStartup.GetErrorLogger().ShowError(error.Replace(EncodedStringTable.LookupString(-2032500960), string.Empty));
        this.SetControlsEnabled(true);
        this.UpdateButtons();
      }
      else
      {
        if (data != null)
        {
          Machine machine2 = (Machine) data;
          // The list view is reloaded only after the queue empties, so the selection still holds
          // the pre-update Machine objects during every queued download.
          foreach (Machine machine1 in this.GetSelectedMachines())
          {
            if (machine1 != null && SceneState.IsMachineUpdateAvailable(machine1) && machine1.TypeId == machine2.TypeId)
            {
              // The replacement is a clone of the downloaded machine. It keeps the old name and
              // default flag.
              string name = machine1.Name;
              SceneState.GetSettings().Machines2.Remove(machine1);
              Machine machine4 = machine2.CloneMachine();
              machine4.Name = name;
              if (machine1.Default)
                machine4.SetAsDefault();
              SceneState.GetSettings().Machines2.Add(machine4);
              // Merge option effects, with new profiles A,B and old profiles B,C: TakeOld gives
              // B,C; Merge gives A,B,C; any other non-Unknown option gives A,B,B,C; Unknown keeps
              // A,B.
              if (this.printMergeOption != MachineUpdateOptions.MergeOptions.Unknown)
              {
                if (this.printMergeOption == MachineUpdateOptions.MergeOptions.TakeOld)
                  machine4.printprofiles.Clear();
                foreach (PrintProfile printProfile in machine1.printprofiles)
                {
                  // Under Merge an old profile is copied only when no profile in the new machine
                  // already has the same PName. Under the other options every old profile is
                  // copied.
                  if (this.printMergeOption != MachineUpdateOptions.MergeOptions.Merge || !machine4.printprofiles.Any<PrintProfile>(p => p.PName.Equals(printProfile.PName)))
                    machine4.printprofiles.Add(printProfile.CloneForMachine(machine1, machine4, false, string.Empty));
                }
              }
              if (this.supportMergeOption != MachineUpdateOptions.MergeOptions.Unknown)
              {
                if (this.supportMergeOption == MachineUpdateOptions.MergeOptions.TakeOld)
                  machine4.supportprofiles.Clear();
                foreach (SupportProfile supportProfile in machine1.supportprofiles)
                {
                  // Support profiles follow the same rules, matched by SName and duplicated onto
                  // the new machine's Id.
                  if (this.supportMergeOption != MachineUpdateOptions.MergeOptions.Merge || !machine4.supportprofiles.Any<SupportProfile>(s => s.SName.Equals(supportProfile.SName)))
                    machine4.supportprofiles.Add(supportProfile.Duplicate(machine4.Id, false, string.Empty));
                }
              }
              // If the replaced machine was the one in use, the new machine is selected in its
              // place.
              if (SceneState.GetMachine().Id == machine1.Id)
                SceneState.SelectMachine(machine4.Id);
              MessageBus.GetInstance().Publish<TextLabel4>(new TextLabel4(EncodedStringTable.LookupString(-2032654425) + machine1.Id.ToString()));
            }
          }
        }
        // Starts the next download and returns. The change message, unlock and reload happen only
        // once, after the last queued download.
        if (this.updateQueue.Count > 0)
        {
          this.DownloadNext(this.updateQueue.Dequeue());
          return;
        }
        MessageBus.GetInstance().Publish<MachineListChangedMessage>(new MachineListChangedMessage());
        this.SetControlsEnabled(true);
        this.LoadMachines();
        this.UpdateButtons();
      }
    }

    public override void OnRefresh()
    {
    }
}
