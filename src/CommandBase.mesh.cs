/// <summary>
/// The property names some commands use for the command's settings. They match the element
/// commands' setters (ElementBase2): the short description is the label, the full description the
/// tooltip, the functionality text the category, the priority the default size, the icon type the
/// item type, RequiresSelection the dirty flag, IsExactParamsCheck the console-loaded flag,
/// IsInteractive the enabled flag and IsWaitingForInput the visible flag.
/// </summary>
public abstract partial class CommandBase
{
    public string ShortDescription
    {
        get => GetLabel();
        set => SetLabel(value);
    }

    public string FullDescription
    {
        get => GetTooltip();
        set => SetTooltip(value);
    }

    public string Functionality
    {
        get => Category();
        set => SetCategory(value);
    }

    public int Priority
    {
        get => DefaultSize;
        set => DefaultSize = value;
    }

    public System.Type Type
    {
        get => ItemType();
        set => SetItemType(value);
    }

    public bool RequiresSelection
    {
        get => IsDirty();
        set => IsDirty(value);
    }

    public bool IsExactParamsCheck
    {
        get => GetIsLoaded();
        set => SetIsLoaded(value);
    }

    public bool IsInteractive
    {
        get => IsEnabled();
        set => IsEnabled(value);
    }

    public bool IsWaitingForInput
    {
        get => IsVisible();
        set => IsVisible(value);
    }

    /// <summary>The command's registered name (the id the console looks up, with its suffix).</summary>
    public string GetCommandName() => Name();
}
