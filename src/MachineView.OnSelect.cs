/*
 * Manages the support profile, print profile and output file lists of the panel's Machine. Each
 * change rebuilds a list from Machine's collection through an Update...List method, which then
 * recomputes from the selection which buttons are active. Add, copy, delete, import and default
 * actions change Machine's lists directly. Copying to another machine publishes a message carrying
 * the target machine's id. OnSupportProfilesChanged and OnPrintProfilesChanged compare that id
 * with their own Machine.Id before rebuilding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;
using FCore.pelleria;
using FCore.fui.Configuration.Panels;

sealed internal partial class MachineSettingsPanel
{
    /// <summary>
    /// Sets each support profile button's IsLocked state from viewsupportProfileCommands, wires the
    /// list and button handlers, and fills the list once. Create appends a new profile for this
    /// machine and rebuilds.
    /// </summary>
    void InitializeSupportProfiles()
    {
        GuiSupportProfileCreate.IsLocked(viewsupportProfileCommands.Contains(SupportProfileCommand.Create));
        GuiSupportProfileCopy.IsLocked(viewsupportProfileCommands.Contains(SupportProfileCommand.Copy));
        GuiSupportProfileExport.IsLocked(viewsupportProfileCommands.Contains(SupportProfileCommand.Export));
        GuiSupportProfileImport.IsLocked(viewsupportProfileCommands.Contains(SupportProfileCommand.Import));
        GuiSupportProfileCopyToOtherMachine.IsLocked(viewsupportProfileCommands.Contains(SupportProfileCommand.CopyToOtherMachine));
        GuiSupportProfileDelete.IsLocked(viewsupportProfileCommands.Contains(SupportProfileCommand.Delete));
        GuiSupportProfileDefault.IsLocked(viewsupportProfileCommands.Contains(SupportProfileCommand.Default));
        GuiSupportProfileEdit.IsLocked(viewsupportProfileCommands.Contains(SupportProfileCommand.Edit));
        GuiTabsSupportProfileList.AddChangedHandler(new System.EventHandler(onSupportProfileSelectionChanged));
        GuiTabsSupportProfileList.AddItemActivatedHandler(new System.EventHandler(onSupportProfileActivated));
        GuiTabsSupportProfileList.AddShownHandler(new System.EventHandler(onSupportProfileListShown));
        GuiSupportProfileCreate.AddClickedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SupportProfile supportProfile = new SupportProfile(Machine.Id);
            Machine.supportprofiles.Add(supportProfile);
            UpdateTabsListSupportProfiles();
        }));
        GuiSupportProfileCopy.AddClickedHandler(new System.EventHandler(onSelectSupportProfileCopy));
        GuiSupportProfileDelete.AddClickedHandler(new System.EventHandler(onSelectSupportProfileFenceSaveDelete));
        GuiSupportProfileEdit.AddClickedHandler(new System.EventHandler(onSelectSupportProfileEdit));
        GuiSupportProfileDefault.AddClickedHandler(new System.EventHandler(onSelectSupportProfileFenceSaveDefault));
        GuiSupportProfileExport.AddClickedHandler(new System.EventHandler(onSelectSupportProfileFenceSaveExport));
        // Import reads every chosen file as an XML SupportProfile. Each profile gets a fresh SId
        // and this machine's id, so importing one file twice yields two distinct profiles. A file
        // that fails to open or deserialize is reported with its path and skipped, and the list is
        // rebuilt once after all files.
        GuiSupportProfileImport.AddClickedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            using (ProfileFileDialog openFileDialog = AppHost.Dialogs.CreateOpenFileDialog())
            {
                if (openFileDialog.ShowDialog(new List<ExportFileName> { new ExportFileName(ResourceStrings.GetString(1582374351), ResourceStrings.GetString(1582496049)) }, false, true, ResourceStrings2.ChooseFiles(), -1))
                {
                    foreach (string file in openFileDialog.GetPaths())
                    {
                        try
                        {
                            SupportProfile supportProfile;
                            using (FileStream stream = new FileStream(file, FileMode.Open))
                            {
                                System.Xml.Serialization.XmlSerializer xmlserializer = new System.Xml.Serialization.XmlSerializer(typeof(SupportProfile));
                                supportProfile = (SupportProfile)xmlserializer.Deserialize(stream);
                            }
                            supportProfile.SId = Guid.NewGuid();
                            supportProfile.SMachineId = Machine.Id;
                            Machine.supportprofiles.Add(supportProfile);
                        }
                        catch (Exception ex)
                        {
                            AppHost.GetLogger().Notify(ResourceStrings2.FileReadError() + ResourceStrings.GetString(1582503739) + System.Environment.NewLine + file + System.Environment.NewLine + ex.Message);
                        }
                    }
                    UpdateTabsListSupportProfiles();
                }
            }
        }));
        GuiSupportProfileCopyToOtherMachine.AddClickedHandler(new System.EventHandler(onSelectSupportProfileCopyMachines));
        UpdateTabsListSupportProfiles();
    }

    /// <summary>
    /// Rebuilds the support list sorted by name. Each item gets a 60-pixel image and, unless
    /// supportProfilesWithoutDetails is set, three text columns. The columns hold density, tip
    /// diameter and critical angle; then tip info and diameter; then foot height, shape and foot
    /// info. Button states are refreshed last.
    /// </summary>
    void UpdateTabsListSupportProfiles()
    {
        GuiTabsSupportProfileList.Clear();
        foreach (SupportProfile supportProfile in Machine.supportprofiles.OrderBy(a => a.SName).ToList())
        {
            if (supportProfilesWithoutDetails)
            {
                GuiTabsSupportProfileList.AddItem(supportProfile, supportProfile.GetImage(selectSupportProfileImageSize, false), supportProfile.SName, new string[0]);
                continue;
            }
            SKBitmap image = supportProfile.GetImage(selectSupportProfileImageSize, false);
            string[] details = new string[3];
            details[0] = ResourceStrings2.Density() + ResourceStrings.GetString(1582503739) + supportProfile.Density.ToString(ResourceStrings.GetString(1582506547))
                + System.Environment.NewLine + ResourceStrings2.TipDiameter() + ResourceStrings.GetString(1582503739) + supportProfile.TipDiameter.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582504287)
                + System.Environment.NewLine + ResourceStrings2.CriticalAngle() + ResourceStrings.GetString(1582503739) + supportProfile.CriticalAngle.ToString(ResourceStrings.GetString(1582506660));
            details[1] = supportProfile.GetTipInfo() + System.Environment.NewLine + ResourceStrings2.Diameter() + ResourceStrings.GetString(1582503739) + supportProfile.Diameter.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582504287);
            details[2] = ResourceStrings2.FootHeight() + ResourceStrings.GetString(1582503739) + supportProfile.FootHeight.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582504287)
                + System.Environment.NewLine + supportProfile.GetShapeInfo() + System.Environment.NewLine + supportProfile.GetFootInfo();
            GuiTabsSupportProfileList.AddItem(supportProfile, image, supportProfile.SName, details);
        }
        UpdateGuiSupportProfileButtons();
    }

    void UpdateGuiSupportProfileButtons()
    {
        // The profile buttons are active only when no locked profile is selected. For example,
        // with three selected and one locked, 2 unlocked differs from 3 selected, so edit, copy,
        // delete, copy-to-other-machine and export go inactive. Set default needs only exactly one
        // selected.
        int unlockedSelected = GuiTabsSupportProfileList.GetSelectedItems().Count(a => !a.SLocked);
        int selectedCount = GuiTabsSupportProfileList.GetSelectedItems().Count();
        GuiSupportProfileCreate.IsActive(true);
        GuiSupportProfileEdit.IsActive(unlockedSelected == 1 && selectedCount == unlockedSelected);
        GuiSupportProfileCopy.IsActive(unlockedSelected > 0 && selectedCount == unlockedSelected);
        // Delete also stays inactive when the selection covers every profile, so this button
        // cannot empty the list.
        GuiSupportProfileDelete.IsActive(unlockedSelected > 0 && selectedCount == unlockedSelected && !(selectedCount == Machine.supportprofiles.Count));
        // Copying to another machine also needs at least two machines in AppSettings.
        GuiSupportProfileCopyToOtherMachine.IsActive(unlockedSelected > 0 && selectedCount == unlockedSelected && AppSettings.GetData().Machines2.Count > 1);
        GuiSupportProfileDefault.IsActive(selectedCount == 1);
        GuiSupportProfileExport.IsActive(unlockedSelected > 0 && selectedCount == unlockedSelected);
    }

    /// <summary>
    /// Opens the editor only for an unlocked profile and only when Edit is among the offered
    /// commands; the list is rebuilt after the dialog.
    /// </summary>
    void editSupportProfile(SupportProfile supportProfile)
    {
        if (supportProfile.SLocked)
        {
            return;
        }
        if (!viewsupportProfileCommands.Contains(SupportProfileCommand.Edit))
        {
            return;
        }
        new SupportProfileEditorWindow(AppHost.Dialogs.CreateArgs(ResourceStrings.GetString(1582383387), true), supportProfile).ShowDialog();
        UpdateTabsListSupportProfiles();
    }

    /// <summary>
    /// Receives the messages published by copy-to-other-machine; only one carrying this panel's
    /// Machine.Id rebuilds the list.
    /// </summary>
    void OnSupportProfilesChanged(SupportProfilesMessage message)
    {
        if (Machine.Id.Equals(message.GetGuid()))
        {
            UpdateTabsListSupportProfiles();
        }
    }

    void onSupportProfileSelectionChanged(object sender, System.EventArgs e)
    {
        UpdateGuiSupportProfileButtons();
    }

    /// <summary>
    /// Activating an item edits only when exactly one profile is selected.
    /// </summary>
    void onSupportProfileActivated(object sender, System.EventArgs e)
    {
        if (GuiTabsSupportProfileList.GetSelectedItems().Count == 1)
        {
            editSupportProfile(GuiTabsSupportProfileList.GetSelectedItems()[0]);
        }
    }

    /// <summary>
    /// Rebuilds when the list is shown, but only while the page is visible.
    /// </summary>
    void onSupportProfileListShown(object sender, System.EventArgs e)
    {
        if (IsPageVisible())
        {
            UpdateTabsListSupportProfiles();
        }
    }

    /// <summary>
    /// Copies each selected profile into this machine with a suffix on its name; the rebuild
    /// follows the loop.
    /// </summary>
    void onSelectSupportProfileCopy(object sender, System.EventArgs e)
    {
        if (GuiTabsSupportProfileList.GetSelectedItems().Count > 0)
        {
            foreach (SupportProfile supportProfile in GuiTabsSupportProfileList.GetSelectedItems())
            {
                Machine.supportprofiles.Add(supportProfile.Copy(Machine.Id, true, ResourceStrings.GetString(1582503020) + ResourceStrings2.CopySuffix()));
            }
            UpdateTabsListSupportProfiles();
        }
    }

    /// <summary>
    /// Deletes after confirmation. If the app's selected support profile, compared by reference,
    /// was among those removed, the app's selection moves after the rebuild. It goes to the first
    /// support profile of the machine that AppSettings reports as selected.
    /// </summary>
    void onSelectSupportProfileFenceSaveDelete(object sender, System.EventArgs e)
    {
        if (GuiTabsSupportProfileList.GetSelectedItems().Count > 0 && AppHost.GetLogger().TryLog(ResourceStrings2.DeleteQuestion(), ResourceStrings2.Delete()))
        {
            bool defaultSupportProfileChanged = false;
            foreach (SupportProfile supportProfile in GuiTabsSupportProfileList.GetSelectedItems())
            {
                Machine.supportprofiles.Remove(supportProfile);
                if (ReferenceEquals(supportProfile, AppSettings.GetSelectedSupportProfile()))
                {
                    defaultSupportProfileChanged = true;
                }
            }
            UpdateTabsListSupportProfiles();
            if (defaultSupportProfileChanged)
            {
                AppSettings.SetSelectedSupportProfile(AppSettings.GetSelectedMachine().supportprofiles.First().SId);
            }
        }
    }

    void onSelectSupportProfileEdit(object sender, System.EventArgs e)
    {
        if (GuiTabsSupportProfileList.GetSelectedItems().Count == 1)
        {
            editSupportProfile(GuiTabsSupportProfileList.GetSelectedItems().First());
        }
    }

    /// <summary>
    /// Sets the default only when exactly one profile is selected; the list is rebuilt in every
    /// case.
    /// </summary>
    void onSelectSupportProfileFenceSaveDefault(object sender, System.EventArgs e)
    {
        if (GuiTabsSupportProfileList.GetSelectedItems().Count == 1)
        {
            Machine.SetDefaultSupportProfile(GuiTabsSupportProfileList.GetSelectedItems().First().SId);
        }
        UpdateTabsListSupportProfiles();
    }

    /// <summary>
    /// Exports the selection as files. With none selected it warns. With one it opens a save dialog
    /// prefilled with the profile's file name plus a fixed extension, and writes only when the
    /// dialog reports open. With several it writes one file per profile into a chosen folder,
    /// reporting each failure and continuing the loop.
    /// </summary>
    void onSelectSupportProfileFenceSaveExport(object sender, System.EventArgs e)
    {
        if (GuiTabsSupportProfileList.GetSelectedItems().Count == 0)
        {
            AppHost.GetLogger().Warn(ResourceStrings2.NothingSelected());
            return;
        }
        if (GuiTabsSupportProfileList.GetSelectedItems().Count == 1)
        {
            SupportProfile supportProfile = GuiTabsSupportProfileList.GetSelectedItems().First();
            using (IDocumentSession saveFileDialog = AppHost.Dialogs.CreateSaveFileDialog())
            {
                saveFileDialog.SaveRecords(new List<ExportFileName> { new ExportFileName(ResourceStrings.GetString(1582374351), ResourceStrings.GetString(1582496049)) }, false);
                saveFileDialog.Path(supportProfile.GetFileName() + ResourceStrings.GetString(1582505912));
                if (saveFileDialog.IsOpen())
                {
                    supportProfile.SaveToFile(saveFileDialog.Path());
                }
            }
        }
        else if (GuiTabsSupportProfileList.GetSelectedItems().Count > 1)
        {
            using (Compositor folderDialog = AppHost.Dialogs.CreateFolderDialog())
            {
                if (folderDialog.ShowDialog())
                {
                    foreach (SupportProfile supportProfile in GuiTabsSupportProfileList.GetSelectedItems())
                    {
                        try
                        {
                            supportProfile.SaveToFile(folderDialog.GetSelectedPath() + FileUtils.DirectorySeparator() + supportProfile.GetFileName() + ResourceStrings.GetString(1582505912));
                        }
                        catch (Exception ex)
                        {
                            AppHost.GetLogger().Notify(ResourceStrings2.FileError() + ResourceStrings.GetString(1582503739) + ex.Message);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies the selected profiles to a machine picked in a dialog, with no name suffix. It then
    /// publishes a SupportProfilesMessage with the target's id so that machine's panel rebuilds.
    /// Closing the dialog without a choice does nothing.
    /// </summary>
    void onSelectSupportProfileCopyMachines(object sender, System.EventArgs e)
    {
        MachineSelectionPanel machineSelection = new MachineSelectionPanel(AppHost.Dialogs.CreateArgs(ResourceStrings.GetString(1582383705), true), Machine);
        machineSelection.ShowDialog();
        if (machineSelection.SelectedMachine != null)
        {
            foreach (SupportProfile supportProfile in GuiTabsSupportProfileList.GetSelectedItems())
            {
                machineSelection.SelectedMachine.supportprofiles.Add(supportProfile.Copy(machineSelection.SelectedMachine.Id, true, string.Empty));
            }
            SupportProfilesMessage supportProfilesUpdate = new SupportProfilesMessage();
            supportProfilesUpdate.SetGuid(machineSelection.SelectedMachine.Id);
            EventBus.GetInstance().Register<SupportProfilesMessage>(supportProfilesUpdate);
        }
    }

    /// <summary>
    /// Print profile counterpart of InitializeSupportProfiles, with each button's IsLocked state
    /// from viewprintProfileCommands. Activating an item casts the sender to PrintProfile and edits
    /// it.
    /// </summary>
    void InitializePrintProfiles()
    {
        GuiPrintProfileCreate.IsLocked(viewprintProfileCommands.Contains(PrintProfileCommand.Create));
        GuiPrintProfileCopy.IsLocked(viewprintProfileCommands.Contains(PrintProfileCommand.Copy));
        GuiPrintProfileExport.IsLocked(viewprintProfileCommands.Contains(PrintProfileCommand.Export));
        GuiPrintProfileImport.IsLocked(viewprintProfileCommands.Contains(PrintProfileCommand.Import));
        GuiPrintProfileCopyToOtherMachine.IsLocked(viewprintProfileCommands.Contains(PrintProfileCommand.CopyToOtherMachine));
        GuiPrintProfileDelete.IsLocked(viewprintProfileCommands.Contains(PrintProfileCommand.Delete));
        GuiPrintProfileDefault.IsLocked(viewprintProfileCommands.Contains(PrintProfileCommand.Default));
        GuiPrintProfileEdit.IsLocked(viewprintProfileCommands.Contains(PrintProfileCommand.Edit));
        GuiTabsPrintProfileList.AddChangedHandler(new System.EventHandler(onPrintProfileSelectionChanged));
        GuiTabsPrintProfileList.AddItemActivatedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            editPrintProfile((PrintProfile)sender);
        }));
        GuiTabsPrintProfileList.AddShownHandler(new System.EventHandler(onPrintProfileListShown));
        GuiPrintProfileCreate.AddClickedHandler(new System.EventHandler(onSelectPrintProfileFenceSaveNew));
        GuiPrintProfileCopy.AddClickedHandler(new System.EventHandler(onSelectPrintProfileCopy));
        GuiPrintProfileDelete.AddClickedHandler(new System.EventHandler(onSelectPrintProfileFenceSaveDelete));
        GuiPrintProfileEdit.AddClickedHandler(new System.EventHandler(onSelectPrintProfileFenceSaveEdit));
        // Sets the default only with exactly one selected; the list is rebuilt in every case.
        GuiPrintProfileDefault.AddClickedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            if (GuiTabsPrintProfileList.GetSelectedItems().Count == 1)
            {
                Machine.SetDefaultPrintProfile(GuiTabsPrintProfileList.GetSelectedItems().First().PId);
            }
            UpdateTabsListPrintProfiles();
        }));
        // Export follows the support profile pattern: a warning for none, a save dialog for one,
        // and a folder with per-file error reporting for several.
        GuiPrintProfileExport.AddClickedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            if (GuiTabsPrintProfileList.GetSelectedItems().Count == 0)
            {
                AppHost.GetLogger().Warn(ResourceStrings2.NothingSelected());
                return;
            }
            if (GuiTabsPrintProfileList.GetSelectedItems().Count == 1)
            {
                PrintProfile printProfile = GuiTabsPrintProfileList.GetSelectedItems().First();
                using (IDocumentSession saveFileDialog = AppHost.Dialogs.CreateSaveFileDialog())
                {
                    saveFileDialog.SaveRecords(new List<ExportFileName> { new ExportFileName(ResourceStrings.GetString(1582374351), ResourceStrings2.PrintProfiles()) }, false);
                    saveFileDialog.Path(printProfile.GetFileName() + ResourceStrings.GetString(1582505912));
                    if (saveFileDialog.IsOpen())
                    {
                        printProfile.SaveToFile(saveFileDialog.Path());
                    }
                }
            }
            else if (GuiTabsPrintProfileList.GetSelectedItems().Count > 1)
            {
                using (Compositor folderDialog = AppHost.Dialogs.CreateFolderDialog())
                {
                    if (folderDialog.ShowDialog())
                    {
                        foreach (PrintProfile printProfile in GuiTabsPrintProfileList.GetSelectedItems())
                        {
                            try
                            {
                                printProfile.SaveToFile(folderDialog.GetSelectedPath() + FileUtils.DirectorySeparator() + printProfile.GetFileName() + ResourceStrings.GetString(1582505912));
                            }
                            catch (Exception ex)
                            {
                                AppHost.GetLogger().Notify(ResourceStrings2.FileError() + ResourceStrings.GetString(1582503739) + ex.Message);
                            }
                        }
                    }
                }
            }
        }));
        // Imports XML print profiles one file at a time. A null result is reported and skipped.
        // Otherwise the lock is applied, and machine rights are copied from this machine for
        // profiles with restricted rights. The profile gets a fresh PId and this machine's id, and
        // its custom values are filtered by the machine before it is added. Any exception reports
        // the file and moves on, and the list is rebuilt once.
        GuiPrintProfileImport.AddClickedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            using (ProfileFileDialog openFileDialog = AppHost.Dialogs.CreateOpenFileDialog())
            {
                if (openFileDialog.ShowDialog(new List<ExportFileName> { new ExportFileName(ResourceStrings.GetString(1582374351), ResourceStrings2.PrintProfiles()) }, false, true, ResourceStrings2.ChooseFiles(), -1))
                {
                    foreach (string file in openFileDialog.GetPaths())
                    {
                        try
                        {
                            PrintProfile savePrintProfile = null;
                            using (FileStream stream = new FileStream(file, FileMode.Open))
                            {
                                System.Xml.Serialization.XmlSerializer xmlserializer = new System.Xml.Serialization.XmlSerializer(typeof(PrintProfile));
                                savePrintProfile = (PrintProfile)xmlserializer.Deserialize(stream);
                            }
                            if (savePrintProfile == null)
                            {
                                AppHost.GetLogger().Notify(ResourceStrings2.FileReadError() + ResourceStrings.GetString(1582503739) + Environment.NewLine + file);
                                continue;
                            }
                            PrintProfileRights.ApplyProfileLock(savePrintProfile);
                            if (PrintProfileRights.HasRestrictedRights(savePrintProfile))
                            {
                                PrintProfileRights.CopyMachineRights(savePrintProfile, Machine);
                            }
                            savePrintProfile.PId = Guid.NewGuid();
                            savePrintProfile.PMachineId = Machine.Id;
                            // A Trace message is logged when the machine's custom value count
                            // differs from the profile's count after filtering.
                            int beforeCount = Machine.customvalues.Count;
                            savePrintProfile.CopyCustomValuesFilteredByMachine(Machine);
                            int afterCount = savePrintProfile.customvalues.Count;
                            if (beforeCount != afterCount)
                            {
                                AppHost.GetLogger().Trace(ResourceStrings2.ImportRemovedCustomValues());
                            }
                            Machine.printprofiles.Add(savePrintProfile);
                        }
                        catch (Exception ex)
                        {
                            AppHost.GetLogger().Notify(ResourceStrings2.FileReadError() + ResourceStrings.GetString(1582503739) + System.Environment.NewLine + file + System.Environment.NewLine + ex.Message);
                        }
                    }
                    UpdateTabsListPrintProfiles();
                }
            }
        }));
        // Copies the selected print profiles to a picked machine through Copy with source and
        // target. It then publishes an IdentifiedObject with the target's id so that machine's
        // panel rebuilds in OnPrintProfilesChanged.
        GuiPrintProfileCopyToOtherMachine.AddClickedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            MachineSelectionPanel machineSelection = new MachineSelectionPanel(AppHost.Dialogs.CreateArgs(ResourceStrings.GetString(1582383705), true), Machine);
            machineSelection.ShowDialog();
            if (machineSelection.SelectedMachine != null)
            {
                foreach (PrintProfile printProfile in GuiTabsPrintProfileList.GetSelectedItems())
                {
                    machineSelection.SelectedMachine.printprofiles.Add(printProfile.Copy(Machine, machineSelection.SelectedMachine, true, string.Empty));
                }
                IdentifiedObject printProfileUpdateEvent = new IdentifiedObject();
                printProfileUpdateEvent.SetGuid(machineSelection.SelectedMachine.Id);
                EventBus.GetInstance().Register<IdentifiedObject>(printProfileUpdateEvent);
            }
        }));
        UpdateTabsListPrintProfiles();
    }

    /// <summary>
    /// Rebuilds the print list sorted by name, leaving out profiles whose PMachineId matches no
    /// machine in AppSettings. When viewTabs contains PrintProfilesTab, items carry image and name
    /// only. Otherwise they get three columns of general, layer and exposure info, each computed
    /// against the profile's own machine and joined with newlines.
    /// </summary>
    void UpdateTabsListPrintProfiles()
    {
        GuiTabsPrintProfileList.Clear();
        printProfilesWithoutDetails = viewTabs.Contains(MachineViewTab.PrintProfilesTab);
        foreach (PrintProfile printProfile in Machine.printprofiles.OrderBy(a => a.PName).ToList())
        {
            FCore.pelleria.Machine profileMachine = AppSettings.GetData().Machines2.FirstOrDefault(m => m.Id.Equals(printProfile.PMachineId));
            if (profileMachine == null)
            {
                continue;
            }
            if (!printProfilesWithoutDetails)
            {
                GuiTabsPrintProfileList.AddItem(printProfile, printProfile.GetImage(selectSupportProfileImageSize), printProfile.PName, new string[]
                {
                    string.Join(System.Environment.NewLine, printProfile.GetGeneralInfo(profileMachine)),
                    string.Join(System.Environment.NewLine, printProfile.GetLayerInfo(profileMachine)),
                    string.Join(System.Environment.NewLine, printProfile.GetExposureInfo(profileMachine))
                });
            }
            else
            {
                GuiTabsPrintProfileList.AddItem(printProfile, printProfile.GetImage(selectSupportProfileImageSize), printProfile.PName, new string[0]);
            }
        }
        UpdateGuiPrintProfileButtons();
    }

    /// <summary>
    /// Each button needs every selected profile to allow its action. For example, with two
    /// selected, both copyable and one exportable, copy is active but export is not. Edit needs
    /// exactly one editable profile in the selection, and set default exactly one selected. Delete
    /// stays inactive when the selection covers every profile.
    /// </summary>
    void UpdateGuiPrintProfileButtons()
    {
        int editableCount = GuiTabsPrintProfileList.GetSelectedItems().Count(a => a.PCanEdit);
        int copyableCount = GuiTabsPrintProfileList.GetSelectedItems().Count(a => a.PCanCopy);
        int deletableCount = GuiTabsPrintProfileList.GetSelectedItems().Count(a => a.PCanDelete);
        int exportableCount = GuiTabsPrintProfileList.GetSelectedItems().Count(a => a.PCanExport);
        int selectedCount = GuiTabsPrintProfileList.GetSelectedItems().Count();
        GuiPrintProfileDefault.IsActive(selectedCount == 1);
        GuiPrintProfileCreate.IsActive(true);
        GuiPrintProfileEdit.IsActive(editableCount == 1);
        GuiPrintProfileExport.IsActive(exportableCount > 0 && selectedCount == exportableCount);
        GuiPrintProfileDelete.IsActive(deletableCount > 0 && selectedCount == deletableCount && !(selectedCount == Machine.printprofiles.Count));
        GuiPrintProfileCopy.IsActive(copyableCount > 0 && selectedCount == copyableCount);
        GuiPrintProfileCopyToOtherMachine.IsActive(copyableCount > 0 && selectedCount == copyableCount && AppSettings.GetData().Machines2.Count > 1);
    }

    /// <summary>
    /// Opens the editor only when the profile allows editing and Edit is offered, then rebuilds the
    /// list.
    /// </summary>
    void editPrintProfile(PrintProfile printProfile)
    {
        if (!printProfile.PCanEdit)
        {
            return;
        }
        if (!viewprintProfileCommands.Contains(PrintProfileCommand.Edit))
        {
            return;
        }
        new PrintProfileEditorWindow(AppHost.Dialogs.CreateArgs(ResourceStrings.GetString(1582383362), true), printProfile, Machine).ShowDialog();
        UpdateTabsListPrintProfiles();
    }

    /// <summary>
    /// Rebuilds only for messages carrying this Machine.Id.
    /// </summary>
    void OnPrintProfilesChanged(IdentifiedObject message)
    {
        if (Machine.Id.Equals(message.GetGuid()))
        {
            UpdateTabsListPrintProfiles();
        }
    }

    void onPrintProfileSelectionChanged(object sender, System.EventArgs e)
    {
        UpdateGuiPrintProfileButtons();
    }

    void onPrintProfileListShown(object sender, System.EventArgs e)
    {
        if (IsPageVisible())
        {
            UpdateTabsListPrintProfiles();
        }
    }

    /// <summary>
    /// Appends a new print profile built from Machine, then rebuilds the list.
    /// </summary>
    void onSelectPrintProfileFenceSaveNew(object sender, System.EventArgs e)
    {
        PrintProfile printProfile = new PrintProfile(Machine);
        Machine.printprofiles.Add(printProfile);
        UpdateTabsListPrintProfiles();
    }

    void onSelectPrintProfileCopy(object sender, System.EventArgs e)
    {
        if (GuiTabsPrintProfileList.GetSelectedItems().Count > 0)
        {
            foreach (PrintProfile printProfile in GuiTabsPrintProfileList.GetSelectedItems())
            {
                Machine.printprofiles.Add(printProfile.Copy(Machine, Machine, true, ResourceStrings.GetString(1582503020) + ResourceStrings2.CopySuffix()));
            }
            UpdateTabsListPrintProfiles();
        }
    }

    /// <summary>
    /// Deletes like the support list. If the app's selected print profile, compared by reference,
    /// was removed, the app's selection moves after the rebuild to the first print profile of
    /// AppSettings' selected machine.
    /// </summary>
    void onSelectPrintProfileFenceSaveDelete(object sender, System.EventArgs e)
    {
        if (GuiTabsPrintProfileList.GetSelectedItems().Count > 0 && AppHost.GetLogger().TryLog(ResourceStrings2.DeleteQuestion(), ResourceStrings2.Delete()))
        {
            bool defaultPrintProfileChanged = false;
            foreach (PrintProfile printProfile in GuiTabsPrintProfileList.GetSelectedItems())
            {
                Machine.printprofiles.Remove(printProfile);
                if (ReferenceEquals(AppSettings.GetSelectedPrintProfile(), printProfile))
                {
                    defaultPrintProfileChanged = true;
                }
            }
            UpdateTabsListPrintProfiles();
            if (defaultPrintProfileChanged)
            {
                AppSettings.SetSelectedPrintProfile(AppSettings.GetSelectedMachine().printprofiles.First().PId);
            }
        }
    }

    void onSelectPrintProfileFenceSaveEdit(object sender, System.EventArgs e)
    {
        if (GuiTabsPrintProfileList.GetSelectedItems().Count == 1)
        {
            editPrintProfile(GuiTabsPrintProfileList.GetSelectedItems().First());
        }
    }

    /// <summary>
    /// Locked export files are not opened; after the editor closes, the output list is rebuilt.
    /// </summary>
    void editExportFile(MachineExportFile exportFile)
    {
        if (exportFile.FLocked)
        {
            return;
        }
        new ExportFileEditorWindow(AppHost.Dialogs.CreateArgs(ResourceStrings.GetString(1582383403), true), Machine, exportFile).ShowDialog();
        UpdateOutputFilesList();
    }

    /// <summary>
    /// Rebuilds the output list sorted by file name, leaving out files whose FMachineId matches no
    /// machine in AppSettings. Locked files show the lock icon and others no image, and each row
    /// carries command and target info.
    /// </summary>
    void UpdateOutputFilesList()
    {
        GuiOutputFiles.Clear();
        foreach (MachineExportFile exportFile in Machine.exportfiles.OrderBy(a => a.FFileName).ToList())
        {
            if (AppSettings.GetData().Machines2.FirstOrDefault(m => m.Id.Equals(exportFile.FMachineId)) == null)
            {
                continue;
            }
            SKBitmap image = null;
            if (exportFile.FLocked)
            {
                image = TypeHelper.GetIcon(typeof(LockedIcon), null);
            }
            GuiOutputFiles.AddItem(exportFile, image, exportFile.GetDisplayName(), new string[] { exportFile.GetCommandInfo(), exportFile.GetTargetInfo() });
        }
        UpdateGuiOutputFilesButtons();
    }

    /// <summary>
    /// Edit needs exactly one file selected and that one unlocked. Copy and delete need at least
    /// one selected with none of them locked.
    /// </summary>
    void UpdateGuiOutputFilesButtons()
    {
        int unlockedSelected = GuiOutputFiles.GetSelectedItems().Count(a => !a.FLocked);
        int selectedCount = GuiOutputFiles.GetSelectedItems().Count;
        GuiOutputFilesEdit.IsActive(unlockedSelected == 1 && selectedCount == unlockedSelected);
        GuiOutputFilesCopy.IsActive(unlockedSelected > 0 && selectedCount == unlockedSelected);
        GuiOutputFilesDelete.IsActive(unlockedSelected > 0 && selectedCount == unlockedSelected);
    }

    /// <summary>
    /// Creates an export file with this machine's id and the current export file count, lists it,
    /// then opens it in the editor at once.
    /// </summary>
    void onOutputFileAdd(object sender, System.EventArgs e)
    {
        MachineExportFile exportFile = new MachineExportFile(Machine.Id, Machine.exportfiles.Count);
        Machine.exportfiles.Add(exportFile);
        UpdateOutputFilesList();
        editExportFile(exportFile);
    }

    /// <summary>
    /// Removes every selected export file after confirmation, then rebuilds the list.
    /// </summary>
    void onOutputFilesDelete(object sender, System.EventArgs e)
    {
        if (GuiOutputFiles.GetSelectedItems().Count > 0 && AppHost.GetLogger().TryLog(ResourceStrings2.DeleteQuestion(), ResourceStrings2.Delete()))
        {
            foreach (MachineExportFile exportFile in GuiOutputFiles.GetSelectedItems())
            {
                Machine.exportfiles.Remove(exportFile);
            }
            UpdateOutputFilesList();
        }
    }

    void onOutputFilesEdit(object sender, System.EventArgs e)
    {
        if (GuiOutputFiles.GetSelectedItems().Count == 1)
        {
            editExportFile(GuiOutputFiles.GetSelectedItems().First());
        }
    }

    /// <summary>
    /// Activation passes the sender, cast to MachineExportFile, to the editor.
    /// </summary>
    void onOutputFileActivated(object sender, System.EventArgs e)
    {
        editExportFile((MachineExportFile)sender);
    }

    void onOutputFilesSelectionChanged(object sender, System.EventArgs e)
    {
        UpdateGuiOutputFilesButtons();
    }
}
