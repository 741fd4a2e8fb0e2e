/*
 * A palette element that, when changed, puts selection into ArcCirclePattern mode. If a
 * SelectionTool is already active, its mode is switched in place; otherwise a new SelectionTool in
 * that mode is installed, and OptionFlags are published only when SceneState accepts it.
 */
using System;

internal sealed class StartupTaskPage : ElementBase2
{
    public StartupTaskPage() : base(EncodedStringTable.LookupString(-2032649273))
    {
        SetCategory(EncodedStringTable.LookupString(-2032441462));
        SetDescription(EncodedStringTable.LookupString(-2032441462));
        SetElementType(typeof(ArcCirclePattern));
        SetHelpText(LocalizedStrings.LocalizedText2622());
    }

    public override string GetTag() => LocalizedStrings.LocalizedText3032();

    public override string GetDescription() => LocalizedStrings.LocalizedText3032();

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        if (SceneState.IsToolOfType(typeof(SelectionTool)))
        {
            ((SelectionTool)SceneState.activeMode).ApplyMode(DialogMode.ArcCirclePattern);
            // Returning here reuses the active tool, so no second SelectionTool is created and no
            // OptionFlags message is sent.
            return;
        }
        if (SceneState.SetTool(new SelectionTool(DialogMode.ArcCirclePattern, null, null), false))
        {
            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
        }
    }
}
