using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The select-mode commands start the scene layer's selection tool in their mode (or switch the running tool to it), and a
/// click in the view selects the faces that mode's rule takes: plane mode the clicked side's two facets, connected mode the
/// whole closed cube.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SelectModeJobTests
{
    /// <summary>A click on facet 8 of the cube (x = 10, normal +X) at (10, 6, 4), as the view hands it to the pick command (AppHost.pickHandler) with the ids of its pick pass.</summary>
    private static void ClickSide(ObjectGroup cube)
    {
        MeshModel mesh = cube.GetMeshes()[0];
        RenderTarget.WriteState(mesh);
        AppHost.pickHandler.HandlePick(mesh.ToGlobalId(8), MouseButtonKind.Left, new InverseRay(new Vector3(20f, 6f, 4f), new Vector3(-1f, 0f, 0f)), 10, 10, 0, DateTime.Now.Ticks);
    }

    [Fact]
    public void PlaneThenConnectedSelectCommandsSelectTheClickedSideThenTheWholeCube() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        // Finished as an importer finishes a loaded mesh: each facet knows its edge neighbours.
        cube.GetMeshes()[0].FinishBuild(0, 0, false);
        try
        {
            AppHost.FindCommand(nameof(SelectionCommand)).RaiseChanged();
            var tool = Assert.IsType<SelectionTool>(SceneState.activeMode);
            ClickSide(cube);
            Assert.Equal(new[] { 8, 9 }, window.SceneView.scaleLayer.GetTriangles().Select(t => t.GetLayer()).OrderBy(i => i));
            // The connected command switches the running tool: the same click replaces the selection with all twelve facets.
            AppHost.FindCommand(nameof(ImportToolDescriptor)).RaiseChanged();
            Assert.Same(tool, SceneState.activeMode);
            ClickSide(cube);
            Assert.Equal(Enumerable.Range(0, 12), window.SceneView.scaleLayer.GetTriangles().Select(t => t.GetLayer()).OrderBy(i => i));
        }
        finally { SceneState.ResetTool(); }
    });
}
