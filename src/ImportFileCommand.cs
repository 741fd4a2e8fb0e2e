/*
 * Registers a command that opens the import dialog, with its label, tooltip, shortcut and category
 * taken from resource strings.
 */
using System;
using FCore.fservices;

[Image("Import", SettingsPage.File, "Import a file into the current document.", 0)]
internal sealed class ImportFileCommand : CommandBase
{ 
    public ImportFileCommand() : base(ResourceStrings.GetString(1582518607))
    {
        SetLabel(ResourceStrings.GetString(1582532416));
        SetTooltip(ResourceStrings.GetString(1582532416));
        SetItemType(typeof(ImportDialog));
        // The three key flags are combined with bitwise OR into one shortcut.
        SetShortcut(KeyService.FKey.F7 | KeyService.FKey.A | KeyService.FKey.Control);
        IsDirty(true);
        SetCategory(ResourceStrings2.GetObjectsCategory());
    }

    public override string Code()
    {
        return ResourceStrings2.GetImportName();
    }

    /// <summary>
    /// Returns the same import name as Code.
    /// </summary>
    public override string Description()
    { return ResourceStrings2.GetImportName(); }



    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The base handler runs first, and then the window opens the import-file flow.
        CommandRegistry.Window.OpenImportFile(true, false);
    }
}
