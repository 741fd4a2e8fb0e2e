/*
 * Shows the selected machine with its print, support and pending print profiles as four rows of
 * selection lists and editor buttons, kept in step with AppSettings in both directions. Settings
 * messages on EventBus, and control creation, call RefreshView, which reloads each list from
 * AppSettings while isRefreshing makes the change handlers ignore those assignments. A user
 * selection runs the other way: its handler records the list in changeSource and writes the choice
 * to AppSettings, and any refresh that runs before changeSource is cleared skips that list. The
 * editor buttons open the configuration panel for the selected machine.
 */
using System.Linq;

internal sealed class MachinePrintPanel:SettingsPanelBase {
  private IDisplaySettings machineDisplay;
  private IDisplaySettings printDisplay;
  private IDisplaySettings supportDisplay;
  private IDisplaySettings pendingDisplay;
  private ISelectionList<FCore.pelleria.Machine> machineList;
  private ISelectionList<FCore.pelleria.PrintProfile> printProfileList;
  private ISelectionList<FCore.pelleria.SupportProfile> supportProfileList;
  private IColorItem materialColor;
  private ISelectionList<FCore.pelleria.PrintProfile> pendingPrintProfileList;
  private IImageItem machinePanelButton;
  private IImageItem sdcpButton;
  private IImageItem printPanelButton;
  private IImageItem supportPanelButton;
  /// <summary>
  /// Set to the list whose change handler is running and reset to null when it finishes. While it
  /// is set, RefreshView leaves that list's items and selection alone.
  /// </summary>
  private object changeSource;
  /// <summary>
  /// True only while RefreshView runs. The four list change handlers return at once while it is
  /// set, so filling a list does not write back to AppSettings.
  /// </summary>
  private bool isRefreshing = false;
  public MachinePrintPanel(ISceneNode node):base(node,ResourceStrings2.msb(),typeof(LayerSetup)) {
    // Settings are loaded before the subscriptions, and each subscription is registered under this
    // panel's instance id.
    LoadSettings();
    EventBus.Instance().Subscribe<MachineChangedMessage>(OnSettingsEvent,GetInstanceId());
    EventBus.Instance().Subscribe<ProfileSelectionChangedMessage>(OnSelectionEvent,GetInstanceId());
    EventBus.Instance().Subscribe<RefreshRequest>(OnRefreshRequest,GetInstanceId());
    EventBus.Instance().Subscribe<ProfileLoadedEvent>(OnProfileLoaded,GetInstanceId());
    // Messages of type ms also refresh the view, each with its own reason string.
    EventBus.Instance().Subscribe<ms>(
      message => {
        RefreshView(ResourceStrings.GetString(1582394623));
      }
    ,GetInstanceId());
  }


  /// <summary>
  /// One row per list: the machine list with the sdcp and machine editor buttons, the print and
  /// support lists with their editor buttons, and the material colour with the pending list.
  /// </summary>
  protected override void BuildControls() {
    machineList = AppHost.ControlToolkit.CreateTypedButton<FCore.pelleria.Machine>(null, string.Empty, nameof(FCore.pelleria.Machine.Name));
    printProfileList = AppHost.ControlToolkit.CreateTypedButton<FCore.pelleria.PrintProfile>(null, string.Empty, nameof(FCore.pelleria.PrintProfile.PName));
    supportProfileList = AppHost.ControlToolkit.CreateTypedButton<FCore.pelleria.SupportProfile>(null, string.Empty, nameof(FCore.pelleria.SupportProfile.SName));
    pendingPrintProfileList = AppHost.ControlToolkit.CreateTypedButton<FCore.pelleria.PrintProfile>(null, string.Empty, nameof(FCore.pelleria.PrintProfile.PName));
    materialColor = AppHost.ControlToolkit.CreateThemedLabel(string.Empty);
    SkiaSharp.SKBitmap editIcon = TypeHelper.GetIcon(typeof(EditorTool), null);
    machinePanelButton = AppHost.ControlToolkit.CreateImageButton(null, string.Empty, editIcon);
    sdcpButton = AppHost.ControlToolkit.CreateImageButton(null, string.Empty, editIcon);
    printPanelButton = AppHost.ControlToolkit.CreateImageButton(null, string.Empty, editIcon);
    supportPanelButton = AppHost.ControlToolkit.CreateImageButton(null, string.Empty, editIcon);
    machineDisplay = AppHost.ControlToolkit.CreateSelectableItem(null);
    printDisplay = AppHost.ControlToolkit.CreateSelectableItem(null);
    supportDisplay = AppHost.ControlToolkit.CreateSelectableItem(null);
    pendingDisplay = AppHost.ControlToolkit.CreateSelectableItem(null);
    // Each palette array has one number per option passed to SetOptions, in the same order, and
    // each adds up to 100: 70/15/15 for the machine row, 85/15 for the print and support rows, and
    // 15/85 for the pending row, where the colour label comes first.
    machineDisplay.SetPalette(new float[] { 70, 15, 15 });
    machineDisplay.SetOptions(new object[] { machineList, sdcpButton, machinePanelButton });
    printDisplay.SetPalette(new float[] { 85, 15 });
    printDisplay.SetOptions(new object[] { printProfileList, printPanelButton });
    supportDisplay.SetPalette(new float[] { 85, 15 });
    supportDisplay.SetOptions(new object[] { supportProfileList, supportPanelButton });
    pendingDisplay.SetPalette(new float[] { 15, 85 });
    pendingDisplay.SetOptions(new object[] { materialColor, pendingPrintProfileList });
    RootNode.AddChildren(new IPropertyBag[] { machineDisplay, printDisplay, supportDisplay, pendingDisplay });
  }


  protected override void OnLoaded() {
    // All four lists share the isRefreshing and changeSource guards, while the sdcp button only
    // triggers the device connection command.
    machineList.AddChangedHandler(OnMachineSelected);
    printProfileList.AddChangedHandler(OnPrintProfileSelected);
    supportProfileList.AddChangedHandler(OnSupportProfileSelected);
    pendingPrintProfileList.AddChangedHandler(OnPendingPrintProfileSelected);
    machinePanelButton.AddClickedHandler(OnMachinePanelClicked);
    printPanelButton.AddClickedHandler(OnPrintPanelClicked);
    supportPanelButton.AddClickedHandler(OnSupportPanelClicked);
    sdcpButton.AddClickedHandler(OnSdcpClicked);
  }


  protected override void OnControlsCreated() {
    RefreshView(ResourceStrings.GetString(1582392230));
  }


  private void OnSettingsEvent(MachineChangedMessage message) {
    // The bus handlers ignore the message contents and differ only in the reason they pass to
    // RefreshView.
    RefreshView(ResourceStrings.GetString(1582394449));
  }


  private void OnSelectionEvent(ProfileSelectionChangedMessage message) {
    RefreshView(ResourceStrings.GetString(1582394481));
  }


  private void OnProfileLoaded(ProfileLoadedEvent message) {
    RefreshView(ResourceStrings.GetString(1582394380));
  }


  private void OnRefreshRequest(RefreshRequest message) {
    RefreshView(ResourceStrings.GetString(1582394405));
  }


  public void RefreshView(string reason) {
    isRefreshing = true;
    DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582394517) + reason);
    // The machine list is filled first because every profile list below is built from
    // machineList.FSelectedObject, which must therefore be non-null here. A list is skipped when
    // it is changeSource, so a refresh caused by its own selection does not replace the items
    // under the user.
    if(changeSource == null || changeSource != machineList) {
      machineList.FObjects = AppSettings.GetSettings().Machines2.OrderBy(SelectorCache.MachineNameSelector ?? (SelectorCache.MachineNameSelector = machine => machine.Name)).ToList();
      if(AppSettings.GetSelectedMachine() != null) {
        // The selection is copied only when AppSettings has one; otherwise the list keeps whatever
        // selection it already had.
        machineList.FSelectedObject = AppSettings.GetSelectedMachine();
      }
    }
    if(changeSource == null || changeSource != printProfileList) {
      // Defaults come first, then names ascending: profiles A, B (default) and C sort as B, A, C.
      // The delegates are created once and kept in SelectorCache.
      printProfileList.FObjects = machineList.FSelectedObject.printprofiles.OrderByDescending(SelectorCache.PrintDefaultSelector ?? (SelectorCache.PrintDefaultSelector = SelectorCache.Instance.IsDefaultPrintProfile)).ThenBy(SelectorCache.PrintNameSelector ?? (SelectorCache.PrintNameSelector = profile => profile.PName)).ToList();
      if(AppSettings.GetPrintProfile() != null) {
        printProfileList.FSelectedObject = AppSettings.GetPrintProfile();
      }
    }
    if(changeSource == null || changeSource != supportProfileList) {
      supportProfileList.FObjects = machineList.FSelectedObject.supportprofiles.OrderByDescending(SelectorCache.SupportDefaultSelector ?? (SelectorCache.SupportDefaultSelector = SelectorCache.Instance.IsDefaultSupportProfile)).ThenBy(SelectorCache.SupportNameSelector ?? (SelectorCache.SupportNameSelector = SelectorCache.Instance.GetSupportProfileName)).ToList();
      if(AppSettings.GetSupportProfile() != null) {
        supportProfileList.FSelectedObject = AppSettings.GetSupportProfile();
      }
    }
    if(changeSource == null || changeSource != pendingPrintProfileList) {
      pendingPrintProfileList.FObjects = machineList.FSelectedObject.printprofiles.OrderByDescending(profile => profile.Default).ThenBy(profile => profile.PName).ToList();
      if(AppSettings.PendingPrintProfile != null) {
        pendingPrintProfileList.FSelectedObject = AppSettings.PendingPrintProfile;
      }
    }
    // Without a selected machine, the visibility of the colour label, pending list and sdcp button
    // stays as it was.
    if(AppSettings.GetSelectedMachine() != null) {
      // The colour label and pending list appear only for machines with more than one material:
      // MaterialCount 2 shows them and 1 hides them.
      materialColor.SetVisibility(AppSettings.GetSelectedMachine().MaterialCount > 1);
      pendingPrintProfileList.SetControlVisible(AppSettings.GetSelectedMachine().MaterialCount > 1);
      // The sdcp button is shown only for the one connector type tested here.
      sdcpButton.SetVisible(AppSettings.GetSelectedMachine().DeviceConnectorType == FCore.pelleria.FDeviceConnectorType.Chitubox_SDCP);
    }
    isRefreshing = false;
  }

  private void OnMachineSelected(object sender, System.EventArgs e) {
    if(isRefreshing) {
      return;
    }
    // changeSource is set before the AppSettings write, so a refresh raised by that write skips
    // this list.
    changeSource = sender;
    DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582394550));
    // The list must have a selection, because its Id is the key AppSettings selects by.
    AppSettings.SelectMachineById(machineList.FSelectedObject.Id);
    // Visibility is also set here directly, so it follows the new machine even if no refresh runs.
    materialColor.SetVisibility(AppSettings.GetSelectedMachine().MaterialCount > 1);
    pendingPrintProfileList.SetControlVisible(AppSettings.GetSelectedMachine().MaterialCount > 1);
    changeSource = null;
  }


  private void OnPrintProfileSelected(object sender, System.EventArgs e) {
    if(isRefreshing) {
      return;
    }
    changeSource = sender;
    DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582394710));
    // The print, pending and support handlers follow the same pattern, keyed by PId or SId; the
    // print and pending handlers share one log message.
    AppSettings.SelectPrintProfileById(printProfileList.FSelectedObject.PId);
    changeSource = null;
  }


  private void OnPendingPrintProfileSelected(object sender, System.EventArgs e) {
    if(isRefreshing) {
      return;
    }
    changeSource = sender;
    DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582394710));
    AppSettings.SelectPendingPrintProfile(pendingPrintProfileList.FSelectedObject.PId);
    changeSource = null;
  }


  private void OnSupportProfileSelected(object sender, System.EventArgs e) {
    if(isRefreshing) {
      return;
    }
    changeSource = sender;
    DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582394732));
    AppSettings.SelectSupportProfileById(supportProfileList.FSelectedObject.SId);
    changeSource = null;
  }


  private void OnMachinePanelClicked(object sender, System.EventArgs e) {
    // All three editor buttons open the configuration panel under the same key built from the
    // selected machine's Id and differ only in the second argument.
    ConfigurationPanelCommand command = CommandRegistry.Configuration;
    string prefix=ResourceStrings.GetString(1582382908);
    command.OpenPanel(prefix+AppSettings.GetSelectedMachine().Id.ToString(),ResourceStrings.GetString(1582394631));
  }


  private void OnPrintPanelClicked(object sender, System.EventArgs e) {
    ConfigurationPanelCommand command = CommandRegistry.Configuration;
    string prefix=ResourceStrings.GetString(1582382908);
    command.OpenPanel(prefix+AppSettings.GetSelectedMachine().Id.ToString(),ResourceStrings.GetString(1582394668));
  }


  private void OnSupportPanelClicked(object sender, System.EventArgs e) {
    ConfigurationPanelCommand command = CommandRegistry.Configuration;
    string prefix=ResourceStrings.GetString(1582382908);
    command.OpenPanel(prefix+AppSettings.GetSelectedMachine().Id.ToString(),ResourceStrings.GetString(1582394837));
  }


  private void OnSdcpClicked(object sender, System.EventArgs e) {
    CommandRegistry.DeviceConnection.PerformClick();
  }


  public void DisableEditing() {
    SetSecondaryControlEnabled(false);
  }


  public void EnableEditing() {
    SetSecondaryControlEnabled(true);
  }


  protected override void SetSecondaryControlEnabled(bool enabled) {
    // Toggles the machine and print lists and the three editor buttons; the support and pending
    // lists and the sdcp button keep their current state.
    machineList.SetControlEnabled(enabled);
    printProfileList.SetControlEnabled(enabled);
    machinePanelButton.SetControlEnabled(enabled);
    supportPanelButton.SetControlEnabled(enabled);
    printPanelButton.SetControlEnabled(enabled);
  }


  public override void Dispose() {
    base.Dispose();
  }


  protected override void RefreshPanel() {
    // The flag is set and cleared with no work in between, so nothing is refilled here.
    IsFillingControls = true;
    IsFillingControls = false;
  }


  protected override void OnSecondaryChanged(object sender,System.EventArgs e) {
  }


  /// <summary>
  /// Holds the sort delegates that RefreshView builds on first use through its ?? assignments, so
  /// each one is created only once. Instance supplies the target for the method-based selectors.
  /// </summary>
  [System.Serializable]
  private sealed class SelectorCache {
    public static System.Func<FCore.pelleria.Machine, string> MachineNameSelector;
    public static System.Func<FCore.pelleria.PrintProfile, bool> PrintDefaultSelector;
    public static System.Func<FCore.pelleria.PrintProfile, string> PrintNameSelector;
    public static System.Func<FCore.pelleria.SupportProfile, bool> SupportDefaultSelector;
    public static System.Func<FCore.pelleria.SupportProfile, string> SupportNameSelector;
    public static System.Func<FCore.pelleria.PrintProfile, bool> PrintDefaultKey;
    public static System.Func<FCore.pelleria.PrintProfile, string> PrintNameKey;
    public static readonly SelectorCache Instance = new SelectorCache();

    internal bool IsDefaultPrintProfile(FCore.pelleria.PrintProfile profile) {
      return profile.Default;
    }


    internal bool IsDefaultSupportProfile(FCore.pelleria.SupportProfile profile) {
      return profile.Default;
    }


    internal string GetSupportProfileName(FCore.pelleria.SupportProfile profile) {
      return profile.SName;
    }
  }
}
