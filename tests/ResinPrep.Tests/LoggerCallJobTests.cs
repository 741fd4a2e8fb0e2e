using System;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

// Jobs that tell the user something or ask through the error logger's AppHost slots (GetErrorLogger(), Notifier, ...), under the names
// they call it by; in console mode the logger reads its answers from standard input.
[Collection(nameof(PrinterJobTests))]
public class LoggerCallJobTests
{
    public LoggerCallJobTests() => new FileJobTests();

    // Runs the job with the given answer typed on the console; the logger's entries from the job are returned.
    internal static string[] Answered(string answer, Action job)
    {
        var (console, input, previous) = (AppStartup.consoleMode, Console.In, AppStartup.GetErrorLogger());
        var logger = new DefaultErrorLogger();
        AppStartup.consoleMode = true;
        Console.SetIn(new StringReader(answer));
        AppStartup.SetErrorLogger(logger);
        try { job(); return logger.GetEntries().ToArray(); }
        finally { AppStartup.consoleMode = console; Console.SetIn(input); AppStartup.SetErrorLogger(previous); }
    }

    // Runs the job, pressing the given button on each message box it shows (the box is modal: a timer presses it); the boxes' captions are
    // returned, the text of a box that has none.
    internal static string[] AnsweredInBox(System.Windows.Forms.DialogResult answer, Action job)
    {
        var captions = new System.Collections.Generic.List<string>();
        using var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (o, e) =>
        {
            foreach (var box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.GetType().DeclaringType == typeof(System.Windows.Forms.MessageBox) && f.DialogResult == System.Windows.Forms.DialogResult.None).ToList())
            {
                captions.Add(box.Text.Length > 0 ? box.Text : (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
                // On the box's own thread (the print checks' end shows it on the generator's thread when no window is shown).
                box.BeginInvoke((Action)(() => box.DialogResult = answer));
            }
        };
        timer.Start();
        job();
        return captions.ToArray();
    }

    [Fact]
    public void ACubeOpenedByTheWindowsStartArgumentIsListedWithNoMessageBox() => SceneJobTests.InShownWindow(view =>
    {
        string stl = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 4f, 4f, 4f });
        var (console, previous) = (AppStartup.consoleMode, AppStartup.GetErrorLogger());
        AppStartup.consoleMode = false; // with windows
        AppStartup.SetErrorLogger(new DefaultErrorLogger());
        try
        {
            // The import's end notifies no item to select: that is no message for the user.
            Assert.Empty(AnsweredInBox(System.Windows.Forms.DialogResult.OK, () => SliceJobTests.OpenAtStart(stl)));
            Assert.Single(AppSettings.LoadedModels);
        }
        finally { AppStartup.consoleMode = console; AppStartup.SetErrorLogger(previous); File.Delete(stl); }
    });

    [Fact]
    public void AJobFileToSliceOverIsAskedAboutInAMessageBoxNotOnStandardInput()
    {
        var job = PrintJob.CreateForFormat(Path.GetTempFileName(), new FCore.pelleria.Machine { SliceFormatId = FCore.pelleria.SliceFormat.PhotonS }, new FCore.pelleria.PrintProfile(), null, 0, 0f);
        File.WriteAllText(job.Path, "job");
        var (input, previous, typed, console) = (Console.In, AppStartup.GetErrorLogger(), new StringReader("n\n"), AppStartup.consoleMode);
        Console.SetIn(typed);
        AppStartup.consoleMode = false; // with windows
        AppStartup.SetErrorLogger(new DefaultErrorLogger());
        try
        {
            // The slice's output check (PrintSetupPanel.StartSlicing) over an existing job file, with windows: yes in the box replaces it, the typed no stays unread.
            Assert.Equal(new[] { LocalizedStrings.LocalizedText2032484406() }, AnsweredInBox(System.Windows.Forms.DialogResult.Yes, () => Assert.True(job.TryCreateDirectory())));
            Assert.False(File.Exists(job.Path));
            Assert.Equal("n", typed.ReadLine());
        }
        finally { AppStartup.consoleMode = console; Console.SetIn(input); AppStartup.SetErrorLogger(previous); File.Delete(job.Path); }
    }

    [Fact]
    public void OpenWithUnsavedWorkAnsweredYesAsksTheSaveToRefreshAfterwardsInsteadOfOpening() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var (undo, refresh) = (AppSettings.UndoStack, FileWorkflow.RefreshRequested);
        AppSettings.UndoStack = new UndoRedoHistory();
        var step = new SupportBatch(); // something to lose
        step.Add(new SupportBatch());
        AppSettings.UndoStack.Push(step, false);
        try
        {
            string[] logged = Answered("y", () => CommandRegistry.FileCommand2.RaiseChanged());
            // Yes: the window's save runs (with nothing in the window it only warns) and is told to refresh once written.
            Assert.Equal("question: " + ResourceStrings2.moo() + ": " + ResourceStrings2.mot() + " -> True", logged[0]);
            Assert.Equal("warning: " + ResourceStrings2.NothingToSaveMessage(), logged.Last());
            Assert.True(FileWorkflow.RefreshRequested);
        }
        finally { (AppSettings.UndoStack, FileWorkflow.RefreshRequested) = (undo, refresh); }
    });

    [Fact]
    public void StlLinkWithNothingToExportSaysSoAndDropsItsHandOff() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string program = Path.GetTempFileName(), before = AppSettings.GetMachineSetup().StlLinkPath;
        var models = AppSettings.LoadedModels.ToList();
        AppSettings.LoadedModels.Clear();
        AppSettings.GetMachineSetup().StlLinkPath = program;
        try
        {
            string[] logged = Answered(string.Empty, () => CommandRegistry.StlLinkExporter.RaiseChanged());
            Assert.Equal("info: " + ResourceStrings2.mct(), Assert.Single(logged));
            Assert.False(CommandRegistry.StlLinkExporter.ExportPending);
        }
        finally { AppSettings.LoadedModels.AddRange(models); AppSettings.GetMachineSetup().StlLinkPath = before; File.Delete(program); }
    });

    [Fact]
    public void StlExportOfAPartWithADrainHoleAnsweredNoWritesNothing() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string path = Path.Combine(Path.GetTempPath(), "holes_" + Path.GetRandomFileName() + ".stl");
        var box = FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 10f, 20f, 3f }));
        box.SetChildren(new System.Collections.Generic.List<ChildItem> { new FileItem() });
        AppSettings.LoadedModels.Add(box);
        CommandRegistry.StlLink.IsExportPending = true;
        try
        {
            // STL cannot keep the hole: the export asks whether to drop it; no keeps the file unwritten and the hand-off dropped.
            string[] logged = Answered("n", () => FileWorkflow.ExportFile(path, false, false));
            Assert.Equal("question: " + ResourceStrings2.njb() + ": " + ResourceStrings2.lly() + " -> False", Assert.Single(logged));
            Assert.False(File.Exists(path));
            Assert.False(CommandRegistry.StlLink.IsExportPending);
        }
        finally { AppSettings.LoadedModels.Remove(box); File.Delete(path); }
    });

    [Fact]
    public void HollowWithTheTransparentViewBoxTickedShowsTheResultInTransparentView() => WindowJobTests.WithShownWindow((window, form) =>
    {
        WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        int steps = SceneState.undoHistory.GetCount();
        SceneState.cameraMode = CameraModeKind.Default;
        AppHost.FindCommand(nameof(HollowOperation)).RaiseChanged();
        var panel = Assert.IsType<PageCacheSettingsView>(window.GetActiveTool());
        // Mesh reduction (ticked as the panel opens) off, "switch to transparent view" (unticked) on; then the panel's run.
        foreach (var box in PrinterJobTests.Controls((System.Windows.Forms.Control)panel.Owner).OfType<System.Windows.Forms.CheckBox>().ToList())
            box.Checked = !box.Checked;
        panel.TriggerSecondaryAction();
        for (DateTime until = DateTime.Now.AddSeconds(20); SceneState.GetActiveWorkspace() != null && DateTime.Now < until; System.Threading.Thread.Sleep(20))
            System.Windows.Forms.Application.DoEvents();
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        Assert.Equal(CameraModeKind.Transparent, SceneState.cameraMode);
    });

    [Fact]
    public void UdpUploadSwitchedOffForTheMachineOnlySaysSo()
    {
        FCore.pelleria.Machine machine = AppSettings.GetSelectedMachine();
        bool section = machine.SectionUdpUpload;
        machine.SectionUdpUpload = false;
        try
        {
            Assert.Equal("info: " + ResourceStrings2.liz(), Assert.Single(Answered(string.Empty, () => new UdpUploadCommand().RaiseChanged())));
        }
        finally { machine.SectionUdpUpload = section; }
    }

    [Fact]
    public void NestPartsWithAPatternThatIsNoNumberListSaysSoAndMovesNothing() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext a = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), b = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        ToolbarClickJobTests4.ClickToolbar<NestPartsCommand>();
        var panel = Assert.IsType<JobSettingsPanel>(AppHost.GetToolHost().PeekActiveTool());
        ((IToggleItem)typeof(JobSettingsPanel).GetField("textBoxPatterns", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel)).Heading("1,x");
        var apply = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(PrinterJobTests.Controls).OfType<ImageButton>().Single(x => x.Text == ResourceStrings2.mel());
        string[] logged = Answered(string.Empty, () => PrinterJobTests.Click(apply));
        Assert.Equal("info: " + ResourceStrings2.InvalidInput() + ResourceStrings.GetString(1582503551) + "1,x", Assert.Single(logged));
        Assert.Equal(new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f) }, new[] { a.GetPrimaryBox().Min, b.GetPrimaryBox().Min });
    });

    [Fact]
    public void CliImportWhoseLayerHeightAPrintProfileHasSwitchesToThatProfileAndSaysSo() => WindowJobTests.WithShownWindow((window, form) =>
    {
        FCore.pelleria.PrintProfile before = AppSettings.GetPrintProfile(), fine = new FCore.pelleria.PrintProfile { PName = "fine", LayerThickness = 37 };
        AppSettings.GetSelectedMachine().printprofiles.Add(fine);
        // A CLI part sliced at 0.037 mm, which the machine's "fine" profile has and the selected one has not.
        var part = new LayerModel2("part.cli");
        part.SetHeaderLines(new System.Collections.Generic.List<string> { "$$UNITS/1", "$$LAYERTHICKNESS/0.037" });
        try
        {
            string[] logged = Answered(string.Empty, () => new CliImporter(null, null, "part.cli", false, 0.05f, false, false, 80, false).QueueImportedObject(part));
            Assert.Same(fine, AppSettings.GetPrintProfile());
            Assert.Equal("info: " + ResourceStrings2.mkh() + ResourceStrings.GetString(1582503020) + "fine", Assert.Single(logged));
        }
        finally { AppSettings.GetSelectedMachine().printprofiles.Remove(fine); AppSettings.SetPrintProfile(before); }
    });

    [Fact]
    public void ReplacingWithAFileNoPartIsNamedLikeSaysSoAndLoadsNothing() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var models = AppSettings.LoadedModels.ToList();
        AppSettings.LoadedModels.Clear();
        CommandRegistry.ReplaceCommand.SelectedItemIds.Clear();
        // The replace command's open (ConfigLoader.LoadFile with replaceExisting) of an STL: with no part selected, the part of its name is replaced.
        string path = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 });
        var importer = new ModelStlImporter(null, null, path) { replaceExisting = true };
        try
        {
            string[] logged = Answered(string.Empty, () => { importer.Run(true); importer.FinishImport(); });
            string name = Assert.Single(importer.importedObjects).ModelName;
            Assert.Equal("info: " + ResourceStrings2.mgk() + ResourceStrings.GetString(1582503029) + name + ResourceStrings.GetString(1582499342), Assert.Single(logged));
            Assert.Empty(AppSettings.LoadedModels);
        }
        finally { AppSettings.LoadedModels.AddRange(models); File.Delete(path); }
    });

    [Fact]
    public void OpeningAFileOver500MbAnsweredNoLoadsNothing() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string path = Path.Combine(Path.GetTempPath(), "big_" + Path.GetRandomFileName() + ".stl");
        using (var big = File.Create(path)) big.SetLength(500000001L); // sparse: no disk taken
        int models = AppSettings.LoadedModels.Count;
        bool warn = AppSettings.GetAppSettings().WarnForLargeFile;
        AppSettings.GetAppSettings().WarnForLargeFile = true;
        try
        {
            string[] logged = Answered("n", () => FileWorkflow.OpenFile(path, false, false, false, false, null));
            Assert.Equal("question: " + ResourceStrings2.njb() + ": " + string.Format(ResourceStrings2.lsl(), Path.GetFileName(path), "500") + " -> False", Assert.Single(logged));
            Assert.Equal(models, AppSettings.LoadedModels.Count);
            Assert.Null(AppSettings.GetActiveView());
        }
        finally { AppSettings.GetAppSettings().WarnForLargeFile = warn; File.Delete(path); }
    });
}
