using System.Collections.Generic;

/// <summary>
/// The program's file entry points (start-up arguments, open, import, save, export, new
/// document), as commands and tools call them. Each one hands the work to FileWorkflow, which
/// picks the reader or writer for the file's format.
/// </summary>
internal static class ConfigLoader
{
    /// <summary>Files waiting to be opened once the view is ready.</summary>
    public static List<string> pendingLoads => FileWorkflow.PendingFiles;

    /// <summary>Save flags set by the licence check before a save.</summary>
    public static bool primarySaveFlag;

    public static bool secondarySaveFlag;

    /// <summary>Handles the command line: a model file, a job folder or an Exocad print request.</summary>
    public static void abix(string[] args) => FileWorkflow.HandleStartupArgs(args);

    /// <summary>Opens or imports a file (the format decides how).</summary>
    public static void Load(string file, bool replaceExisting, bool run, bool keepCurrentFile, bool skipPlacement, System.Action<ModelImporter> done)
        => FileWorkflow.OpenFile(file, replaceExisting, run, keepCurrentFile, skipPlacement, done);

    public static void LoadFile(string file, bool replaceExisting, bool run, bool keepCurrentFile, bool skipPlacement, System.Action<ModelImporter> done)
        => Load(file, replaceExisting, run, keepCurrentFile, skipPlacement, done);

    /// <summary>Opens a project file (also a recovered autosave).</summary>
    public static void OpenProjectFile(string file, bool replaceExisting, bool run, bool keepCurrentFile, bool skipPlacement, System.Action<ModelImporter> done)
        => Load(file, replaceExisting, run, keepCurrentFile, skipPlacement, done);

    /// <summary>
    /// Imports a file for another program (ERP bridge): run now unless delayed, placed
    /// automatically when asked. The bridge's callback gets no importer here.
    /// </summary>
    public static void abjb(string file, bool replaceExisting, bool importDelayed, bool setFrozen, bool automaticPlacement, System.Action<ImportOperation> done)
        => Load(file, replaceExisting, !importDelayed, true, !automaticPlacement, null);

    /// <summary>Saves the plate to file in the format of its extension (the project format for project files).</summary>
    public static void Save(string file, bool skipSettings, bool selectionOnly) => FileWorkflow.ExportFile(file, skipSettings, selectionOnly);

    public static void SaveProject(string file, bool skipSettings, bool selectionOnly) => Save(file, skipSettings, selectionOnly);

    public static void ExportToFile(string file, bool skipSettings, bool selectionOnly) => Save(file, skipSettings, selectionOnly);

    /// <summary>Exports (the selected) models to file.</summary>
    public static void abjg(string file, bool skipSettings, bool selectionOnly) => Save(file, skipSettings, selectionOnly);

    /// <summary>Runs an export that is already set up.</summary>
    public static void abjh(FileScanBase exporter) => FileWorkflow.RunExport(exporter);

    /// <summary>Export progress (message, current, total, detail).</summary>
    public static void abji(string message, int current, int total, string detail) => FileWorkflow.PostExportStatus(message, current, total, detail);

    /// <summary>Export result (success, message).</summary>
    public static void abjj(bool success, string message) => FileWorkflow.PostExportResult(success, message);

    /// <summary>Starts a new, empty document.</summary>
    public static void LoadDefaultJob() => FileWorkflow.ResetWorkspace();

    public static void abja() => LoadDefaultJob();

    public static string GetCurrentFileName() => FileWorkflow.GetCurrentFileName();

    /// <summary>Name of this computer, for the job name placeholder.</summary>
    public static string GetHardwareName() => System.Environment.MachineName;
}
