using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// The scene layer's direct part drag (PelleRia.DragPartXYOnMouseDown): in the shown window's 3D view, a press on a selected
/// part hands it to the gumball (ModelView's mouse down, GumballTool.AddDragObject), the moves drag it in the plate's XY plane
/// at the grab point's height (DragTo), and the release records the move as one step of the window's undo history (EndDrag).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class PartDragJobTests
{
    // A mouse event as the window raises it on the view's GL surface (GlViewport's MouseDown/MouseMove/MouseUp handlers).
    private static void Mouse(GlViewport viewport, string what, int x, int y) =>
        typeof(Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewport, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });

    [Fact]
    public void APressDragAndReleaseOnTheSelectedCubeMovesItInXYAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        bool dragOnPress = SceneState.GetSettings().DragPartXYOnMouseDown;
        SceneState.GetSettings().DragPartXYOnMouseDown = true;
        // The window's undo history for this job only.
        SceneState.PushUndoHistory();
        try
        {
            ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
            ModelView view = window.SceneView;
            GlViewport viewport = PrinterJobTests.Controls(form).OfType<GlViewport>().Single();
            // The window's perspective view command sets the camera, which the view applies; a frame gives the cube its pick ids.
            AppHost.FindCommand(nameof(PerspectiveViewCommand)).RaiseChanged();
            view.ApplyCamera();
            view.RequestRedraw(true);
            // The press point: over the cube's top face (its facet 2) at (7, 3, 10). The pick pass draws through the view's shader
            // programs, whose sources the string stand-in hides: the facet's id is put in the pick buffer where the pass leaves it.
            Vector2 top = view.WorldToScreen(new Vector3(7f, 3f, 10f));
            int x = (int)top.X, y = view.ViewHeight() - (int)top.Y;
            var ids = (uint[])typeof(RenderTarget).GetField("_values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view.GetPicker());
            ids[(int)top.Y * view.GetPicker().width + x] = cube.GetMeshes()[0].ToGlobalId(2);
            // Where the rays through the press and release points cross the plane of the grab point's height (z 10).
            Vector3 Hit(int px, int py)
            {
                InverseRay ray = view.UpdateRay(new SkiaSharp.SKPointI(px, py), null, null);
                return ray.PointAt((10f - ray.Origin.Z) / ray.Direction.Z);
            }
            Vector3 dragged = Hit(x + 30, y + 20) - Hit(x, y);

            Mouse(viewport, "MouseDown", x, y);
            // The view takes a move at most every 40 ms.
            foreach (int step in new[] { 10, 20, 30 })
            {
                System.Threading.Thread.Sleep(50);
                Mouse(viewport, "MouseMove", x + step, y + step * 2 / 3);
            }
            Mouse(viewport, "MouseUp", x + 30, y + 20);

            Assert.True(System.Math.Abs(dragged.X) > 1f && System.Math.Abs(dragged.Y) > 1f);
            float[] moved = { dragged.X, dragged.Y, 0f, 10f + dragged.X, 10f + dragged.Y, 10f };
            Assert.All(SceneJobTests.Box(cube).Zip(moved, (a, b) => a - b), d => Assert.InRange(d, -0.01f, 0.01f));
            ToolbarClickJobTests4.ClickToolbar<UndoCommand>();
            Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 10f }, SceneJobTests.Box(cube));
        }
        finally
        {
            SceneState.PopUndoHistory();
            SceneState.GetSettings().DragPartXYOnMouseDown = dragOnPress;
        }
    });
}
