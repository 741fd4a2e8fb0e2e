/*
 * Edit-category toolbar command that steps back through the shared SceneState.undoHistory. It has
 * a keyboard shortcut, and its tag and description come from localized resources.
 */
using System;
using FCore.fservices;

[ToolbarHint("Undo", CommandCategory.Edit, "Will undo the last command.", 0)]
internal sealed class UndoCommand : ElementBase2
{
	public UndoCommand()
		: base(EncodedStringTable.LookupString(-2032532224))
	{
		SetCategory(EncodedStringTable.LookupString(-2032483157));
		SetDescription(EncodedStringTable.LookupString(-2032466812));
		// The shortcut is the bitwise OR of these flags, stored as a single key value.
		AssignShortcut(KeyService.FKey.Escape | KeyService.FKey.F7 | KeyService.FKey.F15 | KeyService.FKey.A | KeyService.FKey.Control);
		IsSelected(true);
		SetPreview(true);
		SetSortOrder(0);
		SetElementType(typeof(ArcArrowIcon));
		SetHelpText(EncodedStringTable.LookupString(-2032513257));
	}

	public override string GetTag()
	{
		return LocalizedStrings.ResourceText0512();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.ResourceText0522();
	}

	/// <summary>
	/// The toolbar path and Run both call Undo on the undo history, so both act the same.
	/// </summary>
	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		SceneState.undoHistory.Undo();
	}

	public override CommandResult Run(params string[] args)
	{
		// Returns Success whether or not anything was undone, and ignores args.
		SceneState.undoHistory.Undo();
		return CommandResult.Success;
	}
}
