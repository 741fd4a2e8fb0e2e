/*
 * Keeps one rolling backup of the open project in a backup folder and offers that backup for
 * recovery at startup. Start must run first: it sets the folder from settings, starts a
 * thread-pool timer when autosave is on, offers recovery from the folder's newest file, and
 * subscribes InternalCheckImmediatelyValues to model-load messages so later settings changes take
 * effect. Each timer tick goes through InternalExecuteAutoSave, which guards against overlap, and
 * then into OrderedExecuteAutoSave, which clears the folder and writes one file named by a tick
 * count. Declining or finishing a recovery empties the folder again, and so does Cleanup.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;

/// <summary>
/// This class is responsible for making automatic back-ups of the project.
/// </summary>
static class AutoSave
{
    // Globale Timer referenz
    private static Timer autoSaveTimer;

    /// <summary>
    /// Set while a timer callback is saving; a tick that finds it true returns at once instead of
    /// starting a second save. It is public, so other code can read or set it.
    /// </summary>
    public static bool IsSaving = false;

    // Initialwerte (werden in den Settings überschrieben)
    private static int autoSaveTimerMinutes = 5;
    /// <summary>
    /// Tracks whether autoSaveTimer is live; InternalCheckImmediatelyValues compares it with the
    /// setting to decide whether to create or dispose the timer.
    /// </summary>
    private static bool autoSaveEnabled = false;
    /// <summary>
    /// Empty until Start fills it; the delete and recovery paths treat a blank or missing folder as
    /// nothing to do.
    /// </summary>
    private static string selectAutoSaveFolder = string.Empty;
    /// <summary>
    /// Tick count of the most recent save attempt. Starting at zero, the first check only skips a
    /// save when the last change ticks are negative.
    /// </summary>
    private static long lastAutoSaveTicks = 0;

    public static void Start()
    {
        // The default is the data folder plus a fixed subfolder name and a separator; a non-blank
        // AutoSaveFolder setting replaces it. The folder must be set before InternalOfferRecovery
        // reads it below.
        selectAutoSaveFolder = AppStartup.GetDataFolder() + EncodedStringTable.LookupString(-2032483534) + FileSystemHelper.GetSeparator();
        if (!string.IsNullOrWhiteSpace(SceneState.GetSettings().AutoSaveFolder))
        {
            selectAutoSaveFolder = SceneState.GetSettings().AutoSaveFolder;
        }

        if (SceneState.GetSettings().AutoSave)
        {
            autoSaveTimerMinutes = SceneState.GetSettings().AutoSaveEveryMinutes;

            // The first tick fires one full interval after startup, not at once; an interval of 5
            // gives saves at 5, 10 and 15 minutes.
            autoSaveTimer = new Timer(InternalExecuteAutoSave, null, TimeSpan.FromMinutes(autoSaveTimerMinutes), TimeSpan.FromMinutes(autoSaveTimerMinutes));

            autoSaveEnabled = true;
        }

        InternalOfferRecovery();

        MessageHub hub = MessageBus.GetInstance();
        // Each model load re-reads the settings, so changes to the folder, the on/off switch and
        // the interval apply without a restart.
        hub.Subscribe<ModelLoadedMessage>(InternalCheckImmediatelyValues, default(Guid));
    }

    private static void InternalOfferRecovery()
    {
        if (!Directory.Exists(selectAutoSaveFolder))
        {
            return;
        }
        var folderInfo = new DirectoryInfo(selectAutoSaveFolder);
        var files = folderInfo.GetFiles();
        if (files.Length == 0)
        {
            return;
        }
        // Names are tick counts, so a descending name sort puts the newest backup first as long as
        // the counts have the same number of digits.
        files = files.OrderByDescending(o => o.Name).ToArray();

        var latest = files[0];

        // Only the first file is checked; if it is not a project file or its name is not a tick
        // count, no recovery is offered, even when older files would qualify.
        if (!latest.Extension.Equals(ColorPalette.GetProjectExtension()))
        {
            return;
        }
        if (!long.TryParse(Path.GetFileNameWithoutExtension(latest.Name), out var fileDateTicks))
        {
            return;
        }
        var lastBackUpDate = Clock.FromTicks(fileDateTicks);

        var sComp = "";
        sComp = LocalizedStrings.LocalizedText1922() + Environment.NewLine + Environment.NewLine;
        sComp = sComp + LocalizedStrings.LocalizedText2032523535() + ": " + lastBackUpDate.ToShortTimeString() + " " + lastBackUpDate.ToShortDateString() + Environment.NewLine;
        sComp = sComp + latest.FullName + Environment.NewLine;

        // A "no" answer discards the backups, so the question is not asked again at the next
        // start.
        if (AppStartup.GetErrorLogger().AskUserAQuestion(sComp, LocalizedStrings.LocalizedText1912()) == false)
        {
            InternalDeleteBackUpDiretoryIfExisting();
            return;
        }

        var projFile = latest.FullName;
        var showUi = false;
        var showProc = false;
        var keepOpened = true;
        var waitUntillCompleted = false;
        // The project opens without UI and without waiting; the folder is only cleared in
        // OnRecoveryClosed when the import finishes, so the backup stays until then.
        ConfigLoader.OpenProjectFile(projFile, showUi, showProc, keepOpened, waitUntillCompleted, OnRecoveryClosed);
    }

    private static void OnRecoveryClosed(ImportOperation s)
    {
        InternalDeleteBackUpDiretoryIfExisting();
    }

    private static void InternalCheckImmediatelyValues(ModelLoadedMessage y)
    {
        // Change Autosave
        if (!string.IsNullOrWhiteSpace(SceneState.GetSettings().AutoSaveFolder) && SceneState.GetSettings().AutoSaveFolder != selectAutoSaveFolder && Directory.Exists(SceneState.GetSettings().AutoSaveFolder))
        {
            // A new folder is only taken when it is non-blank, differs from the current one and
            // already exists. The old folder is emptied first, because later deletes only look at
            // the new path.
            InternalDeleteBackUpDiretoryIfExisting();
            selectAutoSaveFolder = SceneState.GetSettings().AutoSaveFolder;
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032483583) + selectAutoSaveFolder);
        }

        if (SceneState.GetSettings().AutoSave != autoSaveEnabled)
        {
            // Turning autosave off disposes the timer and returns, which skips the interval check
            // below.
            if (autoSaveEnabled)
            {
                // Löschen
                autoSaveTimer.Dispose();
                autoSaveEnabled = false;
                DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032483481));
                return;
            }

            autoSaveTimerMinutes = SceneState.GetSettings().AutoSaveEveryMinutes;
            // A zero due time makes the first save run at once when autosave is switched on here,
            // unlike Start, which waits one interval.
            autoSaveTimer = new Timer(InternalExecuteAutoSave, null, TimeSpan.Zero, TimeSpan.FromMinutes(autoSaveTimerMinutes));
            autoSaveEnabled = true;
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032483512) + autoSaveTimerMinutes.ToString() + EncodedStringTable.LookupString(-2032483503) + selectAutoSaveFolder);
            return;
        }

        // Wenn geändert, anpassen
        if (autoSaveEnabled && SceneState.GetSettings().AutoSaveEveryMinutes != autoSaveTimerMinutes)
        {
            autoSaveTimerMinutes = SceneState.GetSettings().AutoSaveEveryMinutes;
            // Change with a zero due time also triggers an immediate save and then repeats at the
            // new interval.
            autoSaveTimer.Change(TimeSpan.Zero, TimeSpan.FromMinutes(autoSaveTimerMinutes));

            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032483419) + autoSaveTimerMinutes.ToString() + EncodedStringTable.LookupString(-2032483503) + selectAutoSaveFolder);
        }
    }

    public static void Cleanup()
    {
        InternalDeleteBackUpDiretoryIfExisting();
    }

    private static void InternalDeleteBackUpDiretoryIfExisting()
    {
        if (string.IsNullOrWhiteSpace(selectAutoSaveFolder))
        {
            return;
        }
        // Every exception from clearing the folder is swallowed, so a locked file leaves the
        // folder as it is and nothing reaches the caller.
        try
        {
            if (!Directory.Exists(selectAutoSaveFolder))
            {
                return;
            }

            var ToDelete = selectAutoSaveFolder;
            FileSystemHelper.ClearDirectory(ToDelete);
        }
        catch (Exception)
        {
        }
    }

    private static void InternalExecuteAutoSave(object state)
    {
        // Timer callbacks run on pool threads and can overlap when a save takes longer than the
        // interval; this check drops the newer tick.
        if (IsSaving)
        {
            return;
        }

        try
        {
            bool tst = true;
            IsSaving = tst;
            var file = selectAutoSaveFolder;

            OrderedExecuteAutoSave(file);
            bool endTst = false;
            IsSaving = endTst;
        }
        catch (Exception)
        {
            return;
        }
        finally
        {
            // The finally block resets the flag even when the save throws; the catch discards the
            // exception so the timer keeps running.
            IsSaving = false;
        }
    }

    private static void OrderedExecuteAutoSave(string selectedPath)
    {
        // Skips the save when the undo history's last change is older than the previous save,
        // meaning nothing has changed since then.
        if (SceneState.undoHistory.LastChangeTicks < lastAutoSaveTicks)
        {
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032483441));
            return;
        }

        var savedTime = Clock.GetTicks();
        // The stamp is stored before the file is written, so it also advances when no objects
        // exist and no file is written below.
        lastAutoSaveTicks = savedTime; // Merken, bevor Datum überschrieben wird

        var filePath = selectedPath;
        if (!filePath.EndsWith(FileSystemHelper.GetSeparator()))
        {
            filePath += FileSystemHelper.GetSeparator();
        }

        // For example, folder "backups" and tick count 638000000000000000 give "backups", a
        // separator, "638000000000000000" and the project extension.
        filePath = filePath + lastAutoSaveTicks.ToString() + ColorPalette.GetProjectExtension();

        // Old backups are removed before the new one is written, which keeps a single file in the
        // folder; the folder is recreated if it is missing.
        InternalDeleteBackUpDiretoryIfExisting();
        if (!Directory.Exists(selectedPath))
        {
            Directory.CreateDirectory(selectedPath);
        }

        var mwaw = new ProjectFile(null, null, filePath, false);

        // Writing only starts when at least one object would be exported; otherwise the folder is
        // left empty.
        if (ExportTask.GetObjects(false).Count > 0)
        {
            // Im Hintergrund speichern lassen, pfad RevertAll schon gesetzt
            mwaw.Start2(true);
        }
    }
}
