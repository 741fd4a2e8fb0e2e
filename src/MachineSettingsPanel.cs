/*
 * Drives the settings view for one machine: it lays out nine tabbed pages, fills their controls
 * from the machine, and writes the edited values back. OnActivate builds the pages and registers
 * them as tabs keyed by MachineViewTab names. OnDeactivate then wires every handler, loads the
 * machine's values, hides sections the machine type or its Section flags exclude, and subscribes
 * to the message bus. Until the end of that method, isInitialized stays false and OnKeyChanged
 * returns at once. After that, almost every control change funnels into OnKeyChanged, which
 * redraws previews, updates enabled states and recomputes pixel readouts; IsReady copies the
 * controls back into the machine, and OnRefresh drops the bus subscriptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SkiaSharp;
using FCore.fui.Configuration.Panels;
using FCore.pelleria;

internal sealed partial class MachineSettingsPanel : TreeCommandBase
{
    /// <summary>
    /// Becomes true only at the end of OnDeactivate. Until then OnKeyChanged does nothing and
    /// OnNameChanged publishes nothing, so events raised while the machine's values are loaded
    /// cause no redraw and no machine-list broadcast.
    /// </summary>
    private bool isInitialized;
    private FCore.pelleria.Machine machine;
    public bool hasChanges;
    /// <summary>
    /// Commands allowed for print profiles. SetupPrintProfiles shows a button only when its command
    /// is in this list, and ShowPrintProfile checks Create or Edit again before opening the editor.
    /// </summary>
    private System.Collections.Generic.List<FCore.fui.Configuration.Panels.PrintProfileCommand> printProfileCommands;
    /// <summary>
    /// Commands allowed for support profiles. They set button visibility in SetupSupportProfiles.
    /// ShowSupportProfile needs both Create and Edit here before it will open a new profile.
    /// </summary>
    private System.Collections.Generic.List<FCore.fui.Configuration.Panels.SupportProfileCommand> supportProfileCommands;
    /// <summary>
    /// True while OnLoaded may move the selected tab. If that move raises the tabs' changed event,
    /// OnTabsChanged sees the flag and returns instead of calling OnLoaded again.
    /// </summary>
    private bool isSwitchingTab;
    private Button2 platformFileSelectButton;
    private Button2 platformFileCreateButton;
    private Button2 platformFileRemoveButton;
    private Button2 platformFileBrowseButton;
    private Button2 supportNewButton;
    private Button2 supportCopyButton;
    private Button2 supportExportButton;
    private Button2 supportImportButton;
    private Button2 supportCopyToMachineButton;
    private Button2 supportDeleteButton;
    private Button2 supportDefaultButton;
    private Button2 supportEditButton;
    /// <summary>
    /// When true, RefreshSupportProfiles adds each profile with only its preview and name and
    /// passes an empty detail array.
    /// </summary>
    private bool supportCompactView;
    private Button2 printNewButton;
    private Button2 printCopyButton;
    private Button2 printExportButton;
    private Button2 printImportButton;
    private Button2 printCopyToMachineButton;
    private Button2 printDeleteButton;
    private Button2 printDefaultButton;
    private Button2 printEditButton;
    /// <summary>
    /// Recomputed on every RefreshPrintProfiles: it is true exactly when viewTabs contains
    /// PrintProfilesTab, and then the print list rows get no detail columns.
    /// </summary>
    private bool printCompactView;
    private ComboControl2 sliceFormatCombo;
    private Button2 exportFileNewButton;
    private Button2 exportFileCopyButton;
    private Button2 exportFileDeleteButton;
    private Button2 exportFileEditButton;
    private ComboControl2 deviceConnectorCombo;
    /// <summary>
    /// Restricted tabs. OnLoaded sends the view back to the build platform tab when the current tab
    /// is in this list and the machine is not the selected one. An empty list restricts nothing.
    /// </summary>
    private System.Collections.Generic.List<FCore.fui.Configuration.Panels.MachineViewTab> viewTabs;
    /// <summary>
    /// Compared with machine.Id through MachineSelectionKeys.IsSelected to decide whether
    /// restricted tabs may stay open.
    /// </summary>
    public string selectedMachineKey;
    private IFrameSettings headerFrame;
    private LabelControl headerLabel;
    private IFrameSettings generalFrame;
    private IOptionItem nameInput;
    private INamedColorItem lastUpdatedText;
    private Button2 versionHistoryButton;
    private Button2 moreInformationButton;
    private Button2 integrationGuideButton;
    private ColorBrush machineImageBrush;
    private IFrameSettings platformSizeFrame;
    private ColorBrush platformPreviewBrush;
    private LabelControl platformSizeLabel;
    private IFrameSettings platformSizeValuesFrame;
    private IFloatSettings platformWidthInput;
    private IFloatSettings platformDepthInput;
    private IFloatSettings platformHeightInput;
    private DecimalBox resolutionXInput;
    private DecimalBox resolutionYInput;
    private LabelControl platformFileLabel;
    private IFrameSettings platformFileFrame;
    private CheckBoxInput platformFileVisibleCheck;
    private CheckBoxInput platformFileTransparentCheck;
    private IOptionItem platformFileInput;
    private IColorTarget platformFileColor;
    private LabelControl originLabel;
    private IFrameSettings originFrame;
    private IFloatSettings originXInput;
    private IFloatSettings originYInput;
    private ColorBrush originFrontLeftButton;
    private ColorBrush originFrontRightButton;
    private ColorBrush originZeroButton;
    private ColorBrush originBackLeftButton;
    private ColorBrush originBackRightButton;
    private LabelControl deadZoneLabel;
    private IFrameSettings deadZoneFrame;
    private IFloatSettings deadZoneLeftInput;
    private IFloatSettings deadZoneRightInput;
    private IFloatSettings deadZoneFrontInput;
    private IFloatSettings deadZoneBackInput;
    private LabelControl buildPropertiesLabel;
    private IFrameSettings buildPropertiesFrame;
    private DecimalBox buildPropertiesDecimalInput;
    private IFloatSettings buildPropertiesFloatInput1;
    private IFloatSettings buildPropertiesFloatInput2;
    private IOptionItem buildPropertiesTextInput1;
    private IOptionItem buildPropertiesTextInput2;
    private IOptionItem buildPropertiesTextInput3;
    private MachineOption machineOption;
    private CheckBoxInput customLabelCheck;
    private IOptionItem customLabelInput;
    private LabelControl platformLabelsLabel;
    private IFrameSettings platformLabelsFrame;
    private CheckBoxInput platformLabelsCheck;
    private IOptionItem platformLabelInput1;
    private IOptionItem platformLabelInput2;
    private IOptionItem platformLabelInput3;
    private IOptionItem platformLabelInput4;
    private IListHolder<FCore.pelleria.SupportProfile> supportProfileList;
    private IFrameSettings supportProfilesFrame;
    private IListHolder<FCore.pelleria.PrintProfile> printProfileList;
    private IFrameSettings printProfilesFrame;
    private LabelControl lightMaskLabel;
    private IFrameSettings lightMaskFrame;
    private IFrameSettings lightMaskValuesFrame;
    private CheckBoxInput lightMaskEnabledCheck;
    private IOptionItem lightMaskPathInput;
    private Button2 lightMaskSelectButton;
    private Button2 lightMaskEditButton;
    private ColorBrush lightMaskPreviewBrush;
    private LabelControl coordinateCorrectionLabel;
    private IFrameSettings coordinateCorrectionFrame;
    private CheckBoxInput coordinateCorrectionCheck;
    private IOptionItem coordinateCorrectionXInput;
    private IOptionItem coordinateCorrectionYInput;
    private LabelControl inkjetTypeLabel;
    private IFrameSettings inkjetTypeFrame;
    private EnumSelector<FCore.pelleria.InkjetType> inkjetTypeSelector;
    private LabelControl circularLabel;
    private IFrameSettings circularFrame;
    private IFloatSettings circularRadiusInput;
    private CheckBoxInput circularCheck;
    private LabelControl inkjetHeadLabel;
    private IFrameSettings inkjetHeadFrame;
    private DecimalBox inkjetHeadDecimalInput1;
    private IFloatSettings inkjetHeadFloatInput;
    private DecimalBox inkjetHeadDecimalInput2;
    private LabelControl fixtureLabel;
    private IFrameSettings fixtureFrame;
    private CheckBoxInput fixtureEnabledCheck;
    private CheckBoxInput fixtureEarlyCheck;
    private IFloatSettings fixtureDistanceInput;
    private INamedColorItem fixtureDistancePixels;
    private EnumSelector<FCore.pelleria.InkjetSupportShape> fixtureShapeSelector;
    private IFloatSettings fixtureDotWidthInput;
    private INamedColorItem fixtureDotWidthPixels;
    private IFloatSettings fixtureDotSpacingInput;
    private INamedColorItem fixtureDotSpacingPixels;
    private DecimalBox fixtureDotCountInput;
    private DecimalBox fixtureLayerCountInput;
    private LabelControl inkjetOffsetLabel;
    private IFrameSettings inkjetOffsetFrame;
    private CheckBoxInput inkjetOffsetCheck1;
    private CheckBoxInput inkjetOffsetCheck2;
    private IFloatSettings inkjetOffsetInput1;
    private IFloatSettings inkjetOffsetInput2;
    private IFloatSettings inkjetOffsetInput3;
    private IFloatSettings inkjetOffsetInput4;
    private IFloatSettings inkjetOffsetInput5;
    private DecimalBox inkjetOffsetCountInput;
    private INamedColorItem inkjetOffsetPixels1;
    private INamedColorItem inkjetOffsetPixels2;
    private INamedColorItem inkjetOffsetPixels3;
    private INamedColorItem inkjetOffsetPixels4;
    private INamedColorItem inkjetOffsetPixels5;
    private LabelControl sliceOutputLabel;
    private IFrameSettings sliceOutputFrame;
    private DecimalBox sliceOutputInput1;
    private DecimalBox sliceOutputInput2;
    private DecimalBox sliceOutputInput3;
    private IDocumentStore sliceTabs;
    private LabelControl sliceFormatLabel;
    private IFrameSettings sliceFormatFrame;
    private IFrameSettings sliceFormatValuesFrame;
    /// <summary>
    /// Parallel to the items of sliceFormatCombo: the combo's selected index is an index into this
    /// list. Entry 0 is the fallback for an invalid index in GetSliceFormat and for an unknown
    /// format in SetSliceFormat, so the list must not be empty.
    /// </summary>
    private System.Collections.Generic.List<FCore.pelleria.SliceFormat> sliceFormats;
    private IOptionItem modelNameInput;
    private INamedColorItem modelNameHint;
    private IOptionItem sliceExtraInput;
    private CheckBoxInput mirrorXCheck;
    private CheckBoxInput mirrorYCheck;
    private ColorBrush slicePreviewBrush;
    private INamedColorItem outputFolderText;
    private INamedColorItem outputFileText;
    private LabelControl gcodeLabel;
    private IFrameSettings gcodeFrame;
    private IOptionItem gcodeFileNameInput;
    private CheckBoxInput modelNameEnabledCheck;
    private Button2 gcodeEditButton;
    private LabelControl otherFilesLabel;
    private IFrameSettings otherFilesFrame;
    private CheckBoxInput fileNameEnabledCheck;
    private CheckBoxInput otherFilesCheck;
    private IOptionItem fileNameInput;
    private LabelControl exportFilesLabel;
    private IFrameSettings exportFilesFrame;
    private IListHolder<FCore.pelleria.MachineExportFile> exportFileList;
    private IDocumentStore workflowTabs;
    private LabelControl deviceConnectorLabel;
    private IFrameSettings deviceConnectorFrame;
    private IOptionItem deviceConnectorInput;
    private CheckBoxInput deviceConnectorCheck1;
    private CheckBoxInput deviceConnectorCheck2;
    /// <summary>
    /// Parallel to the items of deviceConnectorCombo in the same way sliceFormats is to the slice
    /// combo. Entry 0 is the fallback in both GetDeviceConnectorType and SetDeviceConnectorType.
    /// </summary>
    private System.Collections.Generic.List<FCore.pelleria.FDeviceConnectorType> deviceConnectorTypes;
    private INamedColorItem portLabel1;
    private INamedColorItem portLabel2;
    private INamedColorItem portLabel3;
    private INamedColorItem portLabel4;
    private IOptionItem portInput1;
    private IOptionItem portInput2;
    private IOptionItem portInput3;
    private IOptionItem portInput4;
    private LabelControl externalProgramLabel;
    private IFrameSettings externalProgramFrame;
    private CheckBoxInput externalProgramCheck1;
    private CheckBoxInput externalProgramCheck2;
    private IOptionItem externalProgramInput1;
    private IOptionItem externalProgramInput2;
    private IOptionItem externalProgramInput3;
    private LabelControl stlLinkLabel;
    private IFrameSettings stlLinkFrame;
    private IOptionItem stlLinkIconInput;
    private EnumSelector<FCore.pelleria.StlLinkTyp> stlLinkTypeSelector;
    private Button2 stlLinkIconButton;
    private ColorBrush stlLinkIconBrush;
    private LabelControl udpUploadLabel;
    private IFrameSettings udpUploadFrame;
    private CheckBoxInput udpUploadCheck;
    private IOptionItem udpUploadInput;
    private LabelControl httpUploadLabel;
    private IFrameSettings httpUploadFrame;
    private CheckBoxInput httpUploadCheck;
    private IOptionItem httpUploadInput1;
    private IOptionItem httpUploadInput2;
    private IOptionItem httpUploadInput3;
    private LabelControl folderUploadLabel;
    private IFrameSettings folderUploadFrame;
    private CheckBoxInput folderUploadCheck;
    private DecimalBox folderUploadInput1;
    private DecimalBox folderUploadInput2;
    private LabelControl remarksLabel;
    private IFrameSettings remarksFrame;
    private IOptionItem remarksInput;
    private IDocumentStore tabs;
    private IFrameSettings buildPlatformPage;
    private IFrameSettings propertiesPage;
    private IFrameSettings supportProfilesPage;
    private IFrameSettings printProfilesPage;
    private IFrameSettings calibrationPage;
    private IFrameSettings inkjetPage;
    private IFrameSettings sliceSetupPage;
    private IFrameSettings workFlowPage;
    private IFrameSettings userRemarksPage;
    /// <summary>
    /// Pixel size passed to Machine.RenderImage for the large machine picture. It is used on load,
    /// on every resize of the brush, and for the highlighted version shown on a secondary click.
    /// </summary>
    private static readonly int ImageSize = 100;
    /// <summary>
    /// Pixel size of the preview bitmaps rendered for each row of the support and print profile
    /// lists.
    /// </summary>
    private static readonly int PreviewImageSize = 60;
    /// <summary>
    /// Builds the remarks page. The frame gets one column value of 100, then a localized caption
    /// and the remarks input. It is then placed inside remarksLabel, and that label is added to
    /// userRemarksPage.
    /// </summary>
    private void BuildUserRemarksLayout()
    {
remarksInput.SetFlag(true);
remarksFrame.SetValues(new float[]{100f});
remarksFrame.ApplyValues(new object[]{LocalizedStrings.ResourceText0942()});
remarksFrame.ApplyValues(new object[]{remarksInput});
remarksLabel.SetContent(remarksFrame);
userRemarksPage.ApplyValues(new object[]{remarksLabel});
    }
    /// <summary>
    /// Builds the whole layout once. The page column values are set first: the build platform page
    /// gets two values, 60 and 40, and every other page gets a single 100. Next, every page is
    /// filled by its Build...Layout method. Last, the pages are registered as tabs and the header
    /// and tab control are added to the resource.
    /// </summary>
    public override void OnActivate()
    {
buildPlatformPage.SetValues(new float[]{60f, 40f});
propertiesPage.SetValues(new float[]{100f});
supportProfilesPage.SetValues(new float[]{100f});
printProfilesPage.SetValues(new float[]{100f});
calibrationPage.SetValues(new float[]{100f});
inkjetPage.SetValues(new float[]{100f});
sliceSetupPage.SetValues(new float[]{100f});
workFlowPage.SetValues(new float[]{100f});
userRemarksPage.SetValues(new float[]{100f});
// The builders run before SaveNode, so each page already holds its content when it is handed to
// the tab control.
BuildPlatformSizeLayout();
BuildPlatformOriginLayout();
BuildPropertiesLayout();
BuildSupportProfilesLayout();
BuildPrintProfilesLayout();
BuildCalibrationLayout();
BuildInkjetLayout();
BuildSliceSetupLayout();
BuildWorkFlowLayout();
BuildUserRemarksLayout();
tabs.SetSize(850);
// Each tab's key is the MachineViewTab member name as a string. OnTabsChanged and OnLoaded turn
// tabs.GetPath() back into the enum with Enum.Parse, which throws for any path that is not a
// member name, so any added tab must follow the same key scheme.
tabs.SaveNode(FCore.fui.Configuration.Panels.MachineViewTab.BuildPlatformTab.ToString(), LocalizedStrings.BuildPlatformText(), buildPlatformPage, false, null);
tabs.SaveNode(FCore.fui.Configuration.Panels.MachineViewTab.PropertiesTab.ToString(), LocalizedStrings.LocalizedText1292(), propertiesPage, true, null);
tabs.SaveNode(FCore.fui.Configuration.Panels.MachineViewTab.SupportProfilesTab.ToString(), LocalizedStrings.LocalizedText2493(), supportProfilesPage, false, null);
tabs.SaveNode(FCore.fui.Configuration.Panels.MachineViewTab.PrintProfilesTab.ToString(), LocalizedStrings.LocalizedText1192(), printProfilesPage, false, null);
tabs.SaveNode(FCore.fui.Configuration.Panels.MachineViewTab.MachineCalibrationTab.ToString(), LocalizedStrings.LocalizedText037(), calibrationPage, false, null);
tabs.SaveNode(FCore.fui.Configuration.Panels.MachineViewTab.InkjetTab.ToString(), LocalizedStrings.ResourceText173(), inkjetPage, false, null);
tabs.SaveNode(FCore.fui.Configuration.Panels.MachineViewTab.SliceSetupTab.ToString(), LocalizedStrings.LocalizedText1283(), sliceSetupPage, false, null);
tabs.SaveNode(FCore.fui.Configuration.Panels.MachineViewTab.WorkFlowTab.ToString(), LocalizedStrings.ResourceText1452(), workFlowPage, true, null);
tabs.SaveNode(FCore.fui.Configuration.Panels.MachineViewTab.UserRemarksTab.ToString(), LocalizedStrings.ResourceText0932(), userRemarksPage, false, null);
// Only the header label and the tab control are added to the resource; every other control reaches
// it through the pages nested inside the tabs.
GetResource().AddItems(new IPersistable[]{headerLabel, tabs});
    }
    /// <summary>
    /// Runs when the user changes tabs. It first lets OnLoaded enforce the viewTabs restriction,
    /// then rebuilds the profile list that belongs to the tab now shown.
    /// </summary>
    private void OnTabsChanged(object sender, System.EventArgs e)
    {
// The guard stops re-entry from the SetPath call inside OnLoaded, which would otherwise bring
// control back here and call OnLoaded again.
if (isSwitchingTab)
{
return;
}
// OnLoaded runs before the path is read below, so a restricted tab has already been swapped for
// the build platform tab and the wrong list is not refreshed.
OnLoaded();
FCore.fui.Configuration.Panels.MachineViewTab tab = System.Enum.Parse<FCore.fui.Configuration.Panels.MachineViewTab>(tabs.GetPath());
// The print and support lists are rebuilt on entry to their tabs, so they show the machine's
// current profile lists, including profiles added while another tab was shown.
if (tab == FCore.fui.Configuration.Panels.MachineViewTab.PrintProfilesTab)
{
RefreshPrintProfiles();
}
if (tab == FCore.fui.Configuration.Panels.MachineViewTab.SupportProfilesTab)
{
RefreshSupportProfiles();
}
    }
    /// <summary>
    /// Enforces the viewTabs restriction. If the tab now shown is listed in viewTabs and this
    /// machine is not the selected one, the path is set to the build platform tab. isSwitchingTab
    /// brackets the check so that a change event raised by SetPath is ignored by OnTabsChanged.
    /// </summary>
    public override void OnLoaded()
    {
isSwitchingTab = true;
// Enum.Parse throws if the current path is not a MachineViewTab name; the keys registered in
// OnActivate are all such names.
FCore.fui.Configuration.Panels.MachineViewTab currentTab = System.Enum.Parse<FCore.fui.Configuration.Panels.MachineViewTab>(tabs.GetPath());
if (viewTabs.Count > 0)
{
if (viewTabs.Contains(currentTab) && !IsSelectedMachine())
{
tabs.SetPath(FCore.fui.Configuration.Panels.MachineViewTab.BuildPlatformTab.ToString());
}
}
isSwitchingTab = false;
    }
    /// <summary>
    /// True when MachineSelectionKeys reports this machine's Id as selected under
    /// selectedMachineKey. OnLoaded uses it to decide whether restricted tabs may stay open.
    /// </summary>
    public bool IsSelectedMachine()
    {
return MachineSelectionKeys.IsSelected(selectedMachineKey, machine.Id);
    }
    /// <summary>
    /// Prepares the panel for the machine loaded into it. Each Setup method attaches handlers and
    /// sets section visibility from the machine's Section flags, and LoadPropertyValues then fills
    /// the controls. Any change events this raises are ignored, because isInitialized is still
    /// false. The slice format and connector type are set separately, because their combos hold an
    /// index into a list rather than the value.
    /// </summary>
    public override void OnDeactivate()
    {
SetupMachineInfo();
SetupBuildPlatform();
SetupBuildProperties();
SetupSupportProfiles();
SetupPrintProfiles();
SetupCalibration();
SetupInkjet();
SetupSliceSetup();
SetupWorkFlow();
// IsReady reverses this step with ApplyPropertyValues on the same resource, so each control loaded
// here is written back to the machine.
EnumHelper.LoadPropertyValues(machine, GetResource());
SetSliceFormat(machine.SliceFormatId);
SetDeviceConnectorType(machine.DeviceConnectorType);
// Choices by machine type: DLP and DLPSLA show the light mask section only when SectionLightMask
// is set, and SLA and DLPSLA show coordinate correction only when SectionSlaCoordinateCorrection
// is set. SLA also hides both resolution inputs. Inkjet calls Open with the calibration tab key
// and the other three types with the inkjet tab key. Any other type leaves these controls as they
// were.
if (machine.Type == FCore.pelleria.MachineType.DLP)
{
lightMaskLabel.SetVisible(machine.SectionLightMask);
coordinateCorrectionLabel.SetVisible(false);
tabs.Open(FCore.fui.Configuration.Panels.MachineViewTab.InkjetTab.ToString());
}
else if (machine.Type == FCore.pelleria.MachineType.SLA)
{
lightMaskLabel.SetVisible(false);
coordinateCorrectionLabel.SetVisible(machine.SectionSlaCoordinateCorrection);
resolutionXInput.SetVisible(false);
resolutionYInput.SetVisible(false);
tabs.Open(FCore.fui.Configuration.Panels.MachineViewTab.InkjetTab.ToString());
}
else if (machine.Type == FCore.pelleria.MachineType.Inkjet)
{
lightMaskLabel.SetVisible(false);
coordinateCorrectionLabel.SetVisible(false);
tabs.Open(FCore.fui.Configuration.Panels.MachineViewTab.MachineCalibrationTab.ToString());
}
else if (machine.Type == FCore.pelleria.MachineType.DLPSLA)
{
lightMaskLabel.SetVisible(machine.SectionLightMask);
coordinateCorrectionLabel.SetVisible(machine.SectionSlaCoordinateCorrection);
tabs.Open(FCore.fui.Configuration.Panels.MachineViewTab.InkjetTab.ToString());
}
// Each check below calls Open for a tab whose sections are all switched off. For example, a
// machine with platform size, dead zone, origin and 3D file all off gets the build platform tab
// key.
if ((!machine.SectionPlatformSize) && (!machine.SectionDeadZone) && (!machine.SectionPrinterOrigin) && (!machine.SectionPlatform3DFile))
{
tabs.Open(FCore.fui.Configuration.Panels.MachineViewTab.BuildPlatformTab.ToString());
}
if ((!machine.SectionPlatformLabels) && (!machine.SectionBuildProperties))
{
tabs.Open(FCore.fui.Configuration.Panels.MachineViewTab.PropertiesTab.ToString());
}
if ((!machine.SectionLightMask) && (!machine.SectionSlaCoordinateCorrection))
{
tabs.Open(FCore.fui.Configuration.Panels.MachineViewTab.MachineCalibrationTab.ToString());
}
if ((!machine.SectionSliceSetup) && (!machine.SectionGCode) && (!machine.SectionOtherFilesOutput) && (!machine.SectionZipOutput))
{
tabs.Open(FCore.fui.Configuration.Panels.MachineViewTab.SliceSetupTab.ToString());
}
if ((!machine.SectionDeviceConnector) && (!machine.SectionStlLinkExport) && (!machine.SectionExternalProgram) && (!machine.SectionUdpUpload) && (!machine.SectionHttpUpload) && (!machine.SectionNanoDLP))
{
tabs.Open(FCore.fui.Configuration.Panels.MachineViewTab.WorkFlowTab.ToString());
}
// The flag is set only after every control holds the machine's values. The first OnKeyChanged call
// then draws both previews and applies every enabled and visible state once, from a consistent set
// of values.
isInitialized = true;
OnKeyChanged(null);
// The tab handler is attached after the Open calls above, so those calls cannot trigger
// OnTabsChanged.
tabs.AddChanged(OnTabsChanged);
// Each message carries a machine id, and its handler refreshes only when that id equals this
// machine's. OnRefresh unsubscribes both handlers.
MessageBus.GetInstance().Subscribe<ProductIdentity>(OnPrintProfilesChanged, default(System.Guid));
MessageBus.GetInstance().Subscribe<SessionIdHolder>(OnSupportProfilesChanged, default(System.Guid));
    }
    /// <summary>
    /// Writes the controls back into the machine. Generic properties go through
    /// ApplyPropertyValues, then the slice format and connector type go through the index lookups,
    /// which fall back to the first list entry when the combo index is invalid. The result is false
    /// on every path.
    /// </summary>
    public override bool IsReady()
    {
EnumHelper.ApplyPropertyValues(machine, GetResource());
machine.SliceFormatId = GetSliceFormat();
machine.DeviceConnectorType = GetDeviceConnectorType();
return false;
    }
    /// <summary>
    /// The central refresh that almost every handler calls. It recomputes previews, enabled and
    /// visible states, pixel readouts, output name hints, the STL link icon and the port slots from
    /// the live control values rather than from the machine, so edits show before IsReady writes
    /// them back. It does nothing before OnDeactivate has finished.
    /// </summary>
    public override void OnKeyChanged(string key = null)
    {
if (!isInitialized)
{
return;
}
// A non-empty key selects the tab with that path. Every call in this class passes null, so this
// branch runs only for outside callers.
if (!string.IsNullOrEmpty(key))
{
tabs.SetPath(key);
}
// The remove button is active only while a platform file name is shown.
platformFileRemoveButton.SetActive(!string.IsNullOrEmpty(platformFileInput.GetTitle()));
// The platform preview is rendered from the current input values (mirroring, size, resolution,
// dead zones, origin and machine type), so changes to any of them show at once.
platformPreviewBrush.SetImage(FCore.pelleria.Machine.RenderBucketSlice(250, mirrorXCheck.GetValue(), mirrorYCheck.GetValue(), platformWidthInput.GetWidth(), platformDepthInput.GetWidth(), resolutionXInput.GetValue(), resolutionYInput.GetValue(), machine.SectionDeadZone, deadZoneLeftInput.GetWidth(), deadZoneRightInput.GetWidth(), deadZoneFrontInput.GetWidth(), deadZoneBackInput.GetWidth(), originXInput.GetWidth(), originYInput.GetWidth(), (int)machine.Type, false, false, 332f));
// The four platform label inputs follow the platform labels check box, and the custom label and
// coordinate correction inputs follow their own check boxes below.
platformLabelInput1.SetActive(platformLabelsCheck.GetValue());
platformLabelInput2.SetActive(platformLabelsCheck.GetValue());
platformLabelInput3.SetActive(platformLabelsCheck.GetValue());
platformLabelInput4.SetActive(platformLabelsCheck.GetValue());
customLabelInput.SetActive(customLabelCheck.GetValue());
coordinateCorrectionXInput.SetActive(coordinateCorrectionCheck.GetValue());
coordinateCorrectionYInput.SetActive(coordinateCorrectionCheck.GetValue());
// When the stored path is empty or the file is missing, SetImage is not called, so the brush keeps
// whatever preview it had.
if (!string.IsNullOrEmpty(machine.LightMaskCustomPath) && System.IO.File.Exists(machine.LightMaskCustomPath))
{
using (SkiaSharp.SKBitmap lightMask = SkiaSharp.SKBitmap.Decode(machine.LightMaskCustomPath))
{
// The decoded bitmap is disposed when the using block ends, so a copy is handed to the brush. If
// Decode returns null for an unreadable file, the null-conditional passes null to SetImage.
SkiaSharp.SKBitmap lightMaskCopy = lightMask?.Copy();
lightMaskPreviewBrush.SetImage(lightMaskCopy);
}
}
// The circular section is shown only while the inkjet type selector is set to Circular.
circularLabel.SetVisible(inkjetTypeSelector.GetSelectedValue() == FCore.pelleria.InkjetType.Circular);
// Converts millimetre-style inputs to whole pixels for inkjet machines. The pixel size is platform
// extent divided by resolution, and the quotient is truncated by the int cast. For example, a
// width of 120 at resolution 1200 gives a pixel size of 0.1, and a distance of 0.55 gives 5.5,
// which is shown as 5.
if (machine.Type == FCore.pelleria.MachineType.Inkjet)
{
float pixelSizeX = platformWidthInput.GetWidth() / resolutionXInput.GetValue();
float pixelSizeY = platformDepthInput.GetWidth() / resolutionYInput.GetValue();
int pixels = (int)(fixtureDistanceInput.GetWidth() / pixelSizeX);
fixtureDistancePixels.SetTitle(pixels.ToString() + EncodedStringTable.LookupString(-2032607807));
pixels = (int)(fixtureDotWidthInput.GetWidth() / pixelSizeX);
fixtureDotWidthPixels.SetTitle(pixels.ToString() + EncodedStringTable.LookupString(-2032607807));
pixels = (int)(fixtureDotSpacingInput.GetWidth() / pixelSizeX);
fixtureDotSpacingPixels.SetTitle(pixels.ToString() + EncodedStringTable.LookupString(-2032607807));
pixels = (int)(inkjetOffsetInput1.GetWidth() / pixelSizeX);
inkjetOffsetPixels1.SetTitle(pixels.ToString() + EncodedStringTable.LookupString(-2032607807));
pixels = (int)(inkjetOffsetInput2.GetWidth() / pixelSizeX);
inkjetOffsetPixels2.SetTitle(pixels.ToString() + EncodedStringTable.LookupString(-2032607807));
pixels = (int)(inkjetOffsetInput3.GetWidth() / pixelSizeX);
inkjetOffsetPixels3.SetTitle(pixels.ToString() + EncodedStringTable.LookupString(-2032607807));
pixels = (int)(inkjetOffsetInput4.GetWidth() / pixelSizeX);
inkjetOffsetPixels4.SetTitle(pixels.ToString() + EncodedStringTable.LookupString(-2032607807));
// The fifth offset is divided by the Y pixel size, which comes from depth and Y resolution; the
// fixture values and the first four offsets use the X pixel size.
pixels = (int)(inkjetOffsetInput5.GetWidth() / pixelSizeY);
inkjetOffsetPixels5.SetTitle(pixels.ToString() + EncodedStringTable.LookupString(-2032607807));
}
// With the fixture enabled, distance, shape, layer count and the early check are active, while dot
// width, spacing and count are active only when a shape other than None is selected. With it
// disabled, all seven are inactive.
if (fixtureEnabledCheck.GetValue())
{
fixtureEarlyCheck.SetActive(true);
fixtureDistanceInput.SetActive(true);
fixtureShapeSelector.SetActive(true);
bool isShaped = fixtureShapeSelector.GetSelectedValue() != FCore.pelleria.InkjetSupportShape.None;
fixtureDotWidthInput.SetActive(isShaped);
fixtureDotSpacingInput.SetActive(isShaped);
fixtureDotCountInput.SetActive(isShaped);
fixtureLayerCountInput.SetActive(true);
}
else
{
fixtureEarlyCheck.SetActive(false);
fixtureDistanceInput.SetActive(false);
fixtureShapeSelector.SetActive(false);
fixtureDotWidthInput.SetActive(false);
fixtureDotSpacingInput.SetActive(false);
fixtureDotCountInput.SetActive(false);
fixtureLayerCountInput.SetActive(false);
}
// The offset section needs the early check ticked and active, with the fixture enabled. The branch
// above makes the early check active exactly when the fixture is enabled, so the three conditions
// agree with one another.
inkjetOffsetLabel.SetActive((fixtureEarlyCheck.GetValue() && fixtureEarlyCheck.IsActive() && fixtureEnabledCheck.GetValue()));
// The slice tab preview uses the same live inputs as the platform preview, with different size
// arguments and the first of the two trailing booleans set to true.
slicePreviewBrush.SetImage(FCore.pelleria.Machine.RenderBucketSlice(189, mirrorXCheck.GetValue(), mirrorYCheck.GetValue(), platformWidthInput.GetWidth(), platformDepthInput.GetWidth(), resolutionXInput.GetValue(), resolutionYInput.GetValue(), machine.SectionDeadZone, deadZoneLeftInput.GetWidth(), deadZoneRightInput.GetWidth(), deadZoneFrontInput.GetWidth(), deadZoneBackInput.GetWidth(), originXInput.GetWidth(), originYInput.GetWidth(), (int)machine.Type, true, false, 133f));
// The G-code name field shows a localized caption joined with the machine's stored G-code file
// name, not with a control value, so it changes only after the G-code editor or a slice format
// preset updates the machine.
gcodeFileNameInput.SetTitle(LocalizedStrings.LocalizedText2032484851() + EncodedStringTable.LookupString(-2032513939) + machine.GcodeFilename);
// Output name hints are updated only while GetIsEnabled is true. A single-file format hides the
// model name fields and shows the name as an output file, and any other format shows the model
// name fields and the name as an output folder.
if (GetIsEnabled())
{
if (ExporterBase.IsSingleFileFormat(GetSliceFormat()))
{
modelNameInput.SetVisible(false);
modelNameHint.SetVisible(false);
outputFolderText.SetTitle(string.Empty);
outputFileText.SetTitle(EncodedStringTable.LookupString(-2032509585) + GetOutputFileName(GetSliceFormat(), fileNameInput.GetTitle()));
}
else
{
modelNameInput.SetVisible(true);
modelNameHint.SetVisible(true);
outputFolderText.SetTitle(EncodedStringTable.LookupString(-2032509585) + GetOutputFileName(GetSliceFormat(), fileNameInput.GetTitle()));
outputFileText.SetTitle(string.Empty);
}
}
// The icon is cleared first, so an empty path, a missing file, a null bitmap or an exception all
// end with no icon rather than a stale one.
stlLinkIconBrush.SetImage(null);
try
{
if (!string.IsNullOrEmpty(stlLinkIconInput.GetTitle()) && System.IO.File.Exists(stlLinkIconInput.GetTitle()))
{
SkiaSharp.SKBitmap icon = AppStartup.GetCommandRouter().LoadBitmap(stlLinkIconInput.GetTitle());
if (icon != null)
{
// The loaded icon is scaled to 16 by 16 before it is shown, whatever size the file has.
stlLinkIconBrush.SetImage(DrawingHelpers.ResizeBitmap(icon, 16, 16));
}
}
}
catch (System.Exception)
{
stlLinkIconBrush.SetImage(null);
}
// At most four ports are shown, one per slot, in the order GetAvailablePorts returns them. For
// example, two ports show slots one and two and hide three and four, and a fifth port has no slot.
// When Create returns null, the slots keep their previous state.
DeviceConnector connector = DeviceConnector.Create(GetDeviceConnectorType());
if (connector != null)
{
System.Collections.Generic.List<string> ports = connector.GetAvailablePorts();
if (ports.Count > 0)
{
portLabel1.SetVisible(true);
portInput1.SetVisible(true);
portLabel1.SetTitle(ports[0]);
}
else
{
portLabel1.SetVisible(false);
portInput1.SetVisible(false);
}
if (ports.Count > 1)
{
portLabel2.SetVisible(true);
portInput2.SetVisible(true);
portLabel2.SetTitle(ports[1]);
}
else
{
portLabel2.SetVisible(false);
portInput2.SetVisible(false);
}
if (ports.Count > 2)
{
portLabel3.SetVisible(true);
portInput3.SetVisible(true);
portLabel3.SetTitle(ports[2]);
}
else
{
portLabel3.SetVisible(false);
portInput3.SetVisible(false);
}
if (ports.Count > 3)
{
portLabel4.SetVisible(true);
portInput4.SetVisible(true);
portLabel4.SetTitle(ports[3]);
}
else
{
portLabel4.SetVisible(false);
portInput4.SetVisible(false);
}
}
    }
    /// <summary>
    /// Shows the info buttons only when the machine has the matching text or link, fills the
    /// last-updated text, draws the machine image and attaches the handlers for this header area.
    /// LastUpdated is formatted with ToString and so follows the current culture.
    /// </summary>
    private void SetupMachineInfo()
    {
versionHistoryButton.SetVisible(!string.IsNullOrEmpty(machine.VersionHistory));
integrationGuideButton.SetVisible(!string.IsNullOrEmpty(machine.IntegrationGuide));
moreInformationButton.SetVisible(!string.IsNullOrEmpty(machine.MoreInformationUrl));
lastUpdatedText.SetTitle(machine.LastUpdated.ToString());
RefreshMachineImage(false);
moreInformationButton.AddClick(OnMoreInformationClick);
integrationGuideButton.AddClick(OnIntegrationGuideClick);
// The version history dialog is 600 by 400 and shows the machine's VersionHistory text. The
// emptiness test is repeated inside the handler because the button's visibility was set only once,
// when the panel was loaded.
versionHistoryButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>
{
if (!string.IsNullOrEmpty(machine.VersionHistory))
{
new ProgressPanel(600, 400, LocalizedStrings.ResourceText1072(), machine.VersionHistory, null).ShowDialog();
}
}));
machineImageBrush.AddClick(OnMachineImageClick);
nameInput.AddClicked(OnNameChanged);
machineImageBrush.AddSecondaryClick(OnMachineImageAltClick);
// The image is re-rendered unhighlighted on every size change, so a highlight from a secondary
// click lasts only until the next resize.
machineImageBrush.AddSizeChanged(new System.EventHandler((object sender, System.EventArgs e) => { RefreshMachineImage(false); }));
    }
    /// <summary>
    /// Renders the machine image at ImageSize. The highlighted flag is true only from the secondary
    /// click handler.
    /// </summary>
    private void RefreshMachineImage(bool highlighted)
    {
machineImageBrush.SetImage(machine.RenderImage(ImageSize, highlighted, false));
    }
    /// <summary>
    /// Attaches the origin corner buttons, the geometry inputs and the platform file buttons, then
    /// shows the dead zone, origin and 3D file sections according to the machine's flags. The
    /// platform size section is shown for every machine.
    /// </summary>
    private void SetupBuildPlatform()
    {
originFrontLeftButton.AddClick(OnOriginFrontLeftClick);
originFrontRightButton.AddClick(OnOriginFrontRightClick);
originBackLeftButton.AddClick(OnOriginBackLeftClick);
// The origin corner buttons place the origin at half the platform extent. With width 120 and depth
// 80, back right gives (60, 40), front left (-60, -40), front right (60, -40) and back left (-60,
// 40), and the zero button gives (0, 0).
originBackRightButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>
{
originXInput.SetWidth(platformWidthInput.GetWidth() / 2f);
originYInput.SetWidth(platformDepthInput.GetWidth() / 2f);
OnKeyChanged(null);
}));
originZeroButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>
{
originXInput.SetWidth(0f);
originYInput.SetWidth(0f);
OnKeyChanged(null);
}));
// Every geometry input ends in OnKeyChanged, so both previews and the inkjet pixel readouts follow
// each edit.
platformWidthInput.AddChanged(OnPlatformWidthChanged);
platformDepthInput.AddChanged(OnPlatformDepthChanged);
platformHeightInput.AddChanged(OnPlatformHeightChanged);
resolutionXInput.AddChanged(OnResolutionXChanged);
resolutionYInput.AddChanged(OnResolutionYChanged);
deadZoneRightInput.AddChanged(new System.EventHandler((object sender, System.EventArgs e) => { OnKeyChanged(null); }));
deadZoneLeftInput.AddChanged(OnDeadZoneLeftChanged);
deadZoneBackInput.AddChanged(OnDeadZoneBackChanged);
deadZoneFrontInput.AddChanged(OnDeadZoneFrontChanged);
deadZoneLabel.SetVisible(machine.SectionDeadZone);
originLabel.SetVisible(machine.SectionPrinterOrigin);
platformSizeLabel.SetVisible(true);
platformFileLabel.SetVisible(machine.SectionPlatform3DFile);
// The select and browse buttons both run SelectPlatformFile.
platformFileSelectButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) => { SelectPlatformFile(); }));
platformFileBrowseButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) => { SelectPlatformFile(); }));
platformFileCreateButton.AddClick(OnPlatformFileCreateClick);
platformFileRemoveButton.AddClick(OnPlatformFileRemoveClick);
platformFileColor.AddColorChanged(OnPlatformFileColorChanged);
    }
    /// <summary>
    /// Lets the user pick a 3D platform file and copies it into the machine's platform file
    /// location. The copy overwrites an existing file once the user agrees. On success the file is
    /// made visible, and its cached thumbnails are dropped so it renders again.
    /// </summary>
    private void SelectPlatformFile()
    {
string fileName = default;
using (DialogBase dialog = AppStartup.dialogFactory.CreateOpenFileDialog())
{
if (dialog.ShowDialog(AppStartup.GetDeviceLinks(), true, false, LocalizedStrings.PlatformFileText(), -1))
{
fileName = dialog.GetFileName();
// Only the file name part is stored on the machine. The copy target is then read from
// GetPlatformStlPath, after the new name has been stored.
machine.PlatformStlFileName = System.IO.Path.GetFileName(fileName);
platformFileInput.SetTitle(machine.PlatformStlFileName);
try
{
// The name is stored and shown before this question, so if the user declines it stays changed; the
// method returns here, which skips the final OnKeyChanged.
if (System.IO.File.Exists(machine.GetPlatformStlPath()) && !AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.FileExistsText() + EncodedStringTable.LookupString(-2032513910), LocalizedStrings.LocalizedText2032484406(), MessageButtons.YesNo))
{
return;
}
// The final true lets File.Copy overwrite the target, which the user has just agreed to.
System.IO.File.Copy(fileName, machine.GetPlatformStlPath(), true);
// The cached thumbnail for this name is dropped, in the scene's cache and the window's, so the new file is rendered again.
SceneState.RemoveThumbnail(platformFileInput.GetTitle());
AppSettings.RemovePreviewModel(platformFileInput.GetTitle());
// The visible check is ticked only after the copy and cache removal succeed. Any exception is
// logged, and the method still reaches OnKeyChanged.
platformFileVisibleCheck.SetValue(true);
}
catch (System.Exception ex)
{
AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032499183() + System.Environment.NewLine + ex.Message);
}
}
}
OnKeyChanged(null);
    }
    /// <summary>
    /// Shows the build properties and platform labels sections according to the machine's flags,
    /// and attaches their check boxes so that OnKeyChanged enables or disables the dependent
    /// inputs.
    /// </summary>
    private void SetupBuildProperties()
    {
buildPropertiesLabel.SetVisible(machine.SectionBuildProperties);
platformLabelsLabel.SetVisible(machine.SectionPlatformLabels);
platformLabelsCheck.AddCheckedChanged(new System.EventHandler((object sender, System.EventArgs e) => { OnKeyChanged(null); }));
customLabelCheck.AddCheckedChanged(OnCustomLabelChanged);
    }
    /// <summary>
    /// Shows each support profile button only if its command is allowed, attaches the list and
    /// button handlers, and fills the list. Whether a visible button is active is decided later by
    /// UpdateSupportProfileButtons.
    /// </summary>
    private void SetupSupportProfiles()
    {
supportNewButton.SetVisible(supportProfileCommands.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.Create));
supportCopyButton.SetVisible(supportProfileCommands.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.Copy));
supportExportButton.SetVisible(supportProfileCommands.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.Export));
supportImportButton.SetVisible(supportProfileCommands.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.Import));
supportCopyToMachineButton.SetVisible(supportProfileCommands.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.CopyToOtherMachine));
supportDeleteButton.SetVisible(supportProfileCommands.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.Delete));
supportDefaultButton.SetVisible(supportProfileCommands.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.Default));
supportEditButton.SetVisible(supportProfileCommands.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.Edit));
supportProfileList.AddStarted(OnSupportProfileSelectionChanged);
// Expanding a row opens the editor only when exactly one profile is selected; ShowSupportProfile
// then ignores locked profiles.
supportProfileList.AddExpanded(new System.EventHandler((object sender, System.EventArgs e) =>  { if (supportProfileList.GetList().Count == 1) ShowSupportProfile(supportProfileList.GetList()[0], false); } ));
// After the list reports stopped, it is rebuilt, but only while GetIsEnabled is true.
supportProfileList.AddStopped(new System.EventHandler((object sender, System.EventArgs e) =>  { if (GetIsEnabled()) RefreshSupportProfiles(); } ));
supportNewButton.AddClick(OnSupportNewClick);
supportCopyButton.AddClick(OnSupportCopyClick);
supportDeleteButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>  
{
// Deletes every selected profile after confirmation and raises SupportProfileDeleted for each one.
// The code also notes whether any of them was the scene's current support profile.
if ((supportProfileList.GetList().Count > 0) && AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.DeleteQuestionText(), LocalizedStrings.DeleteTitleText()))
{
FCore.pelleria.SupportProfile profile = null;
bool wasCurrent = false;
foreach (FCore.pelleria.SupportProfile selected in supportProfileList.GetList())
{
profile = selected;
machine.supportprofiles.Remove(profile);
if (SceneState.GetSupportProfile() == profile)
{
wasCurrent = true;
}
ColorPalette.SupportProfileDeleted?.Invoke(profile);
}
RefreshSupportProfiles();
if (wasCurrent)
{
// If the current profile was deleted, the first profile of the scene's machine becomes current.
// First throws on an empty list; the delete button is active only while some of this machine's
// profiles stay unselected.
SceneState.SelectSupportProfile(System.Linq.Enumerable.First(SceneState.GetMachine().supportprofiles).SId);
}
}
 } ));
supportEditButton.AddClick(OnSupportEditClick);
supportDefaultButton.AddClick(OnSupportDefaultClick);
supportExportButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>  
{
// No selection shows an information message, one selection asks for a file name, and two or more
// ask for a folder and write one file per profile.
if (supportProfileList.GetList().Count == 0)
{
AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText0652());
}
else if (supportProfileList.GetList().Count == 1)
{
FCore.pelleria.SupportProfile profile = System.Linq.Enumerable.First(supportProfileList.GetList());
using (IReportWriter saveDialog = AppStartup.dialogFactory.CreateSaveFileDialog())
{
saveDialog.WriteEntries(new System.Collections.Generic.List<TemplateEntry>() { new TemplateEntry(EncodedStringTable.LookupString(-2032662590), EncodedStringTable.LookupString(-2032639069)) }, false);
// The suggested file name is the profile's safe file name plus an extension from the string table.
// An error in this single-file path is not caught here.
saveDialog.SetName(profile.GetSafeFileName() + EncodedStringTable.LookupString(-2032516930));
if (saveDialog.IsOpen())
{
profile.SaveToFile(saveDialog.GetName());
}
}
}
else if (supportProfileList.GetList().Count > 1)
{
using (ConfigurationSession folderDialog = AppStartup.dialogFactory.CreateFolderDialog())
{
if (folderDialog.ShowDialog())
{
foreach (FCore.pelleria.SupportProfile profile in supportProfileList.GetList())
{
try
{
// Each profile is written to the chosen folder under its safe file name. A failure is logged with
// its message, and the remaining profiles are still written.
profile.SaveToFile(folderDialog.GetSelectedPath() + FileSystemHelper.GetSeparator() + profile.GetSafeFileName() + EncodedStringTable.LookupString(-2032516930));
}
catch (System.Exception ex)
{
AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032499183() + EncodedStringTable.LookupString(-2032513939) + ex.Message);
}
}
}
}
}
 } ));
supportImportButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>  
{
// Reads each chosen file as an XML SupportProfile and adds it to this machine. A file that fails
// to open or deserialize is logged with its name, and the loop goes on with the next one.
using (DialogBase dialog = AppStartup.dialogFactory.CreateOpenFileDialog())
{
if (dialog.ShowDialog(new System.Collections.Generic.List<TemplateEntry>() { new TemplateEntry(EncodedStringTable.LookupString(-2032662590), EncodedStringTable.LookupString(-2032639069)) }, false, true, LocalizedStrings.LocalizedText291(), -1))
{
string[] fileNames = dialog.GetFileNames();
 int index = 0;
while (index < fileNames.Length)
{
string fileName = fileNames[index];
try
{
FCore.pelleria.SupportProfile profile;
using (System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open))
{
System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(FCore.pelleria.SupportProfile));
profile = (FCore.pelleria.SupportProfile)serializer.Deserialize(stream);
}
// A new id is assigned and the profile is bound to this machine, so importing the same file twice
// gives two profiles with different ids.
profile.SId = System.Guid.NewGuid();
profile.SMachineId = machine.Id;
machine.supportprofiles.Add(profile);
ColorPalette.SupportProfileAdded?.Invoke(profile);
}
catch (System.Exception ex)
{
AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032499160() + EncodedStringTable.LookupString(-2032513939) + System.Environment.NewLine + fileName + System.Environment.NewLine + ex.Message);
}
index += 1;
}
RefreshSupportProfiles();
}
}
 } ));
// Duplicates every selected profile into the machine chosen in the dialog. No changes are made if
// the dialog returns no machine.
supportCopyToMachineButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>  
{
FCore.pelleria.SupportProfile copy = null;
MachineSelectionPanel selection = new MachineSelectionPanel(AppStartup.dialogFactory.CreateWindowHost(EncodedStringTable.LookupString(-2032608105), true), machine);
selection.ShowDialog();
if (selection.SelectedMachine != null)
{
foreach (FCore.pelleria.SupportProfile profile in supportProfileList.GetList())
{
copy = profile.Duplicate(selection.SelectedMachine.Id, true, string.Empty);
selection.SelectedMachine.supportprofiles.Add(copy);
ColorPalette.SupportProfileAdded?.Invoke(copy);
}
// A SessionIdHolder carrying the target machine's id is published. A panel showing that machine
// refreshes its support list through OnSupportProfilesChanged.
MessageHub hub = MessageBus.GetInstance();
SessionIdHolder message = new SessionIdHolder();
message.SetSessionId(selection.SelectedMachine.Id);
hub.Publish(message);
}
 } ));
// The list is filled once at setup, which also sets the button states through
// UpdateSupportProfileButtons.
RefreshSupportProfiles();
    }
    /// <summary>
    /// Rebuilds the support list from the machine's profiles, sorted by name, then updates the
    /// button states. Each row's item is the profile object itself, so the handlers read the
    /// selected profiles straight from GetList.
    /// </summary>
    private void RefreshSupportProfiles()
    {
supportProfileList.Reset();
foreach (FCore.pelleria.SupportProfile profile in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(machine.supportprofiles, p => p.SName)))
{
if (!supportCompactView)
{
// In full view a row gets three detail columns: density, top diameter and critical angle;
// structure name and middle diameter; foot height, foot type and placement text. The number
// formats and units come from the string table.
supportProfileList.Apply(profile, profile.RenderPreview(PreviewImageSize, false), profile.SName, new string[]
{
LocalizedStrings.LocalizedText2032496177() + EncodedStringTable.LookupString(-2032513939) + profile.Density.ToString(EncodedStringTable.LookupString(-2032503058)) + System.Environment.NewLine + LocalizedStrings.LocalizedText3173() + EncodedStringTable.LookupString(-2032513939) + profile.GetTopDiameter().ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032500861) + System.Environment.NewLine + LocalizedStrings.LocalizedText2032494724() + EncodedStringTable.LookupString(-2032513939) + profile.CriticalAngle.ToString(EncodedStringTable.LookupString(-2032503455)),
profile.GetStructureName() + System.Environment.NewLine + LocalizedStrings.LocalizedText2032496836() + EncodedStringTable.LookupString(-2032513939) + profile.GetMiddleDiameter().ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032500861),
LocalizedStrings.ResourceText086() + EncodedStringTable.LookupString(-2032513939) + profile.GetFootHeight().ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032500861) + System.Environment.NewLine + profile.GetFootTypeName() + System.Environment.NewLine + profile.GetPlaceAboveBaseText()
});
}
else
{
supportProfileList.Apply(profile, profile.RenderPreview(PreviewImageSize, false), profile.SName, new string[0]);
}
}
UpdateSupportProfileButtons();
    }
    /// <summary>
    /// Computes button states from the selection. For example, with three profiles and two unlocked
    /// ones selected, edit is off (two selected), while copy, export and delete are on. Selecting
    /// all three turns delete off, so at least one profile stays. Selecting a locked one turns off
    /// every button except new and, for a single selection, default.
    /// </summary>
    private void UpdateSupportProfileButtons()
    {
int unlockedCount = System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(supportProfileList.GetList(), p => !p.SLocked));
supportNewButton.SetActive(true);
// Edit needs exactly one selected profile, and it must be unlocked.
supportEditButton.SetActive((System.Linq.Enumerable.Count(supportProfileList.GetList()) == unlockedCount) ? unlockedCount == 1 : false);
supportCopyButton.SetActive((unlockedCount > 0) && System.Linq.Enumerable.Count(supportProfileList.GetList()) == unlockedCount);
supportDeleteButton.SetActive((unlockedCount > 0) && System.Linq.Enumerable.Count(supportProfileList.GetList()) == unlockedCount && System.Linq.Enumerable.Count(supportProfileList.GetList()) != machine.supportprofiles.Count);
// Copying to another machine also needs more than one machine in the settings.
supportCopyToMachineButton.SetActive((unlockedCount > 0) && System.Linq.Enumerable.Count(supportProfileList.GetList()) == unlockedCount && SceneState.GetSettings().Machines2.Count > 1);
supportDefaultButton.SetActive(System.Linq.Enumerable.Count(supportProfileList.GetList()) == 1);
supportExportButton.SetActive((unlockedCount > 0) && (System.Linq.Enumerable.Count(supportProfileList.GetList()) == unlockedCount));
    }
    /// <summary>
    /// Opens the support editor on a profile. Locked existing profiles are ignored, and a new
    /// profile needs both the Create and Edit commands. After the dialog, a new profile is added
    /// only if the editor reports applied settings. In every other case, a cancelled new profile
    /// included, SupportProfileChanged is raised with the editor's profile.
    /// </summary>
    private void ShowSupportProfile(FCore.pelleria.SupportProfile profile, bool isNew)
    {
if (profile.SLocked && !isNew)
{
return;
}
if (isNew)
{
if (!supportProfileCommands.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.Create))
{
return;
}
if (!supportProfileCommands.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.Edit))
{
return;
}
}
SupportSettingsEditor editor = new SupportSettingsEditor(AppStartup.dialogFactory.CreateWindowHost(EncodedStringTable.LookupString(-2032607791), true), profile);
editor.ShowDialog();
if (isNew && editor.IsSettingsApplied)
{
machine.supportprofiles.Add(editor.Profile);
ColorPalette.SupportProfileAdded?.Invoke(editor.Profile);
}
else
{
ColorPalette.SupportProfileChanged?.Invoke(editor.Profile);
}
RefreshSupportProfiles();
    }
    /// <summary>
    /// Refreshes the support list when a published SessionIdHolder names this machine, as the
    /// copy-to-machine action does for its target.
    /// </summary>
    private void OnSupportProfilesChanged(SessionIdHolder message)
    {
if (machine.Id.Equals(message.GetSessionId()))
{
RefreshSupportProfiles();
}
    }
    /// <summary>
    /// Mirrors SetupSupportProfiles for print profiles: it sets button visibility from
    /// printProfileCommands, attaches the list and button handlers, and fills the list once.
    /// </summary>
    private void SetupPrintProfiles()
    {
printNewButton.SetVisible(printProfileCommands.Contains(FCore.fui.Configuration.Panels.PrintProfileCommand.Create));
printCopyButton.SetVisible(printProfileCommands.Contains(FCore.fui.Configuration.Panels.PrintProfileCommand.Copy));
printExportButton.SetVisible(printProfileCommands.Contains(FCore.fui.Configuration.Panels.PrintProfileCommand.Export));
printImportButton.SetVisible(printProfileCommands.Contains(FCore.fui.Configuration.Panels.PrintProfileCommand.Import));
printCopyToMachineButton.SetVisible(printProfileCommands.Contains(FCore.fui.Configuration.Panels.PrintProfileCommand.CopyToOtherMachine));
printDeleteButton.SetVisible(printProfileCommands.Contains(FCore.fui.Configuration.Panels.PrintProfileCommand.Delete));
printDefaultButton.SetVisible(printProfileCommands.Contains(FCore.fui.Configuration.Panels.PrintProfileCommand.Default));
printEditButton.SetVisible(printProfileCommands.Contains(FCore.fui.Configuration.Panels.PrintProfileCommand.Edit));
printProfileList.AddStarted(OnPrintProfileSelectionChanged);
printProfileList.AddExpanded(OnPrintProfileExpanded);
printProfileList.AddStopped(OnPrintProfileStopped);
printNewButton.AddClick(OnPrintNewClick);
printCopyButton.AddClick(OnPrintCopyClick);
printDeleteButton.AddClick(OnPrintDeleteClick);
printEditButton.AddClick(OnPrintEditClick);
printDefaultButton.AddClick(OnPrintDefaultClick);
printExportButton.AddClick(OnPrintExportClick);
// Imports each chosen file as an XML PrintProfile. Before the profile is added, its permissions
// are normalized, missing rights are copied from the machine, it gets a new id and owner, and its
// custom values are synced to the machine. A failure is logged per file, and the loop continues.
printImportButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>  
{
using (DialogBase dialog = AppStartup.dialogFactory.CreateOpenFileDialog())
{
if (dialog.ShowDialog(new System.Collections.Generic.List<TemplateEntry>() { new TemplateEntry(EncodedStringTable.LookupString(-2032662590), LocalizedStrings.LocalizedText1192()) }, false, true, LocalizedStrings.LocalizedText291(), -1))
{
string[] fileNames = dialog.GetFileNames();
string fileName;
int index;
for (index = 0; index < fileNames.Length; index += 1)
{
fileName = fileNames[index];
try
{
FCore.pelleria.PrintProfile profile = null;
// The stream is disposed in finally even when Deserialize throws, and the outer catch then logs
// that file.
System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open);
try
{
System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(FCore.pelleria.PrintProfile));
profile = (FCore.pelleria.PrintProfile)serializer.Deserialize(stream);
}
finally
{
stream.Dispose();
}
// A file that deserializes to null is logged and skipped with continue, so nothing is added for
// it.
if (profile == null)
{
AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032499160() + EncodedStringTable.LookupString(-2032513939) + System.Environment.NewLine + fileName);
continue;
}
PrintProfileRules.NormalizePermissions(profile);
if (PrintProfileRules.HasMissingRight(profile))
{
PrintProfileRules.CopyRightsFromMachine(profile, machine);
}
profile.PId = System.Guid.NewGuid();
profile.PMachineId = machine.Id;
// A warning is logged when the machine's custom value count before the sync differs from the
// profile's count after it; the profile is still added.
int componentsCountBefore = machine.customvalues.Count;
profile.SyncCustomValues(machine);
int componentsCountAfter = profile.customvalues.Count;
if (componentsCountBefore != componentsCountAfter)
{
AppStartup.GetErrorLogger().LogWarning(LocalizedStrings.LocalizedText2032495361());
}
machine.printprofiles.Add(profile);
ColorPalette.PrintProfileAdded?.Invoke(profile);
}
catch (System.Exception ex)
{
AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032499160() + EncodedStringTable.LookupString(-2032513939) + System.Environment.NewLine + fileName + System.Environment.NewLine + ex.Message);
}
}
RefreshPrintProfiles();
}
}
 } ));
// Copies every selected print profile to the machine chosen in the dialog with CloneForMachine,
// which takes both the source and the target machine. It then publishes a ProductIdentity carrying
// the target's id, so a panel showing that machine refreshes through OnPrintProfilesChanged.
printCopyToMachineButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>  
{
FCore.pelleria.PrintProfile copy = null;
MachineSelectionPanel selection = new MachineSelectionPanel(AppStartup.dialogFactory.CreateWindowHost(EncodedStringTable.LookupString(-2032608105), true), machine);
selection.ShowDialog();
if (selection.SelectedMachine != null)
{
foreach (FCore.pelleria.PrintProfile profile in printProfileList.GetList())
{
copy = profile.CloneForMachine(machine, selection.SelectedMachine, true, string.Empty);
selection.SelectedMachine.printprofiles.Add(copy);
ColorPalette.PrintProfileAdded?.Invoke(copy);
}
MessageHub hub = MessageBus.GetInstance();
ProductIdentity message = new ProductIdentity();
message.SetProductId(selection.SelectedMachine.Id);
hub.Publish(message);
}
 } ));
RefreshPrintProfiles();
    }
    /// <summary>
    /// Rebuilds the print list from the machine's profiles, sorted by name, then updates the button
    /// states. The compact flag is set from viewTabs before any row is added.
    /// </summary>
    private void RefreshPrintProfiles()
    {
printProfileList.Reset();
printCompactView = viewTabs.Contains(FCore.fui.Configuration.Panels.MachineViewTab.PrintProfilesTab);
foreach (FCore.pelleria.PrintProfile profile in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(machine.printprofiles, p => p.PName)))
{
// A profile whose PMachineId matches no machine in the settings is skipped. The matched owner
// supplies the geometry, pixel correction and exposure lines shown in the detail columns.
FCore.pelleria.Machine owner = System.Linq.Enumerable.FirstOrDefault(SceneState.GetSettings().Machines2, m => m.Id.Equals(profile.PMachineId));
if (owner != null)
{
if (!printCompactView)
{
printProfileList.Apply(profile, profile.RenderPreview(PreviewImageSize), profile.PName, new string[]
{
string.Join(System.Environment.NewLine,profile.GetGeometryCorrectionLines(owner)),
string.Join(System.Environment.NewLine,profile.GetPixelCorrectionLines(owner)),
string.Join(System.Environment.NewLine,profile.GetExposureSummaryLines(owner)),
});
}
else
{
printProfileList.Apply(profile, profile.RenderPreview(PreviewImageSize), profile.PName, new string[0]);
}
}
}
UpdatePrintProfileButtons();
    }
    /// <summary>
    /// Button states come from the profiles' own permission flags rather than a lock. Export, copy
    /// and copy-to-machine need at least one selected profile, with every selected profile carrying
    /// that permission. Delete also needs some of the machine's profiles left unselected. Edit is
    /// on when exactly one selected profile has PCanEdit, even if others without it are selected
    /// too.
    /// </summary>
    private void UpdatePrintProfileButtons()
    {
printDefaultButton.SetActive(System.Linq.Enumerable.Count(printProfileList.GetList()) == 1);
printNewButton.SetActive(true);
printEditButton.SetActive(System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(printProfileList.GetList(), p => p.PCanEdit)) == 1);
printExportButton.SetActive((System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(printProfileList.GetList(), p => p.PCanExport)) > 0) && (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(printProfileList.GetList(), p => p.PCanExport)) == System.Linq.Enumerable.Count(printProfileList.GetList())));
printDeleteButton.SetActive((System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(printProfileList.GetList(), p => p.PCanDelete)) > 0) && (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(printProfileList.GetList(), p => p.PCanDelete)) == System.Linq.Enumerable.Count(printProfileList.GetList())) && (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(printProfileList.GetList(), p => p.PCanDelete)) != machine.printprofiles.Count));
printCopyButton.SetActive((System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(printProfileList.GetList(), p => p.PCanCopy)) > 0) && (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(printProfileList.GetList(), p => p.PCanCopy)) == System.Linq.Enumerable.Count(printProfileList.GetList())));
printCopyToMachineButton.SetActive((System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(printProfileList.GetList(), p => p.PCanCopy)) > 0) && (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(printProfileList.GetList(), p => p.PCanCopy)) == System.Linq.Enumerable.Count(printProfileList.GetList())) && (SceneState.GetSettings().Machines2.Count > 1));
    }
    /// <summary>
    /// Opens a print profile for editing. An existing profile needs PCanEdit and the Edit command,
    /// and a new one needs the Create command. For existing profiles an outside edit handler, when
    /// set, gets the first chance. Otherwise the built-in dialog runs, and afterwards a new profile
    /// is added only if the dialog reports loaded; in every other case PrintProfileChanged is
    /// raised.
    /// </summary>
    private void ShowPrintProfile(FCore.pelleria.PrintProfile profile, bool isNew)
    {
if (!profile.PCanEdit && !isNew)
{
return;
}
if (isNew)
{
if (!printProfileCommands.Contains(FCore.fui.Configuration.Panels.PrintProfileCommand.Create))
{
return;
}
}
else
{
if (!printProfileCommands.Contains(FCore.fui.Configuration.Panels.PrintProfileCommand.Edit))
{
return;
}
}
// The handler's result replaces the profile at the same list position, and if the scene's current
// print profile was the old one, the new one is selected by id. A null result falls through to the
// built-in dialog.
if (ColorPalette.PrintProfileEditHandler != null && !isNew)
{
FCore.pelleria.PrintProfile edited = ColorPalette.PrintProfileEditHandler(profile);
if (edited != null)
{
int index = machine.printprofiles.IndexOf(profile);
machine.printprofiles.Remove(profile);
machine.printprofiles.Insert(index, edited);
if (SceneState.GetPrintProfile() == profile)
{
SceneState.SelectPrintProfile(edited.PId);
}
RefreshPrintProfiles();
return;
}
}
PrintProfilePanel dialog = new PrintProfilePanel(AppStartup.dialogFactory.CreateWindowHost(EncodedStringTable.LookupString(-2032608198), true), profile, machine);
dialog.ShowDialog();
if (isNew && dialog.IsLoaded)
{
machine.printprofiles.Add(dialog.PrintProfile);
ColorPalette.PrintProfileAdded?.Invoke(dialog.PrintProfile);
}
else
{
ColorPalette.PrintProfileChanged?.Invoke(dialog.PrintProfile);
}
RefreshPrintProfiles();
    }
    /// <summary>
    /// Refreshes the print list when a published ProductIdentity names this machine.
    /// </summary>
    private void OnPrintProfilesChanged(ProductIdentity message)
    {
if (machine.Id.Equals(message.GetProductId()))
{
RefreshPrintProfiles();
}
    }
    /// <summary>
    /// Attaches the light mask preview, edit and select buttons and the coordinate correction check
    /// box.
    /// </summary>
    private void SetupCalibration()
    {
lightMaskPreviewBrush.AddClick(OnLightMaskPreviewClick);
// After the light mask editor closes, the mask is switched on and the path field is reloaded from
// the machine, whether or not anything changed in the editor.
lightMaskEditButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>  
{
new LightMaskPanel(AppStartup.dialogFactory.CreateWindowHost(EncodedStringTable.LookupString(-2032608029), true), machine).ShowDialog();
lightMaskEnabledCheck.SetValue(true);
lightMaskPathInput.SetTitle(machine.LightMaskCustomPath);
OnKeyChanged(null);
 } ));
lightMaskSelectButton.AddClick(OnLightMaskSelectClick);
coordinateCorrectionCheck.AddCheckedChanged(OnCoordinateCorrectionChanged);
    }
    /// <summary>
    /// Attaches the inkjet inputs. Each one leads to OnKeyChanged, so the pixel readouts and
    /// fixture enablement follow every edit.
    /// </summary>
    private void SetupInkjet()
    {
inkjetTypeSelector.AddSelectionChanged(OnInkjetTypeChanged);
fixtureDistanceInput.AddChanged(OnFixtureDistanceChanged);
fixtureDotWidthInput.AddChanged(OnFixtureDotWidthChanged);
fixtureDotSpacingInput.AddChanged(new System.EventHandler((object sender, System.EventArgs e) =>  { OnKeyChanged(null); } ));
fixtureEnabledCheck.AddCheckedChanged(OnFixtureEnabledChanged);
fixtureShapeSelector.AddSelectionChanged(OnFixtureShapeChanged);
fixtureEarlyCheck.AddCheckedChanged(OnFixtureEarlyChanged);
inkjetOffsetInput1.AddChanged(new System.EventHandler((object sender, System.EventArgs e) =>  { OnKeyChanged(null); } ));
inkjetOffsetInput2.AddChanged(OnInkjetOffset2Changed);
inkjetOffsetInput3.AddChanged(OnInkjetOffset3Changed);
inkjetOffsetInput4.AddChanged(new System.EventHandler((object sender, System.EventArgs e) =>  { OnKeyChanged(null); } ));
inkjetOffsetInput5.AddChanged(new System.EventHandler((object sender, System.EventArgs e) =>  { OnKeyChanged(null); } ));
    }
    /// <summary>
    /// Attaches the G-code editor, export file list and buttons, mirror check boxes and slice
    /// format combo, then fills the export file list.
    /// </summary>
    private void SetupSliceSetup()
    {
gcodeEditButton.AddClick(OnGCodeEditClick);
exportFileNewButton.AddClick(OnExportFileNewClick);
// Each selected export file is copied into this machine under a name built from a string table
// prefix and the localized copy text.
exportFileCopyButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>  
{
if (exportFileList.GetList().Count > 0)
{
FCore.pelleria.MachineExportFile exportFile = null;
foreach (FCore.pelleria.MachineExportFile selected in exportFileList.GetList())
{
exportFile = selected;
machine.exportfiles.Add(exportFile.CopyWithFileName(machine.Id, EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.CopyText()));
}
RefreshExportFiles();
}
 } ));
exportFileDeleteButton.AddClick(OnExportFileDeleteClick);
// Edit acts only when exactly one export file is selected.
exportFileEditButton.AddClick(new System.EventHandler((object sender, System.EventArgs e) =>  { if (exportFileList.GetList().Count == 1) ShowExportFile(System.Linq.Enumerable.First(exportFileList.GetList())); } ));
exportFileList.AddExpanded(OnExportFileExpanded);
exportFileList.AddStarted(new System.EventHandler((object sender, System.EventArgs e) =>  { UpdateExportFileButtons(); } ));
mirrorXCheck.AddCheckedChanged(OnMirrorXChanged);
mirrorYCheck.AddCheckedChanged(new System.EventHandler((object sender, System.EventArgs e) =>  { OnKeyChanged(null); } ));
sliceFormatCombo.AddSelectionChanged(OnSliceFormatChanged);
RefreshExportFiles();
    }
    /// <summary>
    /// Opens the export file editor on an unlocked file, then rebuilds the list. Locked files are
    /// ignored.
    /// </summary>
    private void ShowExportFile(FCore.pelleria.MachineExportFile exportFile)
    {
if (exportFile.FLocked)
{
return;
}
new MachineExportPage(AppStartup.dialogFactory.CreateWindowHost(EncodedStringTable.LookupString(-2032608255), true), machine, exportFile).ShowDialog();
RefreshExportFiles();
    }
    /// <summary>
    /// Rebuilds the export file list sorted by file name, skipping any file whose FMachineId
    /// matches no machine in the settings. Locked files get an icon and the others none, and each
    /// row shows the type and display name.
    /// </summary>
    private void RefreshExportFiles()
    {
exportFileList.Reset();
foreach (FCore.pelleria.MachineExportFile exportFile in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(machine.exportfiles, f => f.FFileName)))
{
FCore.pelleria.Machine owner = System.Linq.Enumerable.FirstOrDefault(SceneState.GetSettings().Machines2, m => m.Id.Equals(exportFile.FMachineId));
if (owner != null)
{
SkiaSharp.SKBitmap icon = null;
if (exportFile.FLocked)
{
icon = IconCache.GetIcon(typeof(ArcIconDrawing2), null);
}
exportFileList.Apply(exportFile, icon, exportFile.GetFileName(), new string[]
{
exportFile.GetTypeName(), exportFile.GetDisplayName()
});
}
}
UpdateExportFileButtons();
    }
    /// <summary>
    /// Edit needs exactly one selected file and none locked, and copy and delete need at least one
    /// selected with none locked. Unlike the profile lists, delete may remove every export file.
    /// </summary>
    private void UpdateExportFileButtons()
    {
int unlockedCount = System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(exportFileList.GetList(), f => !f.FLocked));
exportFileEditButton.SetActive((System.Linq.Enumerable.Count(exportFileList.GetList()) == unlockedCount) ? unlockedCount == 1 : false);
exportFileCopyButton.SetActive((unlockedCount > 0) && System.Linq.Enumerable.Count(exportFileList.GetList()) == unlockedCount);
exportFileDeleteButton.SetActive((unlockedCount > 0) && System.Linq.Enumerable.Count(exportFileList.GetList()) == unlockedCount);
    }
    /// <summary>
    /// Returns the format at the combo's selected index, or the first format when the index is
    /// outside the list, for example -1 with nothing selected.
    /// </summary>
    private FCore.pelleria.SliceFormat GetSliceFormat()
    {
int index = sliceFormatCombo.GetSelectedIndex();
if (ListExtensions.IsValidIndex<FCore.pelleria.SliceFormat>(sliceFormats, index))
{
return sliceFormats[index];
}
return sliceFormats[0];
    }
    /// <summary>
    /// Selects a format in the combo. A format missing from sliceFormats is logged with its name
    /// and the first list entry, and the combo falls back to index 0.
    /// </summary>
    private void SetSliceFormat(FCore.pelleria.SliceFormat format)
    {
int index = sliceFormats.IndexOf(format);
if (index == -1)
{
AppStartup.GetErrorLogger().LogError(EncodedStringTable.LookupString(-2032608146) + format.ToString() + EncodedStringTable.LookupString(-2032608134) + sliceFormats[0].ToString());
index = 0;
}
sliceFormatCombo.SetSelectedIndex(index);
    }
    /// <summary>
    /// Attaches the STL link icon picker.
    /// </summary>
    private void SetupWorkFlow()
    {
stlLinkIconButton.AddClick(OnStlLinkIconClick);
    }
    /// <summary>
    /// Same lookup as GetSliceFormat, over deviceConnectorTypes: an invalid combo index yields the
    /// first connector type.
    /// </summary>
    private FCore.pelleria.FDeviceConnectorType GetDeviceConnectorType()
    {
int index = deviceConnectorCombo.GetSelectedIndex();
if (ListExtensions.IsValidIndex<FCore.pelleria.FDeviceConnectorType>(deviceConnectorTypes, index))
{
return deviceConnectorTypes[index];
}
return deviceConnectorTypes[0];
    }
    /// <summary>
    /// Same as SetSliceFormat for connector types: an unknown type is logged and the combo falls
    /// back to index 0.
    /// </summary>
    private void SetDeviceConnectorType(FCore.pelleria.FDeviceConnectorType connectorType)
    {
int index = deviceConnectorTypes.IndexOf(connectorType);
if (index == -1)
{
AppStartup.GetErrorLogger().LogError(EncodedStringTable.LookupString(-2032608085) + connectorType.ToString() + EncodedStringTable.LookupString(-2032608134) + deviceConnectorTypes[0].ToString());
index = 0;
}
deviceConnectorCombo.SetSelectedIndex(index);
    }
    /// <summary>
    /// Removes the two message bus subscriptions made at the end of OnDeactivate.
    /// </summary>
    public override void OnRefresh()
    {
MessageHub hub = MessageBus.GetInstance();
hub.Unsubscribe<ProductIdentity>(OnPrintProfilesChanged);
MessageBus.GetInstance().Unsubscribe<SessionIdHolder>(OnSupportProfilesChanged);
    }
    /// <summary>
    /// Shows the help text for machineOption with a localized title.
    /// </summary>
    private void OnMachineOptionHelp(object sender, System.EventArgs e)
    {
DialogInfo.ShowHelp(machineOption, LocalizedStrings.LocalizedText1002(), ReportBuilder.Default);
    }
    private void OnBuildPlatformChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnMoreInformationClick(object sender, System.EventArgs e)
    {
MessageService.OpenUrl(machine.MoreInformationUrl, null);
    }
    private void OnIntegrationGuideClick(object sender, System.EventArgs e)
    {
if (!string.IsNullOrEmpty(machine.IntegrationGuide))
{
new ProgressPanel(600, 400, LocalizedStrings.LocalizedText040(), machine.IntegrationGuide, null).ShowDialog();
}
    }
    /// <summary>
    /// Lets the user pick an image and stores it on the machine as PNG bytes. The file's lower-case
    /// extension must match the slug of exactly one printer link, and the file must decode;
    /// otherwise an error is logged and the machine is left unchanged.
    /// </summary>
    private void OnMachineImageClick(object sender, System.EventArgs e)
    {
SkiaSharp.SKBitmap image = default;
using (DialogBase dialog = AppStartup.dialogFactory.CreateOpenFileDialog())
{
if (dialog.ShowDialog(AppStartup.GetPrinterLinks(), true, false, LocalizedStrings.LocalizedText2712(), -1))
{
if (System.Linq.Enumerable.Count(AppStartup.GetPrinterLinks(), p => p.GetSlug().Equals(FileSystemHelper.GetLowerExtension(dialog.GetFileName()))) != 1)
{
AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032500723());
return;
}
image = SkiaSharp.SKBitmap.Decode(dialog.GetFileName());
if (image == null)
{
AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032499160());
return;
}
// Images that are not 150 by 150 are scaled to that size before encoding, so the stored image has
// the same dimensions whatever the source was.
if ((image.Width != 150) || (image.Height != 150))
{
image = DrawingHelpers.ResizeBitmap(image, 150, 150);
}
using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
{
// Encodes at quality 100, then updates the window icon at 16 pixels, redraws the large image and
// publishes MachineListChangedMessage so other views can update.
image.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).SaveTo(stream);
machine.Image = stream.ToArray();
}
SetIcon(machine.RenderImage(16, false, false));
RefreshMachineImage(false);
MessageBus.GetInstance().Publish(new MachineListChangedMessage());
}
}
    }
    /// <summary>
    /// Copies the name field into the machine each time the field reports a click. The list-changed
    /// message is published only once isInitialized is set, so filling the field during loading
    /// does not broadcast.
    /// </summary>
    private void OnNameChanged(object sender, System.EventArgs e)
    {
machine.Name = nameInput.GetTitle();
if (isInitialized)
{
MessageBus.GetInstance().Publish(new MachineListChangedMessage());
}
    }
    /// <summary>
    /// Draws the machine image highlighted on a secondary click; the next resize draws it normally
    /// again.
    /// </summary>
    private void OnMachineImageAltClick(object sender, System.EventArgs e)
    {
RefreshMachineImage(true);
    }
    private void OnOriginFrontLeftClick(object sender, System.EventArgs e)
    {
originXInput.SetWidth(-platformWidthInput.GetWidth() / 2f);
originYInput.SetWidth(-platformDepthInput.GetWidth() / 2f);
OnKeyChanged(null);
    }
    private void OnOriginFrontRightClick(object sender, System.EventArgs e)
    {
originXInput.SetWidth(platformWidthInput.GetWidth() / 2f);
originYInput.SetWidth(-platformDepthInput.GetWidth() / 2f);
OnKeyChanged(null);
    }
    private void OnOriginBackLeftClick(object sender, System.EventArgs e)
    {
originXInput.SetWidth(-platformWidthInput.GetWidth() / 2f);
originYInput.SetWidth(platformDepthInput.GetWidth() / 2f);
OnKeyChanged(null);
    }
    private void OnPlatformWidthChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnPlatformDepthChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnPlatformHeightChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnResolutionXChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnResolutionYChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnDeadZoneLeftChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnDeadZoneBackChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnDeadZoneFrontChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    /// <summary>
    /// After the grid panel closes, a platform file name on the machine means a file is set. The
    /// thumbnail cached under the old shown name is dropped first, then the new name is shown and
    /// marked visible.
    /// </summary>
    private void OnPlatformFileCreateClick(object sender, System.EventArgs e)
    {
new LedGridPreviewPanel(AppStartup.dialogFactory.CreateWindowHost(EncodedStringTable.LookupString(-2032608118), true), machine).ShowDialog();
if (!string.IsNullOrEmpty(machine.PlatformStlFileName))
{
SceneState.RemoveThumbnail(platformFileInput.GetTitle());
platformFileInput.SetTitle(machine.PlatformStlFileName);
platformFileVisibleCheck.SetValue(true);
OnKeyChanged(null);
}
    }
    /// <summary>
    /// After confirmation, drops the cached thumbnail under the current name, then clears the name
    /// in both the field and the machine. No file is deleted here.
    /// </summary>
    private void OnPlatformFileRemoveClick(object sender, System.EventArgs e)
    {
if (!AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.DeleteQuestionText(), LocalizedStrings.DeleteTitleText()))
{
return;
}
SceneState.RemoveThumbnail(platformFileInput.GetTitle());
platformFileInput.SetTitle(string.Empty);
machine.PlatformStlFileName = string.Empty;
OnKeyChanged(null);
    }
    /// <summary>
    /// A color change drops the cached thumbnail so the platform file is drawn again in the new
    /// color. Nothing happens while no file is set.
    /// </summary>
    private void OnPlatformFileColorChanged(object sender, System.EventArgs e)
    {
if (!string.IsNullOrEmpty(machine.PlatformStlFileName))
{
SceneState.RemoveThumbnail(platformFileInput.GetTitle());
}
    }
    private void OnCustomLabelChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnSupportProfileSelectionChanged(object sender, System.EventArgs e)
    {
UpdateSupportProfileButtons();
    }
    /// <summary>
    /// Creates a support profile bound to this machine and opens it as new. It is added to the
    /// machine only if the editor reports applied settings.
    /// </summary>
    private void OnSupportNewClick(object sender, System.EventArgs e)
    {
FCore.pelleria.SupportProfile profile = new FCore.pelleria.SupportProfile(machine.Id);
ShowSupportProfile(profile, true);
    }
    /// <summary>
    /// Duplicates each selected profile within this machine, with a name suffix built from the
    /// string table and the localized copy text, and raises SupportProfileAdded for each copy.
    /// </summary>
    private void OnSupportCopyClick(object sender, System.EventArgs e)
    {
FCore.pelleria.SupportProfile copy = null;
if ((supportProfileList.GetList().Count > 0))
{
foreach (FCore.pelleria.SupportProfile profile in supportProfileList.GetList())
{
copy = profile.Duplicate(machine.Id, true, EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.CopyText());
machine.supportprofiles.Add(copy);
ColorPalette.SupportProfileAdded?.Invoke(copy);
}
RefreshSupportProfiles();
}
    }
    private void OnSupportEditClick(object sender, System.EventArgs e)
    {
if (supportProfileList.GetList().Count == 1)
{
ShowSupportProfile(System.Linq.Enumerable.First(supportProfileList.GetList()), false);
}
    }
    /// <summary>
    /// Makes the single selected profile the machine's default by id. With any other selection
    /// count, only the list refresh runs.
    /// </summary>
    private void OnSupportDefaultClick(object sender, System.EventArgs e)
    {
if (supportProfileList.GetList().Count == 1)
{
machine.SetDefaultSupportProfile(System.Linq.Enumerable.First(supportProfileList.GetList()).SId);
}
RefreshSupportProfiles();
    }
    private void OnPrintProfileSelectionChanged(object sender, System.EventArgs e)
    {
UpdatePrintProfileButtons();
    }
    /// <summary>
    /// The sender of the expanded event is the row's item, which RefreshPrintProfiles set to the
    /// profile itself, so the cast yields that profile.
    /// </summary>
    private void OnPrintProfileExpanded(object sender, System.EventArgs e)
    {
ShowPrintProfile((FCore.pelleria.PrintProfile)sender, false);
    }
    private void OnPrintProfileStopped(object sender, System.EventArgs e)
    {
if (GetIsEnabled())
{
RefreshPrintProfiles();
}
    }
    /// <summary>
    /// Creates a print profile from this machine and opens it as new. It is added only if the
    /// dialog reports loaded.
    /// </summary>
    private void OnPrintNewClick(object sender, System.EventArgs e)
    {
FCore.pelleria.PrintProfile profile = new FCore.pelleria.PrintProfile(machine);
ShowPrintProfile(profile, true);
    }
    /// <summary>
    /// CloneForMachine is given this machine as both source and target, so the copies stay here
    /// with the copy suffix.
    /// </summary>
    private void OnPrintCopyClick(object sender, System.EventArgs e)
    {
FCore.pelleria.PrintProfile copy = null;
if ((printProfileList.GetList().Count > 0))
{
foreach (FCore.pelleria.PrintProfile profile in printProfileList.GetList())
{
copy = profile.CloneForMachine(machine, machine, true, EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.CopyText());
machine.printprofiles.Add(copy);
ColorPalette.PrintProfileAdded?.Invoke(copy);
}
RefreshPrintProfiles();
}
    }
    /// <summary>
    /// Deletes each selected print profile after confirmation. If the scene's current print profile
    /// was among them, the first profile of the scene's machine becomes current. The delete
    /// button's rule of keeping at least one profile unselected means this machine keeps at least
    /// one profile.
    /// </summary>
    private void OnPrintDeleteClick(object sender, System.EventArgs e)
    {
FCore.pelleria.PrintProfile profile = null;
if ((printProfileList.GetList().Count > 0) && AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.DeleteQuestionText(), LocalizedStrings.DeleteTitleText()))
{
bool wasCurrent = false;
foreach (FCore.pelleria.PrintProfile selected in printProfileList.GetList())
{
profile = selected;
machine.printprofiles.Remove(profile);
if (SceneState.GetPrintProfile() == profile)
{
wasCurrent = true;
}
ColorPalette.PrintProfileDeleted?.Invoke(profile);
}
RefreshPrintProfiles();
if (wasCurrent)
{
SceneState.SelectPrintProfile(System.Linq.Enumerable.First(SceneState.GetMachine().printprofiles).PId);
}
}
    }
    private void OnPrintEditClick(object sender, System.EventArgs e)
    {
if (printProfileList.GetList().Count == 1)
{
ShowPrintProfile(System.Linq.Enumerable.First(printProfileList.GetList()), false);
}
    }
    /// <summary>
    /// Makes the single selected print profile the machine's default by id, then refreshes the
    /// list.
    /// </summary>
    private void OnPrintDefaultClick(object sender, System.EventArgs e)
    {
if (printProfileList.GetList().Count == 1)
{
machine.SetDefaultPrintProfile(System.Linq.Enumerable.First(printProfileList.GetList()).PId);
}
RefreshPrintProfiles();
    }
    /// <summary>
    /// Follows the same three cases as support export: no selection shows information, one
    /// selection asks for a file, and several ask for a folder, where each failed write is logged
    /// and the rest continue.
    /// </summary>
    private void OnPrintExportClick(object sender, System.EventArgs e)
    {
if (printProfileList.GetList().Count == 0)
{
AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText0652());
}
else if (printProfileList.GetList().Count == 1)
{
FCore.pelleria.PrintProfile profile = System.Linq.Enumerable.First(printProfileList.GetList());
using (IReportWriter saveDialog = AppStartup.dialogFactory.CreateSaveFileDialog())
{
saveDialog.WriteEntries(new System.Collections.Generic.List<TemplateEntry>() { new TemplateEntry(EncodedStringTable.LookupString(-2032662590), LocalizedStrings.LocalizedText1192()) }, false);
saveDialog.SetName(profile.GetSafeFileName() + EncodedStringTable.LookupString(-2032516930));
if (saveDialog.IsOpen())
{
profile.SaveToFile(saveDialog.GetName());
}
}
}
else if (printProfileList.GetList().Count > 1)
{
using (ConfigurationSession folderDialog = AppStartup.dialogFactory.CreateFolderDialog())
{
if (folderDialog.ShowDialog())
{
foreach (FCore.pelleria.PrintProfile profile in printProfileList.GetList())
{
try
{
profile.SaveToFile(folderDialog.GetSelectedPath() + FileSystemHelper.GetSeparator() + profile.GetSafeFileName() + EncodedStringTable.LookupString(-2032516930));
}
catch (System.Exception ex)
{
AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032499183() + EncodedStringTable.LookupString(-2032513939) + ex.Message);
}
}
}
}
}
    }
    /// <summary>
    /// Opens a preview dialog on the mask file named in the path field. The decoded bitmap is
    /// disposed once the dialog closes. Nothing opens if the path is empty or missing.
    /// </summary>
    private void OnLightMaskPreviewClick(object sender, System.EventArgs e)
    {
if (!string.IsNullOrEmpty(lightMaskPathInput.GetTitle()) && System.IO.File.Exists(lightMaskPathInput.GetTitle()))
{
using (SkiaSharp.SKBitmap lightMask = SkiaSharp.SKBitmap.Decode(lightMaskPathInput.GetTitle()))
{
using (BitmapPreview preview = new BitmapPreview(AppStartup.dialogFactory.CreateWindowHost(EncodedStringTable.LookupString(-2032654511), true), lightMask, LocalizedStrings.LocalizedText008()))
{
preview.ShowDialog();
}
}
}
    }
    /// <summary>
    /// Offers only printer links whose slug matches a fixed string table entry, then copies the
    /// chosen file to the path that HeatmapRenderer.CreateKey builds from the file name and the
    /// machine id. Any existing file there is overwritten. The machine and field get the new path
    /// only if the copy succeeds; a failure is logged, and the previews are redrawn either way.
    /// </summary>
    private void OnLightMaskSelectClick(object sender, System.EventArgs e)
    {
using (DialogBase dialog = AppStartup.dialogFactory.CreateOpenFileDialog())
{
if (dialog.ShowDialog(AppStartup.GetPrinterLinks().Where(p => p.GetSlug().Equals(EncodedStringTable.LookupString(-2032512729))).ToList(), false, false, LocalizedStrings.LocalizedText2712(), -1))
{
string fileName = dialog.GetFileName();
try
{
string targetPath = HeatmapRenderer.CreateKey(System.IO.Path.GetFileName(fileName), machine.Id);
System.IO.File.Copy(fileName, targetPath, true);
machine.LightMaskCustomPath = targetPath;
lightMaskPathInput.SetTitle(targetPath);
}
catch (System.Exception ex)
{
AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032499160() + System.Environment.NewLine + ex.Message);
}
OnKeyChanged(null);
}
}
    }
    private void OnCoordinateCorrectionChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnInkjetTypeChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnFixtureDistanceChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnFixtureDotWidthChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnFixtureEnabledChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnFixtureShapeChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnFixtureEarlyChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnInkjetOffset2Changed(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    private void OnInkjetOffset3Changed(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    /// <summary>
    /// Opens the G-code editor on the machine, then refreshes so the G-code name field shows the
    /// machine's possibly changed file name.
    /// </summary>
    private void OnGCodeEditClick(object sender, System.EventArgs e)
    {
new GCodeExportPage(AppStartup.dialogFactory.CreateWindowHost(EncodedStringTable.LookupString(-2032608052), true), machine).ShowDialog();
OnKeyChanged(null);
    }
    /// <summary>
    /// The new export file is added to the machine before its editor opens, with the current file
    /// count as its second argument. It stays in the list even if the editor is closed without
    /// changes.
    /// </summary>
    private void OnExportFileNewClick(object sender, System.EventArgs e)
    {
FCore.pelleria.MachineExportFile exportFile = new FCore.pelleria.MachineExportFile(machine.Id, machine.exportfiles.Count);
machine.exportfiles.Add(exportFile);
RefreshExportFiles();
ShowExportFile(exportFile);
    }
    /// <summary>
    /// Removes every selected export file after confirmation, then rebuilds the list.
    /// </summary>
    private void OnExportFileDeleteClick(object sender, System.EventArgs e)
    {
FCore.pelleria.MachineExportFile exportFile = null;
if ((exportFileList.GetList().Count > 0) && AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.DeleteQuestionText(), LocalizedStrings.DeleteTitleText()))
{
foreach (FCore.pelleria.MachineExportFile selected in exportFileList.GetList())
{
exportFile = selected;
machine.exportfiles.Remove(exportFile);
}
RefreshExportFiles();
}
    }
    /// <summary>
    /// The sender is the row's item, the export file itself, as set by RefreshExportFiles.
    /// </summary>
    private void OnExportFileExpanded(object sender, System.EventArgs e)
    {
ShowExportFile((FCore.pelleria.MachineExportFile)sender);
    }
    private void OnMirrorXChanged(object sender, System.EventArgs e)
    {
OnKeyChanged(null);
    }
    /// <summary>
    /// Runs only while GetIsEnabled is true. Choosing the CWS format asks whether to apply its
    /// preset; if the user agrees, the file and model name fields are set and enabled, and the
    /// machine's G-code file name and its start, layer and end blocks are replaced with fixed text
    /// from the string table. Any edits to those blocks are lost. OnKeyChanged then refreshes the
    /// output name hints for the new format.
    /// </summary>
    private void OnSliceFormatChanged(object sender, System.EventArgs e)
    {
if (GetIsEnabled())
{
if (GetSliceFormat() == FCore.pelleria.SliceFormat.CWS)
{
if (AppStartup.GetErrorLogger().AskYesNo(LocalizedStrings.LocalizedText2032495401(), LocalizedStrings.ResourceText171()))
{
fileNameInput.SetTitle(EncodedStringTable.LookupString(-2032512281));
fileNameEnabledCheck.SetValue(true);
modelNameInput.SetTitle(EncodedStringTable.LookupString(-2032608036));
modelNameEnabledCheck.SetValue(true);
machine.GcodeFilename = EncodedStringTable.LookupString(-2032468506);
// The start and layer blocks end without a trailing newline, while every end line, the last one
// included, is followed by one.
machine.GCodeStart = EncodedStringTable.LookupString(-2032608456) + System.Environment.NewLine;
machine.GCodeStart += EncodedStringTable.LookupString(-2032608496) + System.Environment.NewLine;
machine.GCodeStart += EncodedStringTable.LookupString(-2032608326) + System.Environment.NewLine;
machine.GCodeStart += EncodedStringTable.LookupString(-2032641955) + System.Environment.NewLine;
machine.GCodeStart += EncodedStringTable.LookupString(-2032641859) + System.Environment.NewLine;
machine.GCodeStart += EncodedStringTable.LookupString(-2032608378);
machine.GCodeLayer = EncodedStringTable.LookupString(-2032608258) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032608303) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032608741) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032608690) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032608688) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032608613) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032608544) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032642262) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032608551) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032642189) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032609017) + System.Environment.NewLine;
machine.GCodeLayer += EncodedStringTable.LookupString(-2032608951);
machine.GCodeEnd = EncodedStringTable.LookupString(-2032608836) + System.Environment.NewLine;
machine.GCodeEnd += EncodedStringTable.LookupString(-2032608876) + System.Environment.NewLine;
machine.GCodeEnd += EncodedStringTable.LookupString(-2032642091) + System.Environment.NewLine;
machine.GCodeEnd += EncodedStringTable.LookupString(-2032608797) + System.Environment.NewLine;
}
}
OnKeyChanged(null);
}
    }
    /// <summary>
    /// Opens the image picker and stores the chosen name in the STL link icon field, then refreshes
    /// so the 16-pixel icon is loaded from that path. Nothing changes if the picker was not shown
    /// or nothing was chosen.
    /// </summary>
    private void OnStlLinkIconClick(object sender, System.EventArgs e)
    {
ImagePickerPanel picker = new ImagePickerPanel(AppStartup.dialogFactory.CreateWindowHost(EncodedStringTable.LookupString(-2032650426), true));
picker.ShowDialog();
if (picker.IsShown && !string.IsNullOrEmpty(picker.GetSelectedName()))
{
stlLinkIconInput.SetTitle(picker.GetSelectedName());
OnKeyChanged(null);
}
    }
}
