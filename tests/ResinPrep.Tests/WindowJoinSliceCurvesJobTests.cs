using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The window's join slice curves button on two slice-curve parts opened as the start arguments.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowJoinSliceCurvesJobTests
{
    /// <summary>An SLC file of the given number of 1 mm layers (from z 0.5) of one square outline from (x, 0) of the given side.</summary>
    private static string Slc(int layers, float x, float side) => ImportJoinJobTests.WriteSlc(layers, Enumerable.Range(0, layers).Select(layer =>
        (layer + 0.5f, new[] { new[] { x, 0f, x + side, 0f, x + side, side, x, side, x, 0f } })));

    private static (int Layers, int Loops) Curves(RenderContext part)
    {
        var layers = Assert.IsType<CurveGroup>(Assert.Single(part.GetMeshList())).GetLayers();
        return (layers.Count, layers.Values.Sum(l => l.Count));
    }

    [Fact]
    public void JoinSliceCurvesFromItsToolbarButtonJoinsTheTwoOpenedSlcPartsIntoOnePartAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        // A 20 mm cube and a 10 mm cube beside it as slice curves, given as start arguments; their import settings taken (OK), the
        // files' layer height not the profile's: the question whether to take it, no.
        RenderContext[] parts = null;
        string[] boxes = null;
        PrinterJobTests.Modal(() => boxes = LoggerCallJobTests.AnsweredInBox(DialogResult.No, () => parts = SliceJobTests.SelectedAtStart(Slc(20, 0f, 20f), Slc(10, 30f, 10f))), (tick, buttons, form) =>
        {
            if (form.GetType().DeclaringType == typeof(MessageBox)) return false;
            PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
            return false;
        });
        Assert.Equal(new[] { ResourceStrings2.LayerThicknessTitle(), ResourceStrings2.LayerThicknessTitle() }, boxes);
        Assert.Equal(new[] { (20, 20), (10, 10) }, parts.Select(Curves).OrderByDescending(c => c.Layers));
        // One part selected: the join needs two, its box says so and nothing changes.
        RenderContext small = parts.Single(p => Curves(p).Layers == 10);
        small.Deselect(0u);
        int steps = AppSettings.UndoStack.GetCount();
        Assert.Equal(new[] { ResourceStrings2.mrl() }, LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () =>
        {
            ToolbarClickJobTests4.ClickToolbar<JoinSliceCurvesCommand3>();
            Application.DoEvents();
        }));
        Assert.Equal(parts, AppSettings.LoadedModels);
        // Both selected: one part of both parts' curves (the 10 shared layers hold a loop of each), no box, one undo step.
        small.Select(0u);
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () =>
        {
            ToolbarClickJobTests4.ClickToolbar<JoinSliceCurvesCommand3>();
            Application.DoEvents();
        }));
        RenderContext joined = Assert.Single(AppSettings.LoadedModels);
        Assert.IsType<SlcDocument>(joined);
        Assert.Equal((20, 30), Curves(joined));
        Assert.Equal(new[] { 0f, 0f, 0f, 40f, 20f, 19.525f }, SceneJobTests.Box(joined));
        Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Equal(parts.OrderBy(p => p.Id), AppSettings.LoadedModels.OrderBy(p => p.Id));
    });
}
