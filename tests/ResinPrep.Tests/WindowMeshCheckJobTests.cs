using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The window's mesh diagnosis button on the part opened as the start argument.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowMeshCheckJobTests
{
    [Fact]
    public void MeshDiagnosisFromItsToolbarButtonCountsTheOpenTopOfTheOpenedCube() => SceneJobTests.InShownWindow(view =>
    {
        // A 20 mm cube without its two top facets, opened as the start argument and selected.
        RenderContext cube = SliceJobTests.SelectedAtStart(WindowToolsCJobTests.OpenBox(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f }, 2, 3)).Single();
        try
        {
            ToolbarClickJobTests4.ClickToolbar<MeshDiagnosisCommand>();
            var panel = Assert.IsType<MeshCheckPanel>(AppHost.GetToolHost().PeekActiveTool());
            Control[] controls = PrinterJobTests.Controls((Control)panel.node).ToArray();
            // The rows' counts: naked edges, planar holes, non-planar holes, non-manifold edges, intersecting faces, inverted normals,
            // degenerate faces, duplicate faces, disjoint parts.
            string[] Counts() => controls.OfType<ExtendedTextBox>().Select(i => ((IToggleItem)i).Heading()).ToArray();
            // As the part opens: the open's own check has found its naked edges.
            Assert.Equal(new[] { "4", "0", "0", "0", "0", "0", "0", "0", "0" }, Counts());
            string[] boxes = LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () =>
            {
                PrinterJobTests.Click(controls.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
                // The run ends on its own thread, the panel's end on the window's: the disjoint parts row is written last.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return AppSettings.GetActiveView() == null && Counts().Last() != "0"; }, 20000));
            });
            Assert.Empty(boxes);
            // Four naked edges round one planar hole, in one piece.
            Assert.Equal(new[] { "4", "1", "0", "0", "0", "0", "0", "0", "1" }, Counts());
            Assert.Equal(10, cube.GetMeshList().Sum(m => m.GetTriangles().Length));
        }
        finally { AppHost.GetToolHost().CloseActiveTool(); }
    });
}
