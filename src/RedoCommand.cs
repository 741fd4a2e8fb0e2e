/*
 * Defines an edit command that redoes the last undone action on the shared undo stack, reachable
 * from the menu, the toolbar, a shortcut or by name. The constructor sets its texts, handler type,
 * shortcut, visibility and order. OnClick and Execute both call AppSettings.UndoStack.Redo.
 */
using FCore;
using FCore.fservices.KeyService;
using System;
using System.Text;

/// <summary>
/// Redo
/// </summary>
[ImageAttribute("Redo", SettingsPage.Edit, "Will redo the last command that was undone.", 0)]
internal sealed class RedoCommand : CommandBase {

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RedoCommand" /> class.
    /// </summary>
    public RedoCommand() : base(ResourceStrings.GetString(1582518845)) {
        SetDisplayName(ResourceStrings.GetString(1582533950));
        SetToolTip(ResourceStrings.GetString(1582440414));
        SetHandlerType(typeof(EditHandler));

        // The shortcut is the combination of all four flags ORed together.
        this.SetShortcutKeys(FKey.F7 | FKey.F15 | FKey.A | FKey.Control);
        this.SetShowInMenu(true);
        this.SetShowInToolbar(true);
        this.SetRequiresModel(true);
        this.SetOrder(0);
        this.SetHelpText(ResourceStrings.GetString(1582503020));
    }

    #endregion
    #region Public Methods

    public override String MenuText {
        get { return ResourceStrings2.GetRedoMenuText(); }
    }

    public override String Description {
        get { return ResourceStrings2.GetRedoDescription(); }
    }

    // Handle Events...
    protected override void OnClick(EventArgs a) {
        // The base handler runs before the redo, so anything it does happens against the state
        // before the redo.
        base.OnClick(a);
        AppSettings.UndoStack.Redo();
    }

    public override CommandResult Execute(params String[] a) {
        // Ignores its arguments and always reports Success, whether or not there was anything to
        // redo.
        AppSettings.UndoStack.Redo();
        return CommandResult.Success;
    }

    public override void ShowHelp() {
        // Replace strips every occurrence of that resource string from the command text before it
        // is shown as help.
        AppHost.ShowHelp(GetText().Replace(ResourceStrings.GetString(1582527902), String.Empty));
    }

    #endregion
}
