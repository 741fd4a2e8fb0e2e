/*
 * Page that lists machine definitions and adds the chosen ones to AppSettings. Showing the page
 * starts the machine-list download, and MachinesDownloaded stores the result, appends built-in
 * entries per machine type and rebuilds the view through RefreshMachineList. The next action
 * (ProcessQueue) or activating an item fills upgradeQueue. GetFirmwareForMachine handles one entry
 * at a time, and each completion dequeues the next entry until the queue is empty and the page
 * goes back. Progress and list callbacks route their UI work through Profiler.Invoke.
 */
using FCore;
using FCore.pelleria;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Machine list page
/// </summary>
internal sealed partial class MachineDownloadPage : ChartViewBase
{
    private List<FMachineListDto> machines = new List<FMachineListDto>();
    /// <summary>
    /// Machines still waiting to be added. It is drained one entry per completion, so downloads run
    /// strictly one after another.
    /// </summary>
    private Queue<FMachineListDto> upgradeQueue = new Queue<FMachineListDto>();
    private ProjectActions actions = new ProjectActions();
    private IDisplaySettings displaySettings = AppHost.Controls.CreateDisplaySettings(null);
    private IToggleItem txtSearchText = AppHost.Controls.CreateToggleItem(ResourceStrings.GetString(1582412593), string.Empty);
    private IIntSetting tabFilter = AppHost.Controls.CreateIntSetting(ResourceStrings.GetString(1582412580), null, new List<string>());
    /// <summary>
    /// Static field initializers run before any instance exists, so the constant declared below
    /// already holds 100 here.
    /// </summary>
    private IImageExporter lstResults = AppHost.Controls.CreateImageExporter(DownloadFirmwaresTimeoutInMilliseconds);
    private IColorItem lblMsgMachineCount = AppHost.Controls.CreateColorItem(string.Empty);
    private IImageItem btnNewMachine = AppHost.Controls.CreateImageItem(null, ResourceStrings2.NewMachineImage(), null);
    private IIntSettings GprogressBar = AppHost.Controls.CreateIntSettings();
    private IImageToggle cbxDownloadOption = AppHost.Controls.CreateImageToggle(ResourceStrings.GetString(1582498930), ResourceStrings2.ToggleImage(), true);

    public MachineDownloadPage(ItemEventArgs a) : base(a, ResourceStrings2.MachineListTitle(), false, true, false)
    {
        InitializeComponent();

        //Add the settings buttons
        List<string> contextButtons = new List<string>
        {
            ResourceStrings2.AllText()
        };

        // Axtra3d gets one tab per MachineType name after "All", so tab index n later selects the
        // enum value n - 1.
        if (ThemeConfig.GetWhiteLabel() == WhiteLabel.Axtra3d)
        {
            foreach (string s in Enum.GetNames(typeof(MachineType)))
            {
                contextButtons.Add(s);
            }
        }
        else
        {
            // Other labels get two tabs: index 0 and index 1, which RefreshMachineList maps to
            // downloaded entries and built-in entries.
            contextButtons.Add(ResourceStrings2.DlpSlaText());
        }

        tabFilter.SetItems(contextButtons);
        //Refresh the list
        RefreshMachineList();

        a.AddNextHandler(ProcessQueue);

        txtSearchText.AddTextChangedHandler(txtSearchText_TextChanged);
        tabFilter.AddChangedHandler((sender, e) => { RefreshMachineList(); });
        btnNewMachine.AddClickedHandler((sender, e) => { DownloadSupportedMachines(); });
        lstResults.AddSavedHandler(lstResults_CheckedChanged);
        lstResults.AddLoadedHandler(lstResults_ItemActivated);
        a.AddShownHandler(MachineListPage_Shown);
    }

    private static readonly int DownloadFirmwaresTimeoutInMilliseconds = 100;

    public bool ProcessQueue()
    {
        // primarySeries is disabled while a download runs or while nothing is checked, so this
        // blocks a second chain from starting.
        if (!primarySeries.IsEnabled()) { return false; }

        if (lstResults.GetTags().Count == 0)
        {
            AppHost.Dialogs.ShowNotification(ResourceStrings2.NoSelectionTitle(), ResourceStrings2.NoSelectionDetails());
            return false;
        }

        //Check the queue
        upgradeQueue.Clear();

        foreach (object o in lstResults.GetTags())
        {
            // Tags are the MachineId values passed to AddImage. A tag with no matching entry is
            // skipped.
            FMachineListDto machine = machines.FirstOrDefault(m => m.MachineId == (Guid)o);

            if (machine != null)
            {
                upgradeQueue.Enqueue(machine);
            }
        }
        //Dequeue the first element
        if (upgradeQueue.Count > 0)
        {
            // Only the first entry starts here. Later entries are dequeued by FirmwareReceived or
            // by the built-in branch of GetFirmwareForMachine.
            GetFirmwareForMachine(upgradeQueue.Dequeue());
        }

        return false;
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e) { }
    protected override void OnSecondaryChanged(object sender, EventArgs e) { }

    public override void Refresh()
    {
        base.Refresh();

        // With no machines configured, answering yes exits the process with code 0. Otherwise a
        // validated DLP template machine is added so the settings are never left empty.
        if (AppSettings.GetSettings().Machines2.Count == 0)
        {
            if (AppHost.Dialogs.ShowQuestion(ResourceStrings2.NoMachinesQuestion(), ResourceStrings2.NoMachinesCaption()))
            {
                Environment.Exit(0);
            }
            else
            {
                if (AppSettings.GetSettings().Machines2.Count == 0)
                {
                    //In case that no machine is available, force to create a default
                    Machine TemplateMachine = new Machine(MachineType.DLP, ResourceStrings.GetString(1582501574));
                    TemplateMachine.Validate();
                    AppSettings.GetSettings().Machines2.Add(TemplateMachine);
                }
            }
        }
    }

    #region Search
    public void RefreshMachineList()
    {
        // Ordering by the bool puts false first, so downloaded entries precede built-in ones, each
        // group sorted by name.
        List<FMachineListDto> listFiltered = machines.OrderBy(dev => dev.IsDefault).ThenBy(dev => dev.Name).ToList();

        // The text is trimmed, so whitespace-only input applies no search filter.
        if (!string.IsNullOrEmpty(txtSearchText.Heading().ToLower().Trim()))
        {
            listFiltered = listFiltered.Where(MatchesSearchText).ToList();
        }

        if (ThemeConfig.GetWhiteLabel() == WhiteLabel.Axtra3d)
        {
            if (tabFilter.GetValue2() != 0)
            {
                //set a filter on every machine type
                MachineType selectedType = (MachineType)(tabFilter.GetValue2() - 1);
                listFiltered = listFiltered.Where(dev => dev.Type == selectedType).ToList();
            }
        }
        else
        {
            if (tabFilter.GetValue2() != 0)
            {
                // Tab 1 shows only built-in entries, and tab 0 shows only downloaded ones.
                listFiltered = listFiltered.Where(dev => dev.IsDefault).ToList();
            }
            else
            {
                listFiltered = listFiltered.Where(a => !a.IsDefault).ToList();
            }
        }
        //Ok, put them all together
        lstResults.Clear();
        foreach (FMachineListDto bre in listFiltered)
        {
            // The MachineId is stored as the item's tag, which ProcessQueue and item activation
            // later map back to an entry.
            lstResults.AddImage(bre.Name, bre.Image, bre.GetUpdateDetails(), bre.MachineId);
        }

        if (listFiltered.Count > 0)
        {
            if (listFiltered.Count == 1)
            {
                // A single match uses the one-machine wording without a number. For example, 3
                // matches produce "3" followed by the separator and the plural suffix.
                lblMsgMachineCount.SetText(ResourceStrings.GetString(1582392239) + ResourceStrings2.OneMachineSuffix());
            }
            else
            {
                lblMsgMachineCount.SetText(listFiltered.Count.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.MultipleMachinesSuffix());
            }
        }
        else
        {
            lblMsgMachineCount.SetText(string.Empty);
        }
    }

    /// <summary>
    /// Enables or disables all inputs together, and in both directions resets the progress bar to 0
    /// and clears the status text. When it enables them, the next action stays off until at least
    /// one item is checked.
    /// </summary>
    void ChangeMachineListMode(bool enabled)
    {
        primarySeries.SetEnabled(enabled);
        btnNewMachine.SetEnabled(enabled);
        tabFilter.SetEnabled(enabled);
        cbxDownloadOption.SetEnabled(enabled);
        txtSearchText.SetEnabled(enabled);
        GprogressBar.Spacing(0);
        categoryAxis.SetText(string.Empty);

        if (enabled)
        {
            if (lstResults.GetTags().Count == 0)
            {
                primarySeries.SetEnabled(false);
            }
        }
    }

    void DownloadSupportedMachines()
    {
        ChangeMachineListMode(false);
        categoryAxis.SetText(ResourceStrings2.FetchingText() + ResourceStrings.GetString(1582386753));
        // UpdateProgress reports progress, and MachinesDownloaded runs when the download finishes.
        actions.BeginDownloadText(1, new LogCallback(UpdateProgress), new CommandCallback(MachinesDownloaded), true);
    }

    void GetFirmwareForMachine(FMachineListDto machine)
    {
        // Built-in entries are created locally without a download. The chain then continues
        // through Profiler, like the other callbacks.
        if (machine.IsDefault)
        {
            Profiler.Invoke(() =>
            {
                Machine m = new Machine(machine.Type, machine.Name);
                AppSettings.GetSettings().Machines2.Add(m);
                // The name is made unique after the machine is added to Machines2.
                AppSettings.MakeMachineNameUnique(m);

                if (upgradeQueue.Count > 0)
                    GetFirmwareForMachine(upgradeQueue.Dequeue());
                else
                    Profiler.Invoke(() => { Model.Back(); });
            });
            return;
        }

        ChangeMachineListMode(false);

        categoryAxis.SetText(ResourceStrings2.FetchingText());
        // The checkbox state is passed through to the download. The progress lambda does the same
        // work as UpdateProgress.
        actions.DownloadMachine(100, machine.TypeId, cbxDownloadOption.IsChecked(),
            (text, percent, total, detail) =>
            {
                Profiler.Invoke(() =>
                {
                    categoryAxis.SetText(text);
                    GprogressBar.Spacing(percent);
                });
            },
            new CommandCallback(FirmwareReceived));
    }

    void FirmwareReceived(bool hasError, object d, string s)
    {
        // Controls are re-enabled before any outcome is handled, so even a failed download leaves
        // the page usable.
        ChangeMachineListMode(true);

        if (hasError)
        {
            // On error the message is shown with one resource string removed, and the chain stops.
            // Remaining entries stay queued until the next ProcessQueue or activation clears them.
            if (!string.IsNullOrEmpty(s))
                AppHost.Dialogs.ShowMessage(s.Replace(ResourceStrings.GetString(1582503938), string.Empty));
            return;
        }

        // A result with no error but null data adds nothing, yet the chain still continues below.
        if (d != null)
        {
            Machine machine = (Machine)d;
            machine.AssignNewMachineId();

            string formatWarning = AppHost.SliceFormats().GetWarning(machine.SliceFormatId);
            // A slice-format warning is only shown to the user; the machine is still added.
            if (!string.IsNullOrEmpty(formatWarning))
                AppHost.Dialogs.ShowNotice(formatWarning, ResourceStrings2.SliceFormatCaption(), ItemKind.Warning);

            AppSettings.GetSettings().Machines2.Add(machine);
            AppSettings.MakeMachineNameUnique(machine);
        }

        if (upgradeQueue.Count > 0)
            GetFirmwareForMachine(upgradeQueue.Dequeue());
        else
            Model.Back();
    }
    #endregion

    #region Update Methods
    void UpdateProgress(string text, int percent, int total, string strDone)
    {
        Profiler.Invoke(() =>
        {
            categoryAxis.SetText(text);
            GprogressBar.Spacing(percent);
        });
    }

    void MachinesDownloaded(bool hasError, object data, string message)
    {
        Profiler.Invoke(() =>
        {
            ChangeMachineListMode(true);

            if (hasError)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    AppHost.Dialogs.ShowMessage(ResourceStrings2.ImportWarningText() + Environment.NewLine + Environment.NewLine + Environment.NewLine
                        + message.Replace(ResourceStrings.GetString(1582503938), string.Empty));
                }

                // Built-in entries are removed because they are re-added below. Without this, a
                // failed retry would list them twice.
                machines.RemoveAll(m => m.IsDefault);
            }
            else
            {
                // On success the downloaded list replaces the old one entirely; the data must be a
                // List<FMachineListDto> or the cast throws.
                machines = (List<FMachineListDto>)data;
            }

            // Built-in entries are appended after every download attempt, and DLPSLA is added only
            // for Axtra3d.
            machines.Add(new FMachineListDto(MachineType.DLP));
            machines.Add(new FMachineListDto(MachineType.SLA));
            machines.Add(new FMachineListDto(MachineType.Inkjet));
            if (ThemeConfig.GetWhiteLabel() == WhiteLabel.Axtra3d)
            {
                machines.Add(new FMachineListDto(MachineType.DLPSLA));
            }

            RefreshMachineList();
        });
    }
    #endregion

    void txtSearchText_TextChanged(object sender, EventArgs e)
    {
        RefreshMachineList();
    }

    void lstResults_CheckedChanged(object sender, EventArgs e)
    {
        // The next action is enabled only while at least one item is checked.
        primarySeries.SetEnabled(lstResults.GetTags().Count > 0);
    }

    void lstResults_ItemActivated(object sender, EventArgs e)
    {
        // The sender is the activated item's MachineId. Activation queues just that machine and
        // starts it immediately.
        Guid machineId = (Guid)sender;
        FMachineListDto machine = machines.FirstOrDefault(m => m.MachineId == machineId);

        if (machine != null)
        {
            upgradeQueue.Clear();
            upgradeQueue.Enqueue(machine);
        }

        if (upgradeQueue.Count > 0)
        {
            GetFirmwareForMachine(upgradeQueue.Dequeue());
        }
    }

    private void MachineListPage_Shown(object sender, EventArgs e)
    {
        DownloadSupportedMachines();
    }

    private bool MatchesSearchText(FMachineListDto dev)
    {
        // The match ignores case and looks for the search text anywhere in the name; for example,
        // " Pro " matches "ProX 200".
        return dev.Name.ToLower().Contains(txtSearchText.Heading().ToLower().Trim());
    }
}
