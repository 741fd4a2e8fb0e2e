/*
 * Base for a settings panel bound to a scene node. It builds a row of a main button, a label and a
 * secondary button, restores the captions of its controls from the app's UI serialization list on
 * load, and writes them back on dispose. Each caption is stored under a key made of the node name,
 * a resource-string separator and the control label. LoadSettings fixes the order of the hooks,
 * and Dispose also removes any event-bus subscriptions held under the panel's instance id.
 */
using FCore.pelleria;
using SkiaSharp;
using System;
using System.Collections.Generic;

internal abstract partial class SettingsPanelBase : IPreviewProvider, IDisposable {
    private string name;
    private SKBitmap bitmap;
    private Type type;
    public readonly ISceneNode node;
    protected IImageItem mainItem;
    protected IImageItem secondaryItem;
    protected IDisplaySettings grid;
    protected IColorItem valueLabel;
    /// <summary>
    /// Backs IsFillingControls, isUpdating and IsUpdating, so setting any one of them changes all
    /// three.
    /// </summary>
    protected bool flagA;
    /// <summary>
    /// Backs ggg.
    /// </summary>
    protected bool flagB;

    /// <summary>Set while the panel fills its controls, so their change handlers do nothing.</summary>
    protected bool IsFillingControls { get => flagA; set => flagA = value; }
    protected bool isUpdating { get => flagA; set => flagA = value; }
    protected bool IsUpdating { get => flagA; set => flagA = value; }
    /// <summary>Set while the panel's job runs; Apply then stops it instead of starting another.</summary>
    protected bool ggg { get => flagB; set => flagB = value; }
    /// <summary>The id the panel subscribes to the event bus under.</summary>
    protected Guid GetSubscriberId() => GetInstanceId();
    /// <summary>The main (apply) and secondary buttons under the names some panels use.</summary>
    protected IImageItem primaryButton { get => mainItem; set => mainItem = value; }
    protected IImageItem SecondaryButton { get => secondaryItem; set => secondaryItem = value; }
    protected IColorItem ValueLabel { get => valueLabel; set => valueLabel = value; }
    /// <summary>The panel's root node (the container its groups are added to).</summary>
    protected ISceneNode RootNode => node;
    /// <summary>
    /// Returns the same node as RootNode.
    /// </summary>
    protected ISceneNode BindingManager => node;
    /// <summary>The panel's row of main control, label and secondary control.</summary>
    protected IDisplaySettings ControlRow { get => grid; set => grid = value; }

    // Panels that build their controls in OnLoaded leave this empty.
    protected virtual void BuildControls() {
    }

    // The refresh step, under the other names the panels override; each panel overrides one.
    protected virtual void RefreshPanel() {
        // Runs every refresh hook in this fixed order. All hooks are empty here, so an override of
        // any hook takes effect when RefreshPanel runs unless RefreshPanel itself is overridden.
        ApplyDefaults();
        RefreshControls();
        RefreshParameters();
        RefreshState();
        ResetSelection();
        UpdateFromSettings();
        UpdatePreview();
        UpdateState();
        UpdateView();
    }

    protected virtual void ApplyDefaults() {
    }
    protected virtual void RefreshControls() {
    }
    protected virtual void RefreshParameters() {
    }
    protected virtual void RefreshState() {
    }
    protected virtual void ResetSelection() {
    }
    protected virtual void UpdateFromSettings() {
    }
    protected virtual void UpdatePreview() {
    }
    protected virtual void UpdateState() {
    }
    protected virtual void UpdateView() {
    }

    /// <summary>
    /// Attached to the secondary button when it is created. Release also calls this directly with
    /// secondaryItem and empty arguments.
    /// </summary>
    protected abstract void OnSecondaryChanged(
        object sender,
        EventArgs e
        );

    //unique GUID for every entity
    private Guid instanceId = Guid.NewGuid();
    private bool ready = true;

    /// <summary>
    /// Takes the name, item type and preview image from the command. The node cannot be replaced
    /// later because the field is readonly.
    /// </summary>
    public SettingsPanelBase(
        ISceneNode sceneNode,
        CommandBase command
        ) {
        node = sceneNode;
        SetName(command.Title());
        SetType(command.ItemType());
        SetBitmap(command.GetPreviewImage());
    }

    public SettingsPanelBase(
        ISceneNode sceneNode,
        string panelName,
        Type panelType
        ) {
        node = sceneNode;
        SetName(panelName);

        // The icon size is 24 when HasWindows is set and 16 otherwise.
        int i = 24;

        if (!(AppHost.HasWindows)) {
            i = 16;
        }

        SetType(panelType);
        SetBitmap(
            TypeHelper.GetIcon(
                panelType,
                i
                )
            );
    }

    //returns id of entity
    public Guid GetInstanceId() {
        // Each instance starts with a new Guid. Changing it with SetInstanceId after subscribing
        // makes Dispose look up subscriptions under the new id.
        return instanceId;
    }

    public void SetInstanceId(Guid value) {
        instanceId = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetName() {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetName(string value) {
        name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SKBitmap GetBitmap() {
        return bitmap;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBitmap(SKBitmap value) {
        bitmap = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Type GetType2() {
        return type;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetType(Type value) {
        type = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsReady() {
        return ready;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetReady(bool value) {
        ready = value;
    }

    /// <summary>
    /// The three palette values 30, 40 and 30 are given alongside the three options mainItem,
    /// valueLabel and secondaryItem, in that order.
    /// </summary>
    protected void BuildFullLayout() {
        grid = AppHost.ControlToolkit.CreateSelectableItem(null);

        CreateMainControl();

        // Creates the secondary button inline with the same arguments as CreateSecondaryControl,
        // so a change to one must be repeated in the other.
        secondaryItem = AppHost.ControlToolkit.CreateImageButton(OnSecondaryChanged, ResourceStrings2.mel(), TypeHelper.GetIcon(typeof(PreviewPolylinePainter), null));

        valueLabel = AppHost.ControlToolkit.CreateThemedLabel(string.Empty);
        grid.SetPalette(new float[] { 30, 40, 30 });
        grid.SetOptions(
            new object[] {
                mainItem,
                valueLabel,
                secondaryItem
            });
    }

    /// <summary>
    /// Only the main button and a resource string are placed in this row. valueLabel and
    /// secondaryItem are not created, so members that use them need CreateValueLabel or
    /// CreateSecondaryControl called separately.
    /// </summary>
    protected void BuildSimpleLayout() {
        grid = AppHost.ControlToolkit.CreateSelectableItem(null);
        CreateMainControl();

        grid.SetPalette(new float[] { 30, 70 });

        grid.SetOptions(
            new object[] {
                mainItem,
                ResourceStrings.GetString(
                    1582503020
                    )
            });
    }

    /// <summary>
    /// Both layouts call this, so in either layout the main button reports changes to
    /// OnMainControlChanged and carries the same tag.
    /// </summary>
    protected void CreateMainControl() {
        mainItem = AppHost.ControlToolkit.CreateImageButton(
            OnMainControlChanged,
            ResourceStrings2.ktx(),
            TypeHelper.GetIcon(typeof(ToggleSwitch), null)
            );

        mainItem.Tag(ResourceStrings2.kty());
    }

    protected void CreateValueLabel() {
        valueLabel = AppHost.ControlToolkit.CreateThemedLabel(string.Empty);
    }


    //creates the secondary control
    protected void CreateSecondaryControl() {
        secondaryItem = AppHost.ControlToolkit.CreateImageButton(OnSecondaryChanged, ResourceStrings2.mel(), TypeHelper.GetIcon(typeof(PreviewPolylinePainter), null));
    }

    //loads the ui - serialization
    protected void LoadSettings() {
        // BuildControls runs before ApplyUiSettings so the controls it creates get their stored
        // captions. Controls created later in OnLoaded are not restored by this call.
        BuildControls();
        ApplyUiSettings(AppSettings.GetAppSettings().UISerialization);
        OnControlsCreated();
        OnLoaded();
        OnSettingsApplied();
    }

    protected virtual void OnLoaded() {
    }

    protected virtual void OnControlsCreated() {
    }

    protected virtual void OnSettingsApplied() {
    }

    //handles changes of the main control
    protected virtual void OnMainControlChanged(
        object sender,
        EventArgs e
        ) {
        AppHost.ajpy().pdz();
    }

    //disables or enables the secondary control
    protected virtual void SetSecondaryControlEnabled(bool enabled) {
        // Requires secondaryItem to exist, either from the full layout or from
        // CreateSecondaryControl.
        secondaryItem.IsActive(enabled);
    }

    public void Release() {
        // Runs the secondary handler as if the secondary button had changed.
        OnSecondaryChanged(secondaryItem, EventArgs.Empty);
    }

    public void InvalidateNode() {
        node.Redraw();
    }

    //saves the array in the uiserialization of the program
    public void SaveUiSettings(List<PelleRiaKeyValue> settings) {
        // A caption-locked node saves nothing, and locked controls are skipped one by one below.
        if (node.IsCaptionLocked()) {
            return;
        }

        ICaptionedItem current = default;

        foreach (ICaptionedItem item in node.GetControls()) {
            if (item.IsCaptionLocked()) {
                continue;
            }

            current = item;

            var s = GetSettingsKey(current);

            string ex = s;

            bool found;

            int i;

            // Searches the list for the key. The first match is overwritten and the loop stops, so
            // with duplicate keys only the first entry is updated, and with no match a new pair is
            // appended.
            for (i = 0, found = false; i < settings.Count; i++) {
                if (settings[i].Key.Equals(ex)) {
                    settings[i].Value
                        = current.Caption();
                    found = true;
                    break;
                }
            }

            if (!found) {
                settings.Add(
                    new PelleRiaKeyValue(
                        ex,
                        current.Caption()
                        )
                    );
            }
        }
    }

    private string GetSettingsKey(ICaptionedItem item) {
        var s
            = node.GetName()
                + ResourceStrings.GetString(1582508459)
                + item.Label();

        return s;
    }

    //sets the captions from the uiserialization list
    public void ApplyUiSettings(List<PelleRiaKeyValue> settings) {
        if (node.IsCaptionLocked()) {
            return;
        }

        ICaptionedItem current = default;

        foreach (ICaptionedItem item in node.GetControls()) {
            if (item.IsCaptionLocked()) {
                continue;
            }

            current = item;

            string s = GetSettingsKey(current);

            string ss = default;

            // Unlike saving, every matching entry is applied, so with duplicate keys the last
            // entry in the list sets the caption.
            for (int i = 0; i < settings.Count; i++) {
                ss = s;

                if (settings[i].Key.Equals(ss)) {
                    current.Caption(settings[i].Value);
                }
            }
        }
    }

    //when the group is removed from the ui, the resources are removed and the
    //uiserialization data is stored
    public virtual void Dispose() {
        // Creates the list when it is absent so SaveUiSettings always has a list to add to.
        if (AppSettings.GetAppSettings().UISerialization == null) {
            AppSettings.GetAppSettings().UISerialization = new List<PelleRiaKeyValue>();
        }

        SaveUiSettings(AppSettings.GetAppSettings().UISerialization);

        // Subscriptions are removed only when the bus counts at least one under this panel's id.
        if (EventBus.Instance().CountSubscriptions(GetInstanceId()) > 0) {
            EventBus.Instance()
                .RemoveSubscriptions(GetInstanceId());
        }
    }

    /// <summary>
    /// Another name for InvalidateNode, which redraws the node.
    /// </summary>
    public void Invalidate() => InvalidateNode();
}
