using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class CommandJobTests
{
    private sealed class RecordingElement : ElementBase2
    {
        public string[] Received;

        public RecordingElement(string name) : base(name)
        {
            SetPreview(true);
        }

        public override string GetTag() => "probe";

        public override string GetDescription() => "probe";

        public override CommandResult Run(string[] args)
        {
            Received = args;
            return CommandResult.Success;
        }
    }

    private static void UseDefaultSettings()
    {
        if (SceneState.GetSettings() != null)
            return;
        var settings = new FCore.code.PelleRia();
        settings.ApplyWhiteLabelDefaults();
        SceneState.SetSettings(settings);
    }

    [Fact]
    public void ConsoleArgumentIsRecognisedAndALineRunsTheNamedCommandWithItsQuotedArguments()
    {
        Assert.True(AppStartup.IsConsoleRequest(new[] { "model.stl", "--CONSOLE" }));
        Assert.False(AppStartup.IsConsoleRequest(new[] { "model.stl", "--consoles" }));

        var element = new RecordingElement("probe" + EncodedStringTable.LookupString(-2032523339));
        AppHost.AddElement(element);

        CommandLineQueue.ParseLine("probe \"a b\" c");

        Assert.Equal(new[] { "a b", "c" }, element.Received);
    }

    [Fact]
    public void LicenceFilterTakesLicensedCommandsOffWithoutALicence()
    {
        UseDefaultSettings();
        CommandRegistry.PowerLatticeCommand = new PowerLatticeCommand();
        CommandRegistry.FileCommand4 = new ImportCommand();
        CommandRegistry.ToolRegistration = new ToolRegistration();
        var keep = new GenerateSupportCommand();
        CommandRegistry.SupportToolbar.GetItems().AddRange(new List<CommandBase> { keep, CommandRegistry.ToolRegistration, CommandRegistry.PowerLatticeCommand });
        CommandRegistry.FileToolbar.GetItems().Add(CommandRegistry.FileCommand4);
        CommandRegistry.SprueToolbar.GetItems().Add(new ProfileSettingsPage());
        CommandRegistry.CommandGroups.AddRange(new[] { CommandRegistry.FileToolbar, CommandRegistry.SupportToolbar, CommandRegistry.SprueToolbar });

        CommandRegistry.ApplyLicenseFilters();

        Assert.Contains(keep, CommandRegistry.SupportToolbar.GetItems());
        Assert.DoesNotContain(CommandRegistry.PowerLatticeCommand, CommandRegistry.SupportToolbar.GetItems());
        Assert.DoesNotContain(CommandRegistry.ToolRegistration, CommandRegistry.SupportToolbar.GetItems());
        Assert.DoesNotContain(CommandRegistry.FileCommand4, CommandRegistry.CollectAllCommands());
        Assert.DoesNotContain(CommandRegistry.SprueToolbar, CommandRegistry.CommandGroups);
        Assert.Empty(CommandRegistry.SprueToolbar.GetItems());
    }

    [Fact]
    public void UndoAndRedoCommandsTakeBackAndReapplyAddingAModel() => WindowJobTests.WithMainWindow(_ =>
    {
        SceneState.undoHistory ??= new ProfileRegistry();
        var model = new ObjectGroup("part");
        SceneState.undoHistory.Execute(new ModelRegistrar(model), false);
        Assert.Contains(model, SceneState.stlObjects);

        new UndoCommand().Run(new string[0]);
        Assert.DoesNotContain(model, SceneState.stlObjects);

        new RedoCommand().Run(new string[0]);
        Assert.Contains(model, SceneState.stlObjects);
        SceneState.stlObjects.Remove(model);
    });

    [Fact]
    public void ConsoleLineRulesForQuotesSpacesAndTheNameSuffix()
    {
        string suffix = EncodedStringTable.LookupString(-2032523339);
        var element = new RecordingElement("rules" + suffix);
        AppHost.AddElement(element);

        CommandLineQueue.ParseLine("rules \"open");
        CommandLineQueue.ParseLine("   ");
        Assert.Null(element.Received);

        CommandLineQueue.ParseLine("rules  b");
        Assert.Equal(new[] { "", "b" }, element.Received);

        CommandLineQueue.ParseLine("rules" + suffix + " x");
        Assert.Equal(new[] { "x" }, element.Received);
    }

    [Fact]
    public void MergedStepsUndoTogetherAndANewStepDropsTheRedo() => WindowJobTests.WithMainWindow(_ =>
    {
        SceneState.undoHistory ??= new ProfileRegistry();
        var first = new ObjectGroup("first");
        var second = new ObjectGroup("second");
        var third = new ObjectGroup("third");
        SceneState.undoHistory.Execute(new ModelRegistrar(first), false);
        SceneState.undoHistory.Execute(new ModelRegistrar(second), true);

        new UndoCommand().Run(new string[0]);
        Assert.DoesNotContain(first, SceneState.stlObjects);
        Assert.DoesNotContain(second, SceneState.stlObjects);

        SceneState.undoHistory.Execute(new ModelRegistrar(third), false);
        new RedoCommand().Run(new string[0]);
        Assert.DoesNotContain(first, SceneState.stlObjects);
        Assert.Contains(third, SceneState.stlObjects);
        SceneState.stlObjects.Remove(third);
    });

    [Fact]
    public void AConsoleLineRunsARegistryCommandByItsName()
    {
        var machine = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "plate");
        var selected = AppSettings.GetSelectedMachine();
        var info = new ProfileInfoCommand();
        CommandRegistry.ExtraToolbar.GetItems().Add(info);
        CommandRegistry.CommandGroups.Add(CommandRegistry.ExtraToolbar);
        AppSettings.SetSelectedMachine(machine);
        try
        {
            CommandLineQueue.ParseLine(info.Name() + " x");
            Assert.Equal(new[] { machine.Id + ResourceStrings.GetString(1582503020) + "plate", ResourceStrings.GetString(1582528115) + "Success" }, AppHost.ConsoleLines.Skip(AppHost.ConsoleLines.Count - 2));
        }
        finally
        {
            AppSettings.SetSelectedMachine(selected);
            CommandRegistry.CommandGroups.Remove(CommandRegistry.ExtraToolbar);
            CommandRegistry.ExtraToolbar.GetItems().Remove(info);
        }
    }

    [Fact]
    public void ARegistryCommandThatIsNoConsoleCommandIsRefusedByName()
    {
        var version = new VersionCommand();
        CommandRegistry.HelpToolbar.GetItems().Add(version);
        CommandRegistry.CommandGroups.Add(CommandRegistry.HelpToolbar);
        try
        {
            CommandLineQueue.ParseLine(version.Name());
            Assert.Equal(ResourceStrings.GetString(1582527924) + version.Name() + ResourceStrings.GetString(1582527902) + ResourceStrings.GetString(1582527909), AppHost.ConsoleLines.Last());
        }
        finally
        {
            CommandRegistry.CommandGroups.Remove(CommandRegistry.HelpToolbar);
            CommandRegistry.HelpToolbar.GetItems().Remove(version);
        }
    }

    [Fact]
    public void LicenceRemovalFromTheConsoleNeedsNoLoadedModelsAndCancelsOnAnotherAnswer()
    {
        bool console = AppStartup.consoleMode;
        var output = Console.Out;
        var input = Console.In;
        var written = new System.IO.StringWriter();
        AppStartup.consoleMode = true;
        Console.SetOut(written);
        Console.SetIn(new System.IO.StringReader("no\n"));
        try
        {
            Assert.Equal(0, AppSettings.CountActiveModels());
            Assert.Equal(CommandResult.Cancelled, new ActivateLicenseCommand().Run(new string[0]));
            Assert.Contains(EncodedStringTable.LookupString(-2032664569), written.ToString());
        }
        finally
        {
            AppStartup.consoleMode = console;
            Console.SetOut(output);
            Console.SetIn(input);
        }
    }

    [Fact]
    public void AWorkflowShowsTheCommandsOfItsActiveStepInOrder() =>
        WindowJobTests.WithMainWindow(window =>
        {
            var first = new FCore.pelleria.FWorkFlowStep("a");
            first.AddCommands(new[] { "MirrorCommand", "ScaleTool" }.Select(AppHost.FindCommand).ToList());
            var second = new FCore.pelleria.FWorkFlowStep("b");
            second.AddCommandId(AppHost.FindCommand("SaveAsCommand"));
            var workflow = new FCore.pelleria.workflow.FWorkFlow("flow", false) { Steps = { first, second } };
            string[] Shown() => ((List<TextLabelView>)typeof(ZalvaRa.ButtonBar).GetField("items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(window.SceneView.GetWidgets().OfType<ZalvaRa.ButtonBar>().Single(w => w.GetLabel() == EncodedStringTable.LookupString(-2032602458)))).Select(v => v.labelText).ToArray();

            try
            {
                SceneState.SetActiveWorkFlow(workflow);
                Assert.Same(first, SceneState.ActiveWorkFlowStep);
                Assert.Equal(new[] { AppHost.FindCommand("MirrorCommand").GetTag(), AppHost.FindCommand("ScaleTool").GetTag() }, Shown());

                SceneState.SetActiveWorkFlowStepByName("b");
                Assert.Equal(new[] { AppHost.FindCommand("SaveAsCommand").GetTag() }, Shown());
            }
            finally
            {
                SceneState.SetActiveWorkFlow(null);
            }
        });
}
