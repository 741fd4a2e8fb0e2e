using System.IO;
using System.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

/// <summary>The program started by a host application: the job folder it hands over on the command line, and the hand-back into it.</summary>
[Collection(nameof(PrinterJobTests))]
public class EmbedJobTests
{
    private static string L(int key) => EncodedStringTable.LookupString(key);

    // A job folder as the host writes it: the manifest (print size and resolution, one model entry) and the model's descriptor and mesh.
    // The file names and separators are hidden strings, the folder separator too: their stand-ins are used, so the folder's files lie
    // side by side in one temp folder.
    private static string WriteJobFolder()
    {
        string root = Path.Combine(Path.GetTempPath(), "embed-" + Path.GetRandomFileName());
        string dir = Path.Combine(root, "job"), S = FileSystemHelper.GetSeparator(), model = dir + S + "models" + S + "1" + S + "info";
        Directory.CreateDirectory(root);
        // Seven fields: the second names the session's model, the last three are the descriptor's path below the job folder.
        string entry = string.Join(L(-2032513870), "a", "session", "c", "d", "models", "1", "info" + L(-2032632908));
        File.WriteAllText(dir + S + L(-2032617334), "{\"Id\":\"p1\",\"printParameters\":{\"sizeX_mm\":100,\"sizeY_mm\":50,\"sizeZ_mm\":80,"
            + "\"resolutionX_um\":50,\"resolutionY_um\":25,\"resolutionZ_um\":50},\"modifications\":[],\"models\":[\"" + entry + "\"]}");
        File.WriteAllText(model + L(-2032632908), "{\"id\":\"1\",\"name\":\"cube\"}");
        using (var w = new BinaryWriter(File.Create(model + L(-2032618184))))
        {
            float[][] corners = BinaryStlBox.Corners(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 });
            w.Write(new byte[24]);
            w.Write(corners.Length);
            w.Write(BinaryStlBox.Faces.Length);
            foreach (float[] c in corners) foreach (float v in c) w.Write((double)v);
            foreach (int[] f in BinaryStlBox.Faces) foreach (int i in f) w.Write(i);
        }
        return dir;
    }

    // The export job that runs (ConfigLoader.RunExport) until its end (CompleteExport) releases it.
    private static bool Exporting() => typeof(ConfigLoader).GetField("activeExport", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null) != null;

    private static void WithStartedSession(System.Action<string> body)
    {
        if (SceneState.GetSettings() == null) SceneState.SetSettings(new FCore.code.PelleRia());
        SceneState.undoHistory ??= new ProfileRegistry();
        if (AppStartup.GetDeviceMonitor() == null) AppStartup.SetDeviceMonitor(new ItemPairCollector());
        if (AppStartup.GetErrorLogger() == null) AppStartup.SetErrorLogger(new DefaultErrorLogger());
        var (machine, console, scene) = (SceneState.GetMachine(), AppStartup.consoleMode, SceneState.stlObjects.ToList());
        var pending = FileWorkflow.PendingFiles.ToList();
        string dir = WriteJobFolder();
        SceneState.SetMachine(new Machine(MachineType.DLP, "m"));
        SceneState.stlObjects.Clear();
        AppStartup.consoleMode = true;
        try
        {
            // The host's call: a fixed word, the job folder, a fixed word, the output folder (their words are hidden strings).
            ConfigLoader.ProcessStartupArgs(new[] { L(-2032617930), dir, L(-2032617982), Path.Combine(dir, "out") });
            body(dir);
        }
        finally
        {
            SceneState.SetMachine(machine);
            AppStartup.consoleMode = console;
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.AddRange(scene);
            FileWorkflow.PendingFiles.Clear();
            FileWorkflow.PendingFiles.AddRange(pending);
            PrintSessionLoader.SetBaseDirectory(null);
            PrintSessionLoader.SetOutputDirectory(null);
            PrintSessionLoader.SetSettings(null);
            PrintSessionLoader.SetModels(null);
            PrintSessionLoader.SetSelectedModelName(null);
            Directory.Delete(Path.GetDirectoryName(dir), true);
        }
    }

    [Fact]
    public void TheJobFolderOnTheCommandLineIsLoadedAsThePrintSession() => WithStartedSession(dir =>
    {
        Assert.Equal(dir, PrintSessionLoader.GetBaseDirectory());
        Assert.False(PrintSessionLoader.GetHasLoadedModels());
        // The manifest's print size sets the machine, its resolution the pixel counts (100 mm at 50 µm, 50 mm at 25 µm).
        Machine machine = SceneState.GetMachine();
        Assert.Equal(new[] { 100f, 50f, 80f }, new[] { machine.SizeX, machine.SizeY, machine.SizeZ });
        Assert.Equal(new[] { 2000, 2000 }, new[] { machine.PixelsX, machine.PixelsY });
        Assert.Equal("cube", Assert.Single(PrintSessionLoader.GetModels()).name);
        Assert.Equal("session", PrintSessionLoader.GetSelectedModelName());
        // The model's mesh is in the scene.
        ObjectGroup part = Assert.Single(SceneState.stlObjects);
        Assert.Equal("cube", part.Name);
        Assert.Equal(12, Assert.Single(part.GetMeshes()).GetTriangles().Length);
    });

    [Fact]
    public void TheJobFoldersSavedProjectIsReopenedAtTheNextStartWithoutItsModelsTwice() => WithStartedSession(dir =>
    {
        // The project a hand-back saves into the job folder: the session's part and one the user added.
        var extra = new ObjectGroup("extra");
        extra.GetMeshes().Add(Assert.Single(SceneState.stlObjects[0].GetMeshes()));
        extra.ResetDisplay();
        SceneState.stlObjects.Add(extra);
        new ProjectFile(null, null, PrintSessionLoader.EnsureOutputDirectory(), false).Start2(true);
        SceneState.stlObjects.Clear();
        ConfigLoader.ProcessStartupArgs(new[] { L(-2032617930), dir, L(-2032617982), Path.Combine(dir, "out") });
        Assert.Equal(new[] { "cube", "extra" }, SceneState.stlObjects.Select(o => o.Name));
    });

    [Fact]
    public void LaunchHandsTheSceneBackIntoTheJobFolderItCameFrom() => WithStartedSession(dir =>
    {
        FCore.WhiteLabel label = ThemeConfig.GetWhiteLabel();
        string S = FileSystemHelper.GetSeparator(), models = dir + S + L(-2032617444) + S;
        // One model folder is there already: a part the session does not know gets the next id.
        Directory.CreateDirectory(Path.Combine(models, "1"));
        var extra = new ObjectGroup("extra");
        extra.GetMeshes().Add(Assert.Single(SceneState.stlObjects[0].GetMeshes()));
        SceneState.stlObjects.Add(extra);
        ThemeConfig.SetWhiteLabel(FCore.WhiteLabel.DordaNor);
        try
        {
            AppHost.FindCommand(nameof(LaunchCommand)).RaiseChanged();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => !Exporting(), 20000));
            // The project is saved into the job folder after the manifest is written.
            Assert.True(File.Exists(PrintSessionLoader.EnsureOutputDirectory()));
            var manifest = System.Text.Json.JsonDocument.Parse(File.ReadAllText(dir + S + L(-2032617334))).RootElement;
            string Entry(string id) => L(-2032617455) + "session" + L(-2032617374) + "p1" + L(-2032617396) + id + L(-2032617405);
            Assert.Equal(new[] { Entry("1"), Entry("2") }, manifest.GetProperty("models").EnumerateArray().Select(e => e.GetString()));
            var change = Assert.Single(manifest.GetProperty("modifications").EnumerateArray());
            Assert.Equal(new[] { L(-2032617437), "extra" }, new[] { change.GetProperty("operation").GetString(), change.GetProperty("model").GetString() });
        }
        finally { ThemeConfig.SetWhiteLabel(label); }
    });

    [Fact]
    public void LaunchWithNoLoadedModelsWritesEachScenePartAsANewModel() => WithStartedSession(dir =>
    {
        FCore.WhiteLabel label = ThemeConfig.GetWhiteLabel();
        string S = FileSystemHelper.GetSeparator();
        Directory.CreateDirectory(dir + S + L(-2032617444) + S);
        PrintSessionLoader.SetModels(null);
        ThemeConfig.SetWhiteLabel(FCore.WhiteLabel.DordaNor);
        try
        {
            AppHost.FindCommand(nameof(LaunchCommand)).RaiseChanged();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => !Exporting(), 20000));
            var manifest = System.Text.Json.JsonDocument.Parse(File.ReadAllText(dir + S + L(-2032617334))).RootElement;
            string entry = L(-2032617455) + "session" + L(-2032617374) + "p1" + L(-2032617396) + "1" + L(-2032617405);
            Assert.Equal(entry, Assert.Single(manifest.GetProperty("models").EnumerateArray()).GetString());
            Assert.Equal("cube", Assert.Single(PrintSessionLoader.GetModels()).name);
        }
        finally { ThemeConfig.SetWhiteLabel(label); }
    });

    [Fact]
    public void SaveInAJobFolderSessionHandsTheWorkBackToTheJobFolderInsteadOfWritingAProject() => WithStartedSession(dir =>
    {
        FCore.WhiteLabel label = ThemeConfig.GetWhiteLabel();
        Directory.CreateDirectory(dir + FileSystemHelper.GetSeparator() + L(-2032617444) + FileSystemHelper.GetSeparator());
        ThemeConfig.SetWhiteLabel(FCore.WhiteLabel.DordaNor);
        try
        {
            AppHost.FindCommand(nameof(SaveCommand)).RaiseChanged();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => !Exporting(), 20000));
            // The project is saved into the job folder.
            Assert.True(File.Exists(PrintSessionLoader.EnsureOutputDirectory()));
        }
        finally { ThemeConfig.SetWhiteLabel(label); }
    });

    [Fact]
    public void EmbeddedInTheAxtraHostTheWindowStartsWithoutTheToolbeltAndReportsTheHostControlItCannotBuild()
    {
        (FCore.WhiteLabel label, bool embedded) = (ThemeConfig.GetWhiteLabel(), AppHost.IsEmbedded);
        ThemeConfig.SetWhiteLabel(FCore.WhiteLabel.Axtra3d);
        AppHost.IsEmbedded = true;
        try
        {
            WindowJobTests.WithShownWindow((window, form) =>
            {
                var kinds = PrinterJobTests.Controls(form).OfType<ToolPanel>().Select(p => p.Tag).OfType<ItemKind2>();
                Assert.Equal(new[] { ItemKind2.MachinePrintProfile, ItemKind2.PartList, ItemKind2.Tool }, kinds.ToArray());
                // The host's control panel holds the vendor's editor control, whose container no part of this build makes:
                // the SDK helper reports that, and the panel is left out.
                Assert.Contains(AppStartup.GetErrorLogger().GetEntries(), e => e.StartsWith("exception: CreateAxtraUiHost: "));
            }, "CreateAxtraUiHost");
        }
        finally
        {
            ThemeConfig.SetWhiteLabel(label);
            AppHost.IsEmbedded = embedded;
        }
    }

    [Fact]
    public void EmbeddedTheToolbarsCommandsTakeTheirKeysEvenWhereTheirShortcutIsNotTakenOtherwise() => SceneJobTests.InShownWindow(view =>
    {
        (bool embedded, bool takesKey) = (AppHost.IsEmbedded, CommandRegistry.EditCommand5.IsSelected());
        // Delete stays the delete command's key, but outside embedded mode the command no longer takes it.
        CommandRegistry.EditCommand5.IsSelected(false);
        try
        {
            WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
            CommandRunJobTests.Press(System.Windows.Forms.Keys.Delete);
            Assert.Single(SceneState.stlObjects);
            AppHost.IsEmbedded = true;
            CommandRunJobTests.Press(System.Windows.Forms.Keys.Delete);
            Assert.Empty(SceneState.stlObjects);
        }
        finally
        {
            AppHost.IsEmbedded = embedded;
            CommandRegistry.EditCommand5.IsSelected(takesKey);
        }
    });

    [Fact]
    public void TheExportToolbarsExternalProgramButtonStartsTheMachinesProgramWithNoArguments() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string dir = Path.Combine(Path.GetTempPath(), "program-" + Path.GetRandomFileName()), script = Path.Combine(dir, "prog.sh"), got = Path.Combine(dir, "got.txt");
        Directory.CreateDirectory(dir);
        File.WriteAllText(script, "#!/bin/sh\necho $# > " + got + ".tmp\nmv " + got + ".tmp " + got + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
        AppSettings.SetSelectedMachine(new Machine(MachineType.DLP, "m") { ExternalProgram = true, ExternalProgramPath = script });
        try
        {
            // The button passes no file: the argument template is not used.
            CommandRegistry.StartExternalProgram.RaiseChanged();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(got), 20000));
            Assert.Equal("0", File.ReadAllText(got).Trim());
        }
        finally { Directory.Delete(dir, true); }
    });

    [Fact]
    public void AnExternalProgramFoundNowhereIsReportedWithTheThreePlacesSearched()
    {
        ErrorLogger logger = AppStartup.GetErrorLogger();
        var selected = typeof(AppSettings).GetField("selectedMachine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        object machine = selected.GetValue(null);
        AppStartup.SetErrorLogger(new DefaultErrorLogger());
        AppSettings.SetSelectedMachine(new Machine(MachineType.DLP, "m") { ExternalProgram = true, ExternalProgramPath = "no-such-prog.sh" });
        try
        {
            new ExternalProgramRunner().RaiseChanged();
            // As given, beside the program, then in its sub folder (a hidden string names it).
            string error = Assert.Single(AppStartup.GetErrorLogger().GetEntries());
            string app = AppHost.GetApplicationPath() + FileUtils.GetDirectorySeparator();
            Assert.Contains("no-such-prog.sh" + Environment.NewLine + Environment.NewLine + app + "no-such-prog.sh" + Environment.NewLine + Environment.NewLine
                + app + ResourceStrings.GetString(1582501386) + FileUtils.GetDirectorySeparator() + "no-such-prog.sh", error);
        }
        finally
        {
            selected.SetValue(null, machine);
            AppStartup.SetErrorLogger(logger);
        }
    }

    [Fact]
    public void StlLinkStartsItsProgramWithTheTemporaryExportOnceTheExportEnds() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string dir = Path.Combine(Path.GetTempPath(), "link-" + Path.GetRandomFileName()), script = Path.Combine(dir, "prog.sh"), got = Path.Combine(dir, "got.txt");
        Directory.CreateDirectory(dir);
        File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > " + got + ".tmp\nmv " + got + ".tmp " + got + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
        string link = AppSettings.GetMachineSetup().StlLinkPath;
        var part = new RenderContext("cube");
        AppSettings.LoadedModels.Add(part);
        AppSettings.GetMachineSetup().StlLinkPath = script;
        string[] folders = Directory.GetDirectories(AppHost.GetTempFolder());
        try
        {
            // The export file's extension comes from the hidden strings, so under their stand-in no writer takes the file (the export
            // says so in a box without caption): the export's end is called here as the writer calls it when done.
            Assert.Equal(new[] { ResourceStrings2.ngi() }, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () => CommandRegistry.StlLinkExporter.RaiseChanged()));
            Assert.True(CommandRegistry.StlLinkExporter.ExportPending);
            FileWorkflow.PostExportResult(true, null);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(got), 20000));
            // The file is in the one folder the export made below the temp folder.
            Assert.StartsWith(Assert.Single(Directory.GetDirectories(AppHost.GetTempFolder()).Except(folders)) + FileUtils.GetSeparator(), File.ReadAllText(got).Trim());
            Assert.EndsWith(ResourceStrings.GetString(1582499358) + "stl", File.ReadAllText(got).Trim());
            Assert.False(CommandRegistry.StlLinkExporter.ExportPending);
        }
        finally
        {
            AppSettings.GetMachineSetup().StlLinkPath = link;
            AppSettings.LoadedModels.Remove(part);
            Directory.Delete(dir, true);
        }
    });

    [Fact]
    public void AutoSaveStartClearsTheBackupsWhenTheUserDeclinesTheirRecovery()
    {
        if (SceneState.GetSettings() == null) SceneState.SetSettings(new FCore.code.PelleRia());
        if (AppStartup.GetErrorLogger() == null) AppStartup.SetErrorLogger(new DefaultErrorLogger());
        var settings = SceneState.GetSettings();
        var (autoSave, folder, input, console, extension) = (settings.AutoSave, settings.AutoSaveFolder, System.Console.In, AppStartup.consoleMode, ThemeConfig.GetMissingText());
        ThemeConfig.SetMissingText(".rpj");
        string dir = Path.Combine(Path.GetTempPath(), "autosave_" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(dir);
        File.WriteAllText(dir + "637000000000000000.rpj", "backup");
        try
        {
            (settings.AutoSave, settings.AutoSaveFolder, AppStartup.consoleMode) = (false, dir, true);
            System.Console.SetIn(new StringReader("n\n"));
            AutoSave.Start();
            Assert.Empty(Directory.GetFiles(dir));
        }
        finally
        {
            (settings.AutoSave, settings.AutoSaveFolder, AppStartup.consoleMode) = (autoSave, folder, console);
            ThemeConfig.SetMissingText(extension);
            System.Console.SetIn(input);
            Directory.Delete(dir, true);
        }
    }
}
