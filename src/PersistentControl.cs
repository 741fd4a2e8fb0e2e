using System;
using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// Base class for controls that keep the values of their owner's child controls
/// in the UI settings and offer a primary and a secondary action.
/// </summary>
internal abstract class PersistentControl : ControlBase, IDisposable
{
    // ========== CORE PROPERTIES ==========

    private Guid instanceId = Guid.NewGuid();
    public Guid GetInstanceId()
    {
        return instanceId;
    }

    /// <summary>
    /// Dispose unsubscribes by the current id, so subscriptions made under an earlier id stay on
    /// the bus.
    /// </summary>
    public void SetInstanceId(Guid value) { instanceId = value; }

    private string caption;
    public string GetCaption()
    {
        return caption;
    }

    public void SetCaption(string value) { caption = value; }

    private SKBitmap iconBitmap;
    public SKBitmap GetIconBitmap()
    {
        return iconBitmap;
    }

    public void SetIconBitmap(SKBitmap value) { iconBitmap = value; }

    private Type valueType;
    public Type GetValueType()
    {
        return valueType;
    }

    public void SetValueType(Type value) { valueType = value; }

    /// <summary>
    /// When false, this value does not change the save or restore logic in this class.
    /// </summary>
    private bool persistsState = true;
    public bool GetPersistsState()
    {
        return persistsState;
    }

    public void SetPersistsState(bool value) { persistsState = value; }

    public readonly IToolItem Owner;

    // ========== LIFECYCLE MANAGEMENT ==========

    /// <summary>
    /// Initialize from an element's tag, type and icon.
    /// </summary>
    public PersistentControl(IToolItem areaProvider, ElementBase2 previewData)
    {
        Owner = areaProvider;
        SetCaption(previewData.GetTag());
        SetValueType(previewData.GetElementType());
        SetIconBitmap(previewData.GetIcon(null));
    }

    /// <summary>
    /// Initialize with explicit parameters.
    /// </summary>
    public PersistentControl(IToolItem areaProvider, string title, Type windowType)
    {
        Owner = areaProvider;
        SetCaption(title);

        // Icons are 24 px in GUI mode and 16 px otherwise.
        int tileSize = 24;
        if (!AppStartup.guiMode) tileSize = 16;

        SetValueType(windowType);
        SetIconBitmap(IconCache.GetIcon(windowType, tileSize));
    }

    // ========== UI LIFECYCLE HOOKS (Template Methods) ==========

    // Panels that lay out in OnInitializeLayout leave this empty.
    protected virtual void BuildLayout() { }

    protected abstract void RefreshView();

    protected abstract void OnSaveRequested(object sender, EventArgs e);

    // ========== COMMON PATTERNS ==========

    /// <summary>
    /// Build the layout with primary action, value label and secondary action.
    /// </summary>
    protected void BuildFullLayout()
    {
        // Each build replaces tableLayout and primaryAction with new instances.
        tableLayout = AppStartup.notifier.CreateRuleSet(null);
        CreatePrimaryAction();
        secondaryAction = AppStartup.notifier.CreateButton(OnSaveRequested, LocalizedStrings.LocalizedText284(), IconCache.GetIcon(typeof(ShapeSketchPage), null));
        valueLabel = AppStartup.notifier.CreateLabel(string.Empty);
        // Column shares add up to 100. The object order below must follow the same left-to-right
        // order.
        tableLayout.SetValues(new float[] { 30, 40, 30 });
        tableLayout.ApplyValues(new object[] { primaryAction, valueLabel, secondaryAction });
    }

    /// <summary>
    /// Build the layout with primary action and a text.
    /// </summary>
    protected void BuildShortLayout()
    {
        tableLayout = AppStartup.notifier.CreateRuleSet(null);
        CreatePrimaryAction();
        // Two columns, 30 and 70, add up to 100.
        tableLayout.SetValues(new float[] { 30, 70 });
        tableLayout.ApplyValues(new object[] { primaryAction, EncodedStringTable.LookupString(-2032513257) });
    }

    /// <summary>
    /// Create the primary action button.
    /// </summary>
    protected void CreatePrimaryAction()
    {
        primaryAction = AppStartup.notifier.CreateButton(OnPrimaryClicked, LocalizedStrings.rii(), IconCache.GetIcon(typeof(CrossMarker), null));
        primaryAction.SetTooltip(LocalizedStrings.rij());
    }

    /// <summary>
    /// Create an empty value label.
    /// </summary>
    protected void CreateValueLabel()
    {
        valueLabel = AppStartup.notifier.CreateLabel(string.Empty);
    }

    /// <summary>
    /// Create the secondary action button.
    /// </summary>
    protected void CreateSecondaryAction()
    {
        secondaryAction = AppStartup.notifier.CreateButton(OnSaveRequested, LocalizedStrings.LocalizedText284(), IconCache.GetIcon(typeof(ShapeSketchPage), null));
    }

    /// <summary>
    /// Build the layout, apply the saved settings and call the hooks in order.
    /// </summary>
    protected void InitializeUI()
    {
        // Saved values are applied after BuildLayout and before the hooks, so the hooks see the
        // restored values.
        BuildLayout();
        ApplySettingValues(SceneState.GetSettings().UISerialization);
        OnBeforeSerialize();
        OnInitializeLayout();
        OnAfterSerialize();
    }

    /// <summary>
    /// Optional hook.
    /// </summary>
    protected virtual void OnInitializeLayout() { }

    /// <summary>
    /// Optional hook.
    /// </summary>
    protected virtual void OnBeforeSerialize() { }

    /// <summary>
    /// Optional hook.
    /// </summary>
    protected virtual void OnAfterSerialize() { }

    /// <summary>
    /// Default primary action click handler.
    /// </summary>
    protected virtual void OnPrimaryClicked(object sender, EventArgs e)
    {
        AppStartup.GetMainWindow().CloseActiveTool();
    }

    // ========== ACTION PANEL & BUTTON STATE CONTROL ==========

    /// <summary>
    /// Enable/disable the secondary action.
    /// </summary>
    protected virtual void SetSecondaryActionEnabled(bool enabled)
    {
        ActivedUI(enabled);
    }

    // SetSecondaryActionEnabled under the names the panels override, each panel one of them; a
    // base call goes down the chain to the last one, which sets the button.
    protected virtual void ActivedUI(bool a)
    {
        SetSecondaryEnabled(a);
    }

    protected virtual void SetSecondaryEnabled(bool a)
    {
        SetControlsEnabled(a);
    }

    protected virtual void SetControlsEnabled(bool a)
    {
        OnRenderViewChanged(a);
    }

    protected virtual void OnRenderViewChanged(bool a)
    {
        SetContentEnabled(a);
    }

    protected virtual void SetContentEnabled(bool a)
    {
        UpdateEnabled(a);
    }

    protected virtual void UpdateEnabled(bool a)
    {
        secondaryAction.SetActive(a);
    }

    /// <summary>
    /// Call the save handler as if the secondary action was clicked.
    /// </summary>
    public void TriggerSecondaryAction()
    {
        // The sender is null if the layout built no secondary action.
        this.OnSaveRequested(this.secondaryAction, EventArgs.Empty);
    }

    /// <summary>
    /// Show the owner item.
    /// </summary>
    public void RefreshOwner()
    {
        Owner.Show();
    }

    // ========== SERIALIZATION & DESERIALIZATION ==========

    /// <summary>
    /// Store the values of the owner's child controls in the settings list.
    /// </summary>
    public void SaveSettings(List<FCore.pelleria.PelleRiaKeyValue> values)
    {
        // A checked owner, or a checked child, is skipped here and in ApplySettingValues, so its
        // values are neither stored nor restored.
        if (Owner.IsChecked()) return;

        foreach (IBindableControl handle in Owner.GetChildren())
        {
            if (handle.IsChecked()) continue;

            // The key is the owner caption, a separator, then the child label. Two children with
            // the same label under one owner share a key and overwrite each other.
            string id = BuildSettingKey(handle).ToString();
            bool alreadyFound = false;

            // Only the first entry with the key is updated. If none exists, one is appended, so
            // repeated saves do not grow the list for the same key.
            for (int i = 0; i < values.Count; i++)
            {
                string a = values[i].Key;
                if (a.Equals(id))
                {
                    values[i].Value = handle.GetValueAsText();
                    alreadyFound = true;
                    break;
                }
            }

            if (!alreadyFound) values.Add(new FCore.pelleria.PelleRiaKeyValue(id, handle.GetValueAsText()));
        }
    }

    /// <summary>
    /// Unique key for a child control (owner caption + control label).
    /// </summary>
    private string BuildSettingKey(IBindableControl handle)
    {
        return Owner.GetCaption() +
            EncodedStringTable.LookupString(-2032505036) +
            handle.GetLabel();
    }

    /// <summary>
    /// Apply the stored values from the settings list to the owner's child controls.
    /// </summary>
    public void ApplySettingValues(List<FCore.pelleria.PelleRiaKeyValue> values)
    {
        if (Owner.IsChecked()) return;

        foreach (IBindableControl handle in Owner.GetChildren())
        {
            if (handle.IsChecked()) continue;

            string id = BuildSettingKey(handle);

            // There is no break here. Every entry with the key is applied in list order, and the
            // last one wins.
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].Key.Equals(id))
                {
                    handle.SetValueAsText(values[i].Value);
                }
            }
        }
    }

    // ========== CLEANUP ==========

    public virtual void Dispose()
    {
        // The list is created on first dispose so SaveSettings always receives a non-null list.
        if (SceneState.GetSettings().UISerialization == null)
        {
            SceneState.GetSettings().UISerialization = new List<FCore.pelleria.PelleRiaKeyValue>();
        }
        SaveSettings(SceneState.GetSettings().UISerialization);

        // Unsubscribe is called only when the bus holds entries owned by this instance id.
        if (MessageBus.GetInstance().CountOwned(GetInstanceId()) > 0)
            MessageBus.GetInstance().UnsubscribeOwner(GetInstanceId());
    }

    protected Button2 primaryAction;
    protected Button2 secondaryAction;
    protected IFrameSettings tableLayout;
    protected INamedColorItem valueLabel;
    protected bool isReadOnly;
    protected bool isCollapsed;
}
