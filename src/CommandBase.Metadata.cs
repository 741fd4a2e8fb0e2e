using System;
using SkiaSharp;

/// <summary>
/// Setter names the command constructors use, joined to the members CommandBase has under other
/// names, plus the few console-command settings nothing else stores.
/// </summary>
public abstract partial class CommandBase
{
    private string? _commandKey;
    private Type? _panelType;
    private string? _iconName;
    private string? _minimumRequiredVersion;
    private string? _maximumRequiredVersion;

    /// <summary>The console command name (the registry id, Name(), when none was set).</summary>
    public string CommandKey => _commandKey ?? Name();

    public void SetCommandKey(string key) => _commandKey = key;

    /// <summary>The name the console usage lines print (the registry id).</summary>
    public string GetCommandName() => Name();

    /// <summary>The help key is the category, as ElementBase2.SetHelpText stores it.</summary>
    public void SetHelpKey(string key) => SetCategory(key);

    public void SetDisabled(bool disable) => IsEnabled(!disable);

    /// <summary>The command runs from the console's command line (GetIsLoaded), as SetProtected: the setter in SetIsLoaded's place of the constructors that use these names.</summary>
    public void SetSlicerCommand(bool isSlicerCommand) => SetIsLoaded(isSlicerCommand);

    /// <summary>The fewest console arguments the command accepts.</summary>
    public int MinimumArguments { get; private set; }

    public void SetMinimumArguments(int count) => MinimumArguments = count;

    /// <summary>Set for commands whose panel must not switch the view to perspective.</summary>
    public bool SuppressPerspectiveMode { get; private set; }

    public void SetSuppressPerspectiveMode(bool supressPerspectiveMode) => SuppressPerspectiveMode = supressPerspectiveMode;

    /// <summary>The settings panel/page type the command opens (null when it opens none).</summary>
    public Type? PanelType() => _panelType;

    public void SetPanelType(Type panelType) => _panelType = panelType;

    /// <summary>The two setters are given the command's icon drawer type (an IconDrawer), so they set the item type.</summary>
    public void SetSettingsType(Type iconType) => SetItemType(iconType);

    public void SetTargetToolProperties(Type iconType) => SetItemType(iconType);

    /// <summary>Themed icon name; the drawn icon still comes from ItemType().</summary>
    public string? IconName() => _iconName;

    public void SetIconName(string name) => _iconName = name;

    public void SetIcon(SKBitmap icon) => SetPreviewImage(icon);

    /// <summary>An icon given by its themed name.</summary>
    public void SetIcon(string iconName) => SetIconName(iconName);

    /// <summary>An icon given by its drawing type is the item type (TypeHelper draws it).</summary>
    public void SetIcon(Type iconType) => SetItemType(iconType);

    public void SetType(Type iconType) => SetItemType(iconType);

    public void SetCaption(string caption) => SetLabel(caption);

    public void SetToolTipName(string name) => SetLabel(name);

    public void SetToolTipDescription(string text) => SetTooltip(text);

    /// <summary>Toolbar order value (the same store as ToolbarOrder and ElementBase2.Priority).</summary>
    protected int CommandId
    {
        get => DefaultSize;
        set => DefaultSize = value;
    }

    /// <summary>
    /// The shortcut setters. A shortcut only fires when IsSelected() is set (ToolHostController.
    /// OnKeyDown), so the flag set right after a shortcut is that one.
    /// </summary>
    public void SetKeyCode(KeyService.FKey key) => Shortcut(key);

    public void SetHotKey(KeyService.FKey key) => Shortcut(key);

    public void ShortCutKey(KeyService.FKey key) => Shortcut(key);

    public void SetShortCutKeys(KeyService.FKey key) => Shortcut(key);

    public void SetAllowKeyPreventDefault(bool value) => IsSelected(value);

    public void SetShowShortcut(bool value) => IsSelected(value);

    public void SetAvailable(bool value) => IsSelected(value);

    /// <summary>
    /// Pinned commands go on the normal toolbars (ToolHostController.BuildToolbars); the flag is
    /// the collapsed flag, true by default, that nothing else reads.
    /// </summary>
    public bool IsPinned() => GetIsCollapsed();

    /// <summary>Toggle commands: checked is the selected state.</summary>
    public void SetToggleChecked(bool value) => IsSelected(value);

    /// <summary>A sticky toggle stays checked after it ran.</summary>
    public bool IsToggleSticky { get; private set; }

    public void SetToggleSticky(bool value) => IsToggleSticky = value;

    /// <summary>The settings-version range the command is offered for.</summary>
    public void SetMinimumRequiredVersion(string version) => _minimumRequiredVersion = version;

    public void SetMaximumRequiredVersion(string version) => _maximumRequiredVersion = version;

    public string? MinimumRequiredVersion() => _minimumRequiredVersion;

    public string? MaximumRequiredVersion() => _maximumRequiredVersion;

    /// <summary>The command runs from the console's command line (GetIsLoaded, as its ElementBase2 twin's SetPreview).</summary>
    public void SetProtected(bool value) => SetIsLoaded(value);

    /// <summary>Opens a command's panel as the active tool, keeping one of the same type that is already open.</summary>
    protected void ShowView(IPreviewProvider view, ISceneNode node) => AppHost.GetToolHost().ActivateTool(view, node, false);

    /// <summary>The command runs from the console's command line (GetIsLoaded), as its twin ExportCommand's SetPreview.</summary>
    public void SetFlag(bool value) => SetIsLoaded(value);

    /// <summary>Display name (the label, or the code when there is none).</summary>
    public string GetDisplayName() => GetLabel() ?? Code();

    /// <summary>RemoveFacesCommand's names for the two states the other mode commands set after opening their mode
    /// (SetIsEnabled, SetIsVisible).</summary>
    protected void SetModelChanging(bool value) => SetIsEnabled(value);

    /// <summary>The state the mode commands set after opening their mode (SetIsEnabled), under OrientToFaceTool2's name.</summary>
    protected void ActivateDuringDraw(bool value) => SetIsEnabled(value);

    protected void SetBusy(bool value) => SetIsVisible(value);

    /// <summary>MeshSmoothCommand's name for the first of those states (SetIsEnabled).</summary>
    protected void CanModify(bool value) => SetIsEnabled(value);

    /// <summary>PlaneCutCommand2's name for the same state.</summary>
    protected void SetActive(bool value) => SetIsEnabled(value);

    /// <summary>Shows the command's panel on its node (AddEntry), under RemoveFacesCommand's name.</summary>
    protected void UndoRedo(IPreviewProvider panel, ISceneNode node) => AddEntry(panel, node);
}
