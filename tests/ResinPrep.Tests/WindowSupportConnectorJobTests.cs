using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The window's support connector (CommandRegistry.SupportConnectorCommand, on the support toolbar) on a cube opened as the start argument.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowSupportConnectorJobTests
{
    [Fact]
    public void SupportConnectorFromItsToolbarButtonJoinsAPickOnThePartToThePickedSupportColumnByATipBeamAsOneUndoStep() => WindowSupportToolsJobTests.WithSupportedCube(cube =>
    {
        // Lifted onto its generated supports (underside at z 8), and a basic support placed by its tool on a pick at (5, 5)
        // of the underside: a column from its tip down to its foot on the plate.
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, ToolbarClickJobTests4.ClickToolbar<BasicSupport>));
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(5f, 5f, 8f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
        AppSettings.ResetTool();
        AppHost.GetToolHost().CloseActiveTool();
        var support = Assert.IsType<SupportBasicObject>(cube.GetChildren()[1]);
        Connection column = Assert.Single(support.Segments());
        Assert.Equal(new[] { 2.25f, 2.25f, -0.15f, 7.75f, 7.75f, 8.58f }, WindowSupportToolsJobTests.Box(support));
        int steps = AppSettings.UndoStack.GetCount();

        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, ToolbarClickJobTests4.ClickToolbar<SupportConnectorCommand2>));
        Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
        Assert.Null(AppHost.GetToolHost().PeekActiveTool());
        // A click on the column's side (the middle of its edge facing +x, from (5.4, 5, 8.079) down to (7.75, 5, 0.751)),
        // then one on the underside, as the view hands them (the pick buffer's id, a ray through the point): the second
        // runs the connection.
        Mesh beam = column.GetMesh();
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () =>
        {
            Click(beam.GetBaseIndexValue(), new Ray(new Vector3(20f, 5f, 4.415f), new Vector3(-1f, 0f, 0f)));
            Assert.Single(PickedSupportPoints.Get());
            Click(cube.GetMeshList().First().GetBaseIndexValue() + 1, new Ray(new Vector3(-4.3f, 3.7f, -10f), new Vector3(0f, 0f, 1f)));
        }));
        // The column split at a joint on its axis beside the pick, the part's pick a tip joined to the joint by a tip beam.
        Assert.Equal(new[] { "Object 5 5 8.08", "Foot 5 5 0.75", "Tip -4.3 3.7 8", "Joint 5 5 4.415" },
            support.Nodes().Select(n => n.GetKind() + " " + string.Join(" ", new[] { n.GetPosition().X, n.GetPosition().Y, n.GetPosition().Z }.Select(v => (float)System.Math.Round(v, 3)))));
        Assert.DoesNotContain(column, support.Segments());
        Assert.Equal(new[] { "Branch Joint Object", "Branch Joint Foot", "Tip Tip Joint" }, support.Segments().Select(s => s.GetOwner() + " " + s.GetPoints().First().GetKind() + " " + s.GetPoints().Last().GetKind()));
        Assert.Equal(new[] { -4.55f, 2.25f, -0.15f, 7.75f, 7.75f, 8.58f }, WindowSupportToolsJobTests.Box(support));
        Assert.Equal(7, support.GetMeshes().Count);
        Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Same(column, Assert.Single(support.Segments()));
        Assert.Equal(2, support.Nodes().Count);
        Assert.Equal(new[] { 2.25f, 2.25f, -0.15f, 7.75f, 7.75f, 8.58f }, WindowSupportToolsJobTests.Box(support));
    });

    // A left click in the view as Container's mouse-up hands it: the pick buffer's id and the pick ray.
    internal static void Click(uint id, Ray ray) => CommandRegistry.SelectCommand.HandleClick(id, MouseButtonKind.Left, ray, 0, 0, 0, System.DateTime.Now.Ticks);
}
