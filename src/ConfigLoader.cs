using System;
using System.Collections.Generic;
using System.IO;
using FCore.pelleria;

/// <summary>
/// Opens, imports and exports files for the AppStartup/SceneState layer; the twin of FileWorkflow,
/// whose importers are ModelImporter jobs while these are ImportOperation jobs (and ExportTask jobs
/// for writing). Only one import or export runs at a time: it is the scene's active workspace
/// (SceneState.GetActiveWorkspace), and later imports wait in pendingLoads until the running one
/// completes. The current file path is the one FileWorkflow keeps, so both layers name the same
/// document.
/// </summary>
internal static class ConfigLoader
{
    /// <summary>Set by SaveCommand: the workspace is reset once the save has finished.</summary>
    public static bool primarySaveFlag;

    /// <summary>Set by SaveCommand when the open asked for a save first: the open runs once the save has finished.</summary>
    public static bool secondarySaveFlag;

    /// <summary>Imports waiting for the running one; the view takes no input while any wait.</summary>
    public static Queue<ImportOperation> pendingLoads = new Queue<ImportOperation>();

    /// <summary>Callbacks keyed by the path they were registered for; the first one for a path wins.</summary>
    public static Dictionary<string, Action<ImportOperation>> loadCallbacks = new Dictionary<string, Action<ImportOperation>>();

    /// <summary>The export job that is running (imports are held by SceneState's active workspace).</summary>
    private static BackgroundTask activeExport;

    /// <summary>Number of recent files kept in the settings.</summary>
    private const int RecentFileCount = 10;

    /// <summary>Files above this size (bytes) ask first when the large-file warning is on.</summary>
    private const long LargeFileSize = 500000000L;

    /// <summary>The full path of the current document, or an empty string when there is none.</summary>
    public static string GetCurrentFileName()
    {
        return FileWorkflow.GetCurrentFilePath() ?? string.Empty;
    }

    /// <summary>The current document's file name without folder (used in slice job names).</summary>
    public static string GetHardwareName()
    {
        return FileWorkflow.GetCurrentFileName();
    }

    /// <summary>
    /// Start-up arguments. A job-folder call (four or five arguments that PrintSessionLoader
    /// accepts: base folder at 1, output folder at 3, a fifth argument marks models as loaded) sets
    /// up the print session of this layer and loads it (manifest, project, models) on the start's
    /// thread, before the window is up; FileWorkflow.HandleStartupArgs then does the same for
    /// ActiveWork, or keeps every argument naming an existing file in FileWorkflow.PendingFiles,
    /// which the window start opens (FileWorkflow.OpenStartupFiles). An Exocad .printrequest as the
    /// first argument (ExocadImporter's hint), a format the window start's open does not take, is
    /// loaded here with its models.
    /// </summary>
    public static void ProcessStartupArgs(string[] args)
    {
        args = args ?? new string[0];
        if (args.Length > 0 && Path.GetExtension(args[0]).ToLowerInvariant() == ".printrequest")
        {
            Load(args[0], false, true, false, false, null);
            return;
        }
        if (args.Length > 0 && PrintSessionLoader.ValidateArguments(args))
        {
            PrintSessionLoader.SetBaseDirectory(args[1]);
            PrintSessionLoader.SetOutputDirectory(args[3]);
            PrintSessionLoader.SetHasLoadedModels(args.Length == 5);
            StartLoad(new PrintSessionLoader(new MessageCallback(CompleteLoad), new LogCallback(PostLoadStatus)), true);
        }
        FileWorkflow.HandleStartupArgs(args);
    }

    /// <summary>True while an import or export job runs.</summary>
    private static bool IsBusy()
    {
        return SceneState.GetActiveWorkspace() != null || activeExport != null;
    }

    // ---- new document ------------------------------------------------------------------------

    /// <summary>
    /// Empties the scene: parts, linked copies and print jobs are released and removed, the undo
    /// history starts again, the current file is forgotten and listeners hear that the scene
    /// changed.
    /// </summary>
    public static void LoadDefaultJob()
    {
        foreach (PrintJob job in SceneState.extraObjects)
        {
            job.Dispose();
        }
        SceneState.stlObjects.Clear();
        SceneState.linkedCopies.Clear();
        SceneState.extraObjects.Clear();
        SceneState.selectedObjects.Clear();
        SceneState.undoHistory = new ProfileRegistry();
        SceneState.savedUndoHistory = null;
        SceneState.ResetTool();
        FileWorkflow.SetCurrentFilePath(string.Empty);
        SceneState.isDirty = false;
        MessageBus.GetInstance().Publish(new OptionFlags(true, true, false, true, false, true));
    }

    // ---- open / import -----------------------------------------------------------------------

    /// <summary>
    /// Opens a model, contour or project file. replaceExisting replaces the matching part of the
    /// scene; synchronous runs the import on the calling thread; keepCurrentFile stops a project
    /// from becoming the current document; skipPlacement leaves the parts where the file puts them
    /// and out of the scene queue. The callback runs after the import has been applied.
    /// </summary>
    public static void Load(string path, bool replaceExisting, bool synchronous, bool keepCurrentFile, bool skipPlacement, Action<ImportOperation> callback)
    {
        if (callback != null)
        {
            loadCallbacks.TryAdd(path, callback);
        }
        if (!File.Exists(path))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032484754() + Environment.NewLine + path);
            return;
        }
        FileInfo fileInfo = new FileInfo(path);
        if (fileInfo.Length == 0L)
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032484754() + "  " + fileInfo.Name);
            return;
        }
        // The size is shown in whole decimal megabytes (1,234,567,890 bytes shows as 1234).
        if (fileInfo.Length > LargeFileSize && (SceneState.GetSettings()?.WarnForLargeFile ?? false) && !AppStartup.consoleMode)
        {
            long sizeMb = fileInfo.Length / 1000000L;
            if (!AppStartup.GetErrorLogger().AskYesNo(fileInfo.Name + "  " + sizeMb.ToString() + " MB", fileInfo.Name))
            {
                return;
            }
        }
        ImportOperation import = CreateImport(path, fileInfo.Extension.ToLowerInvariant(), keepCurrentFile);
        if (import == null)
        {
            AppStartup.GetErrorLogger().ShowWarning(fileInfo.Extension + Environment.NewLine + path);
            return;
        }
        import.ReplaceExisting = replaceExisting;
        import.SkipPlacement = skipPlacement;
        AddToRecentFiles(path);
        if (IsBusy())
        {
            pendingLoads.Enqueue(import);
        }
        else
        {
            StartLoad(import, synchronous);
        }
    }

    /// <summary>Same as Load (ReplaceFileCommand).</summary>
    public static void LoadFile(string path, bool replaceExisting, bool synchronous, bool keepCurrentFile, bool skipPlacement, Action<ImportOperation> callback)
    {
        Load(path, replaceExisting, synchronous, keepCurrentFile, skipPlacement, callback);
    }

    /// <summary>Same as Load (AutoSave recovery opens its backup with keepCurrentFile set).</summary>
    public static void OpenProjectFile(string path, bool replaceExisting, bool synchronous, bool keepCurrentFile, bool skipPlacement, Action<ImportOperation> callback)
    {
        Load(path, replaceExisting, synchronous, keepCurrentFile, skipPlacement, callback);
    }

    /// <summary>Same as Load, under the parameter names its callers give.</summary>
    public static void ImportFile(string path, bool replaceExisting, bool importDelayed, bool setFrozen, bool automaticPlacement, Action<ImportOperation> callback)
    {
        Load(path, replaceExisting, importDelayed, setFrozen, automaticPlacement, callback);
    }

    /// <summary>
    /// Picks the importer by extension (the extensions each importer names in its ToolbarHint).
    /// Contour formats take the import settings kept in the program settings. A project becomes the
    /// current document unless keepCurrentFile is set. Returns null for a format nothing reads.
    /// </summary>
    private static ImportOperation CreateImport(string path, string extension, bool keepCurrentFile)
    {
        MessageCallback done = new MessageCallback(CompleteLoad);
        LogCallback progress = new LogCallback(PostLoadStatus);
        string projectExtension = ThemeConfig.GetMissingText();
        if (!string.IsNullOrEmpty(projectExtension) && extension == projectExtension.ToLowerInvariant())
        {
            if (!keepCurrentFile)
            {
                FileWorkflow.SetCurrentFilePath(path);
            }
            return new ProjectFileLoader(done, progress, path);
        }
        switch (extension)
        {
            case ".stl":
                return new StlImporter(done, progress, path);
            case ".obj":
                return new ObjFileImporter(done, progress, path);
            case ".amf":
                return new AmfImporter(done, progress, path, true);
            case ".3mf":
                return new ThreeMfImporter(done, progress, path);
            case ".ply":
                return new PlyFileImporter(done, progress, path, (SceneState.GetSettings().ImportPlySettings ?? new FImportPlySettings()).ImportUnit);
            case ".stlc":
                return new StlcImporter(done, progress, path);
            case ".gcode":
                return new GCodeImporter(done, progress, path);
            case ".printrequest":
                return new ExocadImporter(done, progress, path);
            case ".slc":
            {
                FImportSlcSettings slc = SceneState.GetSettings().ImportSlcSettings ?? new FImportSlcSettings();
                // ImportSLC keeps the contours as curves, so the importer's convert-to-mesh flag is
                // its opposite.
                return new SliceFileImporter(done, progress, path, !slc.ImportSLC, slc.XYResolution, slc.KeepSLCFile, slc.ReduceMesh, (int)slc.ReduceMeshPct, slc.UseMultiThreading, slc.SplitIntoSeperateParts);
            }
            case ".cli":
            {
                FImportCliSettings cli = SceneState.GetSettings().ImportCliSettings ?? new FImportCliSettings();
                return new CliFileImporter(done, progress, path, !cli.ImportSLC, cli.XYResolution, cli.KeepSLCFile, cli.ReduceMesh, (int)cli.ReduceMeshPct, cli.UseMultiThreading);
            }
            case ".svg":
            {
                FImportSvgSettings svg = SceneState.GetSettings().ImportSvgSettings ?? new FImportSvgSettings();
                return new SvgFileFormat(done, progress, path, !svg.ImportSvg, svg.XYResolution, svg.KeepSvgFile, svg.ReduceMesh, (int)svg.ReduceMeshPct);
            }
        }
        return null;
    }

    private static void StartLoad(ImportOperation import, bool synchronous)
    {
        SceneState.SetActiveWorkspace(import);
        import.Start2(synchronous);
    }

    /// <summary>Keeps at most ten distinct paths, newest first.</summary>
    private static void AddToRecentFiles(string path)
    {
        var settings = SceneState.GetSettings();
        if (settings == null)
        {
            return;
        }
        if (settings.RecentFiles == null)
        {
            settings.RecentFiles = new List<string>();
        }
        settings.RecentFiles.Remove(path);
        settings.RecentFiles.Insert(0, path);
        if (settings.RecentFiles.Count > RecentFileCount)
        {
            settings.RecentFiles.RemoveRange(RecentFileCount, settings.RecentFiles.Count - RecentFileCount);
        }
    }

    /// <summary>Import progress goes to the progress reporter on the UI thread.</summary>
    public static void PostLoadStatus(string text, int progress, int total, string detail)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            ProgressReporter.Log(progress, total, text);
        });
    }

    /// <summary>
    /// An error or abort shows its message; a finished import puts its parts into the scene. The
    /// next waiting import starts; after an error or abort the waiting imports and callbacks are
    /// dropped. The path's callback runs last, so a load it starts keeps its own callback.
    /// </summary>
    public static void CompleteLoad(bool failed, object result, string message)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            ImportOperation import = (result as ImportOperation) ?? (SceneState.GetActiveWorkspace() as ImportOperation);
            if (failed || !string.IsNullOrEmpty(message))
            {
                if (!string.IsNullOrEmpty(message))
                {
                    AppStartup.GetErrorLogger().ShowError(message);
                }
            }
            else if (import != null)
            {
                import.ProcessImports();
            }
            SceneState.SetActiveWorkspace(null);
            Action<ImportOperation> callback = null;
            if (import != null && import.GetFilePath() != null && loadCallbacks.TryGetValue(import.GetFilePath(), out callback))
            {
                loadCallbacks.Remove(import.GetFilePath());
            }
            if (pendingLoads.Count > 0 && !failed)
            {
                StartLoad(pendingLoads.Dequeue(), false);
            }
            else
            {
                // A failed or cancelled import ends the batch: the waiting imports are dropped so
                // that the view takes input again.
                pendingLoads.Clear();
                loadCallbacks.Clear();
                MessageBus.GetInstance().Publish(new OptionFlags(true, true, false, true, false, true));
            }
            callback?.Invoke(import);
        });
    }

    // ---- save / export -----------------------------------------------------------------------

    /// <summary>
    /// Writes the scene (or only the selected parts) to path, choosing the writer by extension.
    /// Refused while an import or export runs, without a path, or with nothing to write.
    /// skipSettings writes STL with default settings instead of the saved ones.
    /// </summary>
    public static void Save(string path, bool skipSettings, bool selectionOnly)
    {
        if (IsBusy())
        {
            AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.ResourceText1282());
            return;
        }
        if (string.IsNullOrEmpty(path))
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032484754());
            return;
        }
        if (ExportTask.CountExportItems(selectionOnly) == 0)
        {
            AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText234());
            // Nothing is written, so the Stl link has nothing to hand on (as FileWorkflow.ExportFile clears its flag).
            if (AppHost.lse is StlLinkTool link)
            {
                link.exportReady = false;
            }
            return;
        }
        BackgroundTask export = CreateExport(path, Path.GetExtension(path).ToLowerInvariant(), skipSettings, selectionOnly);
        if (export == null)
        {
            AppStartup.GetErrorLogger().ShowWarning(Path.GetExtension(path) + Environment.NewLine + path);
            return;
        }
        RunExport(export);
    }

    /// <summary>Same as Save (SaveCommand: the project under the current or a chosen name).</summary>
    public static void SaveProject(string path, bool skipSettings, bool selectionOnly)
    {
        Save(path, skipSettings, selectionOnly);
    }

    /// <summary>Same as Save (StlLinkTool writes the scene for another program).</summary>
    public static void ExportToFile(string path, bool skipSettings, bool selectionOnly)
    {
        Save(path, skipSettings, selectionOnly);
    }

    /// <summary>
    /// Picks the writer by extension (the extensions each exporter names in its ToolbarHint). A
    /// project save makes path the current document.
    /// </summary>
    private static BackgroundTask CreateExport(string path, string extension, bool skipSettings, bool selectionOnly)
    {
        ExportContext2 done = new ExportContext2(CompleteExport);
        LogCallback progress = new LogCallback(PostLoadStatus);
        var settings = SceneState.GetSettings();
        string projectExtension = ThemeConfig.GetMissingText();
        if (!string.IsNullOrEmpty(projectExtension) && extension == projectExtension.ToLowerInvariant())
        {
            FileWorkflow.SetCurrentFilePath(path);
            return new ProjectFile(done, progress, path, selectionOnly);
        }
        switch (extension)
        {
            case ".stl":
                FExportStlSettings stl = skipSettings || settings?.ExportStlSettings == null ? new FExportStlSettings() : settings.ExportStlSettings;
                return new StlExporter(done, progress, path, stl, selectionOnly, null, null);
            case ".ply":
                return new PlyExportTask(done, progress, path, settings?.ExportPlySettings ?? new FExportPlySettings(), selectionOnly);
            case ".3mf":
                return new ThreeMfExporter(done, progress, path, selectionOnly);
            case ".amf":
                return new ThreeMfExporter2(done, progress, path, selectionOnly);
            case ".stlc":
                return new StlcBinaryExporter(done, progress, path, selectionOnly);
            case ".slc":
                return new SlcExportTask(done, progress, path, settings?.ExportSlcSettings ?? new FExportSlcSettings(), selectionOnly);
        }
        return null;
    }

    /// <summary>Runs an export job; a file that cannot be written is reported.</summary>
    public static void RunExport(BackgroundTask export)
    {
        activeExport = export;
        try
        {
            export.Run(false);
        }
        catch (IOException ex)
        {
            activeExport = null;
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032498936() + "  " + ex.Message);
        }
    }

    /// <summary>
    /// Export end: a message is shown, the job is released, and a reset or an open asked for by
    /// SaveCommand runs once, an exit that asked for the save runs again, and an Stl link export starts its program.
    /// </summary>
    public static void CompleteExport(bool success, string message)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            if (!string.IsNullOrEmpty(message))
            {
                AppStartup.GetErrorLogger().ShowError(message);
            }
            activeExport = null;
            if (primarySaveFlag)
            {
                primarySaveFlag = false;
                LoadDefaultJob();
            }
            if (secondarySaveFlag)
            {
                secondarySaveFlag = false;
                CommandRegistry.OpenCommand.OpenFiles(false, false);
            }
            // The exit that asked for the save first (ExitTool.ExitConfirmed) runs again: asked already, it quits (as
            // FileWorkflow.PostExportResult runs the registry's exit again).
            if (AppHost.FindCommand(nameof(ExitTool)) is ExitTool exit && exit.ExitConfirmed)
            {
                exit.Refresh(EventArgs.Empty);
            }
            // So does the registry's exit (the toolbar's and the window's close), as FileWorkflow.PostExportResult runs it.
            if (CommandRegistry.Exit.IsSaveConfirmed)
            {
                CommandRegistry.Exit.PerformClick(EventArgs.Empty);
            }
            // An export the Stl link asked for is handed to its program.
            if (AppHost.lse is StlLinkTool link && link.exportReady)
            {
                link.exportReady = false;
                link.OpenExportedFile();
            }
        });
    }
}
