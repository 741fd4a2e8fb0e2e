using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FCore.code;
using FCore.pelleria;
using FCore.objects;
using Xunit;

/// <summary>Small file jobs: handing an export to another program, importing a CLI file.</summary>
[Collection(nameof(PrinterJobTests))]
public class HandoffJobTests
{
    [Fact]
    public void SliceEndHandsTheResultToTheExternalProgramOfTheMachine()
    {
        string dir = Path.Combine(Path.GetTempPath(), "handoff-" + Path.GetRandomFileName()), script = Path.Combine(dir, "prog.sh"), stl = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 20f, 20, 20 });
        Directory.CreateDirectory(dir);
        File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > " + dir + "/got.tmp\nwc -c < \"$1\" >> " + dir + "/got.tmp\nmv " + dir + "/got.tmp " + dir + "/got.txt\n");
        System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
        Machine machine = SceneState.GetMachine();
        bool console = AppStartup.consoleMode;
        SceneState.SetMachine(new Machine(MachineType.DLP, "m") { ExternalProgram = true, ExternalProgramSurpressQuestionToOpen = true, ExternalProgramPath = script });
        AppStartup.consoleMode = true;
        try
        {
            ((SliceCommand)AppHost.FindCommand(nameof(SliceCommand))).ScheduleSliceCompletion(stl, false);
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "got.txt")); i++) System.Threading.Thread.Sleep(100);
            string[] got = File.ReadAllLines(Path.Combine(dir, "got.txt"));
            Assert.Equal(new[] { stl, "684" }, got.Select(l => l.Trim()));
            Assert.Equal(12u, System.BitConverter.ToUInt32(File.ReadAllBytes(got[0]), 80));
        }
        finally
        {
            SceneState.SetMachine(machine);
            AppStartup.consoleMode = console;
            Directory.Delete(dir, true);
            File.Delete(stl);
        }
    }

    [Fact]
    public void ExternalProgramArgumentTemplateGetsTheResultsPathAndNameInPlaceOfTheDefaultArgument()
    {
        string dir = Path.Combine(Path.GetTempPath(), "handoff-" + Path.GetRandomFileName()), script = Path.Combine(dir, "prog.sh"), result = Path.Combine(dir, "cube.zip");
        Directory.CreateDirectory(dir);
        File.WriteAllText(script, "#!/bin/sh\nfor a in \"$@\"; do echo \"$a\"; done > " + dir + "/got.tmp\nmv " + dir + "/got.tmp " + dir + "/got.txt\n");
        System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
        Machine machine = SceneState.GetMachine();
        string L(int key) => EncodedStringTable.LookupString(key);
        // The template's placeholders (the path and the name of the result) are hidden strings: their stand-ins are used here.
        SceneState.SetMachine(new Machine(MachineType.DLP, "m") { ExternalProgram = true, ExternalProgramPath = script, ExternalProgramArguments = L(-2032662887) + " n=" + L(-2032662805) });
        try
        {
            ((ExternalProgramCommand)AppHost.FindCommand(nameof(ExternalProgramCommand))).RunProgram(result);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(Path.Combine(dir, "got.txt")), 20000));
            // Each part is joined by the argument separator (a hidden string) and trimmed; the result's path stands only once.
            Assert.Equal(new[] { L(-2032513257) + result + L(-2032513257) + "n=cube.zip" }, File.ReadAllLines(Path.Combine(dir, "got.txt")));
        }
        finally
        {
            SceneState.SetMachine(machine);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ExportToProgramHandsTheChosenProgramToTheStlLinkWhoseExportEndStartsItWithTheFile()
    {
        // The command's menu lists the programs kept in a folder below the data folder.
        string dir = Path.Combine(AppStartup.GetDataFolder(), EncodedStringTable.LookupString(-2032511765)), script = Path.Combine(dir, "prog.sh"), got = Path.Combine(Path.GetTempPath(), "got-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > " + got + ".tmp\nmv " + got + ".tmp " + got + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
        var link = (StlLinkTool)AppHost.lse;
        string folder = AppStartup.GetDataFolder() + EncodedStringTable.LookupString(-2032650412) + FileSystemHelper.GetSeparator();
        bool console = AppStartup.consoleMode;
        Machine machine = SceneState.GetMachine();
        CommandRouter router = AppStartup.GetCommandRouter();
        var (part, scene) = (new FCore.objects.ObjectGroup("part") { IsShown = true }, SceneState.stlObjects.ToList());
        SceneState.stlObjects.Clear();
        SceneState.SetMachine(new Machine(MachineType.DLP, "m"));
        AppStartup.SetCommandRouter(new CommandRouter());
        if (AppStartup.GetErrorLogger() == null) AppStartup.SetErrorLogger(new DefaultErrorLogger());
        AppStartup.consoleMode = true;
        try
        {
            var command = new ExportToProgramCommand();
            MenuAction program = Assert.Single(command.GetActions());
            Assert.Equal(new[] { "prog.sh", script }, new[] { program.Text, program.Value });
            var picked = new ObjectEventArgs();
            picked.SetPayload(program.Value);
            // With nothing in the scene nothing is written, and nothing is handed on.
            command.RaiseChanged(picked);
            Assert.False(link.exportReady);
            SceneState.stlObjects.Add(part);
            command.RaiseChanged(picked);
            Assert.True(link.exportReady);
            Assert.True(Directory.Exists(folder));
            // The export file's extension comes from the hidden strings, so under their stand-in no writer takes the file:
            // the export's end is called here as the writer calls it when done.
            ConfigLoader.CompleteExport(true, null);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(got), 20000));
            string exported = File.ReadAllText(got).Trim();
            Assert.StartsWith(folder, exported);
            Assert.EndsWith(EncodedStringTable.LookupString(-2032509585) + "stl", exported);
            Assert.False(link.exportReady);
        }
        finally
        {
            AppStartup.consoleMode = console;
            SceneState.SetMachine(machine);
            AppStartup.SetCommandRouter(router);
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.AddRange(scene);
            link.exportReady = false;
            File.Delete(script);
            if (!Directory.EnumerateFileSystemEntries(dir).Any()) Directory.Delete(dir);
            File.Delete(got);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void ExportJobToolsTaskWritesAReadBackJobAgainUnderItsNewName()
    {
        var (machine, profile, slicer, console) = (SceneState.GetMachine(), SceneState.GetPrintProfile(), SceneState.GetSlicer(), AppStartup.consoleMode);
        string path = Path.Combine(Path.GetTempPath(), "job-" + System.Guid.NewGuid().ToString("N")), copy = path + "-copy";
        try
        {
            List<BuildLayer> layers = SliceJobTests.SliceCube(2f, 100);
            var written = new Machine { SliceFormatId = SliceFormat.PhotonS, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f };
            SceneState.SetMachine(written);
            PrintJob job = PrintJob.CreateForFormat(path, written, SceneState.GetPrintProfile(), null, layers.Count, 0f);
            job.ApplySlices(layers);
            job.LayerCount = job.Slices.Count;
            job.ProcessSlices(new List<TimedOperation>(), new List<ReportCollector> { new LayerReport() }, false, () => false);
            job.Export(() => false);

            // The tool's steps once a new name is chosen: the read-back job takes it and its task writes the job there.
            var read = new PhotonSFormat(job.Path);
            read.LoadSlices(() => false);
            read.Path = copy;
            Assert.True(read.TryCreateDirectory());
            new ProgressTask((failed, message) => { }, null, read).Start2(true);
            Assert.Equal(File.ReadAllBytes(job.Path), File.ReadAllBytes(copy));
        }
        finally
        {
            SceneState.SetMachine(machine);
            SceneState.SetPrintProfile(profile);
            SceneState.SetSlicer(slicer);
            AppStartup.consoleMode = console;
            File.Delete(path);
            File.Delete(copy);
        }
    }

    /// <summary>The layers as the binary CLI writer writes them, with its header end swapped for the marker the importer looks for.</summary>
    private static System.Func<string, MemoryStream> BinaryCli(List<BuildLayer> layers)
    {
        var written = new MemoryStream();
        Machine machine = SceneState.GetMachine();
        SceneState.SetMachine(new Machine(MachineType.DLP, "m"));
        try { new ModelExporter2(null, null, "cube.cli", layers).WriteBinary(written, layers); } finally { SceneState.SetMachine(machine); }
        // The stand-in string table gives the writer's header end as its key number; each importer looks for its own.
        string end = EncodedStringTable.LookupString(-2032616131), text = Encoding.ASCII.GetString(written.ToArray());
        int body = text.IndexOf(end) + end.Length;
        return marker => new MemoryStream(Encoding.ASCII.GetBytes(text.Substring(0, body - end.Length) + marker).Concat(written.ToArray().Skip(body)).ToArray());
    }

    [Fact]
    public void CliImportReadsBackEveryLayerTheBinaryCliWriterWrote()
    {
        if (SceneState.GetSettings() == null) SceneState.SetSettings(new PelleRia());
        System.Func<string, MemoryStream> File = BinaryCli(SliceJobTests.SliceCube(20f, 1000));
        var importer = new CliFileImporter(null, null, "cube.cli", false, 0.05f, false, false, 80, false);
        importer.ParseCliData(File("$$ENDHEADER"));
        var curves = (CurvesDisplay)importer.Objects.Single().GetLayers().Single();
        var other = new CliImporter(null, null, "cube.cli", false, 0.05f, false, false, 80, false);
        other.ParseStream(File(ResourceStrings.GetString(1582409069)));
        var otherCurves = (CurveGroup)other.importedObjects.Single().GetMeshList().Single();
        // The writer starts with a marker at the bottom, then one per layer top: each layer is keyed between its bottom and top.
        Assert.Equal(Enumerable.Range(0, 20).Select(i => 100f + i * 200f), curves.GetLayers().Keys);
        Assert.Equal(curves.GetLayers().Keys, otherCurves.GetLayers().Keys);
        Assert.All(curves.GetLayers().Values.Select(v => v.Count).Concat(otherCurves.GetLayers().Values.Select(v => v.Count)), n => Assert.Equal(1, n));
    }

    [Fact]
    public void CliImportAsAMeshClosesAPartOfTwoLayers()
    {
        if (SceneState.GetSettings() == null) SceneState.SetSettings(new PelleRia());
        // A 2 mm cube at 1 mm: two layers, written by the binary CLI writer and read by the import that builds a mesh (auto-arrange on).
        List<BuildLayer> layers = SliceJobTests.SliceCube(2f, 1000);
        Assert.Equal(2, layers.Count);
        // As the open does with "import as mesh" (FileWorkflow: autoArrange = !ImportSLC); the grid cell 20 is 0.1 mm in the file's units (200 a mm, see above).
        var importer = new CliImporter(null, null, "cube.cli", true, 20f, false, false, 80, false);
        importer.ParseStream(BinaryCli(layers)(ResourceStrings.GetString(1582409069)));
        var mesh = (Mesh)importer.importedObjects.Single().GetMeshList().Single();
        Assert.NotEmpty(mesh.GetTriangles());
        // A closed surface: every edge is shared by exactly two triangles.
        var edges = mesh.GetTriangles().SelectMany(t => new[] { (t.VertexIndices[0], t.VertexIndices[1]), (t.VertexIndices[1], t.VertexIndices[2]), (t.VertexIndices[2], t.VertexIndices[0]) })
            .GroupBy(e => (System.Math.Min(e.Item1, e.Item2), System.Math.Max(e.Item1, e.Item2)));
        Assert.All(edges, e => Assert.Equal(2, e.Count()));
    }
}
