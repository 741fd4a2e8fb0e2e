using System.Collections.Generic;
using FCore.objects;
using Xunit;

/// <summary>Jobs of the scene, mesh and support parts that no other test ran from their command in the shown window.</summary>
[Collection(nameof(PrinterJobTests))]
public class EditSupportAuditJobTests
{
    [Fact]
    public void SmoothMeshFromItsCommandShowsTheBrushAndSmoothsTheFacesItPasses() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // The platform services the start puts in place (AppStartup.RunConsole): they make the brush's cursor.
        CommandRouter router = AppStartup.GetCommandRouter();
        AppStartup.SetCommandRouter(new CommandRouter());
        try
        {
            ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
            MeshModel mesh = cube.GetMeshes()[0];
            AppHost.FindCommand(nameof(SmoothMeshCommand)).RaiseChanged();
            Assert.IsType<SelectionPage>(window.GetActiveTool());
            // The brush passing the top (faces 2 and 3), as the tool publishes it.
            MessageBus.GetInstance().Publish(new ItemListHolder(new List<Triangle6> { mesh.CreateFace(2, cube.Id), mesh.CreateFace(3, cube.Id) }));
            Assert.Equal(new Vector3(4f, 6f, 6f), mesh.Vertices[4]);
            Assert.Equal(new Vector3(0f, 0f, 0f), mesh.Vertices[0]);
        }
        finally { AppStartup.SetCommandRouter(router); }
    });
}
