/*
 * A toolbar command that, when triggered, switches the scene into a hole-placing tool and docks an
 * editor for the support profile's drainage hole settings. OnChanged builds an ActionMenuItem that
 * calls OnHolePlaced on placement, DisableAddHoleMode on leaving the mode and OnSlotMessage for
 * slot messages. Only if SceneState accepts that tool does the command hide itself, become
 * read-only and open the editor.
 */
using System;

[ToolbarHint(CommandCategory.Mesh, "\r\nOnce you hollowed your object you might want to add holes to let resin escape during printing. \r\nThis is done with the add hole tool. Once you select the tool you enter 'add hole mode'. \r\nClick the location where you want to place a hole to add a hole. A dialog appears asking you for inner and outer diameter. \r\nOnce you generate the hole a 'cylinder' will appear. During slicing this is where holes are added in your slices.\r\nYou can still drag and scale your hole after generating it. To do that just select it and use the object manipulator. All holes are added in the part tree as well under 'Drainage holes'.\r\n", 0)]
internal sealed partial class AddDrainageHoleCommand : ElementBase2
{
    public AddDrainageHoleCommand() : base(EncodedStringTable.LookupString(-2032533070))
    {
        SetCategory(EncodedStringTable.LookupString(-2032470928));
        SetDescription(EncodedStringTable.LookupString(-2032470805));
        SetElementType(typeof(MarkerGraphic));
        SetHelpText(LocalizedStrings.ResourceText109());
    }

    public override string GetTag()
    {
        return LocalizedStrings.AddHoleCaption();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.AddHoleDescription();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The third callback, DisableAddHoleMode, is what clears the read-only state set below
        // when the mode ends.
        ActionMenuItem item = new ActionMenuItem(LocalizedStrings.AddHoleCaption(), new Action<SliceInfo>(OnHolePlaced), new Action(DisableAddHoleMode), true);
        item.SetMessageAction(new Action<ItemSlot>(OnSlotMessage));
        // SetTool returning false leaves the command visible and editable and docks no editor.
        if (SceneState.SetTool(item, false))
        {
            SetHidden(true);
            SetReadOnly(true);
            IToolItem toolItem = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032498201), true);
            AttachedObjectEditor editor = new AttachedObjectEditor(toolItem, true, SceneState.GetSupportProfile().DrainageHoleSettings);
            AppStartup.GetMainWindow().DockPanel(editor, toolItem, true);
        }
    }

    /// <summary>
    /// Undoes only the SetReadOnly(true) from OnChanged; the hidden flag set there stays as it is.
    /// </summary>
    public void DisableAddHoleMode()
    {
        SetReadOnly(false);
    }
}
