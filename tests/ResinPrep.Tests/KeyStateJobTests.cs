using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// The modifier keys as the shown window takes them (MainForm's KeyDown/KeyUp, which the form previews for its controls) reach
/// the scene layer's picks and view: Shift is SceneState's preview flag, Ctrl its overlay flag (SelectionController tests
/// AppSettings.IsShiftDown/IsControlDown at the same points of the other layer's pick, which are its shadowEnabled and axesVisible flags).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class KeyStateJobTests
{
    // A modifier key pressed or let go in the shown window, as the form raises it.
    private static void Key(Form form, string what, Keys key) =>
        typeof(Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(key) });

    // A left click on the cube's facet 0, as the view hands it to the pick command with the ids of its pick pass.
    private static void Click(ObjectGroup cube)
    {
        MeshModel mesh = cube.GetMeshes()[0];
        RenderTarget.WriteState(mesh);
        AppHost.pickHandler.HandlePick(mesh.ToGlobalId(0), MouseButtonKind.Left, new InverseRay(new Vector3(5f, 5f, 20f), new Vector3(0f, 0f, -1f)), 10, 10, 0, DateTime.Now.Ticks);
    }

    [Fact]
    public void AShiftClickOnASecondCubeAddsItToTheSelection() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup first = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        ObjectGroup second = WindowJobTests.SelectedCube(new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        Click(first);
        Assert.Equal(new[] { true, false }, new[] { first, second }.Select(c => c.IsSelected()));
        Key(form, "KeyDown", Keys.ShiftKey | Keys.Shift);
        try { Click(second); }
        finally { Key(form, "KeyUp", Keys.ShiftKey); }
        Assert.Equal(new[] { true, true }, new[] { first, second }.Select(c => c.IsSelected()));
    });

    // Ctrl held on the form over a right press, move and release on the view's surface.
    private static void CtrlRightDrag(Form form, Control surface)
    {
        void Mouse(string what, int x, int y) =>
            typeof(Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(surface, new object[] { new MouseEventArgs(MouseButtons.Right, 1, x, y, 0) });
        Key(form, "KeyDown", Keys.ControlKey | Keys.Control);
        try
        {
            Mouse("MouseDown", 100, 100);
            // The view takes a move at most every 40 ms.
            System.Threading.Thread.Sleep(50);
            Mouse("MouseMove", 140, 120);
            Mouse("MouseUp", 140, 120);
        }
        finally { Key(form, "KeyUp", Keys.ControlKey); }
    }

    [Fact]
    public void CtrlAndARightDragPanTheViewInsteadOfTurningIt() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ModelView view = window.SceneView;
        GlViewport viewport = PrinterJobTests.Controls(form).OfType<GlViewport>().Single();
        Vector3 position = SceneState.cameraPosition, target = SceneState.cameraTarget;
        try
        {
            AppHost.FindCommand(nameof(PerspectiveViewCommand)).RaiseChanged();
            view.ApplyCamera();
            Vector3 before = SceneState.cameraTarget, offset = SceneState.cameraPosition - SceneState.cameraTarget;
            CtrlRightDrag(form, viewport);
            // A pan moves the point the camera looks at with the camera; a turn keeps it and moves the camera round it.
            Assert.True((SceneState.cameraTarget - before).Length() > 1f);
            Assert.True(((SceneState.cameraPosition - SceneState.cameraTarget) - offset).Length() < 0.01f);
        }
        finally
        {
            SceneState.cameraPosition = position;
            SceneState.cameraTarget = target;
        }
    });

    [Fact]
    public void CtrlAndARightDragPanTheOtherLayersViewToo() => SceneJobTests.InShownWindow(view =>
    {
        // The AppHost layer's view (Container) reads Ctrl as AppSettings' shadowEnabled, as its gumball and tree do.
        Control surface = (Control)typeof(Container).GetField("awForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
        Form form = surface.FindForm();
        Vector3 position = AppSettings.PointerPosition, target = AppSettings.DragStartPosition;
        LayoutMode mode = AppSettings.ViewMode;
        try
        {
            // A perspective camera (no preset view, where a right drag always pans) 100 mm off the plate's centre in each axis.
            AppSettings.ViewMode = LayoutMode.None;
            (AppSettings.PointerPosition, AppSettings.DragStartPosition) = (new Vector3(100f, 100f, 100f), Vector3.Zero);
            Vector3 before = AppSettings.DragStartPosition, offset = AppSettings.PointerPosition - AppSettings.DragStartPosition;
            CtrlRightDrag(form, surface);
            Assert.True((AppSettings.DragStartPosition - before).Length() > 1f);
            Assert.True(((AppSettings.PointerPosition - AppSettings.DragStartPosition) - offset).Length() < 0.01f);
        }
        finally
        {
            (AppSettings.PointerPosition, AppSettings.DragStartPosition, AppSettings.ViewMode) = (position, target, mode);
        }
    });
}
