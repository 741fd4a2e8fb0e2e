/*
 * Toolbar command that, when changed, creates a mirror tool on a new tool item and places it, but
 * only if the main window reports that tool as available. Tag and description return the same
 * localized text.
 */
using System;

[ToolbarHint(CommandCategory.Move, "Mirroring allows you to create a mirror of the part in a chosen axis. This can be handy if you are printing mechanical parts that need a mirrored duplicate. You only have to support your part once in this case, saving you work.", 0)]
internal sealed class MirrorCommand : ElementBase2
{
    public MirrorCommand()
        : base(EncodedStringTable.LookupString(-2032532848))
    {
        SetCategory(EncodedStringTable.LookupString(-2032479921));
        SetDescription(EncodedStringTable.LookupString(-2032479921));
        SetElementType(typeof(ShapeDrawing));
        SetHelpText(LocalizedStrings.ResourceText0372());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText129();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText129();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // When the tool is not available, nothing happens and no tool item is created.
        if (AppStartup.GetMainWindow().IsToolAvailable<MirrorTool>())
        {
            // A fresh tool item is created on each change, and the tool is built on it before
            // PlaceElement receives both.
            var item = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032479921), false);
            var mirrorTool = new MirrorTool(item);
            PlaceElement(mirrorTool, item);
        }
    }
}
