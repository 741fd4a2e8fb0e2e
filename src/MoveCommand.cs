/*
 * Toolbar command that shifts every selected object group by the X and Y of the selection pivot,
 * as one batched move.
 */
using FCore.objects;
using System;

[ToolbarHint(CommandCategory.Move, "This centers the selection on your build table and on z=0.", 0)]
internal sealed class MoveCommand : ElementBase2
{
    public MoveCommand() : base(EncodedStringTable.LookupString(-2032532806))
    {
        SetCategory(EncodedStringTable.LookupString(-2032476147));
        SetDescription(EncodedStringTable.LookupString(-2032476147));
        SetElementType(typeof(CornerTriangles));
        SetHelpText(LocalizedStrings.LocalizedText166());
    }

    public override string GetTag()
    {
        return LocalizedStrings.rhd();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.rhd();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // With nothing selected, it only reports status and changes nothing.
        if (SceneState.CountSelectionSize() == 0)
        {
            SelectionHelper.ReportStatus();
            return;
        }
        // The batch flag stays raised for the whole loop and is lowered before
        // ApplyMoveGroup(false) applies the result.
        SceneState.BatchUpdateActive = true;
        foreach (ObjectGroup item in SceneState.GetSelectionForEdit())
        {
            // The pivot is read again on each pass. Every group gets the same X and Y unless
            // AdjustOffset changes the selection pivot.
            item.AdjustOffset(true, SceneState.objectSelection.GetPivot().X, SceneState.objectSelection.GetPivot().Y);
        }
        SceneState.BatchUpdateActive = false;
        SceneState.ApplyMoveGroup(false);
    }
}
