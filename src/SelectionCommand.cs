/*
 * Switches the scene to polygon selection. An active SelectionTool is switched to
 * DialogMode.Polygon in place; otherwise a new SelectionTool in that mode is set and an
 * OptionFlags message is published.
 */
using System;

internal sealed class SelectionCommand : ElementBase2
{
    public SelectionCommand() : base(EncodedStringTable.LookupString(-2032649613))
    {
        SetCategory(EncodedStringTable.LookupString(-2032481479));
        SetDescription(EncodedStringTable.LookupString(-2032481479));
        SetElementType(typeof(PolygonSampleView));
        SetHelpText(LocalizedStrings.LocalizedText2622());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText3062();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText3062();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The active tool is reused rather than replaced, and no OptionFlags message is sent in
        // that case.
        if (SceneState.IsToolOfType(typeof(SelectionTool)))
        {
            ((SelectionTool)SceneState.activeMode).ApplyMode(DialogMode.Polygon);
            return;
        }
        // The message is published only when SetTool returns true.
        if (SceneState.SetTool(new SelectionTool(DialogMode.Polygon, null, null), false))
        {
            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
        }
    }
}
