/*
 * Runs a batch job over 3D part files from a panel: each file is imported, can be auto-oriented,
 * given supports and scaled to fit the build area, captured as JPEG snapshots, and sliced into an
 * output folder. When the all-machines box is checked, it instead downloads the machine list for
 * every WhiteLabel value, then each machine in turn, and runs one sample file through every print
 * profile of that machine. The work is started by the save callback and runs on a background Task.
 * The task polls shared flags (isLoadingMachines, cancelRequested, isRunning) and marshals all
 * control updates through SelectionHelper.InvokeOnUiThread.
 */
using System.Linq;

internal sealed partial class ProfilePrintController : PanelBase
{
    private readonly ConfigurationSession session;

    private bool isStarted;

    /// <summary>
    /// Set by the close callback while a run is active, and checked by the background task before
    /// each file or machine. StartRun clears it, so a close request only stops the run in progress.
    /// </summary>
    private bool cancelRequested;

    /// <summary>
    /// True from StartRun until the task's continuation runs. While it is true, closing the panel
    /// is refused and becomes a cancel request.
    /// </summary>
    private bool isRunning;

    /// <summary>
    /// Set by StartRun to a subfolder of the output folder. It is emptied and recreated at each
    /// start and collects one colour-coded snapshot per processed file.
    /// </summary>
    private string screenshotFolder;

    /// <summary>
    /// Handshake between the background loop and the asynchronous list download. The loop sets it,
    /// then sleeps until OnMachineListLoaded clears it on either outcome.
    /// </summary>
    private bool isLoadingMachines;

    /// <summary>
    /// Sum of the sizes of all machine lists loaded since the last reset. It is reset to zero only
    /// at the start of an all-machines run, so loads from the button add to it.
    /// </summary>
    private int machineCount;

    /// <summary>
    /// Number of machines finished in the current all-machines run. ProcessFile also reads it to
    /// decide, in preview mode, when to import the sample file and when to clear the scene.
    /// </summary>
    private int processedCount;

    /// <summary>
    /// Machine lists keyed by the value ColorPalette.GetDownloadFolder() returns when a list
    /// arrives. A later load under the same key replaces the earlier list rather than merging with
    /// it.
    /// </summary>
    private global::System.Collections.Generic.Dictionary<global::FCore.WhiteLabel, global::System.Collections.Generic.List<global::FCore.pelleria.FMachineListDto>> machinesByLabel = new global::System.Collections.Generic.Dictionary<global::FCore.WhiteLabel, global::System.Collections.Generic.List<global::FCore.pelleria.FMachineListDto>>();

    private LabelControl titleLabel = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText0162(), null);

    private IFrameSettings inputFrame = AppStartup.notifier.CreateFrame(null);

    private IOptionItem inputFolderOption = AppStartup.notifier.CreateTextOption(EncodedStringTable.LookupString(-2032623023), string.Empty);

    private IOptionItem outputFolderOption = AppStartup.notifier.CreateTextOption(EncodedStringTable.LookupString(-2032622941), string.Empty);

    private Button2 browseInputButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText2652(), null);

    private Button2 browseOutputButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText2652(), null);

    private IFrameSettings outputFrame = AppStartup.notifier.CreateFrame(null);

    private IFrameSettings optionsFrame = AppStartup.notifier.CreateFrame(null);

    /// <summary>
    /// Chooses the run mode in StartRun: checked processes every downloaded machine with the sample
    /// file, unchecked processes every file in the input folder.
    /// </summary>
    private CheckBoxInput allMachinesCheckBox = AppStartup.notifier.CreateCheckBox(EncodedStringTable.LookupString(-2032622962), EncodedStringTable.LookupString(-2032622945), false, string.Empty);

    private IOptionItem fileSummaryOption = AppStartup.notifier.CreateTextOption(EncodedStringTable.LookupString(-2032622852), string.Empty);

    private IOptionItem machineListOption = AppStartup.notifier.CreateTextOption(EncodedStringTable.LookupString(-2032622899), string.Empty);

    private IOptionItem logOption = AppStartup.notifier.CreateTextOption(EncodedStringTable.LookupString(-2032622887), string.Empty);

    private Button2 loadMachinesButton = AppStartup.notifier.CreateButton(null, EncodedStringTable.LookupString(-2032623315), null);

    private ProgressBar progressBar = AppStartup.notifier.CreateProgressBar();

    private ProgressBar overallProgressBar = AppStartup.notifier.CreateProgressBar();

    /// <summary>
    /// When unchecked, ProcessFile skips orientation, supports and fitting, but still imports,
    /// captures and slices.
    /// </summary>
    private CheckBoxInput processPartsCheckBox = AppStartup.notifier.CreateCheckBox(EncodedStringTable.LookupString(-2032463674), EncodedStringTable.LookupString(-2032623307), false, string.Empty);

    public ProfilePrintController(ConfigurationSession configurationSession, IPrintMachine machine)
        : base(machine, EncodedStringTable.LookupString(-2032651073), true, true, false)
    {
        // Layout is built before any handler is attached or title is set, because those calls act
        // on the controls created by the field initializers.
        InitializeLayout();
        // Both folder options default to a named subfolder of the desktop until a browse dialog
        // replaces them.
        inputFolderOption.SetTitle(global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Desktop) + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032623249));
        outputFolderOption.SetTitle(global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Desktop) + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032623262));
        // The output folder only needs its title updated, so it uses an inline handler. Choosing
        // an input folder also refreshes the file summary.
        browseOutputButton.AddClickHandler(delegate (object sender, global::System.EventArgs e)
        {
            using (ConfigurationSession dialog = AppStartup.dialogFactory.CreateFolderDialog())
            {
                if (dialog.ShowDialog())
                {
                    outputFolderOption.SetTitle(dialog.GetSelectedPath());
                }
            }
        });
        browseInputButton.AddClickHandler(OnBrowseInputClick);
        loadMachinesButton.AddClickHandler(OnLoadMachinesClick);
        session = configurationSession;
        statusLabel.SetTitle(string.Empty);
        // The machine's save action starts the batch instead of saving.
        machine.SetCanSave(StartRun);
        // A close during a run is refused once and turned into a cancel request. The task stops
        // before the next file or machine, and after isRunning is cleared, the next close is
        // allowed.
        machine.SetCanClose(delegate
        {
            if (isRunning)
            {
                cancelRequested = true;
                return false;
            }
            return true;
        });
    }

    private void OnBrowseInputClick(object sender, global::System.EventArgs e)
    {
        using (ConfigurationSession dialog = AppStartup.dialogFactory.CreateFolderDialog())
        {
            if (dialog.ShowDialog())
            {
                inputFolderOption.SetTitle(dialog.GetSelectedPath());
                // The summary is rebuilt each time a folder is picked, so it always describes the
                // folder most recently chosen.
                SummarizeInputFiles();
            }
        }
    }

    /// <summary>
    /// Counts the files in the input folder by extension and writes one line per extension into the
    /// summary option. It shows an error and leaves the summary unchanged when the folder does not
    /// exist.
    /// </summary>
    private void SummarizeInputFiles()
    {
        global::System.Collections.Generic.Dictionary<string, int> counts = default(global::System.Collections.Generic.Dictionary<string, int>);
        if (!global::System.IO.Directory.Exists(inputFolderOption.GetTitle()))
        {
            AppStartup.GetErrorLogger().ShowError(EncodedStringTable.LookupString(-2032623124));
            return;
        }
        string[] files = global::System.IO.Directory.GetFiles(inputFolderOption.GetTitle());
        global::System.Collections.Generic.Dictionary<string, int> newCounts = new global::System.Collections.Generic.Dictionary<string, int>();
        counts = newCounts;
        string[] array = files;
        // Files for which FileSystemHelper.GetLowerExtension returns the same string share one
        // entry. For example, three such files give one entry with the value 3.
        foreach (string file in array)
        {
            string extension = FileSystemHelper.GetLowerExtension(file);
            if (counts.ContainsKey(extension))
            {
                counts[extension]++;
            }
            else
            {
                counts.Add(extension, 1);
            }
        }
        // The summary is cleared first and then extended one line at a time. Each line is built
        // from the current title, a fixed prefix, the extension, a separator, the count and a
        // newline.
        fileSummaryOption.SetTitle(string.Empty);
        foreach (global::System.Collections.Generic.KeyValuePair<string, int> entry in counts)
        {
            IOptionItem option = fileSummaryOption;
            IOptionItem target = option;
            string[] parts = new string[6];
            parts[0] = option.GetTitle();
            parts[1] = EncodedStringTable.LookupString(-2032509585);
            parts[2] = entry.Key;
            parts[3] = EncodedStringTable.LookupString(-2032623117);
            string[] text = parts;
            int index = 4;
            int count = entry.Value;
            text[index] = count.ToString();
            parts[5] = global::System.Environment.NewLine;
            target.SetTitle(string.Concat(parts));
        }
    }

    private void OnLoadMachinesClick(object sender, global::System.EventArgs e)
    {
        LoadMachineList();
    }

    private void LoadMachineList()
    {
        SettingsManager manager = new SettingsManager();
        // The limit of 9999 is passed to DownloadMachineList together with a progress callback and
        // a completion callback. Both callbacks arrive asynchronously and post their work to the
        // UI thread.
        int machineLimit = 9999;
        LogCallback progress = new LogCallback(OnMachineListProgress);
        MessageCallback completed = new MessageCallback(OnMachineListLoaded);
        manager.DownloadMachineList(machineLimit, progress, completed, true);
    }

    /// <summary>
    /// Runs when a list download ends. On failure it shows the message, if any, and clears
    /// isLoadingMachines without storing a list, so that label has no entry in machinesByLabel.
    /// </summary>
    private void OnMachineListLoaded(bool failed, object data, string message)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            statusLabel.SetTitle(string.Empty);
            progressBar.SetValue(0);
            if (failed)
            {
                isLoadingMachines = false;
                if (!string.IsNullOrEmpty(message))
                {
                    AppStartup.GetErrorLogger().ShowError(LocalizedStrings.MachineListErrorText() + global::System.Environment.NewLine + global::System.Environment.NewLine + global::System.Environment.NewLine + message.Replace(EncodedStringTable.LookupString(-2032500960), string.Empty));
                }
            }
            else
            {
                // On success the data is cast to the machine list type and sorted by name. Its
                // size is added to machineCount, and every name is listed one per line in the
                // machine list option.
                global::System.Collections.Generic.List<global::FCore.pelleria.FMachineListDto> loaded = (global::System.Collections.Generic.List<global::FCore.pelleria.FMachineListDto>)data;
                global::System.Collections.Generic.List<global::FCore.pelleria.FMachineListDto> machines = loaded.OrderBy(machine => machine.Name).ToList();
                machineCount += machines.Count;
                machineListOption.SetTitle(string.Empty);
                foreach (global::FCore.pelleria.FMachineListDto machine in machines)
                {
                    IOptionItem option = machineListOption;
                    option.SetTitle(option.GetTitle() + machine.Name + global::System.Environment.NewLine);
                }
                machinesByLabel[ColorPalette.GetDownloadFolder()] = machines;
                // This must happen after the list is stored, because the background loop resumes
                // as soon as the flag drops.
                isLoadingMachines = false;
            }
        });
    }

    private void OnMachineListProgress(string text, int current, int total, string detail)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            statusLabel.SetTitle(text);
            // MathUtil.Percentage turns the current and total counts into the bar value.
            progressBar.SetValue(MathUtil.Percentage(current, total));
        });
    }

    private void ResetProgress()
    {
        SelectionHelper.InvokeOnUiThread(ClearProgress);
    }

    private void OnJobFinished(bool failed, string message)
    {
        SelectionHelper.InvokeOnUiThread(OnJobFinishedUi);
    }

    private void OnJobProgress(string text, int current, int total, string detail)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            progressBar.SetValue(MathUtil.Percentage(current, total));
            // Besides the bar, the status shows the job text followed by the current and total
            // step counts, joined by fixed separator strings.
            statusLabel.SetTitle(text + EncodedStringTable.LookupString(-2032509593) + current.ToString() + EncodedStringTable.LookupString(-2032513870) + total.ToString() + EncodedStringTable.LookupString(-2032509569));
        });
    }

    private void UpdateOverallProgress(int current, int total)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            // The overall bar counts machines, so its maximum is set to the total on every call
            // instead of using a percentage.
            overallProgressBar.SetMaximum(total);
            overallProgressBar.SetValue(current);
            statusLabel.SetTitle(string.Format(EncodedStringTable.LookupString(-2032623092), current, total));
        });
    }

    private void AppendLog(string line)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            IOptionItem option = logOption;
            option.SetTitle(option.GetTitle() + line + global::System.Environment.NewLine);
        });
    }

    /// <summary>
    /// Rewrites the final log line in place so a repeatedly updated value stays on one line. The
    /// log must hold at least two lines: with one line, LastIndexOf returns -1 and Remove throws.
    /// </summary>
    private void ReplaceLastLogLine(string line)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            // The trailing newline is cut off first so the search finds the newline before the
            // last line. For "A\nB\n" (with "\n" as NewLine), the cut text is "A\nB" and the index
            // is 1. Remove(1) leaves "A", and "\nC\n" is then appended.
            int index = logOption.GetTitle().Substring(0, logOption.GetTitle().Length - global::System.Environment.NewLine.Length).LastIndexOf(global::System.Environment.NewLine);
            logOption.SetTitle(logOption.GetTitle().Remove(index));
            IOptionItem option = logOption;
            option.SetTitle(option.GetTitle() + global::System.Environment.NewLine + line + global::System.Environment.NewLine);
        });
    }

    private void ClearLog()
    {
        SelectionHelper.InvokeOnUiThread(ClearLogUi);
    }

    private bool ImportFile(string file)
    {
        // Loads the file into the scene, where it becomes the last entry of SceneState.stlObjects
        // that ProcessFile then reads. The method always returns true.
        ConfigLoader.Load(file, false, true, false, false, null);
        SelectionHelper.InvokeOnUiThread(delegate
        {
            AppendLog(EncodedStringTable.LookupString(-2032623102) + global::System.IO.Path.GetFileName(file));
        });
        return true;
    }

    /// <summary>
    /// Prepares the snapshot folder, takes a snapshot of the input file list, and starts the batch
    /// on a Task. It returns false without waiting for the work to finish.
    /// </summary>
    private bool StartRun()
    {
        // Auto-scaling on import is switched on for the whole run, and the setting stays on
        // afterward.
        SceneState.GetSettings().AutoScaleOnImport = true;
        string folder = outputFolderOption.GetTitle() + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032623166);
        screenshotFolder = folder;
        if (global::System.IO.Directory.Exists(screenshotFolder))
        {
            // Existing snapshots are deleted recursively, so each run starts with an empty
            // snapshot folder.
            global::System.IO.Directory.Delete(screenshotFolder, true);
        }
        global::System.IO.Directory.CreateDirectory(screenshotFolder);
        // The file list is read here on the calling thread, so files added to the folder during
        // the run are not processed.
        global::System.Collections.Generic.List<string> files = global::System.IO.Directory.GetFiles(inputFolderOption.GetTitle()).ToList();
        isRunning = true;
        cancelRequested = false;
        // The continuation runs whether the body finished, returned on cancel or threw, so
        // isRunning is always cleared and the panel can close again.
        global::System.Threading.Tasks.Task.Run(delegate
        {
            global::FCore.WhiteLabel value = default(global::FCore.WhiteLabel);
            if (allMachinesCheckBox.IsChecked())
            {
                // An all-machines run has two phases. The first loads a fresh list for every
                // WhiteLabel value, one after another. The second processes the stored machines
                // label by label, so the machine count is known before any work starts.
                machinesByLabel.Clear();
                machineCount = 0;
                global::System.Array values = global::System.Enum.GetValues(typeof(global::FCore.WhiteLabel));
                foreach (global::FCore.WhiteLabel item in values)
                {
                    value = item;
                    // Each label's profile is applied before its list is requested, and the loop
                    // sleeps in 100 ms steps until the callback clears isLoadingMachines. This
                    // keeps only one download in flight at a time.
                    MachineProfiles.ApplyProfile(value);
                    AppendLog(EncodedStringTable.LookupString(-2032622994) + value);
                    isLoadingMachines = true;
                    LoadMachineList();
                    while (isLoadingMachines)
                    {
                        global::System.Threading.Thread.Sleep(100);
                    }
                }
                processedCount = 0;
                UpdateOverallProgress(0, machineCount);
                global::System.Array labels = global::System.Enum.GetValues(typeof(global::FCore.WhiteLabel));
                foreach (global::FCore.WhiteLabel label in labels)
                {
                    // Labels whose list download failed have no entry and are skipped.
                    if (!machinesByLabel.ContainsKey(label))
                    {
                        continue;
                    }
                    // Each label's profile is applied again before its machines run, because the
                    // first phase left the last label applied.
                    MachineProfiles.ApplyProfile(label);
                    foreach (global::FCore.pelleria.FMachineListDto machine in machinesByLabel[label])
                    {
                        // Cancelling returns from the whole task at the next machine boundary. The
                        // machine in progress still runs through all of its profiles.
                        if (cancelRequested)
                        {
                            return;
                        }
                        ProcessMachine(machine);
                        processedCount++;
                        UpdateOverallProgress(processedCount, machineCount);
                    }
                }
            }
            else
            {
                // In file mode each input file is processed once with preview off. A cancel
                // request stops the loop before the next file starts.
                foreach (string file in files)
                {
                    if (cancelRequested)
                    {
                        break;
                    }
                    ProcessFile(file, false);
                }
            }
        }).ContinueWith(delegate { isRunning = false; });
        return false;
    }

    /// <summary>
    /// Nothing happens on show or close. Cancellation goes through the close callback set in the
    /// constructor.
    /// </summary>
    protected override void OnPanelShown(object sender, global::System.EventArgs e)
    {
    }

    protected override void OnPanelClosed(object sender, global::System.EventArgs e)
    {
    }

    private void SetPrimaryButtonActive(bool active)
    {
        primaryButton.SetActive(active);
    }

    /// <summary>
    /// Runs the full pipeline for one file against the currently selected machine and print
    /// profile, on the background thread. Scene and viewport work is posted to the UI thread. In
    /// preview mode output is grouped per machine and profile and the sample file is reused.
    /// Otherwise each file gets its own folder, and a project file is saved when the snapshot
    /// colour flags a problem.
    /// </summary>
    private void ProcessFile(string file, bool isPreview)
    {
        // The body runs at most once. The DarkRed check at the end ends it early.
        for (int i = 0; i < 1; i++)
        {
            global::FCore.objects.ObjectGroup part;
            DebugDraw.FlushAll();
            // The position of the selected profile within the machine's profile list is only used
            // for the log line.
            int profileIndex = SceneState.GetMachine().printprofiles.IndexOf(SceneState.GetPrintProfile());
            int profileCount = SceneState.GetMachine().printprofiles.Count;
            string outputPath = outputFolderOption.GetTitle() + FileSystemHelper.GetSeparator() + global::System.IO.Path.GetFileName(file) + EncodedStringTable.LookupString(-2032623569);
            if (isPreview)
            {
                // Preview output goes to output, then download folder, then safe machine name,
                // then safe profile name. This keeps the results of each machine and profile
                // apart.
                outputPath = outputFolderOption.GetTitle() + FileSystemHelper.GetSeparator() + ColorPalette.GetDownloadFolder() + FileSystemHelper.GetSeparator() + FileSystemHelper.ToSafeFileName(SceneState.GetMachine().Name) + FileSystemHelper.GetSeparator() + FileSystemHelper.ToSafeFileName(SceneState.GetPrintProfile().PName);
            }
            // Any earlier output at this path is deleted recursively before the folder and its
            // slice subfolder are recreated.
            if (global::System.IO.Directory.Exists(outputPath))
            {
                global::System.IO.Directory.Delete(outputPath, true);
            }
            global::System.IO.Directory.CreateDirectory(outputPath);
            string slicePath = outputPath + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032623555);
            global::System.IO.Directory.CreateDirectory(slicePath);
            // The log is cleared for each file and gets three header lines. This also satisfies
            // the two-line minimum that ReplaceLastLogLine needs during the wait below.
            ClearLog();
            AppendLog(EncodedStringTable.LookupString(-2032434487) + SceneState.GetMachine().Name);
            AppendLog(EncodedStringTable.LookupString(-2032623601) + profileIndex + EncodedStringTable.LookupString(-2032513870) + profileCount + EncodedStringTable.LookupString(-2032513939) + SceneState.GetPrintProfile().PName);
            AppendLog(EncodedStringTable.LookupString(-2032623596) + global::System.IO.Path.GetFileName(file));
            // Processing is skipped for file paths containing either of two marker strings, or for
            // any file when the parts box is unchecked.
            bool skipProcessing = file.Contains(EncodedStringTable.LookupString(-2032515928)) || file.Contains(EncodedStringTable.LookupString(-2032623512));
            if (!processPartsCheckBox.IsChecked())
            {
                skipProcessing = true;
            }
            // Without an import, the part is whatever object was loaded last, so later preview
            // calls reuse the earlier import.
            part = SceneState.stlObjects.LastOrDefault();
            // Files are always imported outside preview mode. In preview mode they are imported
            // only while processedCount is 0, that is, while the first machine of the run is in
            // progress.
            if (!isPreview || (isPreview && processedCount == 0))
            {
                ImportFile(file);
                AppendLog(EncodedStringTable.LookupString(-2032623496));
                part = SceneState.stlObjects.Last();
                global::System.Diagnostics.Stopwatch stopwatch = new global::System.Diagnostics.Stopwatch();
                stopwatch.Start();
                AppendLog(EncodedStringTable.LookupString(-2032623454) + stopwatch.ElapsedMilliseconds);
                // The part is polled every 500 ms until it is neither transforming nor busy, and
                // the elapsed milliseconds replace the last log line each time. Orientation and
                // support steps must not start on a part that is still loading.
                while (part.GetIsTransforming() || part.GetIsBusy())
                {
                    ReplaceLastLogLine(EncodedStringTable.LookupString(-2032623454) + stopwatch.ElapsedMilliseconds);
                    global::System.Threading.Thread.Sleep(500);
                }
                stopwatch.Stop();
                AppendLog(EncodedStringTable.LookupString(-2032623484) + stopwatch.ElapsedMilliseconds + EncodedStringTable.LookupString(-2032502315));
            }
            if (!skipProcessing)
            {
                AppendLog(EncodedStringTable.LookupString(-2032623415));
                ResetProgress();
                // Fixed auto-orientation settings: 8 calculations, a 30 degree critical build
                // angle, no lift above the platform, and surface optimization. They apply only to
                // this part.
                AutoOrientationSettings orientation = new AutoOrientationSettings();
                orientation.AmountOfCalculations = 8;
                orientation.CriticalBuildAngle = 30f;
                orientation.MoveToHeightAbovePlatform = 0f;
                orientation.OptimizeOrientationFor = global::FCore.pelleria.AutoOrientateOptimization.Surface;
                orientation.selectedParts.Add(part);
                // Each job is installed as the active workspace before it is started, and its
                // progress and finish callbacks drive the progress bar and status label.
                SceneState.SetActiveWorkspace(new AutoOrientationJob(new LogCallback(OnJobProgress), new ExportContext2(OnJobFinished), SceneState.GetMachine(), orientation));
                SceneState.GetActiveWorkspace().Start2(true);
                AppendLog(EncodedStringTable.LookupString(-2032574679));
                AppendLog(EncodedStringTable.LookupString(-2032574711));
                // Supports are generated for the single part with the scene's current support
                // profile.
                SceneState.SetActiveWorkspace(new SupportGenerator(new LogCallback(OnJobProgress), new ExportContext2(OnJobFinished), new global::System.Collections.Generic.List<global::FCore.objects.ObjectGroup>
                {
                    part
                }, SceneState.GetSupportProfile()));
                ((SupportGenerator)SceneState.GetActiveWorkspace()).StartImmediate(true, true, true);
                AppendLog(EncodedStringTable.LookupString(-2032574701));
                AppendLog(EncodedStringTable.LookupString(-2032574597));
                part.ResetDisplay();
                // The part's secondary bounds are compared with the machine's build bounds in X
                // and Y only, so height never triggers scaling.
                BoundingBox2 partBounds = part.GetSecondaryBounds();
                BoundingBox2 buildBounds = SceneState.GetMachine().GetBuildBounds();
                if (partBounds.GetMax().X > buildBounds.GetMax().X || partBounds.GetMax().Y > buildBounds.GetMax().Y || partBounds.GetMin().X < buildBounds.GetMin().X || partBounds.GetMin().Y < buildBounds.GetMin().Y)
                {
                    // The ratios use both the max and the min edges. For build X from -100 to 100
                    // with part X from -50 to 150, they are 100/150 ≈ 0.667 and 100/50 = 2. The
                    // smaller value, 0.667, brings the far edge inside, and the smallest over X
                    // and Y scales all three axes equally.
                    float scaleX = global::System.Math.Min(global::System.Math.Abs(buildBounds.GetMax().X / partBounds.GetMax().X), global::System.Math.Abs(buildBounds.GetMin().X / partBounds.GetMin().X));
                    float scaleY = global::System.Math.Min(global::System.Math.Abs(buildBounds.GetMax().Y / partBounds.GetMax().Y), global::System.Math.Abs(buildBounds.GetMin().Y / partBounds.GetMin().Y));
                    float scale = global::System.Math.Min(scaleX, scaleY);
                    part.BeginTransform(0u);
                    // The pivot is the origin the ratios are taken from, so the scaled part lies
                    // inside the area even when it sat off to one side; at Z 0, points on the
                    // platform plane stay on it.
                    part.ScaleAround(scale, scale, scale, new Vector33(0f, 0f, 0f));
                    part.ResetDisplay();
                    part.EndTransform(0u);
                }
            }
            // The two rendered snapshots, which differ only in their third argument, and a capture
            // of the current view are made on the UI thread. Each is saved as a JPEG in the part's
            // output folder.
            SelectionHelper.InvokeOnUiThread(delegate
            {
                global::SkiaSharp.SKBitmap snapshotOn = AppHost.viewport.RenderSnapshot(1024, 768, true, global::SkiaSharp.SKColors.Bisque, true, part);
                global::SkiaSharp.SKBitmap snapshotOff = AppHost.viewport.RenderSnapshot(1024, 768, false, global::SkiaSharp.SKColors.Bisque, true, part);
                global::SkiaSharp.SKBitmap screenshot = AppHost.viewport.CaptureView();
                DrawingHelpers.SaveAsJpeg(screenshot, outputPath + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032643367));
                DrawingHelpers.SaveAsJpeg(snapshotOff, outputPath + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032468572));
                DrawingHelpers.SaveAsJpeg(snapshotOn, outputPath + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032622989));
            });
            AppendLog(EncodedStringTable.LookupString(-2032574556));
            // Slicing writes into the slice subfolder for the current machine and profile. The
            // completion callback only resets the progress display.
            SliceSession slice = new SliceSession(slicePath, new LogCallback(OnJobProgress), new MessageCallback(delegate (bool failed, object result, string message)
            {
                SelectionHelper.InvokeOnUiThread(OnSliceFinished);
            }), SceneState.GetMachine(), SceneState.GetPrintProfile());
            SceneState.SetActiveWorkspace(slice);
            slice.Start2(true);
            AppendLog(EncodedStringTable.LookupString(-2032574541));
            int warningCount = 0;
            double warningPercent = 0.0;
            int errorCount = 0;
            double errorPercent = 0.0;
            // The snapshot colour sums up the warning and error shares. It stays LightCyan unless
            // warnings exceed 5 percent (Orange) or errors exceed 5 percent (DarkRed), and errors
            // win because they are checked last.
            global::SkiaSharp.SKColor color = global::SkiaSharp.SKColors.LightCyan;
            if (warningPercent > 5.0)
            {
                color = global::SkiaSharp.SKColors.Orange;
            }
            if (errorPercent > 5.0)
            {
                color = global::SkiaSharp.SKColors.DarkRed;
            }
            // The snapshot file name joins the input file name, the safe machine name, and the
            // warning and error percentages and counts. The run summary can then be read from the
            // folder listing.
            DrawingHelpers.SaveAsJpeg(AppHost.viewport.RenderSnapshot(1024, 768, false, color, true, part), screenshotFolder + FileSystemHelper.GetSeparator() + global::System.IO.Path.GetFileName(file) + EncodedStringTable.LookupString(-2032505036) + FileSystemHelper.ToSafeFileName(SceneState.GetMachine().Name) + EncodedStringTable.LookupString(-2032505036) + warningPercent.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032574566) + warningCount + EncodedStringTable.LookupString(-2032505036) + errorPercent.ToString(EncodedStringTable.LookupString(-2032500854)) + EncodedStringTable.LookupString(-2032574566) + errorCount + EncodedStringTable.LookupString(-2032513189));
            // A project file is saved only for a flagged result outside preview mode.
            if (color != global::SkiaSharp.SKColors.LightCyan && !isPreview)
            {
                new ProjectFile(null, null, outputPath + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032574573), false).Start2(true);
            }
            // Clean-up runs on the UI thread: it drops the active workspace, undo history and
            // memory, publishes refresh flags and resets progress.
            SelectionHelper.InvokeOnUiThread(delegate
            {
                SceneState.SetActiveWorkspace(null);
                // Scene objects are cleared after every non-preview file. In preview mode they are
                // cleared only when processedCount equals machineCount, and otherwise stay for the
                // next profile to reuse.
                if (!isPreview || (isPreview && processedCount == machineCount))
                {
                    part.RefreshRenderer();
                    SceneState.stlObjects.Clear();
                }
                SceneState.undoHistory.Clear();
                global::System.GC.Collect();
                MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, true, false, true));
                ResetProgress();
            });
            if (color == global::SkiaSharp.SKColors.DarkRed)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Downloads the full definition of one listed machine, makes it the only and selected machine,
    /// then runs the sample file in preview mode for each of its print profiles in order.
    /// </summary>
    private void ProcessMachine(global::FCore.pelleria.FMachineListDto machineInfo)
    {
        // The download completes asynchronously. Its callback clears this local flag on the UI
        // thread, and the background thread sleeps in 50 ms steps until it drops.
        bool waiting = true;
        SettingsManager manager = new SettingsManager();
        LogCallback progress = new LogCallback(delegate (string text, int current, int total, string detail)
        {
            SelectionHelper.InvokeOnUiThread(delegate
            {
                progressBar.SetValue(MathUtil.Percentage(current, total));
                statusLabel.SetTitle(text);
            });
        });
        MessageCallback completed = new MessageCallback(delegate (bool failed, object result, string message)
        {
            SelectionHelper.InvokeOnUiThread(delegate
            {
                progressBar.SetValue(0);
                statusLabel.SetTitle(string.Empty);
                // When the download returns no result, the previously selected machine stays
                // active and its profiles are processed instead.
                if (result != null)
                {
                    global::FCore.pelleria.Machine machine = (global::FCore.pelleria.Machine)result;
                    // The machine collection is replaced rather than appended to, so only the
                    // newly downloaded machine is selectable.
                    SceneState.GetSettings().Machines2.Clear();
                    SceneState.GetSettings().Machines2.Add(machine);
                    SceneState.SelectMachine(machine.Id);
                }
                waiting = false;
            });
        });
        manager.DownloadMachine(9999, machineInfo.TypeId, true, progress, completed);
        while (waiting)
        {
            global::System.Threading.Thread.Sleep(50);
        }
        string sampleFile = EncodedStringTable.LookupString(-2032574493);
        // Each profile is selected on the UI thread before the sample file is processed, so
        // ProcessFile sees it through SceneState.GetPrintProfile.
        using (global::System.Collections.Generic.List<global::FCore.pelleria.PrintProfile>.Enumerator enumerator = SceneState.GetMachine().printprofiles.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                global::FCore.pelleria.PrintProfile profile = enumerator.Current;
                SelectionHelper.InvokeOnUiThread(delegate
                {
                    SceneState.SelectPrintProfile(profile.PId);
                });
                ProcessFile(sampleFile, true);
            }
        }
    }

    private void ClearProgress()
    {
        progressBar.SetValue(0);
        statusLabel.SetTitle(string.Empty);
    }

    /// <summary>
    /// The finish callback ignores the failure flag and message and only clears the progress
    /// display.
    /// </summary>
    private void OnJobFinishedUi()
    {
        ResetProgress();
    }

    private void OnSliceFinished()
    {
        ResetProgress();
    }

    private void ClearLogUi()
    {
        logOption.SetTitle(string.Empty);
    }
}
