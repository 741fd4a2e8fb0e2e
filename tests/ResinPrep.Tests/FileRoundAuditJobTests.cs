using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Projects and STL written with linked copies and supports and read again (ConfigLoader's writers; the File menu's project).</summary>
[Collection(nameof(PrinterJobTests))]
public class FileRoundAuditJobTests
{
    // FileJobTests' set-up: settings, machine, error logger and theme, as the start leaves them.
    public FileRoundAuditJobTests() => new FileJobTests();

    /// <summary>The 10 x 20 x 30 mm cube from (1, 2, 3), opened as ConfigLoader does, in the scene for the action; scene and linked copies are put back.</summary>
    private static void WithSceneCube(System.Action<ObjectGroup> action)
    {
        ObjectGroup cube = FileJobTests.OpenedGroupCube();
        var copies = SceneState.linkedCopies.ToList();
        SceneState.stlObjects.Add(cube);
        try { action(cube); }
        finally
        {
            SceneState.stlObjects.Remove(cube);
            SceneState.linkedCopies.Clear();
            SceneState.linkedCopies.AddRange(copies);
        }
    }

    /// <summary>The scene cube with what the body adds, saved as a project (ProjectFile, as the save and the autosave write it) and read by the open's project reader.</summary>
    private static ImportOperation SavedAndOpened(System.Action<ObjectGroup> extra)
    {
        string path = Path.Combine(Path.GetTempPath(), "prj_" + Path.GetRandomFileName() + ThemeConfig.GetMissingText());
        var opened = new ProjectFileLoader(null, null, path);
        WithSceneCube(cube =>
        {
            extra(cube);
            try
            {
                FileJobTests.RunExport(new ProjectFile(null, null, path, false));
                opened.Start2(true);
            }
            finally { File.Delete(path); }
        });
        return opened;
    }

    [Fact]
    public void ProjectWithABasePadUnderItsPartOpensAgain()
    {
        // A base pad (its box mesh, BoxShape) under the part: the reader makes each mesh it reads through its parameterless constructor.
        ImportOperation opened = SavedAndOpened(cube => cube.GetChildren().Add(new SupportPad(cube, new FSupportBaseConnectorSettings { Width = 4, Height = 1 }, "pad")));
        MeshModel mesh = Assert.Single(Assert.Single(opened.Objects).GetMeshes());
        Assert.Equal(12, mesh.GetTriangles().Length);
    }

    [Fact]
    public void ProjectLinkedCopyFollowsItsPartWhenOpenedAgain()
    {
        // A linked copy 20 mm along x of the cube (centre 6, 12, 18): the file's copy names its part by the id the part is written under.
        ImportOperation opened = SavedAndOpened(cube => SceneState.linkedCopies.Add(new FCore.fobject.FLinkedCopy(cube, new Vector3(20f, 0f, 0f))));
        ObjectGroup part = Assert.Single(opened.Objects);
        FCore.fobject.FLinkedCopy copy = Assert.Single(opened.LinkedCopies);
        SceneState.stlObjects.Add(part);
        try
        {
            Assert.Same(part, copy.GetSourceGroup());
            Assert.Equal(new Vector3(26f, 12f, 18f), copy.GetOffset());
        }
        finally { SceneState.stlObjects.Remove(part); }
    }

    [Fact]
    public void ProjectLinkedCopyIsAddedToTheSceneUnderItsNameWhenOpened()
    {
        ImportOperation opened = SavedAndOpened(cube => SceneState.linkedCopies.Add(new FCore.fobject.FLinkedCopy(cube, new Vector3(20f, 0f, 0f))));
        FCore.fobject.FLinkedCopy copy = Assert.Single(opened.LinkedCopies);
        // The open's end (ConfigLoader.CompleteLoad) applies the parts, here where the file puts them, and adds the copy as one undo step.
        var undo = SceneState.undoHistory;
        SceneState.undoHistory = new ProfileRegistry();
        opened.SkipPlacement = true;
        try
        {
            opened.ProcessImports();
            Assert.Contains(copy, SceneState.linkedCopies);
            Assert.Equal(Assert.Single(opened.Objects).Name, copy.Name);
        }
        finally { SceneState.undoHistory = undo; SceneState.linkedCopies.Remove(copy); }
    }

    [Fact]
    public void StlExportWritesALinkedCopyAtItsOffset()
    {
        // ConfigLoader's STL writer (binary, joined): the cube's 12 facets, then the copy's 12 moved 20 mm along x.
        string path = Path.Combine(Path.GetTempPath(), "lc_" + Path.GetRandomFileName() + ".stl");
        WithSceneCube(cube =>
        {
            SceneState.linkedCopies.Add(new FCore.fobject.FLinkedCopy(cube, new Vector3(20f, 0f, 0f)));
            FileJobTests.RunExport(new StlExporter(null, null, path, new FCore.pelleria.FExportStlSettings(), false));
        });
        byte[] b = File.ReadAllBytes(path);
        File.Delete(path);
        float[] x = Enumerable.Range(0, 24).SelectMany(f => new[] { 0, 3, 6 }.Select(i => System.BitConverter.ToSingle(b, 84 + 50 * f + 12 + 4 * i))).ToArray();
        Assert.Equal(new[] { 24f, 1f, 11f, 21f, 31f }, new[] { System.BitConverter.ToUInt32(b, 80), x.Take(36).Min(), x.Take(36).Max(), x.Skip(36).Min(), x.Skip(36).Max() });
    }

    [Fact]
    public void ProjectFromTheFileMenuKeepsItsLinkedCopyAtItsOffset() => SceneJobTests.AppHostLayer(() =>
    {
        // The File menu's project writer (FileWorkflow.ExportFile's ProjectFileSaver) and the open's reader (ProjectFileDocument), a linked copy 20 mm along x.
        string path = Path.Combine(Path.GetTempPath(), "prj_" + Path.GetRandomFileName() + ThemeConfig.GetMissingText());
        RenderContext cube = FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 1f, 2, 3 }, new[] { 11f, 22, 33 }));
        var copy = new FCore.fobject.FLinkedCopy(cube, new Vector3(20f, 0f, 0f));
        AppSettings.LinkedCopies.Add(copy);
        try { FileJobTests.WithInScene(cube, null, () => FileJobTests.RunExport(new ProjectFileSaver(null, null, path, false))); }
        finally { AppSettings.LinkedCopies.Remove(copy); }
        var opened = new ProjectFileDocument(null, null, path);
        try { opened.Run(true); }
        finally { File.Delete(path); }
        FCore.fobject.FLinkedCopy reopened = Assert.Single(opened.linkedCopies);
        FileJobTests.WithInScene(Assert.Single(opened.importedObjects), null, () => Assert.Equal(new Vector3(20f, 0f, 0f), reopened.GetRelativeOffset()));
    });
}
