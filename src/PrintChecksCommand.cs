/*
 * Registers a slice-category toolbar element with its name, category, description, priority 1038,
 * help text and TickMarkPainter as the element type. When the element changes, it runs the base
 * handling first. Then, if the main window's mae check for MinimumSizesPage is true, it builds a
 * tool item and places a new MinimumSizesPage bound to it.
 */
using System;

[ToolbarHint(CommandCategory.Slice, "\r\n        The print checks command allows you to run a number of print checks. You can use this if you don't want these checks, like cups\r\nisland or intersections to be calculated live while you edit. This can save calculation time when working with large files. \r\n\r\n", 0)]
internal sealed class PrintChecksCommand : ElementBase2
{
    public PrintChecksCommand()
        : base(EncodedStringTable.LookupString(-2032649166))
    {
        SetCategory(EncodedStringTable.LookupString(-2032480765));

        SetDescription(EncodedStringTable.LookupString(-2032437395));

        Priority = 1038;

        SetHelpText(LocalizedStrings.LocalizedText0933());

        SetElementType(typeof(TickMarkPainter));
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText1062();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText1072();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // The tool item is created under the same looked-up key that the constructor used as the
        // category, and the page is placed together with that item.
        if (AppStartup.GetMainWindow().mae<MinimumSizesPage>())
        {
            IToolItem toolItem = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032480765), false);

            MinimumSizesPage page = new MinimumSizesPage(toolItem);

            PlaceElement(page, toolItem);
        }
    }
}
