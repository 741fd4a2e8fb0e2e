/*
 * Defines a scene tool element that, when changed, tries to install an action menu item as the
 * active tool. It then opens an editor on the support profile's drainage hole settings. The tag
 * and description come from localized text.
 */
using System;

[ToolbarHint(CommandCategory.Mesh, "\r\nOnce you hollowed your object you might want to add holes to let resin escape during printing. \r\nThis is done with the add boolean hole tool. This tool difference from the normal hole in the fact that it creates a direct operation on your mesh. \r\n", 0)]
internal sealed partial class BooleanHoleTool : ElementBase2
{
    public BooleanHoleTool() : base(EncodedStringTable.LookupString(-2032533093))
    {
        SetCategory(EncodedStringTable.LookupString(-2032470946));
        SetDescription(EncodedStringTable.LookupString(-2032470877));
        SetElementType(typeof(PlacementScene));
        SetHelpText(LocalizedStrings.ResourceText109());
    }

    public override string GetTag()
    {
        return LocalizedStrings.qyx();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.qyy();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // ResetHoleMode is given to the item as its second callback and clears the read-only state
        // set below.
        ActionMenuItem item = new ActionMenuItem(LocalizedStrings.qyw(), new Action<SliceInfo>(lwo), new Action(ResetHoleMode), true);
        item.SetMessageAction(AddDrainageHoleCommand.orl);
        // Only if SetTool accepts the item is the element hidden and locked and the editor shown;
        // otherwise its state is left unchanged.
        if (SceneState.SetTool(item, false))
        {
            SetHidden(true);
            SetReadOnly(true);
            IToolItem toolItem = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032498201), true);
            AttachedObjectEditor editor = new AttachedObjectEditor(toolItem, true, SceneState.GetSupportProfile().DrainageHoleSettings);
            AppStartup.GetMainWindow().mad(editor, toolItem, true);
        }
    }

    public void ResetHoleMode()
    {
        SetReadOnly(false);
    }
}
