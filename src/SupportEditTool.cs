/*
 * Defines the support edit command. Its constructor sets the name, tooltip, item type SupportType,
 * locked state and category. On change, it returns the application to its default state. Then, if
 * attached settings can be found, it shows an editor for them as a static page in a tab group.
 */
using System;

[ImageAttribute("Edit support", SettingsPage.Edit, "Will show an edit box for the selected support(s). \r\nWhen no tool is loaded in the toolbox this will show automatically when selecting a support that is editable.", 0)]
internal sealed class SupportEditTool : CommandBase
{


    public override string Code()
    {

        return ResourceStrings2.SupportEditorTooltip();
    }

    public override string Description()
    {
        return ResourceStrings2.SupportEditorTooltip();
    }

    public SupportEditTool() : base(ResourceStrings.GetString(1582375900))
    {
        SetName(ResourceStrings.GetString(1582550688));
        SetTooltip(ResourceStrings.GetString(1582550688));
        SetItemType(typeof(SupportType));
        IsLocked(true);
        SetCategory(ResourceStrings2.SupportEditorImage());
    }


    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The default state is activated before the lookup, so it happens even when no attached
        // settings are found and the method returns early.
        AppHost.GetInstance().ActivateDefaultState();
        FCore.objects.FAttachedObjectSettings FASSettings = AttachedSettingsEditor.FindAttachedSettings();
        if (FASSettings == null) {
            return;
        }
        // The tab group is looked up using the same resource string as the command's name and
        // tooltip.
        var jobTab = AppHost.Tabs.GetTabGroup(ResourceStrings.GetString(1582550688), true);
        AttachedSettingsEditor chp = new AttachedSettingsEditor(jobTab, false, FASSettings, false);
        AppHost.GetInstance().AddStaticPage(chp, jobTab, true);
    }
}
