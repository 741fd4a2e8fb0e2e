using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class PlaneCutJobTests
{
    // A panel from its toolbar button, its Apply clicked; the run is over when the panel's button is back to Apply (its finish step).
    internal static TPanel RunPanel<TCommand, TPanel>() where TCommand : CommandBase where TPanel : SettingsPanelBase
    {
        ToolbarClickJobTests4.ClickToolbar<TCommand>();
        var panel = Assert.IsType<TPanel>(AppHost.GetToolHost().PeekActiveTool());
        PrinterJobTests.Click(System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().SelectMany(PrinterJobTests.Controls).OfType<ImageButton>().Single(x => x.Text == ResourceStrings2.mel()));
        var running = typeof(SettingsPanelBase).GetProperty("ggg", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return !(bool)running.GetValue(panel); }, 20000));
        return panel;
    }

    internal static void NestParts() => RunPanel<NestPartsCommand, JobSettingsPanel>();

    [Fact]
    public void ThePlaneCutPanelCutsTheCubeAtZIntoTwoPartsAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        // The finish step a loaded mesh gets (ObjectGroup.ApplyPoints): adjacency and neighbour links.
        cube.GetMeshes()[0].FinishBuild(0, 0, false);
        int steps = SceneState.undoHistory.GetCount();
        AppHost.FindCommand(nameof(PlaneCutCommand)).RaiseChanged();
        var panel = Assert.IsType<WorkPlanePanel>(window.GetActiveTool());
        // The Z button of the panel's direction buttons (X, Y, Z, Custom): the plane goes through the cube's centre.
        PrinterJobTests.Controls((System.Windows.Forms.Control)panel.Owner).OfType<System.Windows.Forms.RadioButton>().ElementAt(2).PerformClick();
        panel.TriggerSecondaryAction();
        string part = "cube" + EncodedStringTable.LookupString(-2032513257);
        Assert.Equal(new[] { part + "1", part + "2" }, SceneState.stlObjects.Select(o => o.Label).OrderBy(n => n));
        Assert.Equal(new[] { 0f, 5f, 5f, 10f }, SceneState.stlObjects.SelectMany(o => { float[] box = SceneJobTests.Box(o); return new[] { box[2], box[5] }; }).OrderBy(z => z));
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        SceneState.undoHistory.Undo();
        Assert.Same(cube, Assert.Single(SceneState.stlObjects));
    });

    [Fact]
    public void TheNestPartsPanelFromItsToolbarButtonPutsTwoOverlappingCubesApartOnThePlate() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext a = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), b = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        NestParts();
        // The machine's plate (the panel's offset and size fields) from its centre (the first origin): the first cube on the
        // centre, the second beside it, 1 mm apart.
        Assert.Equal(new[] { new Vector3(-5f, -5f, 0f), new Vector3(5f, 5f, 10f) }, new[] { a.GetPrimaryBox().Min, a.GetPrimaryBox().Max });
        Assert.Equal(new[] { new Vector3(-16f, -5f, 0f), new Vector3(-6f, 5f, 10f) }, new[] { b.GetPrimaryBox().Min, b.GetPrimaryBox().Max });
    });
}
