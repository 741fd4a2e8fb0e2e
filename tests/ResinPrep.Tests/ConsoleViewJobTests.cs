using System;
using System.Linq;
using FCore.pelleria;
using Xunit;

// Console commands typed as the console reads them (CommandLineQueue.ParseLine), the print-check view toggles of the shown
// window's toolbar, the job folder import, the workflows settings page and the first-run machine page.
[Collection(nameof(PrinterJobTests))]
public class ConsoleViewJobTests
{
    [Fact]
    public void ConsoleMachineCommandsListTheMachinesShowOneAndSelectItsPrintProfile()
    {
        var settings = SceneState.GetSettings();
        Machine machineBefore = SceneState.GetMachine();
        PrintProfile profileBefore = SceneState.GetPrintProfile();
        bool console = AppStartup.consoleMode;
        var output = Console.Out;
        var written = new System.IO.StringWriter();
        var plate = new Machine(MachineType.DLP, "plate");
        plate.EnsureDefaultProfiles();
        var fine = new PrintProfile(plate) { PName = "fine" };
        plate.printprofiles.Add(fine);
        var scene = new FCore.code.PelleRia();
        scene.Machines2.Add(plate);
        var list = new ListMachinesCommand();
        CommandRegistry.ExtraToolbar.GetItems().Add(list);
        CommandRegistry.CommandGroups.Add(CommandRegistry.ExtraToolbar);
        string sep = EncodedStringTable.LookupString(-2032513257), end = EncodedStringTable.LookupString(-2032509674);
        try
        {
            SceneState.SetSettings(scene);
            AppStartup.consoleMode = true;
            Console.SetOut(written);

            CommandLineQueue.ParseLine(list.Name());
            Assert.Contains(plate.Id + ResourceStrings.GetString(1582503020) + "plate", AppHost.ConsoleLines);

            // Its key=value arguments need the table's separator, which the stand-in's text lacks: typed bare, no machine has the
            // empty id; the line's own run (its typed overload) selects the machine and shows it with its profiles.
            CommandLineQueue.ParseLine(new MachineInfoCommand().GetName());
            Assert.EndsWith(EncodedStringTable.LookupString(-2032634158) + Environment.NewLine + EncodedStringTable.LookupString(-2032523736) + "Error" + Environment.NewLine, written.ToString());
            Assert.Equal(CommandResult.Success, new MachineInfoCommand().Execute(new MachineInfo { MachineId = plate.Id }));
            Assert.Same(plate, SceneState.GetMachine());
            Assert.Contains(EncodedStringTable.LookupString(-2032634233) + plate.Id + sep + "plate" + end, written.ToString());
            Assert.Contains(EncodedStringTable.LookupString(-2032634125) + plate.supportprofiles[0].SId + sep + plate.supportprofiles[0].SName + end, written.ToString());

            CommandLineQueue.ParseLine(new PrintProfileCommand2().GetName() + " id=" + fine.PId);
            Assert.Same(fine, SceneState.GetPrintProfile());
            Assert.EndsWith(EncodedStringTable.LookupString(-2032634130) + fine.PId + sep + "fine" + Environment.NewLine + EncodedStringTable.LookupString(-2032523736) + "Success" + Environment.NewLine, written.ToString());
        }
        finally
        {
            Console.SetOut(output);
            AppStartup.consoleMode = console;
            SceneState.SetSettings(settings);
            SceneState.SetMachine(machineBefore);
            SceneState.SetPrintProfile(profileBefore);
            CommandRegistry.CommandGroups.Remove(CommandRegistry.ExtraToolbar);
            CommandRegistry.ExtraToolbar.GetItems().Remove(list);
        }
    }

    // The print-check view toggle's toolbar button clicked in the shown window with the part's live analysis on: its run is waited for.
    private static void Click<T>(FCore.objects.RenderContext part) where T : CommandBase => RenderMeshJobTests.WithLiveAnalysis(part, () => ToolbarClickJobTests4.ClickToolbar<T>());

    [Fact]
    public void TheIslandsToggleFromItsToolbarButtonShowsIslandsAndThePartsAnalysisFindsTheFloatingCube() => SceneJobTests.InShownWindow(view =>
    {
        // A cube on the plate and one floating beside it from z 5 in one part.
        FCore.objects.RenderContext part = ViewJobTests.Import(ViewJobTests.IslandModel());
        AppSettings.LoadedModels.Add(part);
        AppSettings.GetSettings().ShowIslands = false;
        Click<IslandsViewCommand>(part);
        Assert.True(AppSettings.GetSettings().ShowIslands);
        Assert.Equal(1, part.SliceAnalysis.GetIslandCount());
    });

    [Fact]
    public void TheLargeCrossSectionToggleFromItsToolbarButtonShowsThemAndThePartsAnalysisFindsAPlateWideSlab() => SceneJobTests.InShownWindow(view =>
    {
        FCore.pelleria.Machine machine = AppSettings.GetSelectedMachine();
        FCore.objects.RenderContext slab = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { machine.SizeX, machine.SizeY, 2f });
        AppSettings.GetSettings().ShowLargeCrossSections = false;
        Click<LargeCrossSectionCheck>(slab);
        Assert.True(AppSettings.GetSettings().ShowLargeCrossSections);
        Assert.Equal(1, slab.SliceAnalysis.GetLargeCrossSectionCount());
    });

    [Fact]
    public void TheMinimaToggleFromItsToolbarButtonShowsThemAndRunsThePartsAnalysis() => SceneJobTests.InShownWindow(view =>
    {
        FCore.objects.RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppSettings.GetSettings().ShowZMinima = false;
        Click<MinimaViewToggle>(cube);
        Assert.True(AppSettings.GetSettings().ShowZMinima);
        Assert.NotNull(typeof(SliceAnalysisOverlay).GetField("zMinima", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cube.SliceAnalysis));
    });

    [Fact]
    public void TheShallowPartsToggleFromItsToolbarButtonTurnsTheirSliceLinesOnAndChecksTheScenesParts() => WindowJobTests.WithShownWindow((window, form) =>
    {
        FCore.objects.ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        Assert.False(SceneState.GetSettings().CalculateShallowParts);
        Assert.False(cube.overlay?.IsAnalysed() ?? false);
        ToolbarClickJobTests4.ClickToolbar<ShallowSliceCommand>();
        Assert.True(SceneState.GetSettings().CalculateShallowParts);
        Assert.True(CommandRegistry.ViewCommand30.IsReadOnly());
        Assert.True(cube.overlay.IsAnalysed());
    });

    [Fact]
    public void BrowseMachinesOnTheConsoleListsTheServedMachinesByTypeAndName()
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "resinprep-web-" + Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "machine"));
        Guid type = Guid.NewGuid();
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "machine", "GetMachineSolutions.json"), "[{\"MachineId\":\"" + Guid.NewGuid() + "\",\"TypeId\":\"" + type + "\",\"Name\":\"Stand-in printer\"}]");
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        var (address, console, output, loaded) = (VendorWebService.BaseUrl, AppStartup.consoleMode, Console.Out, SceneState.machineListDtos);
        var written = new System.IO.StringWriter();
        VendorWebService.BaseUrl = server.Address;
        AppStartup.consoleMode = true;
        Console.SetOut(written);
        try
        {
            // Its name holds a space: typed in quotes.
            CommandLineQueue.ParseLine("\"" + new MachineListCommand2().GetName() + "\"");
            Assert.EndsWith(type + " - Stand-in printer" + Environment.NewLine + EncodedStringTable.LookupString(-2032523736) + "Success" + Environment.NewLine, written.ToString());
            Assert.Equal("Stand-in printer", Assert.Single(SceneState.machineListDtos).Name);
        }
        finally
        {
            Console.SetOut(output);
            AppStartup.consoleMode = console;
            VendorWebService.BaseUrl = address;
            SceneState.machineListDtos = loaded;
            System.IO.Directory.Delete(folder, true);
        }
    }

    // The console's elements are named with the table's suffix in one place and without it in another: typed either way, the
    // machine list element lists the start's machine.
    [Fact]
    public void AConsoleElementTypedByItsNameWithOrWithoutTheSuffixRuns()
    {
        var (settings, machine, profile, console, output) = (SceneState.GetSettings(), SceneState.GetMachine(), SceneState.GetPrintProfile(), AppStartup.consoleMode, Console.Out);
        var written = new System.IO.StringWriter();
        SceneState.SetSettings(new FCore.code.PelleRia());
        AppStartup.consoleMode = true;
        Console.SetOut(written);
        try
        {
            AppStartup.LoadMachineSettings();
            string name = new MachineListCommand().GetName(), suffix = EncodedStringTable.LookupString(-2032523339);
            CommandLineQueue.ParseLine(name);
            CommandLineQueue.ParseLine(name + suffix);
            string[] run = { EncodedStringTable.LookupString(-2032523326) + name + suffix, SceneState.GetMachine().Id + EncodedStringTable.LookupString(-2032513257) + "Sample Machine",
                EncodedStringTable.LookupString(-2032523736) + "Success" };
            Assert.Equal(run.Concat(run), written.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }
        finally
        {
            Console.SetOut(output);
            AppStartup.consoleMode = console;
            SceneState.SetSettings(settings);
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(profile);
        }
    }

    // A 10 mm cube's STL in a folder of its own named with the table's key=value separator, which the open's Path argument must hold.
    internal static string ConsoleCube()
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "resinprep-open-" + Guid.NewGuid().ToString("N"), ResourceStrings.GetString(1582528055));
        System.IO.Directory.CreateDirectory(folder);
        string stl = System.IO.Path.Combine(folder, "cube.stl");
        System.IO.File.Move(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), stl);
        return stl;
    }

    // The console start opens the cube with the registry's open command, then runs the typed lines; check sees the opened part
    // (the one the open added to the window's part list) in the console's state. What the console printed.
    private static string[] OpenedOnTheConsole(Action<FCore.objects.RenderContext> check, params string[] typed)
    {
        string stl = ConsoleCube();
        var before = AppSettings.LoadedModels.ToList();
        try
        {
            return WorkflowAuditJobTests.ConsoleStart(new string[0], new[] { new OpenFileCommand().Name() + " Path=" + stl }.Concat(typed).ToArray(),
                () => check(Assert.Single(AppSettings.LoadedModels.Except(before))));
        }
        finally
        {
            AppSettings.LoadedModels.RemoveAll(part => !before.Contains(part));
            System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(stl)), true);
        }
    }

    // The registry's open command typed on the console: the part is in the document's part list once the open has ended.
    [Fact]
    public void AModelOpenedOnTheConsoleIsInThePartList()
    {
        string[] lines = OpenedOnTheConsole(part => Assert.Equal("cube.stl", part.Name));
        // The console waited for the open to end (CommandRunner), then read the next line.
        Assert.Equal(ResourceStrings.GetString(1582528024), lines.Last());
    }

    // The console's elements typed after its open act on the opened part: their parts are the window's (PartSearchFilter takes them
    // as the slice does, under their ids). The part's box, min then max.
    private static float[] Box(FCore.objects.RenderContext part) => new[] { part.GetPrimaryBox().GetMin(), part.GetPrimaryBox().GetMax() }.SelectMany(v => new[] { v.X, v.Y, v.Z }).ToArray();

    // A key=value argument's value must hold the table's separator: with the stand-in text the number 1582528055e-9 (1.58 mm).
    private static readonly string Shift = ResourceStrings.GetString(1582528055) + "e-9";

    [Fact]
    public void TheSupportElementTypedAfterTheConsolesOpenSupportsTheOpenedPart() => OpenedOnTheConsole(part =>
    {
        // The support profile's lift above the plate, and the supports as the part's child items (the AppHost layer's AutoSupportJob).
        Assert.Equal(SceneState.GetSupportProfile().PlaceAboveBaseAmount, part.GetPrimaryBox().GetMin().Z, 3);
        Assert.NotEmpty(part.GetChildren());
    }, new SupportCommand().GetName());

    [Fact]
    public void TheOrientationElementTypedAfterTheConsolesOpenTurnsAndLiftsTheOpenedPart() => OpenedOnTheConsole(part =>
    {
        // The optimizer turned the cube off its faces (its box is wider than the cube on some axis) and lifted it by the settings' height.
        float[] box = Box(part);
        Assert.True(Enumerable.Range(0, 3).Max(axis => box[axis + 3] - box[axis]) > 10.1f, string.Join(" ", box));
        Assert.Equal(new AutoOrientationSettings().MoveToHeightAbovePlatform, box[2], 3);
    }, new OrientationTool().GetName());

    [Fact]
    public void TheHollowingElementTypedAfterTheConsolesOpenGivesTheOpenedPartAnInnerShell() => OpenedOnTheConsole(part =>
    {
        // The shell build's mesh (the 12 outer facets and the inner shell) in place of the cube's; the box stays.
        Assert.True(part.GetMeshes().Sum(m => m.GetTriangles().Length) > 12);
        Assert.Equal(new[] { -5f, -5f, 0f, 5f, 5f, 10f }, Box(part));
    }, new HollowOperation().GetName());

    [Fact]
    public void TheTransformElementTypedAfterTheConsolesOpenMovesTheOpenedPart() => OpenedOnTheConsole(part =>
        Assert.Equal(-5f + float.Parse(Shift, System.Globalization.CultureInfo.InvariantCulture), part.GetPrimaryBox().GetMin().X, 3),
        new TransformSelectionCommand().GetName() + " Tx=" + Shift);

    [Fact]
    public void TheNestingElementTypedAfterTheConsolesOpenPutsTheOpenedPartOnItsNestPlace() => OpenedOnTheConsole(part =>
        // The registry's transform (the window's console command) moved the part off the plate's centre; the nesting puts it on the
        // place next to the centre on its 0.5 mm cells, on the floor.
        Assert.Equal(new[] { -5.5f, -5.5f, 0f, 4.5f, 4.5f, 10f }, Box(part)),
        new TransformCommand().Name() + " Tx=" + Shift, new NestingCommand().GetName());

    // The console start's arguments open the cube, then slice it: the slice's argument is the job's path (here in the cube's folder),
    // the job's G-code holds one layer block per layer of the cube.
    [Fact]
    public void ACubeOpenedByTheConsoleStartsArgumentsIsSlicedIntoAJobInTheFolder()
    {
        string stl = ConsoleCube(), folder = System.IO.Path.GetDirectoryName(stl);
        var before = AppSettings.LoadedModels.ToList();
        try
        {
            float layer = 0;
            // The job's layers are those of the start's print profile.
            WorkflowAuditJobTests.ConsoleStart(new[] { new OpenFileCommand().Name(), "Path=" + stl, new SliceCommand().GetName(), "folder=" + System.IO.Path.Combine(folder, "job") },
                new string[0], () => layer = SceneState.GetPrintProfile().LayerThickness * 0.001f);
            // The open fills the window's part list (AppSettings), which the slice session slices beside the scene's parts.
            string gcode = Assert.Single(System.IO.Directory.GetFiles(folder, "job*" + ResourceStrings.GetString(1582482361), System.IO.SearchOption.AllDirectories));
            Assert.Equal((int)Math.Round(10f / layer), System.Text.RegularExpressions.Regex.Matches(System.IO.File.ReadAllText(gcode), ResourceStrings.GetString(1582484636)).Count);
        }
        finally
        {
            AppSettings.LoadedModels.RemoveAll(part => !before.Contains(part));
            System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(folder), true);
        }
    }

    [Fact]
    public void TheReportCommandOnTheConsoleWritesTheLicencesInfoLineByLine()
    {
        var (controller, console, output) = (AppStartup.GetAppController(), AppStartup.consoleMode, Console.Out);
        var written = new System.IO.StringWriter();
        var licence = new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0);
        AppStartup.SetAppController(licence);
        AppStartup.consoleMode = true;
        Console.SetOut(written);
        try
        {
            CommandLineQueue.ParseLine(new ExportCommand().GetName());
            Assert.NotEmpty(licence.GetInfoText());
            // One console line per line of the text.
            Assert.EndsWith(licence.GetInfoText() + Environment.NewLine + EncodedStringTable.LookupString(-2032523736) + "Success" + Environment.NewLine, written.ToString());
        }
        finally
        {
            Console.SetOut(output);
            AppStartup.consoleMode = console;
            AppStartup.SetAppController(controller);
        }
    }

    /// <summary>
    /// The settings dialog from its command, modal: a timer opens the page of the given key, does what the user does there,
    /// then presses OK.
    /// </summary>
    internal static void OnSettingsPage(int pageKey, Action<System.Windows.Forms.Form> user)
    {
        using var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (o, e) =>
        {
            timer.Stop();
            var dialog = System.Windows.Forms.Application.OpenForms.OfType<DirectoryStore>().Single();
            try
            {
                var tree = PrinterJobTests.Controls(dialog).OfType<FolderTreeView>().First();
                tree.SelectedNode = tree.Nodes.Find(EncodedStringTable.LookupString(pageKey), true).Single();
                user(dialog);
            }
            finally
            {
                dialog.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        };
        timer.Start();
        CommandRegistry.ConfigurationPanelCommand.RaiseChanged();
    }

    [Fact]
    public void TheWorkflowsPageMovesTheSelectedStepUpAndOkSavesTheWorkflow() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string home = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "resinprep-config-" + Guid.NewGuid().ToString("N")), before = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        var flow = new FCore.pelleria.workflow.FWorkFlow("flow", false);
        flow.Steps.Add(new FWorkFlowStep("a"));
        flow.Steps.Add(new FWorkFlowStep("b"));
        SceneState.GetSettings().WorkFlows = new System.Collections.Generic.List<FCore.pelleria.workflow.FWorkFlow> { flow };
        string shown = null;
        try
        {
            OnSettingsPage(-2032483101, dialog =>
            {
                // The page shows copies of the workflows (their steps have new ids).
                var steps = PrinterJobTests.Controls(dialog).OfType<FolderTreeView>().Single(t => t.Nodes.Cast<System.Windows.Forms.TreeNode>().Any(n => n.Text == "b"));
                shown = string.Join(",", steps.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text));
                steps.SelectedNode = steps.Nodes[1];
                PrinterJobTests.Click(PrinterJobTests.Controls(dialog).OfType<ImageButton>().Single(b => b.Text == LocalizedStrings.ResourceText0592()));
            });
            Assert.Equal("a,b", shown);
            // The page edits a copy: OK writes the copy back, with b first.
            Assert.Equal(new[] { "b", "a" }, Assert.Single(SceneState.GetSettings().WorkFlows).Steps.Select(s => s.Name));
            Assert.Equal(new[] { "a", "b" }, flow.Steps.Select(s => s.Name));
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            foreach (string folder in System.IO.Directory.GetDirectories(System.IO.Path.GetTempPath(), System.IO.Path.GetFileName(home) + "*"))
                System.IO.Directory.Delete(folder, true);
        }
    });

    [Fact]
    public void TheFirstRunMachinePageSelectsTheMachineAndProfileChosenOnIt()
    {
        var (settings, machine, profile, console) = (SceneState.GetSettings(), SceneState.GetMachine(), SceneState.GetPrintProfile(), AppStartup.consoleMode);
        var first = new Machine(MachineType.DLP, "a");
        var second = new Machine(MachineType.DLP, "b");
        second.EnsureDefaultProfiles();
        var fine = new PrintProfile(second) { PName = "zz fine" };
        second.printprofiles.Add(fine);
        var scene = new FCore.code.PelleRia { ChooseMachineOnStartup = true };
        scene.Machines2.AddRange(new[] { first, second });
        SceneState.SetSettings(scene);
        AppStartup.consoleMode = false;
        string[] machines = null;
        try
        {
            // The start selects the first machine, then asks on the page: the user picks the second machine and its other profile.
            Assert.Equal(1, PrinterJobTests.Modal(() => AppStartup.LoadMachineSettings(), (tick, buttons, form) =>
            {
                var machineList = PrinterJobTests.Controls(form).OfType<ValueItem<Machine>>().Single();
                machines = machineList.Items.Cast<string>().ToArray();
                machineList.FSelectedObject = second;
                PrinterJobTests.Controls(form).OfType<ValueItem<PrintProfile>>().Single().FSelectedObject = fine;
                PrinterJobTests.Click(buttons.Single(b => b.DialogResult == System.Windows.Forms.DialogResult.OK));
                return false;
            }));
            Assert.Equal(new[] { "a", "b" }, machines);
            Assert.Same(second, SceneState.GetMachine());
            Assert.Same(fine, SceneState.GetPrintProfile());
        }
        finally
        {
            AppStartup.consoleMode = console;
            SceneState.SetSettings(settings);
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(profile);
        }
    }

    [Fact]
    public void ImportJobFolderReadsThePickedFolderAndReportsFilesOfNoJobKind() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // The folder dialog opens on the desktop folder (Mono reads it from XDG_DESKTOP_DIR): the picked folder is put there.
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jobdir-" + Guid.NewGuid().ToString("N")), desktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
        System.IO.Directory.CreateDirectory(dir);
        // Layer images are told by their extension, a hidden string: the stand-in's text is no extension, so no file is of a job kind.
        for (int i = 0; i < 5; i++) System.IO.File.WriteAllText(System.IO.Path.Combine(dir, i + ".png"), "x");
        Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", dir);
        var logger = (DefaultErrorLogger)AppStartup.GetErrorLogger();
        int jobs = SceneState.extraObjects.Count, logged = logger.GetEntries().Count();
        try
        {
            // The user presses OK in the folder dialog, then closes the progress dialog once the load has ended.
            // The error the load ends with, in an error box and on the error logger: the "not a job" text and the (folder's empty) extension.
            Assert.Equal(new[] { ResourceStrings2.ErrorTitle() }, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () => PrinterJobTests.Modal(() => CommandRegistry.ImportJobFolderCommand.RaiseChanged(), (tick, buttons, f) =>
            {
                if (tick == 1) { PrinterJobTests.Controls(f).OfType<System.Windows.Forms.Button>().Single(b => b.Text == "OK").PerformClick(); return false; }
                return SceneState.GetActiveWorkspace() == null;
            })));
            Assert.EndsWith(": " + LocalizedStrings.ResourceText0582() + Environment.NewLine, Assert.Single(logger.GetEntries().Skip(logged)));
            Assert.Equal(jobs, SceneState.extraObjects.Count);
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            System.IO.Directory.Delete(dir, true);
        }
    });
}
