/*
 * Registers the copy command with its category, description, icon element type, shortcut and help
 * text; triggering it resets the paste command's counter.
 */
using System;
using FCore.fservices;

[ToolbarHint("Copy", CommandCategory.Edit, "Will copy any selected items to the clipboard.", 0)]
internal sealed class CopyToClipboardCommand : ElementBase2
{
    public CopyToClipboardCommand() : base(EncodedStringTable.LookupString(-2032532100))
    {
        SetCategory(EncodedStringTable.LookupString(-2032494028));
        SetDescription(EncodedStringTable.LookupString(-2032494028));
        SetElementType(typeof(SwatchRenderer));
        // The shortcut is the bitwise OR of three KeyService.FKey flags.
        SetShortcut(KeyService.FKey.F1 | KeyService.FKey.A | KeyService.FKey.Control);
        SetShowShortcut(true);
        SetHelpText(LocalizedStrings.CopyCaption());
    }

    public override string GetTag()
    {
        return LocalizedStrings.CopyCaption();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.CopyCaption();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // PasteCount is static on PasteCommand, so every paste after this copy sees the counter
        // start from 0.
        PasteCommand.PasteCount = 0;
    }
}
