/*
 * Persistent panel for choosing the machine, the primary and secondary print profiles and the
 * support profile, with buttons that open configuration panels for the current machine. Data flows
 * two ways. Combobox selections go into SceneState through the Select methods, and scene, model,
 * profile and settings messages come back through Reload, which rebuilds every list from
 * SceneState. Two shared fields, bStopReflash and mOriginalClickedItem, keep these directions from
 * feeding each other. The constructor runs InitializeUI before subscribing, and OnInitializeLayout
 * attaches the selection and click handlers to the created controls.
 */
using System;
using System.Linq;

internal sealed class MachineSettingsPage : PersistentControl
{
    #region field
    /// <summary>
    /// Frame references kept alongside the selectors; the shown code does not read them.
    /// </summary>
    private IFrameSettings mMachineFrame;
    private IFrameSettings mPrintProfileFrame;
    private IFrameSettings mSupportProfileFrame;
    private IFrameSettings mMaterialFrame;
    private MachineSelectorBase<FCore.pelleria.Machine> mMachineSelectCombobox;
    private MachineSelectorBase<FCore.pelleria.PrintProfile> mPrintProfileSelectCombobox;
    private MachineSelectorBase<FCore.pelleria.SupportProfile> mSupportProfileSelectCombobox;
    private INamedColorItem mButton_ChangeLink;
    private MachineSelectorBase<FCore.pelleria.PrintProfile> mPrintProfileSelectCombobox2;
    private Button2 mButton_MachineSettings;
    private Button2 mButton_DisplayCalibration;
    private Button2 mButton_ProfileSettings;
    private Button2 mButton_MaterialSettings;
    /// <summary>
    /// The combobox whose own selection change is being applied to SceneState, or null when no such
    /// change is in progress; Reload leaves that combobox untouched.
    /// </summary>
    private object mOriginalClickedItem;
    /// <summary>
    /// True only while Reload is rewriting lists and selections, so the selection-changed handlers
    /// ignore the events that rewrite raises.
    /// </summary>
    private bool bStopReflash;
    #endregion

    public MachineSettingsPage(IToolItem a) : base(a, LocalizedStrings.LocalizedText3252(), typeof(ThreeBarGraphic))
    {
        InitializeUI();
        // Each subscription is registered under this page's instance id, and every message leads
        // to Reload; the string passed to Reload is not read there.
        MessageBus.GetInstance().Subscribe<ModelUnloadedMessage>(new Action<ModelUnloadedMessage>(OnModelUnloaded), GetInstanceId());
        MessageBus.GetInstance().Subscribe<SettingsChangedMessage>(new Action<SettingsChangedMessage>(OnSettingsChanged), GetInstanceId());
        MessageBus.GetInstance().Subscribe<ModelLoadedMessage>(new Action<ModelLoadedMessage>(OnModelLoaded), GetInstanceId());
        MessageBus.GetInstance().Subscribe<ProfileLoadedArgs>(new Action<ProfileLoadedArgs>(OnProfileLoaded), GetInstanceId());
        MessageBus.GetInstance().Subscribe<SettingsResetMessage>(new Action<SettingsResetMessage>((d) =>
        {
            Reload(EncodedStringTable.LookupString(-2032601031));
        }), GetInstanceId());
    }

    protected override void OnInitializeLayout()
    {
        mMachineSelectCombobox.AddSelectionChanged(new EventHandler(OnMachineSelected));

        mPrintProfileSelectCombobox.AddSelectionChanged(new EventHandler(OnPrintProfileSelected));

        // Support profile handler, written inline but using the same guard and sender bookkeeping
        // as the named selection handlers below.
        mSupportProfileSelectCombobox.AddSelectionChanged(new EventHandler((a, d) =>
        {
            if (bStopReflash) { return; }
            mOriginalClickedItem = a;
            // Support profiles are selected by SId, while print profiles use PId and machines use
            // Id.
            SceneState.SelectSupportProfile(mSupportProfileSelectCombobox.FSelectedObject.SId);
            mOriginalClickedItem = null;
        }));

        mPrintProfileSelectCombobox2.AddSelectionChanged(new EventHandler(OnSecondaryPrintProfileSelected));

        mButton_MachineSettings.AddClick(new EventHandler(OnMachineSettingsClicked));
        mButton_ProfileSettings.AddClick(new EventHandler(OnProfileSettingsClicked));
        // Opens the configuration panel keyed by the shared prefix plus the machine Id, as the
        // machine and profile buttons do; the three differ only in the second lookup string.
        mButton_MaterialSettings.AddClick(new EventHandler((a, d) =>
        {
            Guid oGuidSample = SceneState.GetMachine().Id;
            AppHost.PanelCommand.ShowConfigurationPanel(EncodedStringTable.LookupString(-2032654425) + oGuidSample.ToString(), EncodedStringTable.LookupString(-2032601019));
        }));
        mButton_DisplayCalibration.AddClick(new EventHandler(OnDisplayCalibrationClicked));
    }

    /// <summary>
    /// Refreshes the selectors from SceneState just before the page state is serialized, so the
    /// persisted selection matches the scene.
    /// </summary>
    protected override void OnBeforeSerialize()
    {
        Reload(EncodedStringTable.LookupString(-2032600766));
    }

    private void OnModelUnloaded(ModelUnloadedMessage a)
    {
        Reload(EncodedStringTable.LookupString(-2032600749));
    }

    private void OnSettingsChanged(SettingsChangedMessage a)
    {
        Reload(EncodedStringTable.LookupString(-2032600653));
    }

    private void OnProfileLoaded(ProfileLoadedArgs a)
    {
        Reload(EncodedStringTable.LookupString(-2032600600));
    }

    private void OnModelLoaded(ModelLoadedMessage a)
    {
        Reload(EncodedStringTable.LookupString(-2032600633));
    }

    /// <summary>
    /// Rebuilds the four selectors from SceneState in a fixed order. The machine list must come
    /// first because the print, support and secondary lists are all taken from the machine selected
    /// in mMachineSelectCombobox.
    /// </summary>
    public void Reload(string a)
    {
        bStopReflash = true;
        // Skips the machine combobox when the user's own machine choice triggered this reload, so
        // its list is not rebuilt under the pending selection; the other selectors are still
        // refreshed for the new machine.
        if (mOriginalClickedItem == null || mOriginalClickedItem != (object)mMachineSelectCombobox)
        {
            // Machines are listed by Name; the current machine is selected only when SceneState
            // has one, otherwise the combobox keeps whatever selection assigning FObjects leaves.
            mMachineSelectCombobox.FObjects = SceneState.GetSettings().Machines2.OrderBy(on => on.Name).ToList();
            if (SceneState.GetMachine() != null)
            {
                mMachineSelectCombobox.FSelectedObject = SceneState.GetMachine();
            }
        }
        if (mOriginalClickedItem == null || mOriginalClickedItem != (object)mPrintProfileSelectCombobox)
        {
            mPrintProfileSelectCombobox.FObjects = MachineSettingsHelper.GetPrimaryProfiles(mMachineSelectCombobox.FSelectedObject);
            if (SceneState.GetPrintProfile() != null)
            {
                mPrintProfileSelectCombobox.FSelectedObject = SceneState.GetPrintProfile();
            }
        }
        if (mOriginalClickedItem == null || mOriginalClickedItem != (object)mSupportProfileSelectCombobox)
        {
            // Default profiles sort first, then by SName: with profiles B and A (not default) and
            // C (default), the order is C, A, B.
            mSupportProfileSelectCombobox.FObjects = mMachineSelectCombobox.FSelectedObject.supportprofiles.OrderByDescending(on => on.Default).ThenBy(on => on.SName).ToList();
            if (SceneState.GetSupportProfile() != null)
            {
                mSupportProfileSelectCombobox.FSelectedObject = SceneState.GetSupportProfile();
            }
        }

        if (mOriginalClickedItem == null || mOriginalClickedItem != (object)mPrintProfileSelectCombobox2)
        {
            mPrintProfileSelectCombobox2.FObjects = MachineSettingsHelper.GetSecondaryProfiles(mMachineSelectCombobox.FSelectedObject);
            if (SceneState.SecondaryPrintProfile != null)
            {
                mPrintProfileSelectCombobox2.FSelectedObject = SceneState.SecondaryPrintProfile;
            }
        }
        if (SceneState.GetMachine() != null)
        {
            // The link button and the secondary profile selector show only for machines with more
            // than one material: MaterialCount 2 shows them, 1 hides them.
            mButton_ChangeLink.SetVisible(SceneState.GetMachine().MaterialCount > 1);
            mPrintProfileSelectCombobox2.SetVisible(SceneState.GetMachine().MaterialCount > 1);
            // Display calibration is offered only for the Chitubox_SDCP and EvreVia connector
            // types.
            mButton_DisplayCalibration.SetVisible(SceneState.GetMachine().DeviceConnectorType == FCore.pelleria.FDeviceConnectorType.Chitubox_SDCP || SceneState.GetMachine().DeviceConnectorType == FCore.pelleria.FDeviceConnectorType.EvreVia);
        }
        // Cleared at the end so later user selections reach SceneState again.
        bStopReflash = false;
    }

    /// <summary>
    /// Ignores events raised by Reload. Otherwise it records the sender so that a Reload reached
    /// while SelectMachine runs skips this combobox, then clears the sender again.
    /// </summary>
    private void OnMachineSelected(object a, EventArgs d)
    {
        if (bStopReflash) { return; }
        mOriginalClickedItem = a;
        SceneState.SelectMachine(mMachineSelectCombobox.FSelectedObject.Id);
        // Visibility is updated here straight from the newly selected machine, using the same
        // MaterialCount rule as Reload.
        mButton_ChangeLink.SetVisible(SceneState.GetMachine().MaterialCount > 1);
        mPrintProfileSelectCombobox2.SetVisible(SceneState.GetMachine().MaterialCount > 1);
        mOriginalClickedItem = null;
    }

    private void OnPrintProfileSelected(object a, EventArgs d)
    {
        if (bStopReflash) { return; }
        mOriginalClickedItem = a;
        SceneState.SelectPrintProfile(mPrintProfileSelectCombobox.FSelectedObject.PId);
        mOriginalClickedItem = null;
    }

    private void OnSecondaryPrintProfileSelected(object a, EventArgs d)
    {
        if (bStopReflash) { return; }
        mOriginalClickedItem = a;
        SceneState.SelectSecondaryPrintProfile(mPrintProfileSelectCombobox2.FSelectedObject.PId);
        mOriginalClickedItem = null;
    }

    private void OnMachineSettingsClicked(object a, EventArgs d)
    {
        Guid oGuidSample = SceneState.GetMachine().Id;
        AppHost.PanelCommand.ShowConfigurationPanel(EncodedStringTable.LookupString(-2032654425) + oGuidSample.ToString(), EncodedStringTable.LookupString(-2032601065));
    }

    private void OnProfileSettingsClicked(object a, EventArgs d)
    {
        Guid oGuidSample = SceneState.GetMachine().Id;
        AppHost.PanelCommand.ShowConfigurationPanel(EncodedStringTable.LookupString(-2032654425) + oGuidSample.ToString(), EncodedStringTable.LookupString(-2032600962));
    }

    /// <summary>
    /// Refreshes the display calibration component without opening a configuration panel.
    /// </summary>
    private void OnDisplayCalibrationClicked(object a, EventArgs d)
    {
        AppHost.DisplayCalibration.Refresh();
    }

    public void DisableEditing()
    {
        ActivedUI(false);
    }

    public void EnableEditing()
    {
        ActivedUI(true);
    }

    /// <summary>
    /// Switches the machine selector, the primary profile selector and the three settings buttons
    /// together; DisableEditing and EnableEditing go through here.
    /// </summary>
    protected override void ActivedUI(bool value)
    {
        mMachineSelectCombobox.SetActive(value);
        mPrintProfileSelectCombobox.SetActive(value);
        mButton_MachineSettings.SetActive(value);
        mButton_MaterialSettings.SetActive(value);
        mButton_ProfileSettings.SetActive(value);
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void RefreshView()
    {
        // Sets the collapsed flag and then clears it, so the page ends up expanded after passing
        // through the collapsed state.
        isCollapsed = true;
        isCollapsed = false;
    }

    /// <summary>
    /// Left empty, so a save request does nothing on this page.
    /// </summary>
    protected override void OnSaveRequested(object a, EventArgs d)
    {
    }
}
