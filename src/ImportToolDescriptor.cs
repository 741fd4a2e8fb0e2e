/*
 * Describes a tool element whose element type is CircleSketch, with category, description and help
 * text from string tables; a change puts the scene into a SelectionTool in DialogMode.API.
 */
using System;

internal sealed class ImportToolDescriptor : ElementBase2
{
    public ImportToolDescriptor() : base(EncodedStringTable.LookupString(-2032649556))
    {
        SetCategory(EncodedStringTable.LookupString(-2032481533));
        SetDescription(EncodedStringTable.LookupString(-2032481533));
        SetElementType(typeof(CircleSketch));
        SetHelpText(LocalizedStrings.LocalizedText2622());
    }

    #region Overrides

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText3072();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText3072();
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // An active SelectionTool is reused by switching its mode; otherwise a new one is set, and
        // OptionFlags are published only when SetTool reports success.
        if (SceneState.IsToolOfType(typeof(SelectionTool)))
        {
            (SceneState.activeMode as SelectionTool).ApplyMode(DialogMode.API);
        }
        else if (SceneState.SetTool(new SelectionTool(DialogMode.API, null, null), false))
        {
            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, false, true, false, true));
        }
    }

    #endregion  //Overrides
}
