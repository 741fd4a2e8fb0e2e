/*
 * Builds and drives the machine settings editor page: OnPanelLoad lays out the tabs,
 * LoadMachineSettings binds one Machine to the controls, and SaveMachineSettings writes the
 * controls back into it. LoadMachineSettings registers the event handlers first. It then loads
 * values through ChoiceItemFactory and removes the tabs that the machine type or its Section flags
 * rule out. Only after that does it set viewCreated and attach the tab-selected handler. Nearly
 * every change handler ends in SetToGui, which redraws previews and enables dependent fields but
 * returns at once until viewCreated is true. File actions copy the chosen files for the machine
 * and store the new name or path on Machine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;
using FCore.pelleria;
using FCore.fui.Configuration.Panels;

sealed internal partial class MachineSettingsPanel : EditorPage
{
    /// <summary>
    /// Set near the end of LoadMachineSettings. While it is false, SetToGui returns at once and a
    /// name edit publishes no ProfileChangedMessage, so loading values fires neither redraws nor
    /// messages.
    /// </summary>
    bool viewCreated;
    FCore.pelleria.Machine Machine;
    public bool HasPendingChanges;
    /// <summary>
    /// Commands offered for print profiles. Each print profile button's IsLocked state comes from
    /// membership in this list, and editPrintProfile opens no editor when Edit is absent.
    /// </summary>
    List<PrintProfileCommand> viewprintProfileCommands;
    /// <summary>
    /// Commands offered for support profiles. Each support button's IsLocked state comes from
    /// membership here, and editSupportProfile opens no editor when Edit is absent.
    /// </summary>
    List<SupportProfileCommand> viewsupportProfileCommands;
    /// <summary>
    /// Re-entry guard held for the whole of RefreshTabVisibility, so any selection event raised by
    /// its SetPath call returns early in OnTabSelected.
    /// </summary>
    bool selectTabEventIsLocked;
    IImageItem GuiPlatform3dFileSelect;
    IImageItem GuiPlatform3dFileLibrary;
    IImageItem GuiPlatform3dFileDeleteSelected;
    IImageItem GuiPlatform3dFileChange;
    IImageItem GuiSupportProfileCreate;
    IImageItem GuiSupportProfileCopy;
    IImageItem GuiSupportProfileExport;
    IImageItem GuiSupportProfileImport;
    IImageItem GuiSupportProfileCopyToOtherMachine;
    IImageItem GuiSupportProfileDelete;
    IImageItem GuiSupportProfileDefault;
    IImageItem GuiSupportProfileEdit;
    /// <summary>
    /// When true, UpdateTabsListSupportProfiles lists each support profile with image and name only
    /// and skips the three detail columns.
    /// </summary>
    bool supportProfilesWithoutDetails;
    IImageItem GuiPrintProfileCreate;
    IImageItem GuiPrintProfileCopy;
    IImageItem GuiPrintProfileExport;
    IImageItem GuiPrintProfileImport;
    IImageItem GuiPrintProfileCopyToOtherMachine;
    IImageItem GuiPrintProfileDelete;
    IImageItem GuiPrintProfileDefault;
    IImageItem GuiPrintProfileEdit;
    /// <summary>
    /// Recomputed on each UpdateTabsListPrintProfiles from whether viewTabs contains
    /// PrintProfilesTab. True drops the detail columns.
    /// </summary>
    bool printProfilesWithoutDetails;
    IIntSetting GuiSliceSetupSlicerFormat;
    IImageItem GuiOutputFilesAdd;
    IImageItem GuiOutputFilesCopy;
    IImageItem GuiOutputFilesDelete;
    IImageItem GuiOutputFilesEdit;
    IIntSetting GuiDeviceConnectorTypeSelect;
    /// <summary>
    /// Tabs listed here are switched away from in RefreshTabVisibility when the panel's machine is
    /// not the one SelectedMachineKey names. An empty list turns that check off.
    /// </summary>
    List<MachineViewTab> viewTabs;
    /// <summary>
    /// Compared with Machine.Id through MachineKeys.Matches in IsCurrentMachine.
    /// </summary>
    public string SelectedMachineKey;
    IDisplaySettings GuiAboutMachineText;
    INamedItem GuiAboutMachine;
    IDisplaySettings GuiTabsMachinePropertyNameText;
    IToggleItem GuiTabsMachinePropertyName;
    IColorItem GuiTabsMachinePropertyLastUpdated;
    IImageItem GuiTabsMachinePropertyVersionHistory;
    IImageItem GuiTabsMachinePropertyMoreInformation;
    IImageItem GuiTabsMachinePropertyIntegrationGuide;
    IImageStyle GuiTabsMachinePropertyChangeImage;
    IDisplaySettings GuiTabsMachinePropertyPlatformImageText;
    IImageStyle GuiTabsMachinePropertyPlatformImage;
    INamedItem GuiPlatformSizeSection;
    IDisplaySettings GuiPlatformSizeSectionText;
    IFloatItem GuiTabsMachinePropertyPlatformSizeXmm;
    IFloatItem GuiTabsMachinePropertyPlatformSizeYmm;
    IFloatItem GuiTabsMachinePropertyPlatformSizeZmm;
    IScalableItem GuiTabsMachinePropertyPlatformResolutionX;
    IScalableItem GuiTabsMachinePropertyPlatformResolutionY;
    INamedItem GuiPlatform3dFileSection;
    IDisplaySettings GuiPlatform3dFileSectionText;
    IImageToggle GuiTabsMachinePropertyPlatform3dFileVisibility;
    IImageToggle GuiTabsMachinePropertyPlatform3dFileEnableRotation;
    IToggleItem GuiTabsMachinePropertyPlatform3DFileStlFilename;
    IColorProperty GuiTabsMachinePropertyPlatform3dFileColor;
    INamedItem GuiPrinterOriginSection;
    IDisplaySettings GuiPrinterOriginSectionText;
    IFloatItem GuiPrinterOriginXZero;
    IFloatItem GuiPrinterOriginYZero;
    IImageStyle GuiPrinterOriginLeftFront;
    IImageStyle GuiPrinterOriginRightFront;
    IImageStyle GuiPrinterOriginCenter;
    IImageStyle GuiPrinterOriginLeftBack;
    IImageStyle GuiPrinterOriginRightBack;
    INamedItem GuiDeadZoneSection;
    IDisplaySettings GuiDeadZoneSectionText;
    IFloatItem GuiDeadZoneXLeft;
    IFloatItem GuiDeadZoneYBack;
    IFloatItem GuiDeadZoneXRight;
    IFloatItem GuiDeadZoneYFront;
    INamedItem GuiBuildPropertiesSection;
    IDisplaySettings GuiBuildPropertiesSectionText;
    IScalableItem GuiBuildPropertiesCount;
    IFloatItem GuiBuildPropertiesMinimum;
    IFloatItem GuiBuildPropertiesMaximum;
    INamedItem GuiPlatformLabelsSection;
    IDisplaySettings GuiPlatformLabelsSectionText;
    IImageToggle GuiPlatformLabelsEnabled;
    IToggleItem GuiPlatformLabelText1;
    IToggleItem GuiPlatformLabelText2;
    IToggleItem GuiPlatformLabelText3;
    IToggleItem GuiPlatformLabelText4;
    CommandListView<SupportProfile> GuiTabsSupportProfileList;
    IDisplaySettings GuiTabsSupportProfileListText;
    CommandListView<PrintProfile> GuiTabsPrintProfileList;
    IDisplaySettings GuiTabsPrintProfileListText;
    INamedItem GuiLightMaskCustomSection;
    IDisplaySettings GuiLightMaskCustomSectionText;
    IDisplaySettings GuiLightMaskCustomButtonsText;
    IImageToggle GuiLightMaskCustomCheckEnabled;
    IToggleItem GuiLightMaskCustomFilenameText;
    IImageItem GuiLightMaskCustomBtnFileSelect;
    IImageItem GuiLightMaskCustomBtnEdit;
    IImageStyle GuiLightMaskCustomPreview;
    INamedItem GuiCoordinateCorrectionSection;
    IDisplaySettings GuiCoordinateCorrectionSectionText;
    IImageToggle GuiCoordinateCorrectionEnabled;
    IToggleItem GuiCoordinateCorrectionX;
    IToggleItem GuiCoordinateCorrectionY;
    INamedItem GuiInkjetTypeSection;
    IDisplaySettings GuiInkjetTypeSectionText;
    IEnumOption<InkjetType> GuiLightMaskInkjetType;
    INamedItem GuiInkjetCircularSection;
    IDisplaySettings GuiInkjetCircularSectionText;
    IFloatItem GuiInkjetCircularDiameter;
    IImageToggle GuiInkjetCircularEnabled;
    INamedItem GuiInkjetHeadSection;
    IDisplaySettings GuiInkjetHeadSectionText;
    IScalableItem GuiInkjetHeadCountX;
    IFloatItem GuiInkjetHeadDistance;
    IScalableItem GuiInkjetHeadCountY;
    INamedItem GuiInkjetSupportSection;
    IDisplaySettings GuiInkjetSupportSectionText;
    IImageToggle GuiInkjetSupportEnabled;
    IImageToggle GuiInkjetSupportAuto;
    IFloatItem GuiInkjetSupportSize;
    IColorItem GuiInkjetSupportSizeText;
    IEnumOption<InkjetSupportShape> GuiInkjetSupportShape;
    IFloatItem GuiInkjetSupportWidth;
    IColorItem GuiInkjetSupportWidthText;
    IFloatItem GuiInkjetSupportHeight;
    IColorItem GuiInkjetSupportHeightText;
    IScalableItem GuiInkjetSupportCount;
    IScalableItem GuiInkjetSupportLayers;
    INamedItem GuiInkjetAutoSection;
    IDisplaySettings GuiInkjetAutoSectionText;
    IImageToggle GuiInkjetAutoOption1;
    IImageToggle GuiInkjetAutoOption2;
    IFloatItem GuiInkjetAutoValue1;
    IFloatItem GuiInkjetAutoValue2;
    IFloatItem GuiInkjetAutoValue3;
    IFloatItem GuiInkjetAutoValue4;
    IFloatItem GuiInkjetAutoValue5;
    IScalableItem GuiInkjetAutoCount;
    IColorItem GuiInkjetAutoValue1Text;
    IColorItem GuiInkjetAutoValue2Text;
    IColorItem GuiInkjetAutoValue3Text;
    IColorItem GuiInkjetAutoValue4Text;
    IColorItem GuiInkjetAutoValue5Text;
    INamedItem GuiInkjetOffsetSection;
    IDisplaySettings GuiInkjetOffsetSectionText;
    IScalableItem GuiInkjetOffsetX;
    IScalableItem GuiInkjetOffsetY;
    IScalableItem GuiInkjetOffsetZ;
    IDocumentNode GuiSliceSetupTabs;
    INamedItem GuiSliceSetupSection;
    IDisplaySettings GuiSliceSetupSectionText;
    IDisplaySettings GuiSliceSetupFormatText;
    /// <summary>
    /// Maps the format combo index to a slice format. The combo value is an index into this list,
    /// and entry 0 is the fallback for an invalid index or an unknown stored format, so the list
    /// must hold at least one entry.
    /// </summary>
    List<SliceFormat> machineConnectSliceFormatIds;
    IToggleItem GuiSliceSetupFileName;
    IColorItem GuiSliceSetupFileNameInfo;
    IToggleItem GuiSliceSetupFileExtension;
    IImageToggle GuiSliceSetupMirrorX;
    IImageToggle GuiSliceSetupMirrorY;
    IImageStyle GuiSliceSetupPreview;
    IColorItem GuiSliceSetupSlicerImageSizes;
    IColorItem GuiSliceSetupSlicerImageSizesInfo;
    INamedItem GuiGCodeSection;
    IDisplaySettings GuiGCodeSectionText;
    IToggleItem GuiGCodeOutputFilename;
    IImageToggle GuiGCodeEnabled;
    IImageItem GuiGCodeSectionEdit;
    INamedItem GuiZipSection;
    IDisplaySettings GuiZipSectionText;
    IImageToggle GuiZipFileNameActive;
    IImageToggle GuiZipContainsAllFiles;
    IToggleItem GuiZipFileName;
    INamedItem GuiOutputFilesSection;
    IDisplaySettings GuiOutputFilesSectionText;
    CommandListView<MachineExportFile> GuiOutputFiles;
    IDocumentNode GuiWorkflowTabs;
    INamedItem GuiDeviceConnectorSection;
    IDisplaySettings GuiDeviceConnectorSectionText;
    IToggleItem GuiDeviceConnectorAddress;
    IImageToggle GuiDeviceConnectorOption1;
    IImageToggle GuiDeviceConnectorOption2;
    /// <summary>
    /// Maps the connector combo index to a connector type, with entry 0 as the fallback for a bad
    /// index or an unknown stored type, so the list must not be empty.
    /// </summary>
    List<FDeviceConnectorType> machineConnectDeviceConnectorTypes;
    IColorItem GuiDeviceConnectorTypeText;
    IColorItem GuiDeviceConnectorMachineStateText;
    IColorItem GuiDeviceConnectorSyncPointsText;
    IColorItem GuiDeviceConnectorVersionText;
    IToggleItem GuiDeviceConnectorTypeInfo;
    IToggleItem GuiDeviceConnectorMachineStateInfo;
    IToggleItem GuiDeviceConnectorSyncPointsInfo;
    IToggleItem GuiDeviceConnectorVersionInfo;
    INamedItem GuiStlLinkSection;
    IDisplaySettings GuiStlLinkSectionText;
    IImageToggle GuiStlLinkOption1;
    IImageToggle GuiStlLinkOption2;
    IToggleItem GuiStlLinkPath;
    IToggleItem GuiStlLinkArguments;
    IToggleItem GuiStlLinkFileName;
    INamedItem GuiFilesCommandSection;
    IDisplaySettings GuiFilesCommandSectionText;
    IToggleItem GuiFilesCommandExecute;
    IEnumOption<StlLinkTyp> GuiStlLinkType;
    IImageItem GuiStlLinkProgramSelect;
    IImageStyle GuiFilesCommandIcon;
    INamedItem GuiUploadUdpNetworkSection;
    IDisplaySettings GuiUploadUdpNetworkSectionText;
    IImageToggle GuiUploadUdpNetworkActive;
    IToggleItem GuiUploadUdpNetworkIpAdress;
    INamedItem GuiUploadHttpSection;
    IDisplaySettings GuiUploadHttpSectionText;
    IImageToggle GuiUploadHttpActive;
    IToggleItem GuiUploadHttpUrl;
    IToggleItem GuiUploadHttpUser;
    IToggleItem GuiUploadHttpPassword;
    INamedItem GuiNanoDlpSection;
    IDisplaySettings GuiNanoDlpSectionText;
    IImageToggle GuiNanoDlpActive;
    IScalableItem GuiNanoDlpValue1;
    IScalableItem GuiNanoDlpValue2;
    INamedItem GuiUserRemarkSection;
    IDisplaySettings GuiUserRemarkSectionText;
    IToggleItem GuiUserRemarkText;
    IDocumentNode GuiTabsMachine;
    IDisplaySettings GuiTabBuildPlatform;
    IDisplaySettings GuiTabProperties;
    IDisplaySettings GuiTabSupportProfiles;
    IDisplaySettings GuiTabPrintProfiles;
    IDisplaySettings GuiTabMachineCalibration;
    IDisplaySettings GuiTabInkjet;
    IDisplaySettings GuiTabSliceSetup;
    IDisplaySettings GuiTabWorkFlow;
    IDisplaySettings GuiTabUserRemarks;
    /// <summary>
    /// Pixel size passed to Machine.GetImage for the machine picture in SetMachineImage.
    /// </summary>
    static readonly int selectConnectImageSize = 100;
    /// <summary>
    /// Thumbnail size used for both support profile and print profile list items.
    /// </summary>
    static readonly int selectSupportProfileImageSize = 60;

    /// <summary>
    /// Builds the user remarks tab. It makes the remark field multiline, nests the info text and
    /// the field in one section, and sets that section as the tab's option. OnPanelLoad calls it
    /// after setting the palettes and before the tab is linked into GuiTabsMachine.
    /// </summary>
    void InitializeTabUserRemarks()
    {
        GuiUserRemarkText.SetMultiline(true);
        GuiUserRemarkSectionText.SetPalette(new float[] { 100f });
        GuiUserRemarkSectionText.SetOptions(new object[] { ResourceStrings2.UserRemarksInfo() });
        GuiUserRemarkSectionText.SetOptions(new object[] { GuiUserRemarkText });
        GuiUserRemarkSection.AddChild(GuiUserRemarkSectionText);
        GuiTabUserRemarks.SetOptions(new object[] { GuiUserRemarkSection });
    }

    /// <summary>
    /// Builds the static page layout. It sets each tab's palette, runs every Initialize...Tab
    /// method to fill the tab contents, then links nine tabs into GuiTabsMachine under the
    /// MachineViewTab names. OnTabSelected and RefreshTabVisibility parse those names back with
    /// Enum.Parse, so the keys must stay the enum's ToString values.
    /// </summary>
    public override void OnPanelLoad()
    {
        GuiTabBuildPlatform.SetPalette(new float[] { 60f, 40f });
        GuiTabProperties.SetPalette(new float[] { 100f });
        GuiTabSupportProfiles.SetPalette(new float[] { 100f });
        GuiTabPrintProfiles.SetPalette(new float[] { 100f });
        GuiTabMachineCalibration.SetPalette(new float[] { 100f });
        GuiTabInkjet.SetPalette(new float[] { 100f });
        GuiTabSliceSetup.SetPalette(new float[] { 100f });
        GuiTabWorkFlow.SetPalette(new float[] { 100f });
        GuiTabUserRemarks.SetPalette(new float[] { 100f });
        // Tab contents are built before the AddLink calls below, so each link receives an already
        // filled page.
        InitializeHeader();
        InitializeTabBuildPlatform();
        InitializeTabProperties();
        InitializeTabSupportProfiles();
        InitializeTabPrintProfiles();
        InitializeTabMachineCalibration();
        InitializeTabInkjet();
        InitializeTabSliceSetup();
        InitializeTabWorkflow();
        InitializeTabUserRemarks();
        GuiTabsMachine.SetHeight(850);
        GuiTabsMachine.AddLink(MachineViewTab.BuildPlatformTab.ToString(), ResourceStrings2.TabBuildPlatform(), GuiTabBuildPlatform, false);
        GuiTabsMachine.AddLink(MachineViewTab.PropertiesTab.ToString(), ResourceStrings2.TabProperties(), GuiTabProperties, true);
        GuiTabsMachine.AddLink(MachineViewTab.SupportProfilesTab.ToString(), ResourceStrings2.TabSupportProfiles(), GuiTabSupportProfiles, false);
        GuiTabsMachine.AddLink(MachineViewTab.PrintProfilesTab.ToString(), ResourceStrings2.PrintProfiles(), GuiTabPrintProfiles, false);
        GuiTabsMachine.AddLink(MachineViewTab.MachineCalibrationTab.ToString(), ResourceStrings2.TabMachineCalibration(), GuiTabMachineCalibration, false);
        GuiTabsMachine.AddLink(MachineViewTab.InkjetTab.ToString(), ResourceStrings2.TabInkjet(), GuiTabInkjet, false);
        GuiTabsMachine.AddLink(MachineViewTab.SliceSetupTab.ToString(), ResourceStrings2.TabSliceSetup(), GuiTabSliceSetup, false);
        GuiTabsMachine.AddLink(MachineViewTab.WorkFlowTab.ToString(), ResourceStrings2.TabWorkFlow(), GuiTabWorkFlow, true);
        GuiTabsMachine.AddLink(MachineViewTab.UserRemarksTab.ToString(), ResourceStrings2.TabUserRemarks(), GuiTabUserRemarks, false);
        // The page's item container shows the machine about block above the tab control.
        GetItemContainer().SetItems(new IPropertyBag[] { GuiAboutMachine, GuiTabsMachine });
    }

    /// <summary>
    /// Handles tab switches. It first runs RefreshTabVisibility, then reads the path again, because
    /// that call may have moved to the user remarks tab. When the print or support profile tab is
    /// shown, it rebuilds that list so it reflects changes made elsewhere.
    /// </summary>
    void OnTabSelected(object sender, System.EventArgs e)
    {
        if (selectTabEventIsLocked)
        {
            return;
        }
        RefreshTabVisibility();
        // Enum.Parse throws if the path is not a MachineViewTab name. The keys added in
        // OnPanelLoad are exactly those names.
        MachineViewTab viewTabIndex = Enum.Parse<MachineViewTab>(GuiTabsMachine.GetPath());
        if (viewTabIndex == MachineViewTab.PrintProfilesTab)
        {
            UpdateTabsListPrintProfiles();
        }
        if (viewTabIndex == MachineViewTab.SupportProfilesTab)
        {
            UpdateTabsListSupportProfiles();
        }
    }

    /// <summary>
    /// Moves to the user remarks tab when the shown tab is listed in viewTabs and the panel is not
    /// editing the selected machine. For example, if viewTabs holds PrintProfilesTab and the panel
    /// shows another machine, opening Print Profiles lands on UserRemarksTab. The lock flag stays
    /// set for the whole body, so OnTabSelected ignores events raised meanwhile.
    /// </summary>
    public override void RefreshTabVisibility()
    {
        selectTabEventIsLocked = true;
        MachineViewTab viewTabIndex = Enum.Parse<MachineViewTab>(GuiTabsMachine.GetPath());
        // With an empty viewTabs no tab is restricted and no check runs.
        if (viewTabs.Count > 0)
            if (viewTabs.Contains(viewTabIndex) && !IsCurrentMachine())
            {
                GuiTabsMachine.SetPath(MachineViewTab.UserRemarksTab.ToString());
            }
        selectTabEventIsLocked = false;
    }

    /// <summary>
    /// True when SelectedMachineKey matches this panel's Machine.Id according to
    /// MachineKeys.Matches.
    /// </summary>
    public bool IsCurrentMachine()
    {
        return MachineKeys.Matches(SelectedMachineKey, Machine.Id);
    }

    /// <summary>
    /// Binds Machine to the controls. First the Initialize... methods register their handlers, then
    /// ChoiceItemFactory fills the controls from Machine, then the format and connector combos are
    /// set by index. Because viewCreated is still false, any SetToGui call fired by those handlers
    /// returns early. A single SetToGui after viewCreated is set then draws everything once.
    /// </summary>
    public override void LoadMachineSettings()
    {
        InitializeMachineProperties();
        InitializePlatform();
        InitializeBuildProperties();
        InitializeSupportProfiles();
        InitializePrintProfiles();
        InitializeMachineCalibration();
        InitializeInkjet();
        InitializeOutputFiles();
        InitializeExternalProgram();
        // Loads the generic setting controls from Machine into the item container.
        // SaveMachineSettings reverses this with SaveItems.
        ChoiceItemFactory.LoadItems(Machine, GetItemContainer());
        SetCurrentSliceFormat(Machine.SliceFormatId);
        SetCurrentDeviceConnectorType(Machine.DeviceConnectorType);
        // The machine type decides which type-specific tab goes. DLP, SLA and DLPSLA lose the
        // inkjet tab, and inkjet machines lose the calibration tab; any other type keeps both
        // here. Section IsLocked states come from Machine flags, and SLA also passes false for
        // both resolution fields.
        if (Machine.Type == MachineType.DLP)
        {
            GuiLightMaskCustomSection.IsLocked(Machine.SectionLightMask);
            GuiCoordinateCorrectionSection.IsLocked(false);
            GuiTabsMachine.Remove(MachineViewTab.InkjetTab.ToString());
        }
        else if (Machine.Type == MachineType.SLA)
        {
            GuiLightMaskCustomSection.IsLocked(false);
            GuiCoordinateCorrectionSection.IsLocked(Machine.SectionSlaCoordinateCorrection);
            GuiTabsMachinePropertyPlatformResolutionX.IsLocked(false);
            GuiTabsMachinePropertyPlatformResolutionY.IsLocked(false);
            GuiTabsMachine.Remove(MachineViewTab.InkjetTab.ToString());
        }
        else if (Machine.Type == MachineType.Inkjet)
        {
            GuiLightMaskCustomSection.IsLocked(false);
            GuiCoordinateCorrectionSection.IsLocked(false);
            GuiTabsMachine.Remove(MachineViewTab.MachineCalibrationTab.ToString());
        }
        else if (Machine.Type == MachineType.DLPSLA)
        {
            GuiLightMaskCustomSection.IsLocked(Machine.SectionLightMask);
            GuiCoordinateCorrectionSection.IsLocked(Machine.SectionSlaCoordinateCorrection);
            GuiTabsMachine.Remove(MachineViewTab.InkjetTab.ToString());
        }
        // A tab is removed when every Section flag feeding it is false. For example, a machine
        // with none of the platform size, dead zone, printer origin and platform 3D file sections
        // set has no build platform tab.
        if (!Machine.SectionPlatformSize && !Machine.SectionDeadZone && !Machine.SectionPrinterOrigin && !Machine.SectionPlatform3DFile)
        {
            GuiTabsMachine.Remove(MachineViewTab.BuildPlatformTab.ToString());
        }
        if (!Machine.SectionPlatformLabels && !Machine.SectionBuildProperties)
        {
            GuiTabsMachine.Remove(MachineViewTab.PropertiesTab.ToString());
        }
        if (!Machine.SectionLightMask && !Machine.SectionSlaCoordinateCorrection)
        {
            GuiTabsMachine.Remove(MachineViewTab.MachineCalibrationTab.ToString());
        }
        if (!Machine.SectionSliceSetup && !Machine.SectionGCode && !Machine.SectionOtherFilesOutput && !Machine.SectionZipOutput)
        {
            GuiTabsMachine.Remove(MachineViewTab.SliceSetupTab.ToString());
        }
        if (!Machine.SectionDeviceConnector && !Machine.SectionStlLinkExport && !Machine.SectionExternalProgram && !Machine.SectionUdpUpload && !Machine.SectionHttpUpload && !Machine.SectionNanoDLP)
        {
            GuiTabsMachine.Remove(MachineViewTab.WorkFlowTab.ToString());
        }
        // Set before the closing SetToGui so that call is not skipped, and before the tab handler
        // is attached below.
        viewCreated = true;
        SetToGui(null);
        // Attached only after the tabs are removed and the values loaded, so none of those steps
        // reaches OnTabSelected.
        GuiTabsMachine.AddSelectedHandler(new System.EventHandler(OnTabSelected));
        // Keeps the profile lists in step with changes published by other panels. The handlers
        // rebuild only for messages carrying this Machine.Id.
        EventBus.GetInstance().Subscribe<IdentifiedObject>(new Action<IdentifiedObject>(OnPrintProfilesChanged), default(Guid));
        EventBus.GetInstance().Subscribe<SupportProfilesMessage>(new Action<SupportProfilesMessage>(OnSupportProfilesChanged), default(Guid));
    }

    /// <summary>
    /// Writes the controls back into Machine: first the generic items through ChoiceItemFactory,
    /// then the slice format and connector type picked by combo index. An invalid index falls back
    /// to the first list entry. The method returns false in every case.
    /// </summary>
    public override bool SaveMachineSettings()
    {
        ChoiceItemFactory.SaveItems(Machine, GetItemContainer());
        Machine.SliceFormatId = GetCurrentSliceFormatFromGui();
        Machine.DeviceConnectorType = GetCurrentDeviceConnectorTypeFromGui();
        return false;
    }

    /// <summary>
    /// Subscribes the same two profile handlers as LoadMachineSettings, here without the Guid
    /// argument.
    /// </summary>
    public override void SubscribeMessages()
    {
        EventBus.GetInstance().Subscribe<IdentifiedObject>(new Action<IdentifiedObject>(OnPrintProfilesChanged));
        EventBus.GetInstance().Subscribe<SupportProfilesMessage>(new Action<SupportProfilesMessage>(OnSupportProfilesChanged));
    }

    /// <summary>
    /// Sets up the machine properties area. Each of the three info buttons gets its IsLocked state
    /// from whether the matching Machine text is non-empty, and last updated is shown as text. The
    /// picture is drawn unhighlighted: hover redraws it highlighted, pressing restores the plain
    /// one, and a click opens the picker in ChangeMachineImage.
    /// </summary>
    void InitializeMachineProperties()
    {
        GuiTabsMachinePropertyVersionHistory.IsLocked(!string.IsNullOrEmpty(Machine.VersionHistory));
        GuiTabsMachinePropertyIntegrationGuide.IsLocked(!string.IsNullOrEmpty(Machine.IntegrationGuide));
        GuiTabsMachinePropertyMoreInformation.IsLocked(!string.IsNullOrEmpty(Machine.MoreInformationUrl));
        GuiTabsMachinePropertyLastUpdated.SetText(Machine.LastUpdated.ToString());
        SetMachineImage(false);
        GuiTabsMachinePropertyMoreInformation.AddClickedHandler(new System.EventHandler(onMachineMoreInformationText));
        GuiTabsMachinePropertyIntegrationGuide.AddClickedHandler(new System.EventHandler(ShowIntegrationGuide));
        GuiTabsMachinePropertyVersionHistory.AddClickedHandler(new System.EventHandler(ShowVersionHistory));
        GuiTabsMachinePropertyChangeImage.AddClickedHandler(new System.EventHandler(ChangeMachineImage));
        GuiTabsMachinePropertyName.AddTextChangedHandler(new System.EventHandler(OnMachineNameChanged));
        GuiTabsMachinePropertyChangeImage.AddHoverHandler(new System.EventHandler(OnMachineImageHover));
        GuiTabsMachinePropertyChangeImage.AddPressedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SetMachineImage(false);
        }));
    }

    /// <summary>
    /// Wires the build platform controls. The origin buttons place the origin at a corner or the
    /// center, as offsets of half the size fields' values from the platform center. Every size,
    /// resolution and dead-zone change redraws through SetToGui. Section IsLocked states follow the
    /// Machine flags, with platform size always passed true.
    /// </summary>
    void InitializePlatform()
    {
        GuiPrinterOriginLeftFront.AddClickedHandler(new System.EventHandler(SetOriginLeftFront));
        GuiPrinterOriginRightFront.AddClickedHandler(new System.EventHandler(SetOriginRightFront));
        GuiPrinterOriginLeftBack.AddClickedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            // Left back puts X at minus half the X size and Y at plus half the Y size; a 120 by 68
            // platform gives (-60, 34).
            GuiPrinterOriginXZero.Ratio(-GuiTabsMachinePropertyPlatformSizeXmm.Ratio() / 2f);
            GuiPrinterOriginYZero.Ratio(GuiTabsMachinePropertyPlatformSizeYmm.Ratio() / 2f);
            SetToGui(null);
        }));
        GuiPrinterOriginRightBack.AddClickedHandler(new System.EventHandler(SetOriginRightBack));
        GuiPrinterOriginCenter.AddClickedHandler(new System.EventHandler(SetOriginCenter));
        GuiTabsMachinePropertyPlatformSizeXmm.AddScaleChangedHandler(new System.EventHandler(OnPlatformSizeXChanged));
        GuiTabsMachinePropertyPlatformSizeYmm.AddScaleChangedHandler(new System.EventHandler(OnPlatformSizeYChanged));
        GuiTabsMachinePropertyPlatformSizeZmm.AddScaleChangedHandler(new System.EventHandler(OnPlatformSizeZChanged));
        GuiTabsMachinePropertyPlatformResolutionX.AddScaleChangedHandler(new System.EventHandler(OnResolutionXChanged));
        GuiTabsMachinePropertyPlatformResolutionY.AddScaleChangedHandler(new System.EventHandler(OnResolutionYChanged));
        GuiDeadZoneYBack.AddScaleChangedHandler(new System.EventHandler(OnDeadZoneYBackChanged));
        GuiDeadZoneXLeft.AddScaleChangedHandler(new System.EventHandler(OnDeadZoneXLeftChanged));
        GuiDeadZoneYFront.AddScaleChangedHandler(new System.EventHandler(OnDeadZoneYFrontChanged));
        GuiDeadZoneXRight.AddScaleChangedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SetToGui(null);
        }));
        GuiDeadZoneSection.IsLocked(Machine.SectionDeadZone);
        GuiPrinterOriginSection.IsLocked(Machine.SectionPrinterOrigin);
        GuiPlatformSizeSection.IsLocked(true);
        GuiPlatform3dFileSection.IsLocked(Machine.SectionPlatform3DFile);
        GuiPlatform3dFileSelect.AddClickedHandler(new System.EventHandler(OnPlatform3dFileSelect));
        GuiPlatform3dFileChange.AddClickedHandler(new System.EventHandler(OnPlatform3dFileChange));
        // The library dialog works on Machine directly. The field and visibility toggle change
        // only when the machine has a platform file name afterwards, and DeleteFile receives the
        // name shown before SetText replaces it.
        GuiPlatform3dFileLibrary.AddClickedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            new Platform3dFileWindow(AppHost.Dialogs.CreateArgs(ResourceStrings.GetString(1582383538), true), Machine).ShowDialog();
            if (!string.IsNullOrEmpty(Machine.PlatformStlFileName))
            {
                AppSettings.DeleteFile(GuiTabsMachinePropertyPlatform3DFileStlFilename.Heading());
                GuiTabsMachinePropertyPlatform3DFileStlFilename.SetText(Machine.PlatformStlFileName);
                GuiTabsMachinePropertyPlatform3dFileVisibility.IsChecked(true);
                SetToGui(null);
            }
        }));
        GuiPlatform3dFileDeleteSelected.AddClickedHandler(new System.EventHandler(OnPlatform3dFileDelete));
        // A color change passes the shown file name to AppSettings.DeleteFile, but only when the
        // machine has a platform file name.
        GuiTabsMachinePropertyPlatform3dFileColor.AddChangedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            if (!string.IsNullOrEmpty(Machine.PlatformStlFileName))
            {
                AppSettings.DeleteFile(GuiTabsMachinePropertyPlatform3DFileStlFilename.Heading());
            }
        }));
    }

    /// <summary>
    /// Shared by the select and change buttons. After the user picks a model, its bare file name is
    /// stored on Machine and shown in the field. The file is then copied to
    /// Machine.GetPlatformStlFilePath, overwriting any earlier copy. If that path already exists
    /// the user must confirm, and declining returns from the method at once, skipping the closing
    /// SetToGui. Copy errors are reported, and the view then redraws.
    /// </summary>
    void SelectPlatform3dFile()
    {
        using (ProfileFileDialog openFileDialog = AppHost.Dialogs.CreateOpenFileDialog())
        {
            if (openFileDialog.ShowDialog(AppHost.GetModelFileFilters(), true, false, ResourceStrings2.SelectPlatform3dFile(), -1))
            {
                string fileName = openFileDialog.GetPath();
                // Only the name without folders is kept, and it is set before
                // GetPlatformStlFilePath is called below.
                Machine.PlatformStlFileName = Path.GetFileName(fileName);
                GuiTabsMachinePropertyPlatform3DFileStlFilename.SetText(Machine.PlatformStlFileName);
                try
                {
                    if (File.Exists(Machine.GetPlatformStlFilePath()) && !AppHost.GetLogger().TryLog(ResourceStrings2.FileExists() + ResourceStrings.GetString(1582503830), ResourceStrings2.Overwrite(), ItemKind.Warning))
                    {
                        return;
                    }
                    File.Copy(fileName, Machine.GetPlatformStlFilePath(), true);
                    // The field already shows the new name here, so DeleteFile receives that name.
                    AppSettings.DeleteFile(GuiTabsMachinePropertyPlatform3DFileStlFilename.Heading());
                    GuiTabsMachinePropertyPlatform3dFileVisibility.IsChecked(true);
                }
                catch (Exception ex)
                {
                    AppHost.GetLogger().Notify(ResourceStrings2.FileError() + System.Environment.NewLine + ex.Message);
                }
            }
        }
        SetToGui(null);
    }

    /// <summary>
    /// Section IsLocked states follow the Machine flags. Toggling platform labels redraws so that
    /// SetToGui activates the four label fields only while the checkbox is checked.
    /// </summary>
    void InitializeBuildProperties()
    {
        GuiBuildPropertiesSection.IsLocked(Machine.SectionBuildProperties);
        GuiPlatformLabelsSection.IsLocked(Machine.SectionPlatformLabels);
        GuiPlatformLabelsEnabled.AddLoadedHandler(new System.EventHandler(OnPlatformLabelsEnabledChanged));
    }

    /// <summary>
    /// Adds the light mask preview, edit and file selection handlers. The coordinate correction
    /// toggle redraws so its X and Y fields follow the checkbox.
    /// </summary>
    void InitializeMachineCalibration()
    {
        GuiLightMaskCustomPreview.AddClickedHandler(new System.EventHandler(onLightMaskPreview));
        GuiLightMaskCustomBtnEdit.AddClickedHandler(new System.EventHandler(onLightMaskEdit));
        GuiLightMaskCustomBtnFileSelect.AddClickedHandler(new System.EventHandler(onLightMaskSelectFile));
        GuiCoordinateCorrectionEnabled.AddLoadedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SetToGui(null);
        }));
    }

    /// <summary>
    /// Every inkjet control redraws through SetToGui, which recomputes the pixel counts from these
    /// values and activates fields by the support and shape choices.
    /// </summary>
    void InitializeInkjet()
    {
        GuiLightMaskInkjetType.AddChangedHandler(new System.EventHandler(OnInkjetTypeChanged));
        GuiInkjetSupportSize.AddScaleChangedHandler(new System.EventHandler(OnInkjetSupportSizeChanged));
        GuiInkjetSupportWidth.AddScaleChangedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SetToGui(null);
        }));
        GuiInkjetSupportHeight.AddScaleChangedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SetToGui(null);
        }));
        GuiInkjetSupportEnabled.AddLoadedHandler(new System.EventHandler(OnInkjetSupportEnabledChanged));
        GuiInkjetSupportShape.AddChangedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SetToGui(null);
        }));
        GuiInkjetSupportAuto.AddLoadedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SetToGui(null);
        }));
        GuiInkjetAutoValue1.AddScaleChangedHandler(new System.EventHandler(OnInkjetAutoValue1Changed));
        GuiInkjetAutoValue2.AddScaleChangedHandler(new System.EventHandler(OnInkjetAutoValue2Changed));
        GuiInkjetAutoValue3.AddScaleChangedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SetToGui(null);
        }));
        GuiInkjetAutoValue4.AddScaleChangedHandler(new System.EventHandler(OnInkjetAutoValue4Changed));
        GuiInkjetAutoValue5.AddScaleChangedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SetToGui(null);
        }));
    }

    /// <summary>
    /// Wires the output file list and the slice setup controls. Copy clones each selected export
    /// file with a suffix on its name, and the format combo handler may offer format defaults. The
    /// list is filled once here, before the values are loaded.
    /// </summary>
    void InitializeOutputFiles()
    {
        GuiGCodeSectionEdit.AddClickedHandler(new System.EventHandler(onGCodeEdit));
        GuiOutputFilesAdd.AddClickedHandler(new System.EventHandler(onOutputFileAdd));
        GuiOutputFilesCopy.AddClickedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            // Copies are appended to Machine.exportfiles, and the list is rebuilt once after the
            // loop.
            if (GuiOutputFiles.GetSelectedItems().Count > 0)
            {
                foreach (MachineExportFile exportFile in GuiOutputFiles.GetSelectedItems())
                {
                    Machine.exportfiles.Add(exportFile.Copy(Machine.Id, ResourceStrings.GetString(1582503020) + ResourceStrings2.CopySuffix()));
                }
                UpdateOutputFilesList();
            }
        }));
        GuiOutputFilesDelete.AddClickedHandler(new System.EventHandler(onOutputFilesDelete));
        GuiOutputFilesEdit.AddClickedHandler(new System.EventHandler(onOutputFilesEdit));
        GuiOutputFiles.AddItemActivatedHandler(new System.EventHandler(onOutputFileActivated));
        GuiOutputFiles.AddChangedHandler(new System.EventHandler(onOutputFilesSelectionChanged));
        GuiSliceSetupMirrorX.AddLoadedHandler(new System.EventHandler(OnMirrorXChanged));
        GuiSliceSetupMirrorY.AddLoadedHandler(new System.EventHandler((object sender, System.EventArgs e) =>
        {
            SetToGui(null);
        }));
        GuiSliceSetupSlicerFormat.AddChangedHandler(new System.EventHandler(OnSliceFormatChanged));
        UpdateOutputFilesList();
    }

    void InitializeExternalProgram()
    {
        GuiStlLinkProgramSelect.AddClickedHandler(new System.EventHandler(onExternalProgramSelect));
    }

    void OnValueChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    /// <summary>
    /// Opens Machine.MoreInformationUrl through FileLauncher. The button's IsLocked state was set
    /// from whether that URL is empty.
    /// </summary>
    void onMachineMoreInformationText(object sender, System.EventArgs e)
    {
        FileLauncher.Open(Machine.MoreInformationUrl, null);
    }

    /// <summary>
    /// Shows the integration guide text in a 600 by 400 report window; empty text does nothing.
    /// </summary>
    void ShowIntegrationGuide(object sender, System.EventArgs e)
    {
        if (!string.IsNullOrEmpty(Machine.IntegrationGuide))
        {
            new ReportWindow(600, 400, ResourceStrings2.IntegrationGuide(), Machine.IntegrationGuide, null).ShowDialog();
        }
    }

    /// <summary>
    /// Shows the version history in a 600 by 400 report window; empty text does nothing.
    /// </summary>
    void ShowVersionHistory(object sender, System.EventArgs e)
    {
        if (!string.IsNullOrEmpty(Machine.VersionHistory))
        {
            new ReportWindow(600, 400, ResourceStrings2.VersionHistory(), Machine.VersionHistory, null).ShowDialog();
        }
    }

    /// <summary>
    /// Replaces the machine picture. The chosen file's extension must match exactly one filter base
    /// name, and the image must decode. It is scaled to 150 by 150 unless it already has that size;
    /// for example, 300 by 200 becomes 150 by 150. The result is stored on Machine.Image as PNG
    /// bytes, the page icon and picture are redrawn, and a ProfileChangedMessage is published.
    /// </summary>
    void ChangeMachineImage(object sender, System.EventArgs e)
    {
        using (ProfileFileDialog openFileDialog = AppHost.Dialogs.CreateOpenFileDialog())
        {
            if (!openFileDialog.ShowDialog(AppHost.GetImageFileFilters(), true, false, ResourceStrings2.SelectImage(), -1))
            {
                return;
            }
            // Counts the filters whose base name equals the picked file's extension. Zero matches
            // or more than one is rejected as unsupported.
            if (AppHost.GetImageFileFilters().Count(a => a.GetBaseName().Equals(FileUtils.GetExtension(openFileDialog.GetPath()))) != 1)
            {
                AppHost.GetLogger().Notify(ResourceStrings2.UnsupportedImageFormat());
                return;
            }
            // SKBitmap.Decode returns null for a file it cannot read, so such a file is rejected
            // here.
            SKBitmap image = SKBitmap.Decode(openFileDialog.GetPath());
            if (image == null)
            {
                AppHost.GetLogger().Notify(ResourceStrings2.FileReadError());
                return;
            }
            // Both sides must equal 150, so a 150 by 149 image is resized as well.
            if (image.Width != 150 || image.Height != 150)
            {
                image = BitmapHelpers.ResizeBitmap(image, 150, 150);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                // Encodes at PNG quality 100; the stream's bytes become the stored image.
                image.Encode(SKEncodedImageFormat.Png, 100).SaveTo(stream);
                Machine.Image = stream.ToArray();
            }
            // A 16-pixel icon for the page, taken from the newly stored image.
            SetPageIcon(Machine.GetImage(16, false, false));
            SetMachineImage(false);
            EventBus.GetInstance().Register<ProfileChangedMessage>(new ProfileChangedMessage());
        }
    }

    /// <summary>
    /// Copies the name field to Machine.Name on every edit. ProfileChangedMessage is published only
    /// once the view is created, so filling in the name during loading publishes nothing.
    /// </summary>
    void OnMachineNameChanged(object sender, System.EventArgs e)
    {
        Machine.Name = GuiTabsMachinePropertyName.Heading();
        if (viewCreated)
        {
            EventBus.GetInstance().Register<ProfileChangedMessage>(new ProfileChangedMessage());
        }
    }

    void OnMachineImageHover(object sender, System.EventArgs e)
    {
        SetMachineImage(true);
    }

    /// <summary>
    /// Left front makes both offsets negative halves; a 120 by 68 platform gives (-60, -34).
    /// </summary>
    void SetOriginLeftFront(object sender, System.EventArgs e)
    {
        GuiPrinterOriginXZero.Ratio(-GuiTabsMachinePropertyPlatformSizeXmm.Ratio() / 2f);
        GuiPrinterOriginYZero.Ratio(-GuiTabsMachinePropertyPlatformSizeYmm.Ratio() / 2f);
        SetToGui(null);
    }

    /// <summary>
    /// Right front is (+X/2, -Y/2); a 120 by 68 platform gives (60, -34).
    /// </summary>
    void SetOriginRightFront(object sender, System.EventArgs e)
    {
        GuiPrinterOriginXZero.Ratio(GuiTabsMachinePropertyPlatformSizeXmm.Ratio() / 2f);
        GuiPrinterOriginYZero.Ratio(-GuiTabsMachinePropertyPlatformSizeYmm.Ratio() / 2f);
        SetToGui(null);
    }

    /// <summary>
    /// Right back is (+X/2, +Y/2); a 120 by 68 platform gives (60, 34).
    /// </summary>
    void SetOriginRightBack(object sender, System.EventArgs e)
    {
        GuiPrinterOriginXZero.Ratio(GuiTabsMachinePropertyPlatformSizeXmm.Ratio() / 2f);
        GuiPrinterOriginYZero.Ratio(GuiTabsMachinePropertyPlatformSizeYmm.Ratio() / 2f);
        SetToGui(null);
    }

    /// <summary>
    /// Center sets both origin values to zero.
    /// </summary>
    void SetOriginCenter(object sender, System.EventArgs e)
    {
        GuiPrinterOriginXZero.Ratio(0f);
        GuiPrinterOriginYZero.Ratio(0f);
        SetToGui(null);
    }

    /// <summary>
    /// The size, resolution and dead-zone handlers only redraw. SetToGui reads the current field
    /// values for both previews.
    /// </summary>
    void OnPlatformSizeXChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnPlatformSizeYChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnPlatformSizeZChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnResolutionXChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnResolutionYChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnDeadZoneYBackChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnDeadZoneXLeftChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnDeadZoneYFrontChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    /// <summary>
    /// Select and change both open the picker in SelectPlatform3dFile.
    /// </summary>
    void OnPlatform3dFileSelect(object sender, System.EventArgs e)
    {
        SelectPlatform3dFile();
    }

    void OnPlatform3dFileChange(object sender, System.EventArgs e)
    {
        SelectPlatform3dFile();
    }

    /// <summary>
    /// After confirmation, passes the shown name to DeleteFile and clears the name on both the
    /// field and Machine, so the next SetToGui deactivates the delete button.
    /// </summary>
    void OnPlatform3dFileDelete(object sender, System.EventArgs e)
    {
        if (!AppHost.GetLogger().TryLog(ResourceStrings2.DeleteQuestion(), ResourceStrings2.Delete()))
        {
            return;
        }
        AppSettings.DeleteFile(GuiTabsMachinePropertyPlatform3DFileStlFilename.Heading());
        GuiTabsMachinePropertyPlatform3DFileStlFilename.SetText(string.Empty);
        Machine.PlatformStlFileName = string.Empty;
        SetToGui(null);
    }

    void OnPlatformLabelsEnabledChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    /// <summary>
    /// Shows the light mask file named in the field, but only when that path exists. The decoded
    /// bitmap and the window are disposed after the dialog closes.
    /// </summary>
    void onLightMaskPreview(object sender, System.EventArgs e)
    {
        if (!string.IsNullOrEmpty(GuiLightMaskCustomFilenameText.Heading()) && File.Exists(GuiLightMaskCustomFilenameText.Heading()))
        {
            using (SKBitmap lightMask = SKBitmap.Decode(GuiLightMaskCustomFilenameText.Heading()))
            using (ImagePreviewWindow preview = new ImagePreviewWindow(AppHost.Dialogs.CreateArgs(ResourceStrings.GetString(1582382862), true), lightMask, ResourceStrings2.LightMask()))
            {
                preview.ShowDialog();
            }
        }
    }

    /// <summary>
    /// After the editor closes, the custom mask checkbox is checked and the field shows
    /// Machine.LightMaskCustomPath, whatever was done in the editor.
    /// </summary>
    void onLightMaskEdit(object sender, System.EventArgs e)
    {
        new LightMaskEditorPage(AppHost.Dialogs.CreateArgs(ResourceStrings.GetString(1582383685), true), Machine).ShowDialog();
        GuiLightMaskCustomCheckEnabled.IsChecked(true);
        GuiLightMaskCustomFilenameText.SetText(Machine.LightMaskCustomPath);
        SetToGui(null);
    }

    /// <summary>
    /// Copies the picked image to the machine's own light mask path, overwriting any file there. It
    /// stores the path of that copy, not of the source. A failed copy is reported and leaves the
    /// stored path as it was. Once a file was picked, the view redraws in either case.
    /// </summary>
    void onLightMaskSelectFile(object sender, System.EventArgs e)
    {
        using (ProfileFileDialog openFileDialog = AppHost.Dialogs.CreateOpenFileDialog())
        {
            // Only the image filter whose base name matches one fixed resource string is offered.
            List<ExportFileName> filters = AppHost.GetImageFileFilters().Where(a => a.GetBaseName().Equals(ResourceStrings.GetString(1582500438))).ToList();
            if (openFileDialog.ShowDialog(filters, false, false, ResourceStrings2.SelectImage(), -1))
            {
                string fileName = openFileDialog.GetPath();
                try
                {
                    string fileNameToMachine = LightMaskFiles.GetMachineFilePath(Path.GetFileName(fileName), Machine.Id);
                    File.Copy(fileName, fileNameToMachine, true);
                    Machine.LightMaskCustomPath = fileNameToMachine;
                    GuiLightMaskCustomFilenameText.SetText(fileNameToMachine);
                }
                catch (Exception ex)
                {
                    AppHost.GetLogger().Notify(ResourceStrings2.FileReadError() + System.Environment.NewLine + ex.Message);
                }
                SetToGui(null);
            }
        }
    }

    /// <summary>
    /// The inkjet handlers only redraw, so pixel counts and active fields follow the new values.
    /// </summary>
    void OnInkjetTypeChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnInkjetSupportSizeChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnInkjetSupportEnabledChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnInkjetAutoValue1Changed(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnInkjetAutoValue2Changed(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    void OnInkjetAutoValue4Changed(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    /// <summary>
    /// Edits Machine's G-code settings in a dialog, then redraws so the shown output name follows
    /// Machine.GcodeFilename.
    /// </summary>
    void onGCodeEdit(object sender, System.EventArgs e)
    {
        new SliceExportPage(AppHost.Dialogs.CreateArgs(ResourceStrings.GetString(1582383732), true), Machine).ShowDialog();
        SetToGui(null);
    }

    void OnMirrorXChanged(object sender, System.EventArgs e)
    {
        SetToGui(null);
    }

    /// <summary>
    /// Applies CWS defaults when the user picks CWS and agrees. It overwrites the zip and slice
    /// file names, checks the zip name and G-code toggles, and replaces Machine's G-code file name
    /// and its start, layer and end blocks with fixed resource text. It does nothing while the page
    /// is hidden, so a format set during loading asks nothing. The view redraws whether or not
    /// defaults were applied.
    /// </summary>
    void OnSliceFormatChanged(object sender, System.EventArgs e)
    {
        if (!IsPageVisible())
        {
            return;
        }
        if (GetCurrentSliceFormatFromGui() == SliceFormat.CWS && AppHost.GetLogger().TryLog(ResourceStrings2.ApplyFormatDefaultsQuestion(), ResourceStrings2.Apply()))
        {
            GuiZipFileName.SetText(ResourceStrings.GetString(1582500246));
            GuiZipFileNameActive.IsChecked(true);
            GuiSliceSetupFileName.SetText(ResourceStrings.GetString(1582383716));
            GuiGCodeEnabled.IsChecked(true);
            Machine.GcodeFilename = ResourceStrings.GetString(1582538012);
            // Start and layer blocks put a newline after every line but their last, while each end
            // block line, the last included, is followed by one.
            Machine.GCodeStart = ResourceStrings.GetString(1582383616) + System.Environment.NewLine;
            Machine.GCodeStart += ResourceStrings.GetString(1582383832) + System.Environment.NewLine;
            Machine.GCodeStart += ResourceStrings.GetString(1582383746) + System.Environment.NewLine;
            Machine.GCodeStart += ResourceStrings.GetString(1582484693) + System.Environment.NewLine;
            Machine.GCodeStart += ResourceStrings.GetString(1582484725) + System.Environment.NewLine;
            Machine.GCodeStart += ResourceStrings.GetString(1582383790);
            Machine.GCodeLayer = ResourceStrings.GetString(1582383942) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582383899) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582384093) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582384118) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582384024) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582386269) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582386248) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582484800) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582386275) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582484779) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582386217) + System.Environment.NewLine;
            Machine.GCodeLayer += ResourceStrings.GetString(1582386419);
            Machine.GCodeEnd = ResourceStrings.GetString(1582386308) + System.Environment.NewLine;
            Machine.GCodeEnd += ResourceStrings.GetString(1582386524) + System.Environment.NewLine;
            Machine.GCodeEnd += ResourceStrings.GetString(1582485069) + System.Environment.NewLine;
            Machine.GCodeEnd += ResourceStrings.GetString(1582386501) + System.Environment.NewLine;
        }
        SetToGui(null);
    }

    /// <summary>
    /// Stores the chosen program in the execute field. Cancelling or an empty name changes nothing;
    /// otherwise SetToGui then loads the program's icon.
    /// </summary>
    void onExternalProgramSelect(object sender, System.EventArgs e)
    {
        FileDialog fileDialog = new FileDialog(AppHost.Dialogs.CreateArgs(ResourceStrings.GetString(1582378134), true));
        fileDialog.ShowDialog();
        if (!fileDialog.Accepted || string.IsNullOrEmpty(fileDialog.GetFileName()))
        {
            return;
        }
        GuiFilesCommandExecute.SetText(fileDialog.GetFileName());
        SetToGui(null);
    }
}
