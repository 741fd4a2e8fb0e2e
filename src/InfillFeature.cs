/*
 * Toolbar command in the mesh category that opens the infill page. The constructor sets the
 * element's name, category, description, icon type and help text through base setters, and GetTag
 * and GetDescription return localized text. On a change the base handler runs first. Then, when no
 * infill page is open, a tool item is created, an InfillPage is built on it, and both are handed
 * to PlaceElement.
 */
using System;

[ToolbarHint(CommandCategory.Mesh, "\r\nWith the infill function you are able to add a lattice to the print. You can select on the diameter of the lattice and the cell size.\r\n\r\nIf you leave the checkbox 'join infill in 1 mesh' checked (recommended) then the infill is joined into 1 mesh. If you uncheck it then each part of the lattice will be added as an individual beam. This means you are able to edit the parts individually. When in transparent view mode you can select (and delete) the lattice inside the object.\r\n", 0)]
internal sealed class InfillFeature : ElementBase2
{
    public InfillFeature()
        : base(EncodedStringTable.LookupString(-2032533489))
    {
        SetCategory(EncodedStringTable.LookupString(-2032479133));
        SetDescription(EncodedStringTable.LookupString(-2032489081));
        SetModified(true);
        SetElementType(typeof(DiagonalCrossShape));
        SetHelpText(LocalizedStrings.ResourceText109());
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText168();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText169();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The infill page is only created and placed when the main window's IsToolClosed<InfillPage>()
        // returns true.
        if (AppStartup.GetMainWindow().IsToolClosed<InfillPage>())
        {
            // The tool item is created first because InfillPage takes it in its constructor.
            IToolItem toolItem = AppStartup.dialogFactory.CreateFileStore(EncodedStringTable.LookupString(-2032479133), false);
            InfillPage page = new InfillPage(toolItem);
            PlaceElement(page, toolItem);
        }
    }
}
