/*
 * Presents a filterable list of downloadable and built-in machine profiles, and adds the user's
 * picks to the scene settings. OnListLoaded fills the machines list after a download and appends
 * the built-in entries. RefreshMachineList turns that list, the search text and the type combo
 * into the rows shown. ProcessPendingMachines or item activation fills the shared pendingMachines
 * queue, and AddMachine takes one entry at a time, starting the next from its own completion
 * callback on the UI thread. SetControlsEnabled locks the controls while a download runs and
 * restores them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FCore;
using FCore.pelleria;

internal sealed partial class MachineListScreen : PanelBase
{
    /// <summary>
    /// Full set from the last list download plus the built-in entries. RefreshMachineList only
    /// filters a copy of it, so both the rows and the lookups by MachineId read from here.
    /// </summary>
    private List<FMachineListDto> machines = new List<FMachineListDto>();
    /// <summary>
    /// Machines still waiting to be added. AddMachine dequeues the next one only when the previous
    /// one finishes, so adds run one after another in selection order.
    /// </summary>
    private Queue<FMachineListDto> pendingMachines = new Queue<FMachineListDto>();
    private SettingsManager settingsManager = new SettingsManager();
    private IFrameSettings frameSettings = AppStartup.Controls.CreateFrame(null);
    private IOptionItem searchBox = AppStartup.Controls.CreateTextInput(EncodedStringTable.LookupString(-2032621760), string.Empty);
    private ComboControl2 typeCombo = AppStartup.Controls.CreateComboBox(EncodedStringTable.LookupString(-2032621739), null, new List<string>());
    private IListItemHost machineList = AppStartup.Controls.CreateListHost(ItemImageSize);
    private INamedColorItem countLabel = AppStartup.Controls.CreateLabel(string.Empty);
    private Button2 refreshButton = AppStartup.Controls.CreateButton(null, LocalizedStrings.LocalizedText1562(), null);
    private ProgressBar progressBar = AppStartup.Controls.CreateProgressBar();
    private CheckBoxInput downloadOptionCheckBox = AppStartup.Controls.CreateCheckBox(EncodedStringTable.LookupString(-2032509181), LocalizedStrings.LocalizedText2032497525(), true, string.Empty);
    /// <summary>
    /// Static, so it is already set when the instance initializer for machineList reads it.
    /// </summary>
    private static readonly int ItemImageSize = 100;

    public MachineListScreen(IPrintMachine host) : base(host, LocalizedStrings.MachineListTitle(), false, true, false)
    {
        BuildLayout();
        // Entry 0 is always the all-types choice, which RefreshMachineList treats as no type
        // filter.
        List<string> types = new List<string>();
        types.Add(LocalizedStrings.AllMachineTypes());
        
        if (ColorPalette.GetDownloadFolder() == WhiteLabel.None)
        {
            // Without a white label, the remaining combo entries follow the enum's name order
            // after entry 0.
            foreach (string name in Enum.GetNames(typeof(MachineType)))
            {
                types.Add(name);
            }
        }
        else
        {
            // With a white label only one more entry exists, and RefreshMachineList reads any
            // nonzero index as built-in profiles only.
            types.Add(LocalizedStrings.LocalizedText310());
        }
        
        typeCombo.SetItems(types);
        // The machines list is still empty here, so no rows appear until a download fills it.
        RefreshMachineList();
        // The host calls this as its save check. It starts the adds itself and returns false.
        host.SetCanSave(new Func<bool>(ProcessPendingMachines));
        // The search filter applies only on click, not while typing.
        searchBox.AddClicked(new EventHandler(OnSearchClicked));
        typeCombo.AddSelectionChanged(new EventHandler((sender, e) => RefreshMachineList()));
        refreshButton.AddClicked(new EventHandler(OnRefreshClicked));
        machineList.AddSelectionChanged(new EventHandler(OnSelectionChanged));
        machineList.AddItemActivated(new EventHandler(OnItemActivated));
        host.AddReloadRequested(new EventHandler(OnReloadRequested));
    }

    public bool ProcessPendingMachines()
    {
        if (!ActionButton.IsActive())
        {
            return false;
        }

        // An empty selection shows a warning and adds nothing.
        if (machineList.GetSelectedTags().Count == 0)
        {
            AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText2732(), LocalizedStrings.LocalizedText2902());
            return false;
        }

        // Leftover entries from an earlier run are dropped, so only the current selection is
        // added.
        pendingMachines.Clear();
        machineList.GetSelectedTags();
        
        foreach (object tag in machineList.GetSelectedTags())
        {
            // Tags are the MachineId values given to AddItem. A tag with no matching entry, for
            // example after a reload replaced the list, is skipped.
            FMachineListDto machine = machines.FirstOrDefault(m => m.MachineId == (Guid)tag);
            
            if (machine == null)
            {
                continue;
            }
            
            pendingMachines.Enqueue(machine);
        }
        
        // Only the first add starts here, and AddMachine chains the rest.
        if (pendingMachines.Count > 0)
        {
            AddMachine(pendingMachines.Dequeue());
        }

        return false;
    }

    protected override void OnAppearing(object sender, EventArgs e)
    {
    }

    protected override void OnDisappearing(object sender, EventArgs e)
    {
    }

    public override void EnsureDefaultMachine()
    {
        base.EnsureDefaultMachine();
        
        // With no machines configured the user may quit; otherwise a DLP machine is created so the
        // settings do not stay empty.
        if (SceneState.GetSettings().Machines2.Count == 0)
        {
            if (AppStartup.GetErrorLogger().AskQuestion(LocalizedStrings.ResourceText1492(), LocalizedStrings.NoMachineExitCaption()))
            {
                // Ends the process at once with exit code 0.
                Environment.Exit(0);
                return;
            }

            // The count is checked again before the fallback machine is added.
            if (SceneState.GetSettings().Machines2.Count == 0)
            {
                Machine machine = new Machine(MachineType.DLP, EncodedStringTable.LookupString(-2032511561));
                machine.Validate();
                SceneState.GetSettings().Machines2.Add(machine);
            }
        }
    }

    public void RefreshMachineList()
    {
        // OrderBy on a bool puts false first, so downloaded profiles come before built-in ones,
        // and each group is sorted by name.
        List<FMachineListDto> filtered = machines.OrderBy(m => m.IsDefault).ThenBy(m => m.Name).ToList();
        
        // An empty or all-space search skips the name filter.
        if (!string.IsNullOrEmpty(searchBox.GetTitle().ToLower().Trim()))
        {
            filtered = filtered.Where(MatchesSearch).ToList();
        }
        
        if (ColorPalette.GetDownloadFolder() == WhiteLabel.None)
        {
            if (typeCombo.GetSelectedIndex() != 0)
            {
                // Entry 0 is the all-types choice, so index 1 becomes (MachineType)0 and index 2
                // becomes (MachineType)1.
                MachineType type = (MachineType)(typeCombo.GetSelectedIndex() - 1);
                filtered = filtered.Where(m => m.Type == type).ToList();
            }
        }
        else if (typeCombo.GetSelectedIndex() != 0)
        {
            // In white-label mode the second entry shows only built-in profiles, while index 0
            // shows only downloaded ones.
            filtered = filtered.Where(m => m.IsDefault).ToList();
        }
        else
        {
            filtered = filtered.Where(m => !m.IsDefault).ToList();
        }
        
        // Existing rows are cleared before the filtered set is added, so entries never repeat.
        machineList.Reset();
        
        foreach (FMachineListDto machine in filtered)
        {
            machineList.AddItem(machine.Name, machine.Image, machine.GetUpdateDetails(), machine.MachineId);
        }
        
        // One row uses a fixed singular text, several rows show the count with a plural text, and
        // no rows clears the label.
        if (filtered.Count > 0)
        {
            if (filtered.Count == 1)
            {
                countLabel.SetTitle(EncodedStringTable.LookupString(-2032615135) + LocalizedStrings.LocalizedText035());
            }
            else
            {
                countLabel.SetTitle(filtered.Count.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText044());
            }
        }
        else
        {
            countLabel.SetTitle(string.Empty);
        }
    }

    /// <summary>
    /// Each call also zeroes the progress bar and clears the status, so a finished download leaves
    /// no stale text.
    /// </summary>
    private void SetControlsEnabled(bool enabled)
    {
        ActionButton.SetActive(enabled);
        refreshButton.SetActive(enabled);
        typeCombo.SetActive(enabled);
        downloadOptionCheckBox.SetActive(enabled);
        searchBox.SetActive(enabled);
        progressBar.SetValue(0);
        StatusLabel.SetTitle(string.Empty);
        
        if (enabled)
        {
            // Re-enabling keeps the action button off until a row is selected, the same rule
            // OnSelectionChanged applies.
            if (machineList.GetSelectedTags().Count == 0)
            {
                ActionButton.SetActive(false);
            }
        }
    }
    
    private void LoadMachineList()
    {
        // The controls stay locked until OnListLoaded re-enables them on the UI thread.
        SetControlsEnabled(false);
        StatusLabel.SetTitle(LocalizedStrings.DownloadingText() + EncodedStringTable.LookupString(-2032609081));
        settingsManager.DownloadMachineList(1, new LogCallback(OnListProgress), new MessageCallback(OnListLoaded), true);
    }
    
    private void AddMachine(FMachineListDto machine)
    {
        // Built-in profiles need no download. The machine is created on the UI thread, and the
        // next queued entry starts from there. The final redraw also goes to the UI thread.
        if (machine.IsDefault)
        {
            SelectionHelper.InvokeOnUiThread(() =>
            {
                Machine created = new Machine(machine.Type, machine.Name);
                SceneState.GetSettings().Machines2.Add(created);
                SceneState.EnsureUniqueMachineName(created);
                
                if (pendingMachines.Count > 0)
                {
                    AddMachine(pendingMachines.Dequeue());
                }
                else
                {
                    SelectionHelper.InvokeOnUiThread(() => Host.Redraw());
                }
            });
            return;
        }
        
        // The controls stay locked until the completion callback below re-enables them.
        SetControlsEnabled(false);
        StatusLabel.SetTitle(LocalizedStrings.DownloadingText());
        // Progress and completion arrive through callbacks, and each one sends its UI changes to
        // the UI thread.
        settingsManager.DownloadMachine(100, machine.TypeId, downloadOptionCheckBox.IsChecked(), new LogCallback((text, value, maximum, detail) =>
        {
            SelectionHelper.InvokeOnUiThread(() =>
            {
                StatusLabel.SetTitle(text);
                progressBar.SetValue(value);
            });
        }), new MessageCallback((failed, result, error) =>
        {
            SelectionHelper.InvokeOnUiThread(() =>
            {
            SetControlsEnabled(true);
            
            // On failure the error text is shown with one substring removed, and the method
            // returns without dequeuing. The remaining queued machines are therefore not added
            // until the queue is rebuilt.
            if (failed)
            {
                if (!string.IsNullOrEmpty(error))
                {
                    AppStartup.GetErrorLogger().ShowError(error.Replace(EncodedStringTable.LookupString(-2032500960), string.Empty));
                }
                return;
            }

            // A null result adds nothing but still moves on to the next queued entry.
            if (result != null)
            {
                Machine downloaded = (Machine)result;
                // Owner ids are assigned and any slice format warning is shown before the machine
                // joins the settings.
                downloaded.AssignOwnerIds();
                string warning = AppStartup.GetCommandRouter().GetSliceFormatWarning(downloaded.SliceFormatId);
                
                if (!string.IsNullOrEmpty(warning))
                {
                    AppStartup.GetErrorLogger().ShowMessage(warning, LocalizedStrings.ResourceText1312(), MessageButtons.Ok);
                }
                
                SceneState.GetSettings().Machines2.Add(downloaded);
                // Called after Add, so the new machine's name is checked against the machines
                // already there.
                SceneState.EnsureUniqueMachineName(downloaded);
            }
            
            if (pendingMachines.Count > 0)
            {
                AddMachine(pendingMachines.Dequeue());
                return;
            }

            // The redraw happens only after the last queued entry.
            Host.Redraw();
            });
        }));
    }

    private void OnSearchClicked(object sender, EventArgs e)
    {
        RefreshMachineList();
    }

    private void OnRefreshClicked(object sender, EventArgs e)
    {
        LoadMachineList();
    }

    private void OnSelectionChanged(object sender, EventArgs e)
    {
        ActionButton.SetActive(machineList.GetSelectedTags().Count > 0);
    }
    
    private void OnItemActivated(object sender, EventArgs e)
    {
        // The sender is cast to the activated row's Guid tag. An unknown tag leaves the queue
        // unchanged, and any entries already in it are still processed.
        Guid guid = (Guid)sender;
        FMachineListDto machine = machines.FirstOrDefault(m => m.MachineId == guid);
        
        if (machine != null)
        {
            pendingMachines.Clear();
            pendingMachines.Enqueue(machine);
        }
        
        if (pendingMachines.Count > 0)
        {
            AddMachine(pendingMachines.Dequeue());
        }
    }
    
    private void OnReloadRequested(object sender, EventArgs e)
    {
        LoadMachineList();
    }
    
    private bool MatchesSearch(FMachineListDto machine)
    {
        // Both sides are lowercased and only the query is trimmed, so "  dlp" matches a name such
        // as "My DLP".
        return machine.Name.ToLower().Contains(searchBox.GetTitle().ToLower().Trim());
    }
    
    private void OnListProgress(string message, int progress, int maximum, string detail)
    {
        SelectionHelper.InvokeOnUiThread(() =>
        {
            StatusLabel.SetTitle(message);
            progressBar.SetValue(progress);
        });
    }
    
    /// <summary>
    /// On failure the built-in entries are removed so the re-add below does not duplicate them, and
    /// the last downloaded entries are kept. On success the result replaces the whole list.
    /// </summary>
    private void OnListLoaded(bool failed, object result, string error)
    {
        SelectionHelper.InvokeOnUiThread(() =>
        {
            SetControlsEnabled(true);
            
            if (failed)
            {
                if (!string.IsNullOrEmpty(error))
                {
                    AppStartup.GetErrorLogger().ShowError(string.Concat(LocalizedStrings.DownloadFailedText(), Environment.NewLine, Environment.NewLine, Environment.NewLine, error.Replace(EncodedStringTable.LookupString(-2032500960), string.Empty)));
                }

                machines.RemoveAll(m => m.IsDefault);
            }
            else
            {
                machines = (List<FMachineListDto>)result;
            }
            
            // Built-in entries are appended after every load, whether it succeeded or not.
            machines.Add(new FMachineListDto(MachineType.DLP));
            machines.Add(new FMachineListDto(MachineType.SLA));
            machines.Add(new FMachineListDto(MachineType.Inkjet));

            // One white-label value also gets a DLPSLA entry.
            if (ColorPalette.GetDownloadFolder() == WhiteLabel.Axtra3d)
            {
                machines.Add(new FMachineListDto(MachineType.DLPSLA));
            }

            RefreshMachineList();
        });
    }
}
