/*
 * Defines the internal support tool. When triggered, it installs a repeating placement tool. If
 * the scene accepts that tool, it locks itself and opens an editor for the internal support
 * settings. ResetSelection is handed to the placement tool and unlocks this tool again.
 */
using System;

[ToolbarHint(CommandCategory.Supports, "The internal support can be used to support internal cavities. Select multiple points and press enter to generate the geometry.", 0)]
internal sealed partial class InternalSupportTool : SupportOptionsBase
{
    public InternalSupportTool() : base(EncodedStringTable.LookupString(-2032650608))
    {
        SetCategory(EncodedStringTable.LookupString(-2032471224));
        SetDescription(EncodedStringTable.LookupString(-2032471224));
        SetNotifying(true);
        SetElementType(typeof(PanelIcon));
        SetHelpText(LocalizedStrings.qzh());
    }

    public override string GetTag()
    {
        return LocalizedStrings.qzh();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.qzh();
    }

    protected override void OnChanged(EventArgs args)
    {
        base.OnChanged(args);

        // qby and ResetSelection are given as the two callbacks, and DrawJoinPreview as the
        // per-item message action.
        RepeatPlaceTool placeTool = new RepeatPlaceTool(LocalizedStrings.qzh(), new Action(qby), new Action(ResetSelection), true, 0, false);
        placeTool.SetMessageAction(new Action<ItemSlot>(DrawJoinPreview));

        // Nothing below runs if the scene rejects the tool, so the editor opens only with an
        // active placement.
        if (SceneState.SetTool(placeTool, false))
        {
            SetHidden(true);
            // Cleared again by ResetSelection.
            SetReadOnly(true);

            IToolItem item = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032498201), true);
            AttachedObjectEditor editor = new AttachedObjectEditor(item, true, SceneState.GetSupportProfile().SupportInternalSetting);
            AppStartup.GetMainWindow().ActivateTool(editor, item, true);
        }
    }

    public void ResetSelection()
    {
        SetReadOnly(false);
    }
}
