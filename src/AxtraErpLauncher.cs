/*
 * Runs an external ERP executable and exchanges data with it through a JSON file whose path is
 * kept in the static ErpFilePath. EnsureErpFile creates that file when needed, with an empty
 * payload, and LaunchErpTool passes its path to the executable and blocks until the executable
 * exits. After a successful exit, ImportErpSettings reads the file back, selects the listed
 * profiles, resets the workspace and opens each listed model. It records labels in s_labels so the
 * OnModelImported callback can add a text shape to each imported model. CompleteErpImport marks
 * the models that have been sliced as done, saves the file and relaunches the tool in undoable
 * mode, which skips the import.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using FCore;
using FCore.fcode;
using FCore.fcode.whitelabel_settings.axtra;
using FCore.fobject.shapes;
using FCore.fobject.slicers;
using FCore.fobject.supports;
using FCore.fobject.supports.stepper;
using FCore.objects;


/// <summary>
///     Exchanges profiles and models with the external ERP tool through a JSON file.
/// </summary>
sealed partial class AxtraErpLauncher : CommandBase
{
    /// <summary>
    /// Maps a model file path to its label from the JSON file; ImportErpSettings rebuilds it on
    /// each import and OnModelImported reads it.
    /// </summary>
    private static Dictionary<string, string> s_labels;

    public AxtraErpLauncher() : base(ResourceStrings.GetString(1582489765))
    {
        SetLabel(ResourceStrings.GetString(1582489939));
        SetTooltip(ResourceStrings.GetString(1582489922));
        SetItemType(typeof(ImageIcon));
        SetCategory(ResourceStrings2.ToolsCategory());
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
    {
        return GetLabel();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Description()
    {
        return GetTooltip();
    }
    
    protected override void OnChanged(EventArgs e)
    {
        // Under any other white label the command does nothing at all, not even base.OnChanged.
        if (ThemeConfig.GetWhiteLabel() != FCore.WhiteLabel.Axtra3d) 
            return;
        
        base.OnChanged(e);
        // Passing false makes a successful exit of the tool import the settings back.
        LaunchErpTool(false);
    }

    public static void LaunchErpTool(bool p_undoable)
    {
        // An empty result means the executable was not found, and GetErpExecutablePath has already
        // shown the error.
        var l_axtraErpExecutable = GetErpExecutablePath();
        if (string.IsNullOrEmpty(l_axtraErpExecutable))
            return;

        if (!EnsureErpFile())
            return;

        // With UseShellExecute false the file is started directly as a process, and the arguments
        // carry the quoted exchange file path.
        ProcessStartInfo l_psi = new ProcessStartInfo(l_axtraErpExecutable)
        {
            UseShellExecute = false,
            Arguments = ResourceStrings.GetString(1582489868) + FileUtils.QuoteArgument(ErpFilePath, false)
        };

        if(p_undoable)
            l_psi.Arguments += ResourceStrings.GetString(1582489919);

        using(var l_applicationProcess = new Process())
        {
            l_applicationProcess.StartInfo = l_psi;
            if (l_applicationProcess.Start())
            {
                // Blocks the calling thread until the tool exits, so the import below reads the
                // file only after the tool has finished writing it.
                l_applicationProcess.WaitForExit();
                // The import runs only on exit code 0 and only for a non-undoable launch, so the
                // relaunch from CompleteErpImport never imports again.
                if (l_applicationProcess.ExitCode == 0 && !p_undoable)
                {
                    ImportErpSettings();
                }
            }
        }
    }
    
    public static string ErpFilePath{ get; set; }
    public static string PlatformName{ get; set; }

    public static bool EnsureErpFile()
    {
        //  CHECK IF APPLICATION JSON FILE TO COMMUNICATE EXISTS
        if(string.IsNullOrEmpty(ErpFilePath) || !File.Exists(ErpFilePath))
        {
            // The trailing separator lets the file name be appended directly when ErpFilePath is
            // built below.
            var l_erpFilesLocation = AppHost.GetDataFolder() + ResourceStrings.GetString(1582489902) + FileUtils.GetDirectorySeparator();
            try
            {
                if(!Directory.Exists(l_erpFilesLocation))
                    Directory.CreateDirectory(l_erpFilesLocation);
            }
            catch(Exception l_e)
            {
                AppHost.GetMessenger().ShowError(ResourceStrings2.CreateFolderFailed() + Environment.NewLine + l_erpFilesLocation + Environment.NewLine + l_e.Message);
                return false;
            }

            //  PURGE FILES IN THE SAME DIRECTORY CREATED MORE THAN ONE DAY AGO
            try
            {
                var l_fileInfos = new DirectoryInfo(l_erpFilesLocation).GetFiles();
                foreach(var l_fi in l_fileInfos)
                {
                    // Deletes files whose creation time is more than 24 hours old; a file created
                    // 25 hours ago is deleted, one created 23 hours ago is kept. Any failed delete
                    // aborts the whole method with false.
                    if((DateTime.UtcNow - l_fi.CreationTimeUtc) > TimeSpan.FromDays(1.0))
                        File.Delete(l_fi.FullName);
                }
            }
            catch(Exception l_e)
            {
                AppHost.GetMessenger().ShowError(ResourceStrings2.CleanFolderFailed() + Environment.NewLine + l_erpFilesLocation + Environment.NewLine + l_e.Message);
                return false;
            }

            // A new GUID in the name gives each created exchange file a distinct path in the
            // shared folder.
            ErpFilePath = l_erpFilesLocation + ResourceStrings.GetString(1582490068)
                + Guid.NewGuid().ToString() + ResourceStrings.GetString(1582490053);
            // Writing an empty payload means the file exists before the tool is launched; the save
            // result becomes the method's result.
            return SaveErpSettings(new AxtraErpJsonFile());
        }

        // An existing file is reused as it is, and no purge runs.
        return true;
    }

    public static bool SaveErpSettings(AxtraErpJsonFile p_payload)
    {
        if(string.IsNullOrEmpty(ErpFilePath))
            return false;
        // If the write fails, ErpFilePath is cleared, so the import methods return early and the
        // next EnsureErpFile creates a new file.
        if(!PropertyAccess.WriteJson<AxtraErpJsonFile>(p_payload, ErpFilePath, true))
        {
            AppHost.GetMessenger().ShowError(ResourceStrings2.SaveFileFailed() + Environment.NewLine + ErpFilePath);
            ErpFilePath = null;
            return false;
        }

        return true;
    }

    public static void ImportErpSettings()
    {
        if(string.IsNullOrEmpty(ErpFilePath))
            return;

        // If the read result carries a label, that label is written and the import stops before
        // any profile or workspace change.
        Labelled<AxtraErpJsonFile> l_result = ReadErpSettings();
        if(l_result.HasLabel())
        {
            l_result.TryWriteLabel();
            return;
        }

        // A profile id equal to Guid.Empty leaves the current selection of that profile untouched.
        AxtraErpJsonFile l_application_json_file = l_result.GetValue();

        //  (3.) Select profiles
        if(!l_application_json_file.MachineProfileId.Equals(Guid.Empty))
            AppSettings.SelectMachineById(l_application_json_file.MachineProfileId);
        if(!l_application_json_file.MaterialProfileId.Equals(Guid.Empty))
            AppSettings.SelectPrintProfileById(l_application_json_file.MaterialProfileId);
        if(!l_application_json_file.SupportProfileId.Equals(Guid.Empty))
            AppSettings.SelectSupportProfileById(l_application_json_file.SupportProfileId);

        PlatformName = l_application_json_file.PlatformName;

        // The reset happens after profiles are selected and before any listed file is opened.
        FileWorkflow.ResetWorkspace();

        // For duplicate paths, TryAdd keeps the first label.
        s_labels = new Dictionary<string, string>();
        foreach(AxtraErpStlSlcFile l_stlPath in l_application_json_file.Files)
        {
            if(string.IsNullOrEmpty(l_stlPath.Path))
                continue;

            // A missing file is reported and skipped, and the remaining files are still opened.
            if(!File.Exists(l_stlPath.Path))
            {
                AppHost.GetMessenger().ShowError(ResourceStrings2.FileNotFound() + Environment.NewLine + l_stlPath.Path);
                continue;
            }

            if(!string.IsNullOrEmpty(l_stlPath.Label))
                s_labels.TryAdd(l_stlPath.Path, l_stlPath.Label);

            // OnModelImported runs for each opened file and attaches its label.
            FileWorkflow.OpenFile(l_stlPath.Path, false, false, true, false, OnModelImported);
        }
    }

    private static void OnModelImported(ModelImporter p_importer)
    {
        if(p_importer.importedObjects == null)
            return;
        // Only an import that yields exactly one object is labeled.
        if(p_importer.importedObjects.Count != 1)
            return;
        //  Get the imported model
        RenderContext l_model = p_importer.importedObjects[0];

        // The lookup uses the importer's file path, so it has to match the path string from the
        // JSON exactly.
        if(!s_labels.ContainsKey(p_importer.GetFilePath()))
            return;
        if(l_model.GetMode() != ItemKind3.Default)
            return;
        var l_id_number = s_labels[p_importer.GetFilePath()];
        CommandRegistry.AddText.ExecuteWithSettings(new TextShapeOptions
        {
            AutoPlace = true,
            Label = l_id_number,
            StlObjects = new List<RenderContext>
            {
                l_model
            }
        });
    }

    /// <summary>
    /// Rereads the file instead of reusing the earlier import, so the current contents of the file
    /// are updated.
    /// </summary>
    public static void CompleteErpImport()
    {
        if(string.IsNullOrEmpty(ErpFilePath))
            return;

        //  (1b.) Also to notify the executable
        Labelled<AxtraErpJsonFile> l_result = ReadErpSettings();
        if(l_result.HasLabel())
        {
            l_result.TryWriteLabel();
            return;
        }

        AxtraErpJsonFile l_application_json_file = l_result.GetValue();

        //  (1c.) Get my stl's and set to done
        foreach(RenderContext l_erpFile in AppSettings.GetSlicedModels(true))
        {
            if(l_application_json_file == null)
                continue;

            foreach(AxtraErpStlSlcFile l_item in l_application_json_file.Files)
            {
                if(string.IsNullOrEmpty(l_item.Path))
                    continue;

                // Only the file name is compared, without case, so a listed path ending in
                // "Part.STL" matches a sliced model named "part.stl".
                if(Path.GetFileName(l_item.Path).ToLower()
                    .Equals(l_erpFile.Name.ToLower()))
                    l_item.Done = true;
            }
        }

        // The file is saved even when no item was marked done.
        if(l_application_json_file != null)
            SaveErpSettings(l_application_json_file);

        //  (2.) Open the ERP tool again
        LaunchErpTool(true);
    }

    private static string GetErpExecutablePath(){
        string l_iniPath = FileUtils.JoinPaths(new string[] { AppHost.GetInstallFolder(), ResourceStrings.GetString(1582501386), ResourceStrings.GetString(1582490089) }) + ResourceStrings.GetString(1582490083);
        if(!File.Exists(l_iniPath))
        {
            AppHost.GetMessenger().ShowError(ResourceStrings2.FileNotFound() + Environment.NewLine + Environment.NewLine + l_iniPath);
            // LaunchErpTool treats this empty string as the signal to stop.
            return string.Empty;
        }

        return l_iniPath;
    }
}
