using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class MiscJobTests
{
    // The scene tests' set-up: settings, machine, undo history and mesh splitter the start leaves.
    public MiscJobTests() => new SceneJobTests();

    [Fact]
    public void OpenDocumentShowsTheSplashScreenWithTheProgramVersion()
    {
        string[] shown = null;
        string title = null;
        int ticks = PrinterJobTests.Modal(() => AppHost.FindCommand(nameof(OpenDocumentCommand)).RaiseChanged(), (tick, buttons, form) =>
        {
            title = form.Text;
            shown = PrinterJobTests.Controls(form).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)).ToArray();
            return true;
        });
        Assert.Equal(1, ticks);
        Assert.Equal(string.Format(EncodedStringTable.LookupString(-2032641207), ThemeConfig.GetTitleLabel()), title);
        Assert.Contains(string.Format(EncodedStringTable.LookupString(-2032641191), typeof(SplashScreen).Assembly.GetName().Version), shown);
    }

    // A console line (CommandLineQueue.ParseLine) runs the command by its name from the registry's Extra group, in console mode (an
    // element of that name runs as the element: ExecuteCommand finds elements first); returns what it printed.
    private static string[] RunFromConsole(CommandBase command, string arguments = "")
    {
        bool console = AppStartup.consoleMode;
        var output = Console.Out;
        var written = new System.IO.StringWriter();
        CommandRegistry.ExtraToolbar.GetItems().Add(command);
        CommandRegistry.CommandGroups.Add(CommandRegistry.ExtraToolbar);
        AppStartup.consoleMode = true;
        Console.SetOut(written);
        try { CommandLineQueue.ParseLine(command.Name() + arguments); }
        finally
        {
            Console.SetOut(output);
            AppStartup.consoleMode = console;
            CommandRegistry.CommandGroups.Remove(CommandRegistry.ExtraToolbar);
            CommandRegistry.ExtraToolbar.GetItems().Remove(command);
        }
        return written.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
    }

    // A selected 10 mm cube in the scene layer's part list.
    private static ObjectGroup SceneCube() => WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });

    [Fact]
    public void TheReportCommandPrintsEachPartsVolumeAndHeightRange()
    {
        ObjectGroup cube = SceneCube();
        try
        {
            string format = EncodedStringTable.LookupString(-2032524594), separator = EncodedStringTable.LookupString(-2032500816);
            string[] lines = RunFromConsole(new ReportCommand());
            Assert.Equal(cube.Id + separator + "cube" + separator + 1000f.ToString(format) + EncodedStringTable.LookupString(-2032648342) + 0.0.ToString(format, System.Globalization.CultureInfo.InvariantCulture)
                + EncodedStringTable.LookupString(-2032648327) + 10.0.ToString(format, System.Globalization.CultureInfo.InvariantCulture), lines[1]);
            Assert.Equal(EncodedStringTable.LookupString(-2032523736) + "Success", lines.Last());
        }
        finally { SceneState.stlObjects.Remove(cube); }
    }

    [Fact]
    public void TheSelectionLogPrintsTheBoundsOfTheSelectedPart()
    {
        ObjectGroup cube = SceneCube();
        try
        {
            string[] lines = RunFromConsole(new SelectionLogCommand());
            Assert.Equal(new[] { ResourceStrings.GetString(1582530066) + "(0, 0, 0)", ResourceStrings.GetString(1582530055) + "(10, 10, 10)" }, lines.Skip(1).Take(2));
        }
        finally { SceneState.stlObjects.Remove(cube); }
    }

    [Fact]
    public void TheItemReportPrintsEachLoadedModelsVolumeAndBox() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        string format = ResourceStrings.GetString(1582503692), separator = ResourceStrings.GetString(1582504114);
        string[] lines = RunFromConsole(new ItemReportTool());
        Assert.Equal(cube.Id + separator + cube.Name + separator + 1000f.ToString(format) + ResourceStrings.GetString(1582376151) + new Vector3(0f, 0f, 0f).FormatVector3d(format)
            + ResourceStrings.GetString(1582376132) + new Vector3(10f, 10f, 10f).FormatVector3d(format), lines[1]);
    });

    [Fact]
    public void ThePartReportPricesTheResinOfALoadedCube() => SceneJobTests.AppHostLayer(() =>
    {
        // The figures the cost summary page shows for one loaded part (RenderContext.BuildReport).
        var profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(new FCore.pelleria.PrintProfile { Cost = 50f, Density = 1.1f, CostCurrency = "EUR" });
        try
        {
            RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
            // The import welds the mesh on a worker; until then the report holds placeholders.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => !cube.IsInverted(), 20000));
            ObjectProperties report = cube.BuildReport();
            Assert.Equal(new[] { 1000f, 600f, 1f, 6f, 10f, 10f, 10f }, new[] { report.VolumeMm3, report.SurfaceMm2, report.VolumeMl, report.SurfaceCm2, report.XSize, report.YSize, report.ZSize }.Select(v => (float)Math.Round(v, 3)));
            Assert.Equal(0.05f.ToString(ResourceStrings.GetString(1582530249)) + ResourceStrings.GetString(1582503709) + "EUR" + ResourceStrings.GetString(1582503700), report.Price);
            Assert.Equal(1.1f.ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582503687), report.Weight);
        }
        finally { AppSettings.SetPrintProfile(profile); }
    });

    [Fact]
    public void NewCommandsAreListedAndTheKeptOnesJoinTheQuickAccessToolbar()
    {
        var quick = new FCore.pelleria.FToolbar { DeleteAble = false, CommandsIds = new List<string>() };
        var settings = new FCore.code.PelleRia { CheckForNewlyAddedCommands = true, ToolBarIsSetup = true, ToolBars = new List<FCore.pelleria.FToolbar> { new FCore.pelleria.FToolbar { DeleteAble = true, CommandsIds = new List<string>() }, quick } };
        var added = new VersionCommand { VersionAdded = settings.Version + 1 };
        added.IsExpanded(true);
        CommandRegistry.HelpToolbar.GetItems().Add(added);
        CommandRegistry.CommandGroups.Add(CommandRegistry.HelpToolbar);
        AppSettings.SetSettings(settings);
        string[] listed = null;
        try
        {
            PrinterJobTests.Modal(() => CommandRegistry.ReportNewCommands(settings), (tick, buttons, form) =>
            {
                listed = PrinterJobTests.Controls(form).OfType<System.Windows.Forms.CheckedListBox>().Single().Items.Cast<string>().ToArray();
                form.DialogResult = System.Windows.Forms.DialogResult.OK;
                return false;
            });
            Assert.Contains(added.Code(), listed);
            Assert.Contains(added.Name(), quick.CommandsIds);
        }
        finally
        {
            AppSettings.SetSettings(null);
            CommandRegistry.CommandGroups.Remove(CommandRegistry.HelpToolbar);
            CommandRegistry.HelpToolbar.GetItems().Remove(added);
        }
    }

    [Fact]
    public void TheMachinePanelListsTheMachinesAndAChoiceSelectsThatMachineAndItsProfile() => WindowJobTests.WithMainWindow(window =>
    {
        var fields = new[] { "selectedMachine", "printProfile", "supportProfile", "settings" }.Select(n => typeof(AppSettings).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)).ToArray();
        object[] kept = fields.Select(f => f.GetValue(null)).ToArray();
        var machines = new[] { new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "b"), new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "a") };
        var settings = new FCore.code.PelleRia();
        settings.Machines2.AddRange(machines);
        AppSettings.SetSettings(settings);
        AppSettings.SelectMachineById(machines[0].Id);
        var node = (System.Windows.Forms.Control)AppHost.NodeFactory.CreateNode("machine", true);
        var panel = new MachinePrintPanel((ISceneNode)node);
        try
        {
            var list = PrinterJobTests.Controls(node).OfType<ObjectComboBox<FCore.pelleria.Machine>>().Single();
            Assert.Equal(new[] { machines[1], machines[0] }, list.Items.Cast<FCore.pelleria.Machine>());
            Assert.Same(machines[0], list.SelectedItem);
            list.SelectedItem = machines[1];
            Assert.Same(machines[1], AppSettings.GetSelectedMachine());
            Assert.Same(machines[1].printprofiles[0], AppSettings.GetPrintProfile());
        }
        finally
        {
            panel.Dispose();
            for (int i = 0; i < fields.Length; i++) fields[i].SetValue(null, kept[i]);
        }
    });

    [Fact]
    public void TheHostIsSentTheCurrentPrintProfilesIdAndName()
    {
        var profile = AppSettings.GetPrintProfile();
        var resin = new FCore.pelleria.PrintProfile { PName = "resin" };
        var sent = new List<string>();
        Action<string> host = sent.Add;
        AppSettings.SetPrintProfile(resin);
        AppHost.HostMessageSent += host;
        try
        {
            Assert.Contains(ResourceStrings.GetString(1582528115) + "Success", RunFromConsole(new SendPlayerInfoCommand()));
            Assert.Equal(new[] { resin.PId + ResourceStrings.GetString(1582503020) + "resin" }, sent);
        }
        finally
        {
            AppHost.HostMessageSent -= host;
            AppSettings.SetPrintProfile(profile);
        }
    }

    [Fact]
    public void WithNoPartsTheSelectionLogRefusesAndTheReportPrintsNoLine()
    {
        var parts = SceneState.stlObjects.ToList();
        SceneState.stlObjects.Clear();
        try
        {
            var log = new SelectionLogCommand();
            Assert.Equal(new[] { EncodedStringTable.LookupString(-2032523326) + log.Name() + EncodedStringTable.LookupString(-2032523339),
                string.Format(EncodedStringTable.LookupString(-2032523632), Guid.Empty), EncodedStringTable.LookupString(-2032523736) + "InvalidArguments" }, RunFromConsole(log));
            Assert.Equal(2, RunFromConsole(new ReportCommand()).Length);
        }
        finally { SceneState.stlObjects.AddRange(parts); }
    }

    [Fact]
    public void ARowsLastItemStretchesOnlyOverTheColumnsTheEarlierItemsLeave()
    {
        // Four columns, the first item already two wide: the last gets the other two in both row tables.
        var rows = new FormRowPanel();
        rows.SetValues(25f, 25f, 25f, 25f);
        Label2 wide = new Label2("wide"), last = new Label2("last");
        wide.SetOffset(2);
        rows.ApplyValues(wide, last);
        var table = new SelectableItem();
        table.SetPalette(25f, 25f, 25f, 25f);
        ThemedLabel wideCell = new ThemedLabel("wide"), lastCell = new ThemedLabel("last");
        ((IPropertyBag)wideCell).Index(2);
        table.SetOptions(wideCell, lastCell);
        Assert.Equal(new[] { 2, 2 }, new[] { rows.GetColumnSpan(last), table.GetColumnSpan(lastCell) });
    }

    [Fact]
    public void AWelcomeTextMediaPanelShowsTheMediasText() => WindowJobTests.WithMainWindow(window =>
    {
        IToolItem owner = AppStartup.dialogFactory.CreateFileStore("media", false);
        new ProductMediaPanel(owner, new FCore.pelleria.ProductMediaDto { Type = ProductMediaType.WelcomeBoxText, Text = "Welcome" });
        Assert.Contains("Welcome", PrinterJobTests.Controls((System.Windows.Forms.Control)owner).Select(c => c.Text));
    });
}
