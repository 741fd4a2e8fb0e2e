/*
 * Exports the current scene as a mesh to a temporary file and starts an external program, chosen
 * by the user and kept in the machine setup, with that file as its argument. ExportMesh prompts
 * for the program if none is stored, builds a unique export path and starts the export. It stores
 * the export path and program path in fields that LaunchStlLink reads later, so an export has to
 * run before the launch. The same file also defines a view mode that switches the global view
 * style to transparent, and an empty placeholder mode.
 */
using System;
using System.Diagnostics;

[ImageAttribute(SettingsPage.Slice, "\nWith the Stl Link tool you can export your work as Stl mesh to other software that might be printer specific. The Stl Link tool can be setup in the machine workflow properties tab.", 0)]
internal sealed class StlLinkExporter : CommandBase
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public bool IsExportPending { get => ExportPending; set => ExportPending = value; }

    public void StartStlLink() => LaunchStlLink();

    /// <summary>
    /// Set to true by ExportMesh just before the export starts. Nothing in this class sets it back
    /// to false.
    /// </summary>
    public bool ExportPending = false;

    /// <summary>
    /// Only ExportMesh writes this field and sourcePath, and LaunchStlLink reads them, so a launch
    /// always uses the paths from the most recent export.
    /// </summary>
    private string exportPath = string.Empty;
    private string sourcePath = string.Empty;

    public StlLinkExporter() : base(ResourceStrings.GetString(1582378219))
    {
        AssignLabel(ResourceStrings.GetString(1582533309));
        SetDescription(ResourceStrings.GetString(1582448309));

        AssignItemType(typeof(ShapeScene));
        AssignCategory(ResourceStrings2.StlLinkStatus());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
    {
        return ResourceStrings2.StlLinkName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Description()
    {
        return ResourceStrings2.StlLinkToolTip();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // Runs an export with the program path stored in the machine setup. An empty stored path
        // leads to the prompt in ExportMesh.
        ExportMesh(AppSettings.GetMachineSetup().StlLinkPath);
    }

    public void ExportMesh(string path)
    {
        // With no path, the user is asked to pick the program. The choice is saved to the machine
        // setup with file type Stl and the settings are written, so later calls skip the prompt.
        // Declining or cancelling returns without exporting.
        if (string.IsNullOrEmpty(path))
        {
            if (AppHost.GetMessageBox().ShowQuestion(ResourceStrings2.SelectLinkerTitle(), ResourceStrings2.SelectLinkerQuestion()))
            {
                FileDialog file = new FileDialog(AppHost.Locator.CreateOptions(ResourceStrings.GetString(1582378134), true));
                file.ShowDialog();

                if (!file.OK || string.IsNullOrEmpty(file.GetSelectedFile()))
                    return;

                AppSettings.GetMachineSetup().StlLinkPath = file.GetSelectedFile();
                AppSettings.GetMachineSetup().StlLinkFileType = FCore.pelleria.StlLinkTyp.Stl;
                ProjectActions.SaveSettings(AppSettings.GetActiveProject(), string.Empty);
                path = file.GetSelectedFile();
            }
            else
                return;
        }

        // The program path must name an existing file. Otherwise an error is shown, and
        // ExportPending and the stored paths stay unchanged.
        if (System.IO.File.Exists(path))
        {
            string tmpFile = string.Empty;
            try
            {
                tmpFile = GetTemporaryDirectory();
            }
            catch (Exception esxc)
            {
                AppHost.GetMessageBox().ShowError(ResourceStrings2.TempFolderFailed() + ResourceStrings.GetString(1582503020) + esxc.Message);
                return;
            }

            // The file name is a new GUID followed by the lowercased enum name of the file type,
            // so Stl gives a name ending in "stl". Each export also gets its own fresh temp
            // folder.
            exportPath = tmpFile + FileUtils.GetSeparator() + Guid.NewGuid().ToString() + ResourceStrings.GetString(1582499358) + AppSettings.GetMachineSetup().StlLinkFileType.ToString().ToLower();

            sourcePath = path;
            ExportPending = true;

            FileWorkflow.ExportFile(exportPath, true, false);
        }
        else
        {
            AppHost.GetMessageBox().ShowError(AppSettings.GetMachineSetup().StlLinkPath + ResourceStrings.GetString(1582503020) + ResourceStrings2.FileNotFound());
        }
    }

    private string GetTemporaryDirectory()
    {
        // Each call creates a new, randomly named folder under the application temp folder and
        // registers it with FileUtils.
        string tempDirectory = AppHost.GetTempFolder() + ResourceStrings.GetString(1582378116) + FileUtils.GetRandomFileName();
        FileUtils.CreateDirectory(tempDirectory);
        string tempDir = tempDirectory;

        FileUtils.RegisterTempDirectory(tempDir);

        return tempDirectory;
    }

    public void LaunchStlLink()
    {
        // sourcePath is started as the executable, and the quoted export path is passed as its
        // only argument. With UseShellExecute set to false, the file is started directly as a
        // process rather than opened through the shell.
        ProcessStartInfo startInfo = new ProcessStartInfo(sourcePath);

        if (!string.IsNullOrEmpty(exportPath))
        {
            startInfo.Arguments = FileUtils.QuotePath(exportPath, false);
        }

        startInfo.UseShellExecute = false;
        Process.Start(startInfo);
    }
}

[ImageAttribute(SettingsPage.View, "draws the mesh transparent. In this mode you can only select supports/infills/holes etc. but not the mesh it self. This helps you to select difficult to select parts. After several commands (hollowing/infill) the program switches to transparent view mode in order to show you the generated features", 0)]
internal sealed class TransparentViewMode : ViewModeBase
{
    public TransparentViewMode() : base(ResourceStrings.GetString(1582521357))
    {
        SetShortcut(ResourceStrings.GetString(1582536111));
        SetDescription(ResourceStrings.GetString(1582536111));

        SetIconType(typeof(DialGraphicDrawing));
        AssignKey(FCore.fservices.KeyService.FKey.F8);
        SetPushButton(true);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetModeName()
    {
        return ResourceStrings2.Transparency();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetToolTip()
    {
        return ResourceStrings2.Transparency();
    }

    protected override void OnActivated(EventArgs e)
    {
        base.OnActivated(e);

        ClearStatus();
        // The global view style is set before the ChangedMessage is published, so anything reading
        // AppSettings on that message already sees the transparent style.
        AppSettings.CurrentViewStyle = ViewStyle.Transparent;
        SetIsToggled(true);

        EventBus.GetInstance().Publish<ChangedMessage>(new ChangedMessage(true, false, false, false, false, true));
    }
}

internal sealed class PlaceholderMode : ModeBase
{

    public PlaceholderMode() : base(ResourceStrings2.PlaceholderModeName(), false, false, false)
    {
        // This mode has no shader and its entry (Subscribe) does nothing, as the scene layer's EmptyCommand.Enter: it pauses no refresh, so the commands stay on; it only occupies a mode slot.
        SetStopAction(null);
    }

    public override void Subscribe()
    {

    }
}
