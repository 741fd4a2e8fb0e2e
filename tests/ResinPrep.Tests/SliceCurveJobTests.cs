using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SliceCurveJobTests
{
    /// <summary>A 10 x 10 x 1 mm cube written to SLC and opened again (CurveJobTests, with its profile): one selected slice part.</summary>
    private static SliceObject SlcCube()
    {
        using (new CurveJobTests())
            return CurveJobTests.SlcOf(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 1f });
    }

    [Fact]
    public void JoinSliceCurvesToolTakesThePickedCurveOutOfItsLayerAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        SliceObject part = SlcCube();
        SceneState.stlObjects.Add(part);
        var curves = (CurvesDisplay)part.GetMeshes().Single();
        // The view's pick pass hands the curves their ids: one per curve point, layer by layer.
        RenderTarget.WriteState(curves);
        var layers = curves.GetLayers().ToList();
        uint picked = curves.GetPickMask() + (uint)layers.Take(5).Sum(l => l.Value.Sum(c => c.Length)) + 1;
        AppHost.FindCommand(nameof(JoinSliceCurvesCommand)).RaiseChanged();
        Assert.IsType<ShapeToolBase>(SceneState.activeMode);
        AppHost.pickHandler.HandlePick(picked, MouseButtonKind.Left, default(InverseRay), 10, 10, 0, System.DateTime.Now.Ticks);
        SceneState.activeMode.RunEnterAction();
        Assert.IsType<EmptyCommand>(SceneState.activeMode);
        Assert.Empty(curves.GetLayers()[layers[5].Key]);
        Assert.All(layers.Where((l, i) => i != 5), l => Assert.Single(l.Value));
        SceneState.undoHistory.Undo();
        Assert.Single(curves.GetLayers()[layers[5].Key]);
    });
}
