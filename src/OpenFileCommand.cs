/*
 * Defines a command that opens a fixed address through MessageService.OpenUrl each time it is
 * triggered, and offers OpenLink to open any other address the same way; its tag and description
 * both return the same localized text.
 */
using System;

sealed class OpenLinkCommand : ElementBase2
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public void OpenLink(string address) => MessageService.OpenUrl(address, null);

    public OpenLinkCommand() : base(EncodedStringTable.LookupString(-2032651051))
    {
        SetCategory(EncodedStringTable.LookupString(-2032483192));
        SetDescription(EncodedStringTable.LookupString(-2032483192));
        SetElementType(typeof(ShapeSamplePage));
        SetHelpText(LocalizedStrings.ResourceText089());
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText1112();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText1112();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The address is looked up from the encoded table on every trigger, after base.OnChanged
        // has run.
        MessageService.OpenUrl(EncodedStringTable.LookupString(-2032651463), null);
    }
}
