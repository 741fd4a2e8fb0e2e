/*
 * Registers the import command with its label, tooltip, item type and category. Its code and
 * extended description are built from fixed prefixes plus header text, and each change to the
 * command opens the import file window.
 */
using System;

[ImageAttribute("Import", SettingsPage.File, "Import a file with advanced options such as error detection and direct repair of files.", 0)]
sealed class ImportCommand : CommandBase
{
    public ImportCommand() : base(ResourceStrings.GetString(1582518651))
    {
        SetLabel(ResourceStrings.GetString(1582555172));
        SetTooltip(ResourceStrings.GetString(1582555343));
        SetItemType(typeof(PolygonPreviewOverlay));
        IsDirty(true);
        SetCategory(ResourceStrings2.ImportCategory());
    }
    public override string Code()
    {
        return ResourceStrings2.ImportCodePrefix() + GetHeaderText();
    }
    public override string ExtendedDescription()
    {
        return ResourceStrings2.ImportDescriptionPrefix() + GetFormattedHeaderText();
    }
    protected override void OnChanged(EventArgs V0)
    {
        base.OnChanged(V0);
        CommandRegistry.Window.OpenImportFile(true, true);
    }
}
