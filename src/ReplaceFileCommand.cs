/*
 * Toolbar command that runs when OnChanged fires. It collects the IDs of the active scene objects
 * and the regular models into SelectedItemIds, asks the user for files, then loads each chosen
 * file. If there are no active objects and no regular models, it logs a message and stops before
 * touching the list. TargetIds and agpi both return this same list.
 */
using System;
using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// Replace a file in the current document.
/// </summary>
[ToolbarHint("Replace", CommandCategory.File, "Replace a file in the current document. If more than 1 part is selected matching will be made on part names.", 0)]
internal sealed class ReplaceFileCommand : ElementBase2
{
    // Names the registry's callers use (CommandRegistry.ReplaceCommand.TargetIds, AppHost.lnj.SelectedItemIds).
    public List<Guid> TargetIds => SelectedItemIds;

    public List<Guid> agpi => SelectedItemIds;

    /// <summary>
    /// Holds the IDs gathered by the most recent OnChanged call.
    /// </summary>
    public List<Guid> SelectedItemIds = new List<Guid>();

    public ReplaceFileCommand()
        : base(EncodedStringTable.LookupString(-2032649150))
    {
        SetCategory(EncodedStringTable.LookupString(-2032481006));
        SetDescription(EncodedStringTable.LookupString(-2032438320));
        SetElementType(typeof(TrapezoidDrawing));
        SetHelpText(LocalizedStrings.LocalizedText291());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText1732();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText1742();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        if (SceneState.CountActiveObjects() == 0 && AppSettings.CountRegularModels() == 0)
        {
            AppStartup.GetErrorLogger().SetMessage(LocalizedStrings.LocalizedText0672());
            return;
        }

        // Cleared first so that IDs from an earlier run do not pile up.
        SelectedItemIds.Clear();
        foreach (ObjectGroup s in SceneState.GetActiveObjects())
            SelectedItemIds.Add(s.Id);
        // The window's selected parts (AppSettings), which the window's import replaces (ModelImporter.ReplaceExistingObject).
        foreach (RenderContext m in AppSettings.GetRegularModels())
            SelectedItemIds.Add(m.Id);

        using (DialogBase dialog = AppStartup.dialogFactory.Create())
        {
            // Files are loaded only when Show returns true. The using block disposes the dialog
            // either way.
            if (dialog.Show(AppStartup.GetStartupLinks(), true, true, LocalizedStrings.LocalizedText2842(), -1))
            {
                foreach (string s in dialog.GetSelectedFiles())
                {
                    // The model count is read again for each file, so FileWorkflow.OpenFile is
                    // used while regular models exist and ConfigLoader.LoadFile otherwise.
                    if (AppSettings.CountRegularModels() > 0)
                        FileWorkflow.OpenFile(s, true, false, false, false, null);
                    else
                        ConfigLoader.LoadFile(s, true, false, false, false, null);
                }
            }
        }
    }
}
