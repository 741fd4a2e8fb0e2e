using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Workflows run from their menus, the console start and the console's reports, run as their users run them.</summary>
[Collection(nameof(PrinterJobTests))]
public class WorkflowAuditJobTests
{
    private sealed class InputEnded : Exception
    {
    }

    // Standard input of the console: the typed lines, then the end of the session (the console has no end of its own but its exit).
    private sealed class TypedLines : System.IO.StringReader
    {
        public TypedLines(params string[] lines) : base(string.Join(Environment.NewLine, lines)) { }

        public override string ReadLine() => base.ReadLine() ?? throw new InputEnded();
    }

    // The console start behind the licence checks as the test host has them (no expiry: VerifyLicense and CheckServerLicense let
    // the commands run, as they do for a licence that holds), as RunConsole runs it after the key check with the label's defaults
    // (ApplyProfile's): console mode, its error logger, its settings, the registry's commands, and nothing of a window a test before
    // left (no main window with AppHost, no GL, splitter or mesh primitives); then Start3 with the console's arguments and the typed
    // lines; what it printed. All is put back after ended, which sees the console's state (its machine, settings).
    internal static string[] ConsoleStart(string[] arguments, string[] typed, Action ended = null)
    {
        var (started, output, input, address, document, console, logger, splitter) = (AppStartup.isStarted, Console.Out, Console.In, VendorWebService.BaseUrl, AppHost.FindService("Document"), AppStartup.consoleMode, AppStartup.GetErrorLogger(), AppStartup.GetDeviceMonitor());
        var (window, toolHost, services, restoreGroups) = (AppStartup.GetMainWindow(), AppHost.GetToolHost(), WindowJobTests.WindowServices.ToDictionary(n => n, AppHost.FindService), ViewJobTests.SaveCommandGroups());
        var (settings, machine, profile, controller) = (SceneState.GetSettings(), SceneState.GetMachine(), SceneState.GetPrintProfile(), AppStartup.GetAppController());
        var (gl, primitives, workspace) = (AppStartup.GetThemeManager(), typeof(Drawing2).GetFields().Where(f => !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null)), SceneState.GetActiveWorkspace());
        // The first start saves the settings: into a folder of its own.
        string home = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "resinprep-console-" + Guid.NewGuid().ToString("N")), data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        // The first start's language presets (ShowLanguageSelection) are asked of the web service: nothing answers here.
        VendorWebService.BaseUrl = "http://127.0.0.1:9/";
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        AppStartup.SetMainWindow(null);
        AppHost.SetToolHost(null);
        foreach (string name in services.Keys) AppHost.Register(name, (object)null);
        AppHost.Register("Document", (object)null);
        AppStartup.consoleMode = true;
        AppStartup.SetErrorLogger(new DefaultErrorLogger());
        AppStartup.SetDeviceMonitor(null);
        AppStartup.SetThemeManager(null);
        foreach (var primitive in primitives) primitive.Key.SetValue(null, null);
        SettingsManager.TryLoadSettings();
        AppStartup.SetAppController(new LicenseManager((int)ThemeConfig.GetWhiteLabel(), 0));
        CommandRegistry.RegisterCommands();
        CommandRegistry.ApplyLicenseFilters();
        var written = new System.IO.StringWriter();
        Console.SetIn(new TypedLines(typed));
        Console.SetOut(written);
        try
        {
            Assert.Throws<InputEnded>(() => AppStartup.Start3(arguments));
            ended?.Invoke();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetIn(input);
            (AppStartup.isStarted, AppStartup.consoleMode) = (started, console);
            VendorWebService.BaseUrl = address;
            AppHost.Register("Document", document);
            AppStartup.SetMainWindow(window);
            AppHost.SetToolHost(toolHost);
            foreach (var service in services) AppHost.Register(service.Key, service.Value);
            AppStartup.SetErrorLogger(logger);
            AppStartup.SetDeviceMonitor(splitter);
            AppStartup.SetThemeManager(gl);
            foreach (var primitive in primitives) primitive.Key.SetValue(null, primitive.Value);
            AppStartup.SetAppController(controller);
            // The console's last job stays the active one when it has ended (the window's progress page is what clears it).
            SceneState.SetActiveWorkspace(workspace);
            SceneState.SetSettings(settings);
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(profile);
            restoreGroups();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            foreach (string folder in System.IO.Directory.GetDirectories(System.IO.Path.GetTempPath(), System.IO.Path.GetFileName(home) + "*"))
                System.IO.Directory.Delete(folder, true);
        }
        return written.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void TheConsoleStartRunsTheCommandsGivenAfterItsArgumentThenTheTypedOnes()
    {
        // The console's bounds report (the registry's SelectionLogCommand, the scene layer's twin of ExportCommand.2.cs) typed after the
        // typed open of a 10 mm cube writes the opened part's box: its parts are the window's (AppSettings), as the slice takes them.
        string list = new ListMachinesCommand().Name(), report = new SelectionLogCommand().Name(), stl = ConsoleViewJobTests.ConsoleCube(), machine = null;
        var (before, culture) = (AppSettings.LoadedModels.ToList(), default(FCore.pelleria.FCulture));
        try
        {
            // The program's console arguments after "--console" (RunConsole): a file name no command takes, the machine list.
            string[] lines = ConsoleStart(new[] { "model.stl", list }, new[] { new OpenFileCommand().Name() + " Path=" + stl, report },
                () => (machine, culture) = (SceneState.GetMachine().Id + ResourceStrings.GetString(1582503020) + SceneState.GetMachine().Name, SceneState.GetSettings().fculture));
            // A first start (no language chosen yet) sets English.
            Assert.Equal(FCore.pelleria.FCulture.en_GB, culture);
            // The start's machine (LoadMachineSettings) is listed by the argument's command; after the open the typed report gives the
            // cube's box: an element too, it runs as one (ExecuteCommand finds an element before it hands a name to the registry's runner).
            Assert.Equal(EncodedStringTable.LookupString(-2032523072) + "model.stl", lines[0]);
            Assert.Equal(new[] { ResourceStrings.GetString(1582528069) + list + ResourceStrings.GetString(1582527902), machine, ResourceStrings.GetString(1582528115) + "Success" },
                lines.SkipWhile(l => !l.StartsWith(ResourceStrings.GetString(1582528069))).Take(3));
            Assert.Equal(new[] { EncodedStringTable.LookupString(-2032523326) + report + EncodedStringTable.LookupString(-2032523339), ResourceStrings.GetString(1582530066) + "(-5, -5, 0)",
                ResourceStrings.GetString(1582530055) + "(5, 5, 10)", EncodedStringTable.LookupString(-2032523736) + "Success" }, lines.Skip(lines.Length - 4));
        }
        finally
        {
            AppSettings.LoadedModels.RemoveAll(part => !before.Contains(part));
            System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(stl)), true);
        }
    }

    // The labels of one of the 3D view's bars (a ButtonBar's items or an ItemPanel's / ItemGridPanel's labels).
    internal static List<T> Items<T>(object widget, string field) => (List<T>)widget.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(widget);

    internal static T Widget<T>(ModelView view, int label) where T : LayoutItem => view.GetWidgets().OfType<T>().Single(w => w.GetLabel() == EncodedStringTable.LookupString(label));

    [Fact]
    public void AWorkflowPickedFromTheViewsMenuRunsItsStepsCommandsOnTheSelectedPartStepByStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // 0.1 mm pixels; a cube off the pixel grid.
        SceneState.SetMachine(new FCore.pelleria.Machine { SizeX = 100, SizeY = 60, PixelsX = 1000, PixelsY = 600 });
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 1.23f, 2.64f, 0f }, new[] { 11.23f, 12.64f, 10f });
        // A workflow of two steps as the workflows page stores them (the commands' names): snap to the pixels, then the z-bleed correction.
        var flow = new FCore.pelleria.workflow.FWorkFlow("flow", false) { Steps = { new FCore.pelleria.FWorkFlowStep("a"), new FCore.pelleria.FWorkFlowStep("b") } };
        flow.Steps[0].AddCommandId(AppHost.FindCommand(nameof(AlignToPixelCommand)));
        flow.Steps[1].AddCommandId(AppHost.FindCommand(nameof(ZBleedCorrectionTool)));
        SceneState.GetSettings().WorkFlows = new List<FCore.pelleria.workflow.FWorkFlow> { flow };
        ModelView view = window.SceneView;
        try
        {
            // The view's workflow menu (built at its start from the settings' workflows): its button opens the list, the flow's entry starts it.
            view.BuildWorkFlowMenu();
            Items<TextLabelView>(Widget<ZalvaRa.ButtonBar>(view, -2032602371), "items").Single().Activated(null, EventArgs.Empty);
            var menu = Widget<ItemGridPanel>(view, -2032602428);
            Assert.True(menu.IsActive);
            TextLabel2 entry = Items<TextLabel2>(menu, "items").First(l => l.Text == "flow");
            entry.Clicked(entry, EventArgs.Empty);
            Assert.Same(flow, SceneState.ActiveWorkFlow);
            Assert.False(menu.IsActive);
            // Step a: its one command, run from the step's bar, opens its panel; the panel's save snaps the cube's corner to 1 mm.
            Items<TextLabelView>(Widget<ZalvaRa.ButtonBar>(view, -2032602458), "items").Single().Activated(null, EventArgs.Empty);
            PrinterJobTests.Click(PrinterJobTests.Controls((System.Windows.Forms.Control)Assert.IsType<BoundingBoxPanel>(window.GetActiveTool()).Owner).OfType<ImageButton>().Last());
            Assert.Equal(new[] { 1f, 3f, 0f, 11f, 13f, 10f }, SceneJobTests.Box(cube));
            // Step b from the steps bar: the last step's panel closes, b's command takes the bar; its save lifts the underside by 0.5 mm.
            TextLabel2 second = Items<TextLabel2>(Widget<ItemPanel>(view, -2032601661), "labels")[1];
            second.Clicked(second, EventArgs.Empty);
            Assert.Same(flow.Steps[1], SceneState.ActiveWorkFlowStep);
            Assert.Null(window.GetActiveTool());
            Items<TextLabelView>(Widget<ZalvaRa.ButtonBar>(view, -2032602458), "items").Single().Activated(null, EventArgs.Empty);
            System.Windows.Forms.Control[] inputs = PrinterJobTests.Controls((System.Windows.Forms.Control)Assert.IsType<ParameterPage>(window.GetActiveTool()).Owner).ToArray();
            PrinterJobTests.Controls(inputs.Single(c => c.Name == "firstValueInput")).OfType<System.Windows.Forms.NumericUpDown>().Single().Value = 0.5m;
            PrinterJobTests.Click(inputs.OfType<ImageButton>().Last());
            Assert.Equal(new[] { 1f, 3f, 0f, 11f, 13f, 9.5f }, SceneJobTests.Box(cube));
        }
        finally
        {
            window.CloseActiveTool();
            SceneState.SetActiveWorkFlow(null);
            SceneState.stlObjects.Remove(cube);
        }
    });

    [Fact]
    public void AWorkflowMarkedToLoadAtStartupIsStartedByTheWindowsStartAndItsStepsRunTheirCommands() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // Two steps of one draw-mode command each: filled frame, then shaded.
        var flow = new FCore.pelleria.workflow.FWorkFlow("start", false) { LoadAtStartup = true, Steps = { new FCore.pelleria.FWorkFlowStep("a"), new FCore.pelleria.FWorkFlowStep("b") } };
        flow.Steps[0].AddCommandId(CommandRegistry.ViewCommand18);
        flow.Steps[1].AddCommandId(CommandRegistry.ViewCommand16);
        SceneState.GetSettings().WorkFlows.Add(flow);
        Container view = AppHost.GetToolHost().workspace;
        OverlayLabel StepCommand() => Items<OverlayLabel>(view.GetPanels().OfType<SelectableItemPanel>().Single(p => p.GetLabel() == ResourceStrings.GetString(1582393495)), "tabsControl").Single();
        try
        {
            // The window's start (ToolHostController.OnApplicationStart, run again with the workflow in the settings) starts it (AppSettings.StartWorkflow).
            window.GetHost().OnApplicationStart(form, EventArgs.Empty);
            Assert.Same(flow, AppSettings.ActiveWorkflow);
            StepCommand().Clicked(null, EventArgs.Empty);
            Assert.Equal(CameraModeKind.FilledFrame, SceneState.cameraMode);
            // Step b from the steps bar, then its command.
            TextButton second = Items<TextButton>(Assert.IsType<BarGroup>(view.GetPanels()[0]), "buttons")[1];
            second.ValueChanged(second, EventArgs.Empty);
            Assert.Same(flow.Steps[1], AppSettings.ActiveWorkflowStep);
            StepCommand().Clicked(null, EventArgs.Empty);
            Assert.Equal(CameraModeKind.Shaded, SceneState.cameraMode);
        }
        finally { AppSettings.SetActiveWorkflow(null); }
    });

    [Fact]
    public void ACommandAddedToAStepOnTheWorkflowsPageShowsInThatStepsBarOfTheViewsMenu() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string home = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "resinprep-workflow-" + Guid.NewGuid().ToString("N")), data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        SceneState.GetSettings().WorkFlows = new List<FCore.pelleria.workflow.FWorkFlow> { new FCore.pelleria.workflow.FWorkFlow("flow", false) { Steps = { new FCore.pelleria.FWorkFlowStep("a"), new FCore.pelleria.FWorkFlowStep("b") } } };
        ElementBase2 align = AppHost.FindCommand(nameof(AlignToPixelCommand));
        try
        {
            // On the workflows page: step b and the command picked in the page's trees, then the add button.
            ConsoleViewJobTests.OnSettingsPage(-2032483101, dialog =>
            {
                var trees = PrinterJobTests.Controls(dialog).OfType<FolderTreeView>().ToList();
                var steps = trees.Single(t => t.Nodes.Cast<System.Windows.Forms.TreeNode>().Any(n => n.Text == "b"));
                steps.SelectedNode = steps.Nodes[1];
                var commands = trees.Single(t => t.Nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => n.Nodes.Cast<System.Windows.Forms.TreeNode>()).Any(n => Equals(((FTreeListObjects.FTreeItem)n.Tag).FTag, align.GetName())));
                commands.SelectedNode = commands.Nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => n.Nodes.Cast<System.Windows.Forms.TreeNode>()).First(n => Equals(((FTreeListObjects.FTreeItem)n.Tag).FTag, align.GetName()));
                PrinterJobTests.Click(PrinterJobTests.Controls(dialog).OfType<ImageButton>().Single(b => b.Text == EncodedStringTable.LookupString(-2032609056)));
            });
            var flow = Assert.Single(SceneState.GetSettings().WorkFlows);
            Assert.Equal(new[] { align.GetName() }, flow.Steps[1].CommandsIds);
            // The view's menu: the flow, then its step b, shows the command.
            window.SceneView.BuildWorkFlowMenu();
            SceneState.SetActiveWorkFlow(flow);
            SceneState.SetActiveWorkFlowStep(1);
            Assert.Equal(new[] { align.GetTag() }, Items<TextLabelView>(Widget<ZalvaRa.ButtonBar>(window.SceneView, -2032602458), "items").Select(i => i.labelText));
        }
        finally
        {
            SceneState.SetActiveWorkFlow(null);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            foreach (string folder in System.IO.Directory.GetDirectories(System.IO.Path.GetTempPath(), System.IO.Path.GetFileName(home) + "*"))
                System.IO.Directory.Delete(folder, true);
        }
    });
}
