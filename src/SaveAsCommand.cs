/*
 * Defines the save-as command: when triggered it refuses to run on an empty scene, then asks a
 * dialog for a file name and hands it to ConfigLoader.Save, keeping the chosen filter index in the
 * settings so it is reused next time.
 */
using System;

[ToolbarHint("Save as", CommandCategory.File, "Save your work as a new file. Gives the ability to enter a filename.", 0)]
sealed class SaveAsCommand : ElementBase2
{
    public SaveAsCommand() : base(EncodedStringTable.LookupString(-2032531902))
    {
        SetCategory(EncodedStringTable.LookupString(-2032481210));
        SetDescription(EncodedStringTable.LookupString(-2032481210));
        SetElementType(typeof(StepShapePreview));
        // Unlike the open-link command, this one is created already marked as modified.
        SetModified(true);
        SetHelpText(LocalizedStrings.LocalizedText2212());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText2252();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText2252();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // With no objects loaded it only reports an error and never creates a dialog.
        if (SceneState.stlObjects.Count == 0)
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText234());
            return;
        }
        // The using block disposes the dialog whether or not the user confirms.
        using (IReportWriter dialog = AppStartup.dialogFactory.CreateDialog())
        {
            dialog.SetTag(LocalizedStrings.LocalizedText2252());
            dialog.WriteEntries(AppStartup.GetMachineLinks(), false);
            dialog.SetCount(SceneState.GetSettings().SaveDialogFilterIndex);
            if (dialog.IsOpen())
            {
                // Only a confirmed dialog writes the filter index back and saves; a cancelled one
                // changes neither the settings nor any file.
                SceneState.GetSettings().SaveDialogFilterIndex = dialog.GetCount();
                string fileName = dialog.GetName();
                ConfigLoader.Save(fileName, false, false);
            }
        }
    }
}
