/*
 * A Slice toolbar command that exports the scene to a temporary file for a linked external
 * program, then can launch that program on it. ConfigureStlLink is reached by a click, with the
 * machine's StlLinkPath, or through nej. When the path is empty, it first asks for a program and
 * saves the choice, with the Stl file type. If the program file exists, it clears a folder under
 * the data folder, builds a random file name with the link type as extension, records both paths,
 * sets exportReady and writes the export. OpenExportedFile later starts the recorded program with
 * that file as its argument.
 */
using System;
using System.Diagnostics;
using System.IO;

[ToolbarHint(CommandCategory.Slice, "\nWith the Stl Link tool you can export your work as Stl mesh to other software that might be printer specific. The Stl Link tool can be setup in the machine workflow properties tab.", 0)]
internal sealed class StlLinkTool : ElementBase2
{
    /// <summary>
    /// Set true by a successful ConfigureStlLink. Nothing shown here resets it.
    /// </summary>
    public bool exportReady;

    // The name ExportToProgramCommand calls it by (AppHost.lse).
    public void nej(string programPath) => ConfigureStlLink(programPath);

    private string exportFilePath = string.Empty;

    private string linkedProgramPath = string.Empty;

    public StlLinkTool() : base(EncodedStringTable.LookupString(-2032650375))
    {
        SetCategory(EncodedStringTable.LookupString(-2032482158));
        SetDescription(EncodedStringTable.LookupString(-2032462630));
        SetElementType(typeof(ShapePolygonSample));
        SetHelpText(LocalizedStrings.LocalizedText2032478615());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText1923();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText1943();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        ConfigureStlLink(SceneState.GetMachine().StlLinkPath);
    }

    public void ConfigureStlLink(string stlLinkPath)
    {
        // For a null or empty path, a declined prompt, a dialog not shown, or no selected name
        // each return without exporting.
        if (string.IsNullOrEmpty(stlLinkPath))
        {
            if (AppStartup.GetErrorLogger().Confirm(LocalizedStrings.LocalizedText1953(),
                    LocalizedStrings.LocalizedText3252()))
            {
                var settingsOpenDialog = new ImagePickerPanel(AppStartup.dialogFactory.GetOwner(EncodedStringTable.LookupString(-2032650426), true));
                settingsOpenDialog.ShowDialog();
                if (!settingsOpenDialog.IsShown || string.IsNullOrEmpty(settingsOpenDialog.GetSelectedName()))
                {
                    return;
                }
                SceneState.GetMachine().StlLinkPath =  settingsOpenDialog.GetSelectedName();
                SceneState.GetMachine().StlLinkFileType =  FCore.pelleria.StlLinkTyp.Stl;
                // The new path is saved right away, so the choice persists even if the export
                // below fails.
                SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
                // Replacing the argument makes the existence check below test the newly chosen
                // program.
                stlLinkPath = settingsOpenDialog.GetSelectedName();
            }
            else
            {
                return;
            }
        }

        if (File.Exists(stlLinkPath))
        {
            var tmpslcfolder = string.Empty;
            try
            {
                // A failure here is shown to the user and returns before any field changes.
                tmpslcfolder = CreateExportFolder();
            }
            catch (Exception eax)
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032498936() + EncodedStringTable.LookupString(-2032513257) + eax.Message);
                return;
            }

            // The extension is the lower-cased enum name, so StlLinkTyp.Stl gives "stl".
            this.exportFilePath = tmpslcfolder + Guid.NewGuid().ToString() + EncodedStringTable.LookupString(-2032509585) +
                       SceneState.GetMachine().StlLinkFileType.ToString().ToLower();
            this.linkedProgramPath = stlLinkPath;
            this.exportReady = true;
            ConfigLoader.ExportToFile(this.exportFilePath, true, false);
            return;
        }

        // The message shows the machine's stored path, which after a nej call can differ from the
        // path that was checked.
        AppStartup.GetErrorLogger().ShowError(SceneState.GetMachine().StlLinkPath + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText243());
    }

    private string CreateExportFolder()
    {
        var text = AppStartup.GetDataFolder() + EncodedStringTable.LookupString(-2032650412) + FileSystemHelper.GetSeparator();
        FileSystemHelper.EnsureDirectory(text);

        var text2 = text;
        // The folder is emptied on every export, so earlier exported files are removed.
        FileSystemHelper.ClearDirectory(text2);
        return text;
    }

    public void OpenExportedFile()
    {
        // Uses the paths from the last successful ConfigureStlLink. Before any such call the
        // program path is empty.
        var processStartInfo = new ProcessStartInfo(linkedProgramPath);
        if (!string.IsNullOrEmpty(exportFilePath))
        {
            processStartInfo.Arguments = FileSystemHelper.QuoteArgument(exportFilePath, false);
        }

        // With UseShellExecute false, the path must name an executable that is started directly.
        processStartInfo.UseShellExecute = false;
        Process.Start(processStartInfo);
    }
}
