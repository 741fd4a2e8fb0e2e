/// <summary>
/// Base for view commands: the constructor files each subclass under the view category, and
/// ResetTabs hides the registry's four tabs and clears PartListSync and ItemBinding entries from
/// the undo stack.
/// </summary>
internal abstract class CommandBase4 : CommandBase
{
    public CommandBase4(string name)
        : base(name)
    {
        SetCategory(ResourceStrings2.ViewCategory());
    }

    public void ResetTabs()
    {
        CommandRegistry.FirstTab.IsVisible(false);
        CommandRegistry.SecondTab.IsVisible(false);
        CommandRegistry.ThirdTab.IsVisible(false);
        CommandRegistry.FourthTab.IsVisible(false);
        AppSettings.UndoStack.RemoveType(typeof(PartListSync));
        AppSettings.UndoStack.RemoveType(typeof(ItemBinding));
    }
}
