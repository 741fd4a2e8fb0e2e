/*
 * Registers a command with its name, category, a description taken from the same lookup as the
 * category, priority 1185, help text and element type. When the base raises a change, it opens a
 * new ViewHost. The tag and description getters return the same resource text.
 */
using FCore;
using System;
using System.Windows.Forms;

internal sealed class SupportMeshCommand : ElementBase2
{
    public SupportMeshCommand() : base(EncodedStringTable.LookupString(-2032632598))
    {
        SetCategory(EncodedStringTable.LookupString(-2032632628));
        SetDescription(EncodedStringTable.LookupString(-2032632628));
        Priority = 1185;
        SetHelpText(LocalizedStrings.LocalizedText0933());
        SetElementType(typeof(SupportPropertiesPanel));
    }

    public override string GetTag() { return LocalizedStrings.ResourceText1772(); }

    public override string GetDescription() { return LocalizedStrings.ResourceText1772(); }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        new ViewHost().Show();
    }
}
