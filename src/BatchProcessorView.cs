/*
 * Registers a command, described by its attribute as the batch processor, that opens a
 * NestingJobPage when triggered and then broadcasts a ChangedMessage. Its code and category are
 * both the string from ResourceStrings2.kqj().
 */
using System;

[ImageAttribute("Batch processor", SettingsPage.File, "The batch processor give you the ability to prepare multiple files at once for printing. It give you the following options:\r\n" +
    "Copy amount: if different then 1 the part will be copied for you\r\n" +
    "Auto orientation: choose a way of auto orienting your parts\r\n" +
    "Support profile: pick any of your defined automatic support profiles. You can also leave them unsupported\r\n" +
    "Auto layout: nest your parts on the build table with the selected algoritm.", 0)]
internal sealed class BatchProcessorView : CommandBase
{
    public BatchProcessorView() : base(ResourceStrings.GetString(1582489990))
    {
        AssignLabel(ResourceStrings.GetString(1582529076));
        AssignTooltip(ResourceStrings.GetString(1582541553));
        AssignItemType(typeof(TwoPanelGraphic));
        AssignCategory(ResourceStrings2.kqj());
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
    {
        return ResourceStrings2.kqj();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDescriptionText()
    {
        return ResourceStrings2.kqk();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // The page's owner comes from the dialog factory with a resource-string title. The
        // ChangedMessage below is sent only after IsOpen() returns.
        new NestingJobPage(AppStartup.dialogFactory.CreateOwner(ResourceStrings.GetString(1582490024), true)).IsOpen();

        EventBus.Instance().Send<ChangedMessage>(new ChangedMessage());
    }
}
