/*
 * A command that starts repeated placement of sprue bars. A click tries to install a
 * RepeatPlaceTool with PlaceSprueBar and ClearBusyState as its callbacks. Only if SetTool accepts
 * it is the button hidden and made read-only, with the sprue bar settings editor shown as a panel.
 * ClearBusyState clears only the read-only state.
 */
using System;

internal sealed partial class SprueBarCommand : ElementBase2
{
    public SprueBarCommand() : base(EncodedStringTable.LookupString(-2032650072))
    {
        SetCategory(EncodedStringTable.LookupString(-2032482251));
        SetDescription(EncodedStringTable.LookupString(-2032482251));
        SetNotifying(true);
        SetElementType(typeof(ArrowDrawer));
        SetHelpText(LocalizedStrings.LocalizedText1683());
    }

    public override string GetTag() => LocalizedStrings.LocalizedText1603();

    public override string GetDescription() => LocalizedStrings.LocalizedText1603();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        if (SceneState.SetTool(new RepeatPlaceTool(LocalizedStrings.SprueBarPrompt(), PlaceSprueBar, ClearBusyState, true, 0, false), false))
        {
            SetHidden(true);
            SetReadOnly(true);
            var toolItem = AppStartup.dialogFactory.GetToolItem(EncodedStringTable.LookupString(-2032498201), true);
            var pop = new AttachedObjectEditor(toolItem, true, SceneState.GetSettings().SprueBarSettings);
            AppStartup.GetMainWindow().ShowPanel(pop, toolItem, true);
        }
    }

    public void ClearBusyState()
    {
        SetReadOnly(false);
    }
}
