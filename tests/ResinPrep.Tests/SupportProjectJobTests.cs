using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>A part's supports in a project saved from the File menu (ProjectFileSaver) and opened again (ProjectFileDocument).</summary>
[Collection(nameof(PrinterJobTests))]
public class SupportProjectJobTests : System.IDisposable
{
    // SupportJobTests' set-up: a machine with the program's default profiles selected in both layers, put back at the end.
    private readonly SupportJobTests supports = new SupportJobTests();

    public void Dispose() => supports.Dispose();

    [Fact]
    public void ProjectFromTheFileMenuKeepsARaisedCubesSupportsAndTheirNodes() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext cube = FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f }));
        // The support command's job, then the single-support tool's command under the middle of the (lifted) underside: its nodes' meshes are tubes.
        new AutoSupportJob(null, null, new List<RenderContext> { cube }, AppSettings.GetSupportProfile(), false).RunSynchronously(true, true, true);
        var single = new SupportSingleObject(cube, new Vector3(5f, 5f, cube.GetPrimaryBox().GetMin().Z), new Vector3(0f, 0f, -1f), true, AppSettings.GetSupportProfile().SupportSingleSetting);
        new ModelCommand(cube, single).Execute();
        string path = Path.Combine(Path.GetTempPath(), "prj_" + Path.GetRandomFileName() + ThemeConfig.GetMissingText());
        var opened = new ProjectFileDocument(null, null, path);
        try
        {
            FileJobTests.WithInScene(cube, null, () => FileJobTests.RunExport(new ProjectFileSaver(null, null, path, false)));
            opened.Run(true);
        }
        finally { File.Delete(path); }

        RenderContext reopened = Assert.Single(opened.importedObjects);
        Assert.Equal(cube.GetChildren().Select(c => c.GetType()), reopened.GetChildren().Select(c => c.GetType()));
        Bendable back = Assert.Single(reopened.GetChildren().OfType<Bendable>());
        Assert.Equal(single.Nodes().Select(n => n.GetPosition()), back.Nodes().Select(n => n.GetPosition()));
        // Each node is linked again to its own mesh among the support's meshes.
        Assert.Equal(single.Nodes().Select(n => single.GetChildren().IndexOf(n.GetMesh())), back.Nodes().Select(n => back.GetChildren().IndexOf(n.GetMesh())));
    });

    [Fact]
    public void SceneProjectKeepsAnUntransformedBasePadWhenOpened()
    {
        // The scene layer's project (ProjectFile) and open (ProjectFileLoader), which keeps a part's supports whose meshes' transforms are sound (ObjectGroup.OptimizeChildren); the pad's box is built where it stands, with no transform.
        ObjectGroup cube = FileJobTests.OpenedGroupCube();
        cube.GetChildren().Add(new SupportPad(cube, new FSupportBaseConnectorSettings { Width = 4, Height = 1 }, "pad"));
        string path = Path.Combine(Path.GetTempPath(), "prj_" + Path.GetRandomFileName() + ThemeConfig.GetMissingText());
        var opened = new ProjectFileLoader(null, null, path);
        SceneState.stlObjects.Add(cube);
        try
        {
            FileJobTests.RunExport(new ProjectFile(null, null, path, false));
            opened.Start2(true);
        }
        finally { SceneState.stlObjects.Remove(cube); File.Delete(path); }
        Assert.Equal(12, Assert.Single(Assert.IsType<SupportPad>(Assert.Single(Assert.Single(opened.Objects).GetChildren())).GetMeshes()).GetTriangles().Length);
    }

    [Fact]
    public void SceneProjectSavedWhileTheImportStillAppliesItsPointsWaitsForThem()
    {
        // ApplyPointsAsync's background step keeps the mesh updating until it ends; the save's copy of the mesh (MeshModel.CloneCore) is taken after that.
        ObjectGroup cube = FileJobTests.OpenedGroupCube();
        MeshModel mesh = cube.GetMeshes().First();
        mesh.GetVertices();
        mesh.SetUpdating(true);
        new System.Threading.Thread(() => { System.Threading.Thread.Sleep(300); mesh.SetUpdating(false); }).Start();
        string path = Path.Combine(Path.GetTempPath(), "prj_" + Path.GetRandomFileName() + ThemeConfig.GetMissingText());
        SceneState.stlObjects.Add(cube);
        try { Assert.True(System.Threading.Tasks.Task.Run(() => FileJobTests.RunExport(new ProjectFile(null, null, path, false))).Wait(20000)); }
        finally { SceneState.stlObjects.Remove(cube); File.Delete(path); }
    }
}
