/*
 * Runs an external ERP helper program and exchanges job data with it through a JSON settings file,
 * then applies the returned job to the scene. OnChanged starts the helper only under the Axtra3d
 * white label. RunErpHelper first makes sure a settings file exists, passes its quoted path to the
 * helper, blocks until the helper exits and, on exit code zero with det false, calls
 * ApplySettings. ApplySettings reads the file back, selects the profiles it names, loads the
 * default job and imports each listed file, placing it and queuing an engraved label once its
 * import completes. MarkFilesDone flags entries that match sliceable parts, saves them and reruns
 * the helper with det true. The static SettingsFilePath links all these calls.
 */
using FCore;
using FCore.fcode.whitelabel_settings.axtra;
using FCore.fui.ImportFileUI;
using FCore.objects;
using FCore.printers;
using FCore.printers.settings;
using FCore.profiles;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

internal sealed partial class AxtraErpBridge : ElementBase2
{
    /// <summary>
    /// Label text keyed by file path, read by the import callback. It is rebuilt on each
    /// ApplySettings call and gets entries only for files whose label is not empty.
    /// </summary>
    private static Dictionary<string, string> fileLabels;

    /// <summary>
    /// Placement matrix keyed by file path, built from each file entry. The import callback finds
    /// it through the path that the finished import reports.
    /// </summary>
    private static Dictionary<string, Matrix42> fileTransforms;

    public AxtraErpBridge()
        : base(EncodedStringTable.LookupString(-2032632620))
    {
        SetCategory(EncodedStringTable.LookupString(-2032633054));
        SetDescription(EncodedStringTable.LookupString(-2032633037));
        SetElementType(typeof(ImageIcon));
        SetHelpText(LocalizedStrings.LocalizedText291());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetTag()
    {
        return GetCategory();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDescription()
    {
        return GetDescription2();
    }

    protected override void OnChanged(EventArgs a)
    {
        // Under any other white label the change is dropped entirely, and the base handler does
        // not run either.
        if (ColorPalette.GetCurrentWhiteLabel() != FCore.WhiteLabel.Axtra3d)
        {
            return;
        }

        base.OnChanged(a);
        RunErpHelper(false);
    }

    /// <summary>
    /// When det is true, an extra argument is appended and the settings are not applied after exit.
    /// The caller's thread waits for the helper's whole run.
    /// </summary>
    public static void RunErpHelper(bool det)
    {
        string helperPath = GetHelperPath();
        // An empty path means the helper is missing; GetHelperPath has already shown the error.
        if (string.IsNullOrEmpty(helperPath))
        {
            return;
        }

        if (!EnsureSettingsFile())
        {
            return;
        }

        ProcessStartInfo processStartInfo = new ProcessStartInfo(helperPath);
        processStartInfo.UseShellExecute = false;
        processStartInfo.Arguments = EncodedStringTable.LookupString(-2032632963) + FileSystemHelper.QuoteArgument(SettingsFilePath, false);
        if (det)
        {
            processStartInfo.Arguments += EncodedStringTable.LookupString(-2032633010);
        }

        using (Process process = new Process())
        {
            process.StartInfo = processStartInfo;
            if (process.Start())
            {
                process.WaitForExit();
                // A nonzero exit code, or det being true, leaves the settings file unapplied.
                if (process.ExitCode == 0 && !det)
                {
                    ApplySettings();
                }
            }
        }
    }

    /// <summary>
    /// Shared by every call in this class; null or empty means there is no job file yet. The same
    /// file is reused for as long as it exists on disk.
    /// </summary>
    public static string SettingsFilePath { get; set; }

    public static string PlatformName { get; set; }

    /// <summary>
    /// Returns true when a usable settings file exists. Otherwise it creates the folder, deletes
    /// stale files in it, picks a new GUID-based name and writes an empty AxtraErpJsonFile there.
    /// Either folder step failing shows an error and returns false.
    /// </summary>
    public static bool EnsureSettingsFile()
    {
        if (string.IsNullOrEmpty(SettingsFilePath) || !File.Exists(SettingsFilePath))
        {
            string folder = AppStartup.GetDataFolder() + EncodedStringTable.LookupString(-2032632993) + FileSystemHelper.GetSeparator();

            try
            {
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
            }
            catch (Exception ex)
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.rjx() + Environment.NewLine + folder + Environment.NewLine + ex.Message);
                return false;
            }

            try
            {
                FileInfo[] files = new DirectoryInfo(folder).GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    // Deletes only files created more than one day ago: a file created 25 hours
                    // ago is removed, while one created 23 hours ago is kept.
                    if (DateTime.UtcNow - fileInfo.CreationTimeUtc > TimeSpan.FromDays(1.0))
                    {
                        File.Delete(fileInfo.FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.rjy() + Environment.NewLine + folder + Environment.NewLine + ex.Message);
                return false;
            }

            SettingsFilePath = folder + EncodedStringTable.LookupString(-2032632923) + Guid.NewGuid().ToString() + EncodedStringTable.LookupString(-2032632908);
            return SaveSettings(new AxtraErpJsonFile());
        }

        return true;
    }

    /// <summary>
    /// Writes the object as JSON to SettingsFilePath. On failure it clears SettingsFilePath, so the
    /// next EnsureSettingsFile call starts a fresh file.
    /// </summary>
    public static bool SaveSettings(AxtraErpJsonFile settings)
    {
        if (string.IsNullOrEmpty(SettingsFilePath))
        {
            return false;
        }

        if (!JsonFile.TrySaveJson(settings, SettingsFilePath, true))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032499183() + Environment.NewLine + SettingsFilePath);
            SettingsFilePath = null;
            return false;
        }

        return true;
    }

    public static void ApplySettings()
    {
        if (string.IsNullOrEmpty(SettingsFilePath))
        {
            return;
        }

        OperationResult<AxtraErpJsonFile> result = LoadJobFile();
        // A failed load is reported, and the scene is left unchanged.
        if (result.IsFailure())
        {
            result.ReportError();
            return;
        }

        AxtraErpJsonFile axtraErpJsonFile = result.GetResult();
        // An empty GUID means the job names no profile, so the current selection is kept; the same
        // holds for material and support.
        if (!axtraErpJsonFile.MachineProfileId.Equals(Guid.Empty))
        {
            SceneState.SelectMachine(axtraErpJsonFile.MachineProfileId);
        }

        if (!axtraErpJsonFile.MaterialProfileId.Equals(Guid.Empty))
        {
            SceneState.SelectPrintProfile(axtraErpJsonFile.MaterialProfileId);
        }

        if (!axtraErpJsonFile.SupportProfileId.Equals(Guid.Empty))
        {
            SceneState.SelectSupportProfile(axtraErpJsonFile.SupportProfileId);
        }

        PlatformName = axtraErpJsonFile.PlatformName;
        // Profiles are selected before the default job loads and before any file is imported.
        ConfigLoader.LoadDefaultJob();
        fileLabels = new Dictionary<string, string>();
        fileTransforms = new Dictionary<string, Matrix42>();
        foreach (AxtraErpStlSlcFile file in axtraErpJsonFile.Files)
        {
            // Entries without a path are skipped silently, while a path that does not exist on
            // disk is reported and then skipped.
            if (string.IsNullOrEmpty(file.Path))
            {
                continue;
            }

            if (!File.Exists(file.Path))
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032484754() + Environment.NewLine + file.Path);
                continue;
            }

            if (!string.IsNullOrEmpty(file.Label))
            {
                // TryAdd keeps the first label when a path repeats, yet the repeated entry is
                // still imported again.
                fileLabels.TryAdd(file.Path, file.Label);
            }

            fileTransforms.TryAdd(file.Path, file.BuildMatrix());
            ConfigLoader.ImportFile(file.Path, false, importDelayed: false, setFrozen: true, automaticPlacement: false, delegate (ImportOperation a)
            {
                // The callback runs when an import completes, and it acts only when that file
                // produced exactly one object group.
                if (a.Objects != null && a.Objects.Count == 1)
                {
                    ObjectGroup objectGroup = a.Objects[0];
                    if (fileTransforms.ContainsKey(a.GetFilePath()))
                    {
                        // BatchUpdateActive is held only while the shapes move; ApplyMoveGroup
                        // then runs once, after the flag is cleared.
                        SceneState.BatchUpdateActive = true;
                        objectGroup.SetAllShapesPosition(fileTransforms[a.GetFilePath()]);
                        SceneState.BatchUpdateActive = false;
                        SceneState.ApplyMoveGroup(false);
                    }

                    // A label is queued only when the group's alignment equals its default value.
                    if (fileLabels.ContainsKey(a.GetFilePath()) && objectGroup.GetAlignment() == default)
                    {
                        string atjh = fileLabels[a.GetFilePath()];
                        AppHost.ltw.jkf(new WorkspaceJob
                        {
                            AutoPlace = true,
                            LabelText = atjh,
                            Shape = FCore.fui.ToolsUI.ScaleSimple.TextShape.Engrave,
                            TargetObjects = new List<ObjectGroup> { objectGroup }
                        });
                    }
                }
            });
        }
    }

    /// <summary>
    /// Sets Done on each file entry whose file name equals the label of a sliceable part, compared
    /// in lower case: "parts/Bracket.STL" matches a part labelled "bracket.stl". The file is saved
    /// even when nothing matched, and the helper then runs with det true.
    /// </summary>
    public static void MarkFilesDone()
    {
        if (string.IsNullOrEmpty(SettingsFilePath))
        {
            return;
        }

        OperationResult<AxtraErpJsonFile> result = LoadJobFile();
        if (result.IsFailure())
        {
            result.ReportError();
            return;
        }

        foreach (ObjectGroup item in SceneState.GetSliceableParts(true))
        {
            if (result.GetResult() == null)
            {
                continue;
            }

            foreach (AxtraErpStlSlcFile file in result.GetResult().Files)
            {
                if (!string.IsNullOrEmpty(file.Path) && Path.GetFileName(file.Path).ToLower().Equals(item.Label.ToLower()))
                {
                    file.Done = true;
                }
            }
        }

        if (result.GetResult() != null)
        {
            SaveSettings(result.GetResult());
        }

        RunErpHelper(true);
    }

    /// <summary>
    /// Joins the executable directory with two further segments and adds a suffix. When that file
    /// is missing, it shows an error and returns an empty string.
    /// </summary>
    private static string GetHelperPath()
    {
        string helperPath = FileSystemHelper.JoinPaths(new string[] { AppStartup.GetExecutableDirectory(), EncodedStringTable.LookupString(-2032511621), EncodedStringTable.LookupString(-2032632936) }) + EncodedStringTable.LookupString(-2032632942);
        if (!File.Exists(helperPath))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032484754() + Environment.NewLine + Environment.NewLine + helperPath);
            return string.Empty;
        }

        return helperPath;
    }
}
