using System.IO;
using FCore.fprinterconnect;

/// <summary>The device connector window's construction: its controls, their layout and its first state.</summary>
internal sealed partial class PrinterPanel
{
    /// <summary>
    /// Builds the window for <paramref name="connector"/> in <paramref name="window"/>: a tab per part
    /// (device and profile, job file and progress, printer status and commands, item list and camera,
    /// log), the OK/Cancel row below. <paramref name="path"/> is the sliced file offered for sending;
    /// its name is the default job name. Controls the connector's host does not support are hidden.
    /// <paramref name="owner"/> is the main window the caller hands over; the panel's own window is
    /// <paramref name="window"/>, so nothing more is taken from it.
    /// </summary>
    public PrinterPanel(IPrintMachine owner, IPrintMachine window, DeviceConnector connector, string path)
        : base(window, connector.GetDeviceName(), true, true, false)
    {
        this.connector = connector;
        ControlFactory f = AppStartup.notifier;
        fileDialog = AppStartup.dialogFactory.CreateBuffer();
        documentStore = f.CreateDefaultItem();

        // Device: discovery, address and connection, print profiles.
        deviceSelector = f.CreateValueItem<FDevice>(null, ResourceStrings2.ConnectCategory());
        refreshDevicesButton = f.CreateButton(null, LocalizedStrings.LocalizedText1602());
        addressText = f.CreateNamedItem("IP", string.Empty);
        connectButton = f.CreateButton(null, LocalizedStrings.ConnectText());
        rememberAddressCheckBox = f.CreateCheckBox(string.Empty, ResourceStrings2.DeviceConnectorKey(), true);
        profileTitle = f.CreateLabel(ResourceStrings2.PrintProfiles());
        profileSelector = f.CreateValueItem<FDevicePrintProfile>(null, ResourceStrings2.PrintProfiles());
        calibrateButton = f.CreateButton(null, ResourceStrings2.ProfileInfoLabel());
        connectionFrame = f.CreateRuleSet(null);
        profileFrame = f.CreateRuleSet(null);
        deviceFrame = f.CreateRuleSet(null);
        deviceLabel = f.CreateGroup(ResourceStrings2.ConnectCategory(), null);

        // Job: file to send, job name, send progress.
        filePathText = f.CreateNamedItem(ResourceStrings2.FileText(), path ?? string.Empty);
        browseButton = f.CreateButton(null, "...");
        jobNameTitle = f.CreateLabel(ResourceStrings2.FileNameText());
        jobNameText = f.CreateNamedItem(string.Empty, string.IsNullOrEmpty(path) ? string.Empty : Path.GetFileNameWithoutExtension(path));
        sendButton = f.CreateButton(null, LocalizedStrings.ResourceText0692());
        progressText = f.CreateLabel(string.Empty);
        progressBar = new ProgressIndicator();
        fileFrame = f.CreateRuleSet(null);
        progressFrame = f.CreateRuleSet(null);
        jobFrame = f.CreateRuleSet(null);

        // Printer: status, print control and device commands.
        statusText = f.CreateNamedItem(string.Empty, string.Empty);
        fetchStatusButton = f.CreateButton(null, ResourceStrings2.InfoCaption());
        startButton = f.CreateButton(null, LocalizedStrings.LocalizedText1723());
        pauseButton = f.CreateButton(null, LocalizedStrings.LocalizedText0282());
        layerTestButton = f.CreateButton(null, string.Empty);
        layerButton = f.CreateButton(null, string.Empty);
        finishButton = f.CreateButton(null, string.Empty);
        syncClockButton = f.CreateButton(null, string.Empty);
        temperatureButton = f.CreateButton(null, string.Empty);
        speedButton = f.CreateButton(null, string.Empty);
        resetButton = f.CreateButton(null, string.Empty);
        statusFrame = f.CreateRuleSet(null);
        buttonFrame = f.CreateRuleSet(null);
        actionFrame = f.CreateRuleSet(null);
        commandFrame = f.CreateRuleSet(null);
        controlFrame = f.CreateRuleSet(null);
        statusTitle = f.CreateGroup(ResourceStrings2.InfoCaption(), null);
        statusLabel = f.CreateGroup(ResourceStrings2.ConnectCategory(), null);

        // Items on the printer and the camera picture.
        itemList = f.CreateList<string>(20);
        itemList.Configure(20, string.Empty, true);
        listFrame = f.CreateRuleSet(null);
        itemLabel = f.CreateGroup(ResourceStrings2.FileText(), null);
        previewImage = f.CreateImageBox(320, 240);
        streamButton = f.CreateButton(null, LocalizedStrings.StopText());
        previewFrame = f.CreateRuleSet(null);
        infoFrame = f.CreateRuleSet(null);
        infoLabel = f.CreateGroup(ResourceStrings2.PreviewText(), null);

        // Log, hidden until asked for.
        showLogCheckBox = f.CreateCheckBox(string.Empty, ResourceStrings2.LogCaption(), false);
        verboseLogCheckBox = f.CreateCheckBox(string.Empty, ResourceStrings2.LogCaption() + " +", false);
        logText = f.CreateNamedItem(string.Empty, string.Empty);
        clearLogButton = f.CreateButton(null, ResourceStrings2.DeleteFileCaption());
        logFrame = f.CreateRuleSet(null);
        logLabel = f.CreateGroup(ResourceStrings2.LogCaption(), null);

        BuildButtons(true);
        BuildLayout();

        logText.SetVisible(false);
        clearLogButton.SetVisible(false);
        verboseLogCheckBox.SetVisible(false);
        ApplyCapabilities();
        AttachEvents();
        LoadSavedAddress();
        UpdateControls();
    }

    /// <summary>Shows the window (the device connector command opens the panel with this).</summary>
    public void Open() => ShowDialog();

    /// <summary>Puts the controls into their frames and groups, one tab per group, OK/Cancel below.</summary>
    private void BuildLayout()
    {
        connectionFrame.SetValues(new float[] { 70f, 30f });
        connectionFrame.ApplyValues(new object[] { deviceSelector, refreshDevicesButton });
        connectionFrame.ApplyValues(new object[] { addressText, connectButton });
        connectionFrame.ApplyValues(new object[] { rememberAddressCheckBox });
        profileFrame.SetValues(new float[] { 70f, 30f });
        profileFrame.ApplyValues(new object[] { profileTitle });
        profileFrame.ApplyValues(new object[] { profileSelector, calibrateButton });
        deviceFrame.SetValues(new float[] { 100f });
        deviceFrame.ApplyValues(new object[] { connectionFrame });
        deviceFrame.ApplyValues(new object[] { profileFrame });
        deviceLabel.SetContent(deviceFrame);

        fileFrame.SetValues(new float[] { 70f, 30f });
        fileFrame.ApplyValues(new object[] { filePathText, browseButton });
        fileFrame.ApplyValues(new object[] { jobNameTitle });
        fileFrame.ApplyValues(new object[] { jobNameText, sendButton });
        progressFrame.SetValues(new float[] { 100f });
        progressFrame.ApplyValues(new object[] { progressText });
        progressFrame.ApplyValues(new object[] { progressBar });
        jobFrame.SetValues(new float[] { 100f });
        jobFrame.ApplyValues(new object[] { fileFrame });
        jobFrame.ApplyValues(new object[] { progressFrame });

        buttonFrame.SetValues(new float[] { 100f });
        buttonFrame.ApplyValues(new object[] { fetchStatusButton });
        statusFrame.SetValues(new float[] { 100f });
        statusFrame.ApplyValues(new object[] { statusText });
        statusFrame.ApplyValues(new object[] { buttonFrame });
        statusTitle.SetContent(statusFrame);
        actionFrame.SetValues(new float[] { 20f, 20f, 20f, 20f, 20f });
        actionFrame.ApplyValues(new object[] { startButton, pauseButton, layerTestButton, layerButton, finishButton });
        commandFrame.SetValues(new float[] { 25f, 25f, 25f, 25f });
        commandFrame.ApplyValues(new object[] { syncClockButton, temperatureButton, speedButton, resetButton });
        controlFrame.SetValues(new float[] { 100f });
        controlFrame.ApplyValues(new object[] { actionFrame });
        controlFrame.ApplyValues(new object[] { commandFrame });
        statusLabel.SetContent(controlFrame);

        listFrame.SetValues(new float[] { 100f });
        listFrame.ApplyValues(new object[] { itemList });
        itemLabel.SetContent(listFrame);
        previewFrame.SetValues(new float[] { 100f });
        previewFrame.ApplyValues(new object[] { previewImage });
        previewFrame.ApplyValues(new object[] { streamButton });
        infoFrame.SetValues(new float[] { 100f });
        infoFrame.ApplyValues(new object[] { previewFrame });
        infoLabel.SetContent(infoFrame);

        logFrame.SetValues(new float[] { 50f, 50f });
        logFrame.ApplyValues(new object[] { showLogCheckBox, verboseLogCheckBox });
        logFrame.ApplyValues(new object[] { logText });
        logFrame.ApplyValues(new object[] { clearLogButton });
        logLabel.SetContent(logFrame);

        documentStore.AddNode(deviceLabel, ResourceStrings2.ConnectCategory(), true);
        documentStore.AddNode(jobFrame, ResourceStrings2.JobCategory(), false);
        documentStore.AddNode(statusTitle, ResourceStrings2.InfoCaption(), false);
        documentStore.AddNode(statusLabel, ResourceStrings2.DeviceConnectorCode(), false);
        documentStore.AddNode(itemLabel, ResourceStrings2.FileText(), false);
        documentStore.AddNode(infoLabel, ResourceStrings2.PreviewText(), false);
        documentStore.AddNode(logLabel, ResourceStrings2.LogCaption(), false);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { documentStore, PreviewControl });
    }
}
