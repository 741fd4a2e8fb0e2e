/*
 * Command that undoes the last step on the shared AppSettings undo stack, both when executed and
 * when its change event is raised.
 */
using System;
using FCore.fservices;

/// <summary>
///     Undoes the last command.
/// </summary>
[ImageAttribute("Undo", SettingsPage.Edit, "Will undo the last command.", 0)]
internal sealed class UndoCommand : CommandBase
{
    public UndoCommand() : base(ResourceStrings.GetString(1582518803))
    {
        SetLabel(ResourceStrings.GetString(1582536436));
        SetTooltip(ResourceStrings.GetString(1582452101));
        // The keys and the Control modifier are combined into one shortcut value by bitwise OR.
        SetShortcut(KeyService.FKey.Escape | KeyService.FKey.F7 | KeyService.FKey.F15 | KeyService.FKey.A |
                    KeyService.FKey.Control);
        IsSelected(true);
        SetIsLoaded(true);
        SetIndex(0);
        SetItemType(typeof(TriangleIcon3));
        SetCategory(ResourceStrings.GetString(1582503020));
    }

    public override string Code => ResourceStrings2.UndoCode();

    public override string Description => ResourceStrings2.UndoDescription();

    /// <summary>
    /// Undoes on every change notification as well, so each notification removes one more step from
    /// the stack.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        AppSettings.UndoStack.Undo();
    }

    public override CommandResult Execute(params string[] args)
    {
        // Always reports Success; the result of Undo is not checked.
        AppSettings.UndoStack.Undo();
        return CommandResult.Success;
    }
}
