/*
 * Runs the print setup panel, where the user picks a machine and print profile, sees previews,
 * correction and material details, sets an output file name and folder, and then starts a slice.
 * Selector change handlers write the choice into SceneState and call UpdateView, which reads every
 * displayed value back from SceneState and finishes with UpdateWarnings. StartSlicing validates
 * the inputs, registers a SliceSession and disables the controls. The session reports through
 * ShowProgress and OnSliceFinished, which copy their arguments into small holder classes and apply
 * them on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class PrintSetupPanel : PanelBase
{
    private LabelControl machineLabel;

    private IFrameSettings machineFrame;

    private IFrameSettings profileFrame;

    private MachineSelectorBase<FCore.pelleria.Machine> machineSelector;

    private MachineSelectorBase<FCore.pelleria.PrintProfile> profileSelector;

    private Button2 configureButton;

    private ColorBrush machinePreview;

    private ColorBrush profilePreview;

    private INamedColorItem geometryCorrectionLabel;

    private IOptionItem geometryCorrectionInput;

    private INamedColorItem pixelCorrectionLabel;

    private IOptionItem pixelCorrectionInput;

    private INamedColorItem materialLabel;

    private IOptionItem materialInput;

    private LabelControl outputLabel;

    private IFrameSettings outputFrame;

    private INamedColorItem fileNameLabel;

    private IOptionItem fileNameInput;

    private INamedColorItem extensionLabel;

    private IOptionItem folderInput;

    private Button2 browseButton;

    private LabelControl progressLabel;

    private IFrameSettings progressFrame;

    private IListHolder<LayerPreview> layerPreviewList;

    private INamedColorItem warningItem;

    private IOptionItem progressText;

    private ProgressBar progressBar;

    private static readonly int labelWidth = 75;

    /// <summary>
    /// Falls through these choices in order: the loader's base directory, when the white-label
    /// value matches and that directory is set; the settings file path, when GetShowScale is on and
    /// the data directory can be recreated; the default slice folder; the last used slice folder if
    /// it still exists; and finally the desktop.
    /// </summary>
    public string GetDefaultOutputFolder()
    {
        if (ColorPalette.GetDownloadFolder() == FCore.WhiteLabel.DordaNor && !string.IsNullOrEmpty(PrintSessionLoader.GetBaseDirectory()))
        {
            return PrintSessionLoader.GetBaseDirectory();
        }

        // If RecreateDataDirectory fails, an error is shown and the method goes on to the
        // settings-based choices instead of returning.
        if (ColorPalette.GetShowScale())
        {
            if (FileHelpers.RecreateDataDirectory())
            {
                return AppStartup.GetSettingsFilePath();
            }

            AppStartup.GetErrorLogger().ShowError(EncodedStringTable.LookupString(-2032622677));
        }

        // The default folder is returned without an existence check; StartSlicing later rejects a
        // folder that does not exist.
        if (!string.IsNullOrEmpty(SceneState.GetSettings().DefaultSliceFolder))
        {
            return SceneState.GetSettings().DefaultSliceFolder;
        }

        if (!string.IsNullOrEmpty(SceneState.GetSettings().LastUsedSliceFolder) && System.IO.Directory.Exists(SceneState.GetSettings().LastUsedSliceFolder))
        {
            return SceneState.GetSettings().LastUsedSliceFolder;
        }

        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
    }

    /// <summary>
    /// Rebuilds both selector lists from settings and reselects entries by id, so it still works
    /// after the settings objects are replaced. A null id, or an id that is not found, leaves that
    /// selector's selection alone.
    /// </summary>
    public void SelectMachineAndProfile(System.Nullable<System.Guid> machineId, System.Nullable<System.Guid> profileId)
    {
        SelectionMatcher matcher = new SelectionMatcher();

        matcher.machineId = machineId;

        matcher.profileId = profileId;

        machineSelector.FObjects = SceneState.GetSettings().Machines2.OrderBy((FCore.pelleria.Machine machine) => machine.Name).ToList();

        if (matcher.machineId.HasValue)
        {
            FCore.pelleria.Machine selected = SceneState.GetSettings().Machines2.FirstOrDefault(matcher.MatchesMachine);

            if (selected != null)
            {
                machineSelector.FSelectedObject = selected;
            }
        }

        // The list shows only the selected machine's primary profiles, but the id lookup below
        // searches that machine's full printprofiles collection.
        profileSelector.FObjects = MachineSettingsHelper.GetPrimaryProfiles(machineSelector.FSelectedObject);

        if (matcher.profileId.HasValue)
        {
            FCore.pelleria.PrintProfile profile = machineSelector.FSelectedObject.printprofiles.FirstOrDefault(matcher.MatchesProfile);

            if (profile != null)
            {
                profileSelector.FSelectedObject = profile;
            }
        }
    }

    /// <summary>
    /// The chosen folder is written into the folder box only when the picker reports a choice. The
    /// session is disposed either way.
    /// </summary>
    private void OnBrowseFolderClick(object sender, System.EventArgs e)
    {
        using (ConfigurationSession session = AppStartup.dialogFactory.CreateReader())
        {
            if (session.PickFolder())
            {
                folderInput.SetTitle(session.GetChosenFolder());
            }
        }
    }

    /// <summary>
    /// Saves the untrimmed folder text as LastUsedSliceFolder, then builds the path from the
    /// trimmed folder, the platform separator and the trimmed file name with two substrings
    /// removed. Finally one substring is replaced across the whole path. StartSlicing calls this
    /// twice, saving the folder each time.
    /// </summary>
    public string BuildOutputFileName()
    {
        SceneState.GetSettings().LastUsedSliceFolder = folderInput.GetTitle();
        return (folderInput.GetTitle().Trim() + FileSystemHelper.GetSeparator() + fileNameInput.GetTitle().Trim().Replace(EncodedStringTable.LookupString(-2032513870), string.Empty).Replace(EncodedStringTable.LookupString(-2032505361), string.Empty)).Replace(EncodedStringTable.LookupString(-2032622693), EncodedStringTable.LookupString(-2032505361));
    }

    /// <summary>
    /// Both ids are read before the configuration panel opens, because SelectMachineAndProfile
    /// rebuilds the lists from settings afterwards and needs ids, not objects, to find the entries
    /// again. The panel is keyed by SceneState's machine id, not the selector's.
    /// </summary>
    private void OnConfigureClick(object sender, System.EventArgs e)
    {
        System.Guid id = SceneState.GetMachine().Id;

        System.Guid profileId = profileSelector.FSelectedObject.PId;

        System.Guid machineId = machineSelector.FSelectedObject.Id;

        AppHost.lns.ShowConfigurationPanel(EncodedStringTable.LookupString(-2032654425) + id.ToString(), EncodedStringTable.LookupString(-2032600962));

        SelectMachineAndProfile(machineId, profileId);

        UpdateView();
    }

    /// <summary>
    /// The machine goes into SceneState before UpdateView reads it back. Profiles are refilled from
    /// its printprofiles sorted by PName, not from the primary-profile list that
    /// SelectMachineAndProfile uses.
    /// </summary>
    private void OnMachineChanged(object sender, System.EventArgs e)
    {
        FCore.pelleria.Machine machine = machineSelector.FSelectedObject;

        SceneState.SelectMachine(machine.Id);

        profileSelector.FObjects = machine.printprofiles.OrderBy((FCore.pelleria.PrintProfile profile) => profile.PName).ToList();

        UpdateView();
    }

    /// <summary>
    /// SceneState must hold the new profile before UpdateView runs, because every displayed value
    /// is read from SceneState, not from the selector.
    /// </summary>
    private void OnProfileChanged(object sender, System.EventArgs e)
    {
        SceneState.SelectPrintProfile(profileSelector.FSelectedObject.PId);
        UpdateView();
    }

    private void UpdateView()
    {
        // UpdateWarnings runs last; it refreshes the preview and sets the material line itself.
        UpdatePreviews();
        UpdateLayerPreviews();
        UpdateFileName();

        // Correction lines are built for the current profile on the current machine and joined
        // with the same separator in both boxes.
        geometryCorrectionInput.SetTitle(string.Join(EncodedStringTable.LookupString(-2032509674), SceneState.GetPrintProfile().GetGeometryCorrectionLines(SceneState.GetMachine()).ToArray()));

        pixelCorrectionInput.SetTitle(string.Join(EncodedStringTable.LookupString(-2032509674), SceneState.GetPrintProfile().GetPixelCorrectionLines(SceneState.GetMachine()).ToArray()));
        // The correction and material rows, labels and inputs alike, are shown only when the
        // profile's PCanEdit is true.
        geometryCorrectionInput.SetVisible(SceneState.GetPrintProfile().PCanEdit);

        pixelCorrectionInput.SetVisible(SceneState.GetPrintProfile().PCanEdit);

        pixelCorrectionLabel.SetVisible(SceneState.GetPrintProfile().PCanEdit);

        geometryCorrectionLabel.SetVisible(SceneState.GetPrintProfile().PCanEdit);

        materialLabel.SetVisible(SceneState.GetPrintProfile().PCanEdit);

        materialInput.SetVisible(SceneState.GetPrintProfile().PCanEdit);
        UpdateWarnings();
    }

    /// <summary>
    /// A preview is redrawn only when its selector has a selection, at the preview box width. With
    /// no selection, the old bitmap stays.
    /// </summary>
    private void UpdatePreviews()
    {
        if (machineSelector.FSelectedObject != null)
        {
            machinePreview.SetBitmap(machineSelector.FSelectedObject.RenderImage(machinePreview.GetBoxWidth(), false, false));
        }

        if (profileSelector.FSelectedObject != null)
        {
            profilePreview.SetBitmap(profileSelector.FSelectedObject.RenderPreview(profilePreview.GetBoxWidth()));
        }
    }

    /// <summary>
    /// Clears the list, then adds one row per preview item with its image, its label and two
    /// columns: thickness first, then ratio.
    /// </summary>
    private void UpdateLayerPreviews()
    {
        layerPreviewList.Reset();

        System.Collections.Generic.List<LayerPreview> items = SceneState.BuildPreviewItems();

        for (int i = 0; i < items.Count; i++)
        {
            layerPreviewList.Apply(items[i], items[i].Image, items[i].Label, new string[2] { items[i].Thickness, items[i].Ratio });
        }
    }

    private void UpdateFileName()
    {
        // The job name depends on the current slice count. When GetShowScale is on, it is replaced
        // at once by a new random GUID, so each view update produces a different name.
        fileNameInput.SetTitle(PrintJob.BuildJobName(SceneState.GetPrintProfile(), SceneState.GetMachine(), SceneState.GetSlicer().GetSliceCount()));

        if (ColorPalette.GetShowScale())
        {
            fileNameInput.SetTitle(Guid.NewGuid().ToString());
        }

        // Single-file formats (esy) take their extension from esz (ExporterBase) and return early, skipping the Zip
        // check.
        if (ExporterBase.IsSingleFileFormat(SceneState.GetMachine().SliceFormatId))
        {
            extensionLabel.SetTitle(EncodedStringTable.LookupString(-2032509585) + ExporterBase.GetFileExtension(SceneState.GetMachine().SliceFormatId, SceneState.GetMachine().ZipExtension));
            fileNameLabel.SetTitle(LocalizedStrings.LocalizedText2032484851());

            return;
        }

        // For other formats, the extension shows the separator plus ZipExtension only when the
        // machine zips its output; otherwise it is cleared.
        if (SceneState.GetMachine().Zip)
        {
            extensionLabel.SetTitle(EncodedStringTable.LookupString(-2032509585) + SceneState.GetMachine().ZipExtension);
        }
        else
        {
            extensionLabel.SetTitle(string.Empty);
        }

        fileNameLabel.SetTitle(LocalizedStrings.LocalizedText1152());
    }

    /// <summary>
    /// Shows at most one message, taken from the first check that matches: IsLicensed, parts
    /// outside the XY area, parts below the plate, broken models when that warning is enabled, then
    /// too little material. If nothing matches, the item is hidden. The material line is set before
    /// the checks, so it updates even when a check returns early.
    /// </summary>
    private void UpdateWarnings()
    {
        // The preview must be refreshed before Volume is read, or the volume and warnings lag one
        // change behind.
        SceneState.RefreshPreview();

        float volume = SceneState.previewBuilder.Volume;

        // Divides volume by 1.1 times SizeX times SizeY. For example, volume 220 with SizeX 10 and
        // SizeY 20 gives 220 / 220 = 1.0. A zero size gives Infinity, or NaN when volume is also
        // zero.
        float height = volume / (1.1f * SceneState.GetMachine().SizeX * SceneState.GetMachine().SizeY);

        materialInput.SetTitle(EncodedStringTable.LookupString(-2032622612) + height.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032622618) + LocalizedStrings.ResourceText161() + EncodedStringTable.LookupString(-2032509569));

        if (SceneState.IsLicensed())
        {
            warningItem.SetVisible(true);

            warningItem.SetParent(MessageButtons.Warning);

            warningItem.SetTitle(LocalizedStrings.LocalizedText070());

            return;
        }

        if (SceneState.outsideXyCount > 0)
        {
            warningItem.SetVisible(true);

            warningItem.SetParent(MessageButtons.Error);

            // The count is placed before the text. A count of 1 picks one localized text, and any
            // larger count picks the other.
            if (SceneState.outsideXyCount == 1)
            {
                warningItem.SetTitle(SceneState.outsideXyCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText267());
            }
            else
            {
                warningItem.SetTitle(SceneState.outsideXyCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText272());
            }

            return;
        }

        if (SceneState.belowPlateCount > 0)
        {
            warningItem.SetVisible(true);

            warningItem.SetParent(MessageButtons.Error);

            if (SceneState.belowPlateCount == 1)
            {
                warningItem.SetTitle(SceneState.belowPlateCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText242());
            }
            else
            {
                warningItem.SetTitle(SceneState.belowPlateCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText242());
            }

            return;
        }

        // The same WarnForBrokenModelsBeforeSlicing setting also gates the confirmation question
        // in StartSlicing.
        if (SceneState.brokenModelCount > 0 && SceneState.GetSettings().WarnForBrokenModelsBeforeSlicing)
        {
            warningItem.SetVisible(true);

            warningItem.SetParent(MessageButtons.Error);

            warningItem.SetTitle(SceneState.brokenModelCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText0232());

            return;
        }

        // A RequiredMaterialMl of zero or less turns this check off. Otherwise, a volume below it
        // shows a warning that quotes the required amount.
        if (volume < SceneState.GetMachine().RequiredMaterialMl && SceneState.GetMachine().RequiredMaterialMl > 0)
        {
            warningItem.SetVisible(true);

            warningItem.SetParent(MessageButtons.Warning);

            warningItem.SetTitle(LocalizedStrings.LocalizedText125() + EncodedStringTable.LookupString(-2032513939) + SceneState.GetMachine().RequiredMaterialMl + EncodedStringTable.LookupString(-2032622599));

            return;
        }

        warningItem.SetVisible(false);
    }

    protected override void __n1e7fd2a0602baa6dc410be1c(object a, System.EventArgs d)
    {
    }

    /// <summary>
    /// Stops at the first failure and shows one error for it. The checks run in this order: empty
    /// folder, empty name, invalid path characters, invalid file characters, missing folder,
    /// directory not creatable, slice file name pattern, adaptive layers combined with 3D
    /// anti-aliasing, then a declined broken-model question. Every path returns false, including
    /// the one that starts the slice.
    /// </summary>
    private bool StartSlicing()
    {
        if (string.IsNullOrEmpty(folderInput.GetTitle()))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText315() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2032498679());

            return false;
        }

        if (string.IsNullOrEmpty(fileNameInput.GetTitle()))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032484851() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2032498679());

            return false;
        }

        // A non-empty result from the helper counts as invalid characters and is appended to the
        // error text.
        if (!string.IsNullOrEmpty(FileSystemHelper.ReplaceInvalidPathChars(folderInput.GetTitle())))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText315() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.rjd() + EncodedStringTable.LookupString(-2032513939) + FileSystemHelper.ReplaceInvalidPathChars(folderInput.GetTitle()));

            return false;
        }

        if (!string.IsNullOrEmpty(FileSystemHelper.ReplaceInvalidFileChars(fileNameInput.GetTitle())))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032484851() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.rjd() + EncodedStringTable.LookupString(-2032513939) + FileSystemHelper.ReplaceInvalidFileChars(fileNameInput.GetTitle()));

            return false;
        }

        // Any exception while checking the folder is reported with the same message as a missing
        // folder.
        try
        {
            if (!System.IO.Directory.Exists(folderInput.GetTitle()))
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText315() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText243() + System.Environment.NewLine + System.Environment.NewLine + folderInput.GetTitle());

                return false;
            }
        }
        catch (System.Exception)
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText315() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText243() + System.Environment.NewLine + System.Environment.NewLine + folderInput.GetTitle());

            return false;
        }

        // A PrintJob for the machine's format is built here only to test that the output directory
        // can be made. On failure, slicing stops without a further message from this method.
        if (!PrintJob.CreateForFormat(BuildOutputFileName(), SceneState.GetMachine(), SceneState.GetPrintProfile(), null, 0, 0f).TryCreateDirectory())
        {
            return false;
        }

        string notice = AppStartup.GetCommandRouter().GetSliceFormatWarning(SceneState.GetMachine().SliceFormatId);

        if (!string.IsNullOrEmpty(notice))
        {
            AppStartup.GetErrorLogger().ShowMessageOfKind(notice, LocalizedStrings.ResourceText1312(), MessageButtons.Warning);
        }

        // The machine's SliceFileName must contain at least one of three fixed substrings, or
        // slicing is refused.
        if (!SceneState.GetMachine().SliceFileName.Contains(EncodedStringTable.LookupString(-2032622643)) && !SceneState.GetMachine().SliceFileName.Contains(EncodedStringTable.LookupString(-2032622625)) && !SceneState.GetMachine().SliceFileName.Contains(EncodedStringTable.LookupString(-2032623066)))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText1073());

            return false;
        }

        if (SceneState.GetPrintProfile().LayerMode == FCore.pelleria.FLayerMode.AdaptiveOnSurfaceAngle && SceneState.GetPrintProfile().AntiAliasing3d)
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.ResourceText223() + System.Environment.NewLine + LocalizedStrings.qyo() + System.Environment.NewLine + LocalizedStrings.rbn());

            return false;
        }

        if (SceneState.brokenModelCount > 0 && SceneState.GetSettings().WarnForBrokenModelsBeforeSlicing && !AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.rfo(), LocalizedStrings.LocalizedText0232()))
        {
            return false;
        }

        // A default OptionFlags message is published before the refresh calls, and a second one
        // with specific flags right before the session is created.
        MessageBus.GetInstance().Publish(new OptionFlags());

        AppHost.log.Refresh();

        AppHost.lou.aeeo();

        MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, true, false, true));

        // The session is stored as SceneState's active workspace before it starts, because
        // CancelSlicing and SliceFinisher look it up there.
        SceneState.SetActiveWorkspace(new SliceSession(BuildOutputFileName(), new LogCallback(ShowProgress), new MessageCallback(OnSliceFinished), SceneState.GetMachine(), SceneState.GetPrintProfile()));

        // Controls are disabled before Start2, so the machine, profile and output cannot change
        // during the slice; SliceFinisher re-enables them.
        SetControlsEnabled(false);

        SceneState.GetActiveWorkspace().Start2(false);

        return false;
    }

    /// <summary>
    /// Returns true only when no SliceSession is active. With one active, it asks only if the
    /// session is running, cancels on a yes answer, and returns false in either case.
    /// </summary>
    private bool CancelSlicing()
    {
        if (SceneState.GetActiveWorkspace() != null && SceneState.GetActiveWorkspace() is SliceSession)
        {
            if (SceneState.GetActiveWorkspace().IsRunning() && AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.rcq(), LocalizedStrings.rcl()) && SceneState.GetActiveWorkspace() != null)
            {
                SceneState.GetActiveWorkspace().Cancel();
            }

            return false;
        }

        return true;
    }

    private void SetControlsEnabled(bool enabled)
    {
        dialogCancelButton.SetActive(enabled);

        configureButton.SetActive(enabled);

        browseButton.SetActive(enabled);

        machineSelector.SetActive(enabled);

        profileSelector.SetActive(enabled);

        folderInput.SetActive(enabled);

        fileNameInput.SetActive(enabled);

        dialogWindow.SetEnabled(enabled);
    }

    protected override void __n4a7158a84dd17306dea31ecc(object a, System.EventArgs d)
    {
    }

    /// <summary>
    /// The arguments are copied into a ProgressReporter whose update runs through InvokeOnUiThread,
    /// so the controls are touched only on the UI thread.
    /// </summary>
    public void ShowProgress(string message, int percent, int total, string detail)
    {
        ProgressReporter reporter = new ProgressReporter();

        reporter.owner = this;

        reporter.message = message;

        reporter.percent = percent;

        reporter.total = total;

        SelectionHelper.InvokeOnUiThread(new System.Action(reporter.UpdateProgressUi));
    }

    /// <summary>
    /// Follows the same pattern as ShowProgress: the outcome is captured in a SliceFinisher and
    /// applied on the UI thread.
    /// </summary>
    public void OnSliceFinished(bool succeeded, object result, string errorText)
    {
        SliceFinisher finisher = new SliceFinisher();

        finisher.errorText = errorText;

        finisher.owner = this;

        finisher.sliceResult = result;

        finisher.succeeded = succeeded;

        SelectionHelper.InvokeOnUiThread(new System.Action(finisher.ApplySliceResult));
    }

    private sealed class ProgressReporter
    {
        public PrintSetupPanel owner;

        public string message;

        public int percent;

        public int total;

        internal void UpdateProgressUi()
        {
            // Newlines are removed so the message fits on one line. The bar shows percent as a
            // share of total, through MathUtil.ToPercentage.
            owner.progressText.SetTitle(message.Replace(System.Environment.NewLine, string.Empty));

            owner.progressBar.SetPercent(MathUtil.ToPercentage(percent, total));
        }
    }

    private sealed class SelectionMatcher
    {
        public System.Nullable<System.Guid> machineId;

        public System.Nullable<System.Guid> profileId;

        /// <summary>
        /// Reading Value on a null id throws InvalidOperationException, so SelectMachineAndProfile
        /// calls these matchers only after HasValue is true.
        /// </summary>
        internal bool MatchesMachine(FCore.pelleria.Machine machine)
        {
            return machine.Id.Equals(machineId.Value);
        }

        internal bool MatchesProfile(FCore.pelleria.PrintProfile profile)
        {
            return profile.PId.Equals(profileId.Value);
        }
    }

    private sealed class SliceFinisher
    {
        public string errorText;

        public PrintSetupPanel owner;

        public object sliceResult;

        public bool succeeded;

        /// <summary>
        /// Logs the error text to the active workspace if there is one and clears it. Then it
        /// resets the controls and progress before scheduling completion, so the panel is usable
        /// again after any outcome.
        /// </summary>
        internal void ApplySliceResult()
        {
            SceneState.GetActiveWorkspace()?.WriteLog(errorText);

            SceneState.SetActiveWorkspace(null);

            owner.SetControlsEnabled(true);

            owner.progressBar.SetPercent(0);

            owner.progressText.SetTitle(string.Empty);

            // An exporter passes its Path unchanged. A zipped job gets the separator string and
            // ZipExtension appended, and any other job gets a trailing directory separator. With
            // no result, null is passed.
            if (sliceResult != null)
            {
                // A non-null result must be a PrintJob, or this cast throws InvalidCastException.
                PrintJob job = (PrintJob)sliceResult;

                if (job is ExporterBase)
                {
                    AppHost.lrz.ScheduleSliceCompletion(job.Path, succeeded);
                }
                else if (job.Zipped)
                {
                    AppHost.lrz.ScheduleSliceCompletion(job.Path + EncodedStringTable.LookupString(-2032509585) + job.ZipExtension, succeeded);
                }
                else
                {
                    AppHost.lrz.ScheduleSliceCompletion(job.Path + FileSystemHelper.GetSeparator(), succeeded);
                }
            }
            else
            {
                AppHost.lrz.ScheduleSliceCompletion(null, succeeded);
            }

            // The flag is the session's failed flag (SliceSession.Execute): a slice that did not fail closes the window.
            if (!succeeded)
            {
                owner.dialogWindow.RemoveWindow();
            }
        }
    }
}
