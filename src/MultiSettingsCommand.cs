/*
 * Defines a notifying command element whose change handler switches the scene to a
 * repeat-placement tool. When the switch succeeds, the element hides itself, becomes read-only and
 * opens an editor on the settings' SprueMultiSettings.
 */
using System;

internal sealed partial class MultiSettingsCommand : ElementBase2
{
    public MultiSettingsCommand() : base(EncodedStringTable.LookupString(-2032650010))
    {
        SetCategory(EncodedStringTable.LookupString(-2032482284));
        SetDescription(EncodedStringTable.LookupString(-2032482284));
        SetNotifying(true);
        SetElementType(typeof(MultiSettingsTarget));
        SetHelpText(LocalizedStrings.LocalizedText1683());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText1653();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText1653();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // DisableMultiSettings is given to the tool as its second callback and clears the
        // read-only state set below. If SetTool returns false, nothing else happens.
        if (SceneState.SetTool(new RepeatPlaceTool(LocalizedStrings.LocalizedText1653(), new Action(EnableMultiSettings),
            new Action(DisableMultiSettings), true, 0, false), false))
        {
            SetHidden(true);
            SetReadOnly(true);

            IToolItem tool = AppStartup.dialogFactory.GetTool(EncodedStringTable.LookupString(-2032498201), true);
            AttachedObjectEditor editor = new AttachedObjectEditor(tool, true, SceneState.GetSettings().SprueMultiSettings);
            AppStartup.GetMainWindow().ShowEditor(editor, tool, true);
        }
    }

    public void DisableMultiSettings()
    {
        SetReadOnly(false);
    }
}
