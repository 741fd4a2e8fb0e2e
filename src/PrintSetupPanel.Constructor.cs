internal sealed partial class PrintSetupPanel
{
    /// <summary>
    /// Creates the controls and lays out the slice dialog: machine and print profile with their
    /// pictures and the configure button; the profile's geometry and pixel corrections and material;
    /// the output folder, file name and extension; the layer previews, warnings and the progress.
    /// OK starts slicing (the window stays open to show the progress), closing cancels a running
    /// slice first.
    /// </summary>
    public PrintSetupPanel(IPrintMachine window)
        : base(window, ResourceStrings2.JobSettingsTitle(), true, true, false)
    {
        BuildButtons(true);

        machineLabel = AppStartup.Controls.CreateGroup(ResourceStrings2.MachineFile(), null);
        machineFrame = AppStartup.Controls.CreateRuleSet(null);
        profileFrame = AppStartup.Controls.CreateRuleSet(null);
        machineSelector = AppStartup.Controls.CreateValueItem<FCore.pelleria.Machine>(null, nameof(machineSelector));
        profileSelector = AppStartup.Controls.CreateValueItem<FCore.pelleria.PrintProfile>(null, nameof(profileSelector));
        configureButton = AppStartup.Controls.CreateButton(OnConfigureClick, "...", null);
        machinePreview = AppStartup.Controls.CreateImageBox(labelWidth, labelWidth);
        profilePreview = AppStartup.Controls.CreateImageBox(labelWidth, labelWidth);
        geometryCorrectionLabel = AppStartup.Controls.CreateLabel(string.Empty);
        geometryCorrectionInput = AppStartup.Controls.CreateNamedItem(nameof(geometryCorrectionInput));
        pixelCorrectionLabel = AppStartup.Controls.CreateLabel(string.Empty);
        pixelCorrectionInput = AppStartup.Controls.CreateNamedItem(nameof(pixelCorrectionInput));
        materialLabel = AppStartup.Controls.CreateLabel(string.Empty);
        materialInput = AppStartup.Controls.CreateNamedItem(nameof(materialInput));

        outputLabel = AppStartup.Controls.CreateGroup(ResourceStrings2.OutputFolderText(), null);
        outputFrame = AppStartup.Controls.CreateRuleSet(null);
        fileNameLabel = AppStartup.Controls.CreateLabel(string.Empty);
        fileNameInput = AppStartup.Controls.CreateNamedItem(nameof(fileNameInput));
        extensionLabel = AppStartup.Controls.CreateLabel(string.Empty);
        folderInput = AppStartup.Controls.CreateNamedItem(nameof(folderInput));
        browseButton = AppStartup.Controls.CreateButton(OnBrowseFolderClick, ResourceStrings2.BrowseText(), null);

        progressLabel = AppStartup.Controls.CreateGroup(ResourceStrings2.GetProgressCaption(), null);
        progressFrame = AppStartup.Controls.CreateRuleSet(null);
        layerPreviewList = AppStartup.Controls.CreateList<LayerPreview>(labelWidth);
        warningItem = AppStartup.Controls.CreateLabel(string.Empty);
        progressText = AppStartup.Controls.CreateNamedItem(nameof(progressText));
        progressBar = AppStartup.Controls.CreateProgressBar();

        machineFrame.SetValues(new float[] { 20f, 60f, 20f });
        machineFrame.ApplyValues(new object[] { machinePreview, machineSelector, configureButton });
        machineFrame.ApplyValues(new object[] { profilePreview, profileSelector, null });
        profileFrame.SetValues(new float[] { 30f, 70f });
        profileFrame.ApplyValues(new object[] { geometryCorrectionLabel, geometryCorrectionInput });
        profileFrame.ApplyValues(new object[] { pixelCorrectionLabel, pixelCorrectionInput });
        profileFrame.ApplyValues(new object[] { materialLabel, materialInput });
        machineLabel.SetGroupContent(machineFrame);

        outputFrame.SetValues(new float[] { 20f, 60f, 20f });
        outputFrame.ApplyValues(new object[] { null, folderInput, browseButton });
        outputFrame.ApplyValues(new object[] { fileNameLabel, fileNameInput, extensionLabel });
        outputLabel.SetGroupContent(outputFrame);

        // The preview list's columns: picture, name, then the layer thickness and ratio each item carries.
        layerPreviewList.Configure(labelWidth, string.Empty, false);
        layerPreviewList.Configure(2 * labelWidth, string.Empty, false);
        layerPreviewList.Configure(labelWidth, string.Empty, false);
        layerPreviewList.Configure(labelWidth, string.Empty, true);
        progressFrame.SetValues(new float[] { 100f });
        progressFrame.ApplyValues(new object[] { layerPreviewList });
        progressFrame.ApplyValues(new object[] { warningItem });
        progressFrame.ApplyValues(new object[] { progressText });
        progressFrame.ApplyValues(new object[] { progressBar });
        progressLabel.SetGroupContent(progressFrame);

        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { machineLabel, profileFrame, outputLabel, progressLabel, PreviewControl });

        folderInput.SetTitle(GetDefaultOutputFolder());
        SelectMachineAndProfile(SceneState.GetMachine()?.Id, SceneState.GetPrintProfile()?.PId);
        machineSelector.AddStarted(OnMachineChanged);
        profileSelector.AddStarted(OnProfileChanged);
        window.SetCanSave(StartSlicing);
        window.SetCanClose(CancelSlicing);
        UpdateView();
    }

    /// <summary>Shows the dialog.</summary>
    public void ShowPanel() => ShowDialog();
}
