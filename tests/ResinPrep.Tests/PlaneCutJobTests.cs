using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class PlaneCutJobTests
{
    [Fact]
    public void ThePlaneCutPanelCutsTheCubeAtZIntoTwoPartsAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        // The finish step a loaded mesh gets (ObjectGroup.ApplyPoints): adjacency and neighbour links.
        cube.GetMeshes()[0].ylp(0, 0, false);
        int steps = SceneState.undoHistory.GetCount();
        AppHost.FindCommand(nameof(PlaneCutCommand)).RaiseChanged();
        var panel = Assert.IsType<WorkPlanePanel>(window.maf());
        // The Z button of the panel's direction buttons (X, Y, Z, Custom): the plane goes through the cube's centre.
        PrinterJobTests.Controls((System.Windows.Forms.Control)panel.Owner).OfType<System.Windows.Forms.RadioButton>().ElementAt(2).PerformClick();
        panel.TriggerSecondaryAction();
        string part = "cube" + EncodedStringTable.LookupString(-2032513257);
        Assert.Equal(new[] { part + "1", part + "2" }, SceneState.stlObjects.Select(o => o.atpq).OrderBy(n => n));
        Assert.Equal(new[] { 0f, 5f, 5f, 10f }, SceneState.stlObjects.SelectMany(o => { float[] box = SceneJobTests.Box(o); return new[] { box[2], box[5] }; }).OrderBy(z => z));
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        SceneState.undoHistory.Undo();
        Assert.Same(cube, Assert.Single(SceneState.stlObjects));
    });
}
