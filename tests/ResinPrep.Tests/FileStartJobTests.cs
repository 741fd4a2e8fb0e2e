using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

// Files jobs of the start and the window: a start-up argument naming an Exocad .printrequest, the advanced import's mesh check
// of an open cube, and the autosave timer started with the program.
[Collection(nameof(PrinterJobTests))]
public class FileStartJobTests
{
    public FileStartJobTests() => new FileJobTests();

    [Fact]
    public void PrintRequestAsTheStartUpArgumentOpensItsModels()
    {
        string a = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 4f, 5, 6 }), b = BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 7f, 8, 9 });
        string request = Path.Combine(Path.GetTempPath(), "in_" + Path.GetRandomFileName() + ".printrequest"), identity = "<TransformationMatrix>"
            + string.Concat(Enumerable.Range(0, 16).Select(i => $"<_{i / 4}{i % 4}>{(i % 5 == 0 ? 1 : 0)}</_{i / 4}{i % 4}>")) + "</TransformationMatrix>";
        File.WriteAllText(request, $"<PrintRequest><Files><File><Path>{a}</Path>{identity}</File><File><Path>{b}</Path>{identity}</File></Files></PrintRequest>");
        var (scene, pending, console, recent) = (SceneState.stlObjects.ToList(), FileWorkflow.PendingFiles.ToList(), AppStartup.consoleMode, SceneState.GetSettings().RecentFiles?.ToList());
        SceneState.undoHistory ??= new ProfileRegistry();
        try
        {
            AppStartup.consoleMode = true;
            FileWorkflow.PendingFiles.Clear();
            // As Program.Main hands the command line on, before the window is made.
            ConfigLoader.ProcessStartupArgs(new[] { request });
            // Nothing is left for the window start (FileWorkflow.OpenFile takes no .printrequest); the models are in the scene.
            Assert.Empty(FileWorkflow.PendingFiles);
            var sizes = SceneState.stlObjects.Except(scene).Select(part =>
            {
                MeshModel mesh = Assert.Single(part.GetMeshes());
                Vector3 p = mesh.TransformPoint(mesh.GetBounds().GetMin()), q = mesh.TransformPoint(mesh.GetBounds().GetMax());
                return new[] { q.X - p.X, q.Y - p.Y, q.Z - p.Z, mesh.Triangles.Length };
            }).ToList();
            Assert.Equal(new[] { new[] { 4f, 5f, 6f, 12f }, new[] { 7f, 8f, 9f, 12f } }, sizes);
        }
        finally
        {
            (AppStartup.consoleMode, SceneState.GetSettings().RecentFiles) = (console, recent);
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.AddRange(scene);
            FileWorkflow.PendingFiles.Clear();
            FileWorkflow.PendingFiles.AddRange(pending);
            foreach (string f in new[] { a, b, request }) File.Delete(f);
        }
    }

    [Fact]
    public void AdvancedImportOfAnOpenCubeFindsItsFourOpenEdges()
    {
        // The cube of ExportDialogJobTests' advanced import without its last side (two facets): ten facets, four open edges.
        string full = BinaryStlBox.Write(new[] { -30f, -30f, 5f }, new[] { -20f, -10f, 8f }), stl = Path.ChangeExtension(full, ".open.stl");
        byte[] bytes = File.ReadAllBytes(full).Take(84 + 50 * 10).ToArray();
        bytes[80] = 10;
        File.WriteAllBytes(stl, bytes);
        File.Delete(full);
        // The placement form's OK with its "repair meshes with errors" on (its default): the check marks the cube for repair,
        // whose local tool stops at the hidden key (MeshRepairJob's encryptionKey), and the cube is placed as it came in.
        ExportDialogJobTests.AdvancedImport(stl, (ticks, part) =>
        {
            FaceMesh mesh = Assert.IsType<FaceMesh>(Assert.Single(part.GetMeshList()));
            Assert.Equal(10, mesh.GetTriangles().Length);
            Assert.True(mesh.HasReport());
            Assert.Equal(4, mesh.CreaseEdges.Count);
            var box = part.GetSecondaryBox();
            Assert.Equal(new[] { -5f, -10f, 0f, 5f, 10f, 3f }, new[] { box.GetMin().X, box.GetMin().Y, box.GetMin().Z, box.GetMax().X, box.GetMax().Y, box.GetMax().Z });
        });
    }

    [Fact]
    public void AutoSaveTimerStartedWithTheProgramWritesTheBackupOnceTheIntervalHasPassed()
    {
        var settings = SceneState.GetSettings();
        var (autoSave, folder, minutes) = (settings.AutoSave, settings.AutoSaveFolder, settings.AutoSaveEveryMinutes);
        string dir = Path.Combine(Path.GetTempPath(), "autosave_" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
        ObjectGroup cube = FileJobTests.OpenedGroupCube();
        var scene = SceneState.stlObjects.ToList();
        SceneState.undoHistory ??= new ProfileRegistry();
        try
        {
            // The shortest interval the setting takes (1 to 20 minutes), on at the start (AppStartup's AutoSave.Start).
            (settings.AutoSave, settings.AutoSaveFolder, settings.AutoSaveEveryMinutes) = (true, dir, 1);
            SceneState.stlObjects.Add(cube);
            AutoSave.Start();
            System.Threading.Thread.Sleep(50000);
            Assert.False(Directory.Exists(dir));
            Assert.True(System.Threading.SpinWait.SpinUntil(() => Directory.Exists(dir) && Directory.GetFiles(dir).Length == 1 && !AutoSave.IsSaving, 20000));
            var loader = new ProjectFileLoader(null, null, Directory.GetFiles(dir).Single());
            loader.Start2(true);
            Assert.Equal(12, Assert.Single(Assert.Single(loader.Objects).GetMeshes()).GetTriangles().Length);
        }
        finally
        {
            settings.AutoSave = false;
            MessageBus.GetInstance().Publish(new ModelLoadedMessage());
            (settings.AutoSave, settings.AutoSaveFolder, settings.AutoSaveEveryMinutes) = (autoSave, folder, minutes);
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.AddRange(scene);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }
}
