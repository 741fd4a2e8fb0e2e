using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fui.Configuration.Panels;
using FCore.pelleria;

/// <summary>
/// Creation and layout of the machine page's controls. Each value control is named after the
/// Machine property it edits, because EnumHelper.LoadPropertyValues/ApplyPropertyValues match
/// controls to properties by that name. Controls whose value is not stored directly (the two
/// combos, previews, info texts) get names that match no property.
/// </summary>
internal sealed partial class MachineSettingsPanel
{
    /// <summary>
    /// The key is the one MachineTreeSync looks the page up by (prefix + machine id), so a rebuilt
    /// tree reuses the page.
    /// </summary>
    public MachineSettingsPanel(FCore.pelleria.Machine machine)
        : base(EncodedStringTable.LookupString(-2032654425) + machine.Id, machine.Name, machine.RenderImage(16, false, false))
    {
        this.machine = machine;
        printProfileCommands = machine.GetPrintProfileCommands();
        supportProfileCommands = machine.GetSupportProfileCommands();
        viewTabs = ParseViewTabs(machine.PasswordProtectedTabs);
        sliceFormats = ColorPalette.SupportedSliceFormats.Count > 0
            ? new List<SliceFormat>(ColorPalette.SupportedSliceFormats)
            : Enum.GetValues(typeof(SliceFormat)).Cast<SliceFormat>().ToList();
        deviceConnectorTypes = Enum.GetValues(typeof(FDeviceConnectorType)).Cast<FDeviceConnectorType>()
            .Where(t => !ColorPalette.deviceConnectorTypesToSkip.Contains(t)).ToList();
        ControlFactory f = AppStartup.Controls;

        // Header: machine name, last update, info buttons and the machine image.
        headerFrame = f.CreateFrame(null);
        headerLabel = f.CreateGroup(machine.Name);
        generalFrame = f.CreateFrame(null);
        nameInput = f.CreateNamedItem("Name", "Name");
        lastUpdatedText = f.CreateLabel();
        versionHistoryButton = f.CreateButton(null, "Version history");
        moreInformationButton = f.CreateButton(null, "More information");
        integrationGuideButton = f.CreateButton(null, "Integration guide");
        machineImageBrush = f.CreateImageBox(ImageSize, ImageSize);

        // Build platform tab.
        platformSizeFrame = f.CreateFrame(null);
        platformPreviewBrush = f.CreateImageBox(250, 250);
        platformSizeLabel = f.CreateGroup("Platform size");
        platformSizeValuesFrame = f.CreateFrame(null);
        platformWidthInput = f.CreateSlider("SizeX", 100f, 1f, 5000f, 0.1f, "mm");
        platformDepthInput = f.CreateSlider("SizeY", 100f, 1f, 5000f, 0.1f, "mm");
        platformHeightInput = f.CreateSlider("SizeZ", 100f, 1f, 5000f, 0.1f, "mm");
        resolutionXInput = f.CreateIntSlider("PixelsX", 1920, 1, 100000, 1, "px");
        resolutionYInput = f.CreateIntSlider("PixelsY", 1080, 1, 100000, 1, "px");
        platformFileLabel = f.CreateGroup("Platform 3D file");
        platformFileFrame = f.CreateFrame(null);
        platformFileVisibleCheck = f.CreateCheckBox("PlatformDraw", "Show platform");
        platformFileTransparentCheck = f.CreateCheckBox("PlatformAutoCenter", "Centre platform");
        platformFileInput = f.CreateNamedItem("PlatformStlFileName", "File");
        platformFileColor = f.CreateColorItem("PlatformColor", SkiaSharp.SKColors.Gray);
        platformFileSelectButton = f.CreateButton(null, "Select");
        platformFileCreateButton = f.CreateButton(null, "Library");
        platformFileRemoveButton = f.CreateButton(null, "Remove");
        platformFileBrowseButton = f.CreateButton(null, "Change");
        originLabel = f.CreateGroup("Printer origin");
        originFrame = f.CreateFrame(null);
        originXInput = f.CreateSlider("OriginX", 0f, -5000f, 5000f, 0.1f, "mm");
        originYInput = f.CreateSlider("OriginY", 0f, -5000f, 5000f, 0.1f, "mm");
        originFrontLeftButton = f.CreateImageBox(24, 24);
        originFrontRightButton = f.CreateImageBox(24, 24);
        originZeroButton = f.CreateImageBox(24, 24);
        originBackLeftButton = f.CreateImageBox(24, 24);
        originBackRightButton = f.CreateImageBox(24, 24);
        deadZoneLabel = f.CreateGroup("Dead zone");
        deadZoneFrame = f.CreateFrame(null);
        deadZoneLeftInput = f.CreateSlider("DeadzoneXmin", 0f, 0f, 1000f, 0.1f, "mm");
        deadZoneRightInput = f.CreateSlider("DeadzoneXmax", 0f, 0f, 1000f, 0.1f, "mm");
        deadZoneFrontInput = f.CreateSlider("DeadzoneYmin", 0f, 0f, 1000f, 0.1f, "mm");
        deadZoneBackInput = f.CreateSlider("DeadzoneYmax", 0f, 0f, 1000f, 0.1f, "mm");

        // Properties tab.
        buildPropertiesLabel = f.CreateGroup("Build properties");
        buildPropertiesFrame = f.CreateFrame(null);
        buildPropertiesDecimalInput = f.CreateIntSlider("MaterialCount", 1, 1, 16, 1, "");
        buildPropertiesFloatInput1 = f.CreateSlider("BuildTableDistanceLow", 0f, 0f, 1000f, 0.1f, "mm");
        buildPropertiesFloatInput2 = f.CreateSlider("BuildTableDistanceHigh", 0f, 0f, 1000f, 0.1f, "mm");
        buildPropertiesTextInput1 = f.CreateNamedItem("DisplayDensity", "Density");
        buildPropertiesTextInput2 = f.CreateNamedItem("DisplayPricePer", "Price per");
        buildPropertiesTextInput3 = f.CreateNamedItem("DisplayCurrency", "Currency");
        machineOption = f.CreatePathItem("DisplayPriceFormula", machine.DisplayPriceFormula);
        customLabelCheck = f.CreateCheckBox("Display3DOverlay", "3D overlay");
        customLabelInput = f.CreateNamedItem("Display3DOverlayText", "Overlay text");
        platformLabelsLabel = f.CreateGroup("Platform labels");
        platformLabelsFrame = f.CreateFrame(null);
        platformLabelsCheck = f.CreateCheckBox("PlatformUseCustomLabels", "Custom labels");
        platformLabelInput1 = f.CreateNamedItem("PlatformLabelXmin", "X min");
        platformLabelInput2 = f.CreateNamedItem("PlatformLabelXmax", "X max");
        platformLabelInput3 = f.CreateNamedItem("PlatformLabelYmin", "Y min");
        platformLabelInput4 = f.CreateNamedItem("PlatformLabelYmax", "Y max");

        // Profile tabs.
        supportProfileList = f.CreateList<SupportProfile>(PreviewImageSize);
        supportProfileList.Configure(PreviewImageSize, string.Empty, true);
        supportProfilesFrame = f.CreateFrame(null);
        supportNewButton = f.CreateButton(null, "New");
        supportCopyButton = f.CreateButton(null, "Copy");
        supportExportButton = f.CreateButton(null, "Export");
        supportImportButton = f.CreateButton(null, "Import");
        supportCopyToMachineButton = f.CreateButton(null, "Copy to machine");
        supportDeleteButton = f.CreateButton(null, "Delete");
        supportDefaultButton = f.CreateButton(null, "Default");
        supportEditButton = f.CreateButton(null, "Edit");
        printProfileList = f.CreateList<PrintProfile>(PreviewImageSize);
        printProfileList.Configure(PreviewImageSize, string.Empty, true);
        printProfilesFrame = f.CreateFrame(null);
        printNewButton = f.CreateButton(null, "New");
        printCopyButton = f.CreateButton(null, "Copy");
        printExportButton = f.CreateButton(null, "Export");
        printImportButton = f.CreateButton(null, "Import");
        printCopyToMachineButton = f.CreateButton(null, "Copy to machine");
        printDeleteButton = f.CreateButton(null, "Delete");
        printDefaultButton = f.CreateButton(null, "Default");
        printEditButton = f.CreateButton(null, "Edit");

        // Calibration tab.
        lightMaskLabel = f.CreateGroup("Light mask");
        lightMaskFrame = f.CreateFrame(null);
        lightMaskValuesFrame = f.CreateFrame(null);
        lightMaskEnabledCheck = f.CreateCheckBox("LightMaskCustom", "Custom light mask");
        lightMaskPathInput = f.CreateNamedItem("LightMaskCustomPath", "File");
        lightMaskSelectButton = f.CreateButton(null, "Select");
        lightMaskEditButton = f.CreateButton(null, "Edit");
        lightMaskPreviewBrush = f.CreateImageBox(PreviewImageSize, PreviewImageSize);
        coordinateCorrectionLabel = f.CreateGroup("Coordinate correction");
        coordinateCorrectionFrame = f.CreateFrame(null);
        coordinateCorrectionCheck = f.CreateCheckBox("SlaCoordinateCorrection", "Correction");
        coordinateCorrectionXInput = f.CreateNamedItem("SlaCoordinateCorrectionX", "X");
        coordinateCorrectionYInput = f.CreateNamedItem("SlaCoordinateCorrectionY", "Y");

        // Inkjet tab.
        inkjetTypeLabel = f.CreateGroup("Inkjet type");
        inkjetTypeFrame = f.CreateFrame(null);
        inkjetTypeSelector = f.CreateEnumSelector<InkjetType>("InkjetMachineType", "Type");
        circularLabel = f.CreateGroup("Circular");
        circularFrame = f.CreateFrame(null);
        circularRadiusInput = f.CreateSlider("InkjetCircularInnerRadiusMm", 0f, 0f, 1000f, 0.1f, "mm");
        circularCheck = f.CreateCheckBox("InkjetCircularOutputPng", "PNG output");
        inkjetHeadLabel = f.CreateGroup("Print head");
        inkjetHeadFrame = f.CreateFrame(null);
        inkjetHeadDecimalInput1 = f.CreateIntSlider("NrOfSwaths", 1, 1, 1000, 1, "");
        inkjetHeadFloatInput = f.CreateSlider("SwathWidth", 1f, 0f, 1000f, 0.1f, "mm");
        inkjetHeadDecimalInput2 = f.CreateIntSlider("SwathNozzleCount", 1, 1, 100000, 1, "");
        fixtureLabel = f.CreateGroup("Support");
        fixtureFrame = f.CreateFrame(null);
        fixtureEnabledCheck = f.CreateCheckBox("InkjetAddSupport", "Add support");
        fixtureEarlyCheck = f.CreateCheckBox("InkjetAddSupportInPixelPostProcessor", "In post-processing");
        fixtureDistanceInput = f.CreateSlider("InkjetSupportOffset", 0f, 0f, 100f, 0.01f, "mm");
        fixtureDistancePixels = f.CreateLabel();
        fixtureShapeSelector = f.CreateEnumSelector<InkjetSupportShape>("InkjetSupportShape", "Shape");
        fixtureDotWidthInput = f.CreateSlider("InkjetSupportHoleSize", 0f, 0f, 100f, 0.01f, "mm");
        fixtureDotWidthPixels = f.CreateLabel();
        fixtureDotSpacingInput = f.CreateSlider("InkjetSupportWallThickness", 0f, 0f, 100f, 0.01f, "mm");
        fixtureDotSpacingPixels = f.CreateLabel();
        fixtureDotCountInput = f.CreateIntSlider("InkjetSupportConeLayers", 0, 0, 10000, 1, "");
        fixtureLayerCountInput = f.CreateIntSlider("InkjetSupportBottomLayers", 0, 0, 10000, 1, "");
        inkjetOffsetLabel = f.CreateGroup("Bucket");
        inkjetOffsetFrame = f.CreateFrame(null);
        inkjetOffsetCheck1 = f.CreateCheckBox("InkjetBucketEnabled", "Bucket");
        inkjetOffsetCheck2 = f.CreateCheckBox("InkjetBucketOnRight", "On the right");
        inkjetOffsetInput1 = f.CreateSlider("InkjetBucketSupportWallWidthMm", 0f, 0f, 1000f, 0.01f, "mm");
        inkjetOffsetInput2 = f.CreateSlider("InkjetBucketModelWallWidthMm", 0f, 0f, 1000f, 0.01f, "mm");
        inkjetOffsetInput3 = f.CreateSlider("InkjetBucketWidthMm", 0f, 0f, 1000f, 0.01f, "mm");
        inkjetOffsetInput4 = f.CreateSlider("InkjetBucketPaddingXDir", 0f, 0f, 1000f, 0.01f, "mm");
        inkjetOffsetInput5 = f.CreateSlider("InkjetBucketPaddingYDir", 0f, 0f, 1000f, 0.01f, "mm");
        inkjetOffsetCountInput = f.CreateIntSlider("InkjetBucketCount", 0, 0, 1000, 1, "");
        inkjetOffsetPixels1 = f.CreateLabel();
        inkjetOffsetPixels2 = f.CreateLabel();
        inkjetOffsetPixels3 = f.CreateLabel();
        inkjetOffsetPixels4 = f.CreateLabel();
        inkjetOffsetPixels5 = f.CreateLabel();
        sliceOutputLabel = f.CreateGroup("Colours");
        sliceOutputFrame = f.CreateFrame(null);
        sliceOutputInput1 = f.CreateIntSlider("InkjetBgColor", 0, 0, 255, 1, "");
        sliceOutputInput2 = f.CreateIntSlider("InkjetModelColor", 255, 0, 255, 1, "");
        sliceOutputInput3 = f.CreateIntSlider("InkjetSupportColor", 128, 0, 255, 1, "");

        // Slice setup tab.
        sliceTabs = f.CreateDefaultItem();
        sliceFormatLabel = f.CreateGroup("Slice format");
        sliceFormatFrame = f.CreateFrame(null);
        sliceFormatValuesFrame = f.CreateFrame(null);
        sliceFormatCombo = f.CreateListSelector("SliceFormatSelection", null, sliceFormats.Select(s => s.ToString()).ToList());
        modelNameInput = f.CreateNamedItem("SliceJobName", "Job name");
        modelNameHint = f.CreateLabel();
        sliceExtraInput = f.CreateNamedItem("ZipExtension", "Extension");
        mirrorXCheck = f.CreateCheckBox("FlipX", "Mirror X");
        mirrorYCheck = f.CreateCheckBox("FlipY", "Mirror Y");
        slicePreviewBrush = f.CreateImageBox(189, 189);
        outputFolderText = f.CreateLabel();
        outputFileText = f.CreateLabel();
        gcodeLabel = f.CreateGroup("G-code");
        gcodeFrame = f.CreateFrame(null);
        gcodeFileNameInput = f.CreateNamedItem("GcodeFilenamePreview", "File");
        modelNameEnabledCheck = f.CreateCheckBox("GCodeExportForDlp", "Write G-code");
        gcodeEditButton = f.CreateButton(null, "Edit");
        otherFilesLabel = f.CreateGroup("Other files");
        otherFilesFrame = f.CreateFrame(null);
        fileNameEnabledCheck = f.CreateCheckBox("Zip", "Zip output");
        otherFilesCheck = f.CreateCheckBox("DeleteFolderAfterZip", "Delete folder after zip");
        fileNameInput = f.CreateNamedItem("SliceFileName", "File name");
        exportFilesLabel = f.CreateGroup("Output files");
        exportFilesFrame = f.CreateFrame(null);
        exportFileList = f.CreateList<MachineExportFile>(PreviewImageSize);
        exportFileList.Configure(PreviewImageSize, string.Empty, true);
        exportFileNewButton = f.CreateButton(null, "New");
        exportFileCopyButton = f.CreateButton(null, "Copy");
        exportFileDeleteButton = f.CreateButton(null, "Delete");
        exportFileEditButton = f.CreateButton(null, "Edit");

        // Workflow tab.
        workflowTabs = f.CreateDefaultItem();
        deviceConnectorLabel = f.CreateGroup("Device connector");
        deviceConnectorFrame = f.CreateFrame(null);
        deviceConnectorCombo = f.CreateListSelector("DeviceConnectorSelection", (s, e) => OnKeyChanged(null), deviceConnectorTypes.Select(t => t.ToString()).ToList());
        deviceConnectorInput = f.CreateNamedItem("DeviceConnectorMachineAddress", "Address");
        deviceConnectorCheck1 = f.CreateCheckBox("DeviceConnectorStartAfterSlicing", "Start after slicing");
        deviceConnectorCheck2 = f.CreateCheckBox("DeviceConnectorShowInToolPane", "Show in tool pane");
        portLabel1 = f.CreateLabel();
        portLabel2 = f.CreateLabel();
        portLabel3 = f.CreateLabel();
        portLabel4 = f.CreateLabel();
        portInput1 = f.CreateNamedItem("DeviceConnectorParam1", "");
        portInput2 = f.CreateNamedItem("DeviceConnectorParam2", "");
        portInput3 = f.CreateNamedItem("DeviceConnectorParam3", "");
        portInput4 = f.CreateNamedItem("DeviceConnectorParam4", "");
        externalProgramLabel = f.CreateGroup("External program");
        externalProgramFrame = f.CreateFrame(null);
        externalProgramCheck1 = f.CreateCheckBox("ExternalProgram", "Open in external program");
        externalProgramCheck2 = f.CreateCheckBox("ExternalProgramSurpressQuestionToOpen", "Do not ask");
        externalProgramInput1 = f.CreateNamedItem("ExternalProgramPath", "Path");
        externalProgramInput2 = f.CreateNamedItem("ExternalProgramArguments", "Arguments");
        externalProgramInput3 = f.CreateNamedItem("ExternalProgramName", "Name");
        stlLinkLabel = f.CreateGroup("STL link");
        stlLinkFrame = f.CreateFrame(null);
        stlLinkIconInput = f.CreateNamedItem("StlLinkPath", "Icon");
        stlLinkTypeSelector = f.CreateEnumSelector<StlLinkTyp>("StlLinkFileType", "Type");
        stlLinkIconButton = f.CreateButton(null, "Select");
        stlLinkIconBrush = f.CreateImageBox(16, 16);
        udpUploadLabel = f.CreateGroup("UDP upload");
        udpUploadFrame = f.CreateFrame(null);
        udpUploadCheck = f.CreateCheckBox("UdpUploadStartAfterSlicing", "Upload after slicing");
        udpUploadInput = f.CreateNamedItem("NanoDLPIPAddress", "Address");
        httpUploadLabel = f.CreateGroup("HTTP upload");
        httpUploadFrame = f.CreateFrame(null);
        httpUploadCheck = f.CreateCheckBox("HttpUploadStartAfterSlicing", "Upload after slicing");
        httpUploadInput1 = f.CreateNamedItem("HttpUploadUrl", "URL");
        httpUploadInput2 = f.CreateNamedItem("HttpUploadParamName", "Parameter");
        httpUploadInput3 = f.CreateNamedItem("HttpUploadParamFileName", "File parameter");
        folderUploadLabel = f.CreateGroup("NanoDLP");
        folderUploadFrame = f.CreateFrame(null);
        folderUploadCheck = f.CreateCheckBox("NanoDLP", "NanoDLP");
        folderUploadInput1 = f.CreateIntSlider("UdpServerPort", 0, 0, 65535, 1, "");
        folderUploadInput2 = f.CreateIntSlider("UdpClientPort", 0, 0, 65535, 1, "");

        // Remarks tab and the tab container.
        remarksLabel = f.CreateGroup("Remarks");
        remarksFrame = f.CreateFrame(null);
        remarksInput = f.CreateNamedItem("UserRemarks", "");
        tabs = f.CreateDefaultItem();
        buildPlatformPage = f.CreateFrame(null);
        propertiesPage = f.CreateFrame(null);
        supportProfilesPage = f.CreateFrame(null);
        printProfilesPage = f.CreateFrame(null);
        calibrationPage = f.CreateFrame(null);
        inkjetPage = f.CreateFrame(null);
        sliceSetupPage = f.CreateFrame(null);
        workFlowPage = f.CreateFrame(null);
        userRemarksPage = f.CreateFrame(null);

        BuildHeaderLayout();
    }

    /// <summary>
    /// Tabs named (comma separated, MachineViewTab names) in the machine's protected-tab list.
    /// Unknown names and Unknown itself are skipped.
    /// </summary>
    private static List<MachineViewTab> ParseViewTabs(string text)
    {
        List<MachineViewTab> result = new List<MachineViewTab>();
        if (string.IsNullOrEmpty(text))
        {
            return result;
        }
        foreach (string part in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (Enum.TryParse(part.Trim(), out MachineViewTab tab) && tab != MachineViewTab.Unknown && !result.Contains(tab))
            {
                result.Add(tab);
            }
        }
        return result;
    }

    /// <summary>Image on the left, name, update date and info buttons on the right.</summary>
    private void BuildHeaderLayout()
    {
        generalFrame.SetValues(new float[] { 100f });
        generalFrame.ApplyValues(new object[] { nameInput });
        generalFrame.ApplyValues(new object[] { lastUpdatedText });
        generalFrame.ApplyValues(new object[] { versionHistoryButton });
        generalFrame.ApplyValues(new object[] { moreInformationButton });
        generalFrame.ApplyValues(new object[] { integrationGuideButton });
        headerFrame.SetValues(new float[] { 20f, 80f });
        headerFrame.ApplyValues(new object[] { machineImageBrush, generalFrame });
        headerLabel.SetContent(headerFrame);
    }

    /// <summary>Size inputs and resolution on the left column, the platform preview on the right.</summary>
    private void BuildPlatformSizeLayout()
    {
        platformSizeValuesFrame.SetValues(new float[] { 100f });
        platformSizeValuesFrame.ApplyValues(new object[] { platformWidthInput });
        platformSizeValuesFrame.ApplyValues(new object[] { platformDepthInput });
        platformSizeValuesFrame.ApplyValues(new object[] { platformHeightInput });
        platformSizeValuesFrame.ApplyValues(new object[] { resolutionXInput });
        platformSizeValuesFrame.ApplyValues(new object[] { resolutionYInput });
        platformSizeFrame.SetValues(new float[] { 100f });
        platformSizeFrame.ApplyValues(new object[] { platformSizeValuesFrame });
        platformSizeLabel.SetContent(platformSizeFrame);

        platformFileFrame.SetValues(new float[] { 50f, 50f });
        platformFileFrame.ApplyValues(new object[] { platformFileVisibleCheck, platformFileTransparentCheck });
        platformFileFrame.ApplyValues(new object[] { platformFileInput, platformFileColor });
        platformFileFrame.ApplyValues(new object[] { platformFileSelectButton, platformFileBrowseButton });
        platformFileFrame.ApplyValues(new object[] { platformFileCreateButton, platformFileRemoveButton });
        platformFileLabel.SetContent(platformFileFrame);

        buildPlatformPage.ApplyValues(new object[] { platformSizeLabel, platformPreviewBrush });
        buildPlatformPage.ApplyValues(new object[] { platformFileLabel, null });
    }

    /// <summary>Origin inputs with the five corner buttons, then the dead zone.</summary>
    private void BuildPlatformOriginLayout()
    {
        originFrame.SetValues(new float[] { 34f, 33f, 33f });
        originFrame.ApplyValues(new object[] { originXInput, originBackLeftButton, originBackRightButton });
        originFrame.ApplyValues(new object[] { originYInput, originZeroButton, null });
        originFrame.ApplyValues(new object[] { null, originFrontLeftButton, originFrontRightButton });
        originLabel.SetContent(originFrame);

        deadZoneFrame.SetValues(new float[] { 50f, 50f });
        deadZoneFrame.ApplyValues(new object[] { deadZoneLeftInput, deadZoneRightInput });
        deadZoneFrame.ApplyValues(new object[] { deadZoneFrontInput, deadZoneBackInput });
        deadZoneLabel.SetContent(deadZoneFrame);

        buildPlatformPage.ApplyValues(new object[] { originLabel, deadZoneLabel });
    }

    private void BuildPropertiesLayout()
    {
        buildPropertiesFrame.SetValues(new float[] { 100f });
        buildPropertiesFrame.ApplyValues(new object[] { buildPropertiesDecimalInput });
        buildPropertiesFrame.ApplyValues(new object[] { buildPropertiesFloatInput1 });
        buildPropertiesFrame.ApplyValues(new object[] { buildPropertiesFloatInput2 });
        buildPropertiesFrame.ApplyValues(new object[] { buildPropertiesTextInput1 });
        buildPropertiesFrame.ApplyValues(new object[] { buildPropertiesTextInput2 });
        buildPropertiesFrame.ApplyValues(new object[] { buildPropertiesTextInput3 });
        buildPropertiesFrame.ApplyValues(new object[] { machineOption });
        buildPropertiesFrame.ApplyValues(new object[] { customLabelCheck });
        buildPropertiesFrame.ApplyValues(new object[] { customLabelInput });
        buildPropertiesLabel.SetContent(buildPropertiesFrame);

        platformLabelsFrame.SetValues(new float[] { 100f });
        platformLabelsFrame.ApplyValues(new object[] { platformLabelsCheck });
        platformLabelsFrame.ApplyValues(new object[] { platformLabelInput1 });
        platformLabelsFrame.ApplyValues(new object[] { platformLabelInput2 });
        platformLabelsFrame.ApplyValues(new object[] { platformLabelInput3 });
        platformLabelsFrame.ApplyValues(new object[] { platformLabelInput4 });
        platformLabelsLabel.SetContent(platformLabelsFrame);

        propertiesPage.ApplyValues(new object[] { buildPropertiesLabel });
        propertiesPage.ApplyValues(new object[] { platformLabelsLabel });
    }

    /// <summary>A button row above the profile list.</summary>
    private void BuildSupportProfilesLayout()
    {
        supportProfilesFrame.SetValues(new float[] { 12.5f, 12.5f, 12.5f, 12.5f, 12.5f, 12.5f, 12.5f, 12.5f });
        supportProfilesFrame.ApplyValues(new object[] { supportNewButton, supportCopyButton, supportEditButton, supportDeleteButton, supportDefaultButton, supportExportButton, supportImportButton, supportCopyToMachineButton });
        supportProfilesPage.ApplyValues(new object[] { supportProfilesFrame });
        supportProfilesPage.ApplyValues(new object[] { supportProfileList });
    }

    private void BuildPrintProfilesLayout()
    {
        printProfilesFrame.SetValues(new float[] { 12.5f, 12.5f, 12.5f, 12.5f, 12.5f, 12.5f, 12.5f, 12.5f });
        printProfilesFrame.ApplyValues(new object[] { printNewButton, printCopyButton, printEditButton, printDeleteButton, printDefaultButton, printExportButton, printImportButton, printCopyToMachineButton });
        printProfilesPage.ApplyValues(new object[] { printProfilesFrame });
        printProfilesPage.ApplyValues(new object[] { printProfileList });
    }

    private void BuildCalibrationLayout()
    {
        lightMaskValuesFrame.SetValues(new float[] { 100f });
        lightMaskValuesFrame.ApplyValues(new object[] { lightMaskEnabledCheck });
        lightMaskValuesFrame.ApplyValues(new object[] { lightMaskPathInput });
        lightMaskValuesFrame.ApplyValues(new object[] { lightMaskSelectButton });
        lightMaskValuesFrame.ApplyValues(new object[] { lightMaskEditButton });
        lightMaskFrame.SetValues(new float[] { 70f, 30f });
        lightMaskFrame.ApplyValues(new object[] { lightMaskValuesFrame, lightMaskPreviewBrush });
        lightMaskLabel.SetContent(lightMaskFrame);

        coordinateCorrectionFrame.SetValues(new float[] { 100f });
        coordinateCorrectionFrame.ApplyValues(new object[] { coordinateCorrectionCheck });
        coordinateCorrectionFrame.ApplyValues(new object[] { coordinateCorrectionXInput });
        coordinateCorrectionFrame.ApplyValues(new object[] { coordinateCorrectionYInput });
        coordinateCorrectionLabel.SetContent(coordinateCorrectionFrame);

        calibrationPage.ApplyValues(new object[] { lightMaskLabel });
        calibrationPage.ApplyValues(new object[] { coordinateCorrectionLabel });
    }

    /// <summary>Inputs given in millimetres carry their pixel count in a second column.</summary>
    private void BuildInkjetLayout()
    {
        inkjetTypeFrame.SetValues(new float[] { 100f });
        inkjetTypeFrame.ApplyValues(new object[] { inkjetTypeSelector });
        inkjetTypeLabel.SetContent(inkjetTypeFrame);

        circularFrame.SetValues(new float[] { 100f });
        circularFrame.ApplyValues(new object[] { circularRadiusInput });
        circularFrame.ApplyValues(new object[] { circularCheck });
        circularLabel.SetContent(circularFrame);

        inkjetHeadFrame.SetValues(new float[] { 100f });
        inkjetHeadFrame.ApplyValues(new object[] { inkjetHeadDecimalInput1 });
        inkjetHeadFrame.ApplyValues(new object[] { inkjetHeadFloatInput });
        inkjetHeadFrame.ApplyValues(new object[] { inkjetHeadDecimalInput2 });
        inkjetHeadLabel.SetContent(inkjetHeadFrame);

        fixtureFrame.SetValues(new float[] { 80f, 20f });
        fixtureFrame.ApplyValues(new object[] { fixtureEnabledCheck, null });
        fixtureFrame.ApplyValues(new object[] { fixtureEarlyCheck, null });
        fixtureFrame.ApplyValues(new object[] { fixtureDistanceInput, fixtureDistancePixels });
        fixtureFrame.ApplyValues(new object[] { fixtureShapeSelector, null });
        fixtureFrame.ApplyValues(new object[] { fixtureDotWidthInput, fixtureDotWidthPixels });
        fixtureFrame.ApplyValues(new object[] { fixtureDotSpacingInput, fixtureDotSpacingPixels });
        fixtureFrame.ApplyValues(new object[] { fixtureDotCountInput, null });
        fixtureFrame.ApplyValues(new object[] { fixtureLayerCountInput, null });
        fixtureLabel.SetContent(fixtureFrame);

        inkjetOffsetFrame.SetValues(new float[] { 80f, 20f });
        inkjetOffsetFrame.ApplyValues(new object[] { inkjetOffsetCheck1, null });
        inkjetOffsetFrame.ApplyValues(new object[] { inkjetOffsetCheck2, null });
        inkjetOffsetFrame.ApplyValues(new object[] { inkjetOffsetInput1, inkjetOffsetPixels1 });
        inkjetOffsetFrame.ApplyValues(new object[] { inkjetOffsetInput2, inkjetOffsetPixels2 });
        inkjetOffsetFrame.ApplyValues(new object[] { inkjetOffsetInput3, inkjetOffsetPixels3 });
        inkjetOffsetFrame.ApplyValues(new object[] { inkjetOffsetInput4, inkjetOffsetPixels4 });
        inkjetOffsetFrame.ApplyValues(new object[] { inkjetOffsetInput5, inkjetOffsetPixels5 });
        inkjetOffsetFrame.ApplyValues(new object[] { inkjetOffsetCountInput, null });
        inkjetOffsetLabel.SetContent(inkjetOffsetFrame);

        sliceOutputFrame.SetValues(new float[] { 100f });
        sliceOutputFrame.ApplyValues(new object[] { sliceOutputInput1 });
        sliceOutputFrame.ApplyValues(new object[] { sliceOutputInput2 });
        sliceOutputFrame.ApplyValues(new object[] { sliceOutputInput3 });
        sliceOutputLabel.SetContent(sliceOutputFrame);

        inkjetPage.ApplyValues(new object[] { inkjetTypeLabel });
        inkjetPage.ApplyValues(new object[] { circularLabel });
        inkjetPage.ApplyValues(new object[] { inkjetHeadLabel });
        inkjetPage.ApplyValues(new object[] { fixtureLabel });
        inkjetPage.ApplyValues(new object[] { inkjetOffsetLabel });
        inkjetPage.ApplyValues(new object[] { sliceOutputLabel });
    }

    /// <summary>Format, G-code, other files and output files, each a sub-tab of the slice setup.</summary>
    private void BuildSliceSetupLayout()
    {
        sliceFormatValuesFrame.SetValues(new float[] { 100f });
        sliceFormatValuesFrame.ApplyValues(new object[] { sliceFormatCombo });
        sliceFormatValuesFrame.ApplyValues(new object[] { modelNameInput });
        sliceFormatValuesFrame.ApplyValues(new object[] { modelNameHint });
        sliceFormatValuesFrame.ApplyValues(new object[] { sliceExtraInput });
        sliceFormatValuesFrame.ApplyValues(new object[] { mirrorXCheck });
        sliceFormatValuesFrame.ApplyValues(new object[] { mirrorYCheck });
        sliceFormatValuesFrame.ApplyValues(new object[] { outputFolderText });
        sliceFormatValuesFrame.ApplyValues(new object[] { outputFileText });
        sliceFormatFrame.SetValues(new float[] { 60f, 40f });
        sliceFormatFrame.ApplyValues(new object[] { sliceFormatValuesFrame, slicePreviewBrush });
        sliceFormatLabel.SetContent(sliceFormatFrame);

        gcodeFrame.SetValues(new float[] { 100f });
        gcodeFrame.ApplyValues(new object[] { modelNameEnabledCheck });
        gcodeFrame.ApplyValues(new object[] { gcodeFileNameInput });
        gcodeFrame.ApplyValues(new object[] { gcodeEditButton });
        gcodeLabel.SetContent(gcodeFrame);

        otherFilesFrame.SetValues(new float[] { 100f });
        otherFilesFrame.ApplyValues(new object[] { fileNameEnabledCheck });
        otherFilesFrame.ApplyValues(new object[] { otherFilesCheck });
        otherFilesFrame.ApplyValues(new object[] { fileNameInput });
        otherFilesLabel.SetContent(otherFilesFrame);

        exportFilesFrame.SetValues(new float[] { 25f, 25f, 25f, 25f });
        exportFilesFrame.ApplyValues(new object[] { exportFileNewButton, exportFileCopyButton, exportFileEditButton, exportFileDeleteButton });
        exportFilesLabel.SetContent(exportFilesFrame);

        sliceTabs.SaveNode("SliceFormat", "Slice format", sliceFormatLabel, true, null);
        sliceTabs.SaveNode("GCode", "G-code", gcodeLabel, false, null);
        sliceTabs.SaveNode("OtherFiles", "Other files", otherFilesLabel, false, null);
        sliceTabs.SaveNode("ExportFiles", "Output files", exportFilesLabel, false, null);
        sliceSetupPage.ApplyValues(new object[] { sliceTabs });
        sliceSetupPage.ApplyValues(new object[] { exportFileList });
    }

    /// <summary>Device connector, external program, STL link and the three upload ways, as sub-tabs.</summary>
    private void BuildWorkFlowLayout()
    {
        deviceConnectorFrame.SetValues(new float[] { 40f, 60f });
        deviceConnectorFrame.ApplyValues(new object[] { deviceConnectorCombo, null });
        deviceConnectorFrame.ApplyValues(new object[] { deviceConnectorInput, null });
        deviceConnectorFrame.ApplyValues(new object[] { deviceConnectorCheck1, deviceConnectorCheck2 });
        deviceConnectorFrame.ApplyValues(new object[] { portLabel1, portInput1 });
        deviceConnectorFrame.ApplyValues(new object[] { portLabel2, portInput2 });
        deviceConnectorFrame.ApplyValues(new object[] { portLabel3, portInput3 });
        deviceConnectorFrame.ApplyValues(new object[] { portLabel4, portInput4 });
        deviceConnectorLabel.SetContent(deviceConnectorFrame);

        externalProgramFrame.SetValues(new float[] { 100f });
        externalProgramFrame.ApplyValues(new object[] { externalProgramCheck1 });
        externalProgramFrame.ApplyValues(new object[] { externalProgramCheck2 });
        externalProgramFrame.ApplyValues(new object[] { externalProgramInput1 });
        externalProgramFrame.ApplyValues(new object[] { externalProgramInput2 });
        externalProgramFrame.ApplyValues(new object[] { externalProgramInput3 });
        externalProgramLabel.SetContent(externalProgramFrame);

        stlLinkFrame.SetValues(new float[] { 70f, 15f, 15f });
        stlLinkFrame.ApplyValues(new object[] { stlLinkTypeSelector, null, null });
        stlLinkFrame.ApplyValues(new object[] { stlLinkIconInput, stlLinkIconButton, stlLinkIconBrush });
        stlLinkLabel.SetContent(stlLinkFrame);

        udpUploadFrame.SetValues(new float[] { 100f });
        udpUploadFrame.ApplyValues(new object[] { udpUploadCheck });
        udpUploadFrame.ApplyValues(new object[] { udpUploadInput });
        udpUploadLabel.SetContent(udpUploadFrame);

        httpUploadFrame.SetValues(new float[] { 100f });
        httpUploadFrame.ApplyValues(new object[] { httpUploadCheck });
        httpUploadFrame.ApplyValues(new object[] { httpUploadInput1 });
        httpUploadFrame.ApplyValues(new object[] { httpUploadInput2 });
        httpUploadFrame.ApplyValues(new object[] { httpUploadInput3 });
        httpUploadLabel.SetContent(httpUploadFrame);

        folderUploadFrame.SetValues(new float[] { 100f });
        folderUploadFrame.ApplyValues(new object[] { folderUploadCheck });
        folderUploadFrame.ApplyValues(new object[] { folderUploadInput1 });
        folderUploadFrame.ApplyValues(new object[] { folderUploadInput2 });
        folderUploadLabel.SetContent(folderUploadFrame);

        workflowTabs.SaveNode("DeviceConnector", "Device connector", deviceConnectorLabel, true, null);
        workflowTabs.SaveNode("ExternalProgram", "External program", externalProgramLabel, false, null);
        workflowTabs.SaveNode("StlLink", "STL link", stlLinkLabel, false, null);
        workflowTabs.SaveNode("UdpUpload", "UDP upload", udpUploadLabel, false, null);
        workflowTabs.SaveNode("HttpUpload", "HTTP upload", httpUploadLabel, false, null);
        workflowTabs.SaveNode("NanoDlp", "NanoDLP", folderUploadLabel, false, null);
        workFlowPage.ApplyValues(new object[] { workflowTabs });
    }
}
