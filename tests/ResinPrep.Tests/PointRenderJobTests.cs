using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The view's 3D drawing of a part and its support: a frame of the shown window's view draws the support's nodes as dots with
/// the view's shared point renderer (PointRenderer.RenderStatic), and the pick pass at the frame's end (RenderBuffer.Render
/// through AppSettings.RefreshModelBounds) draws the part's faces and the support's nodes by id (Mesh.RenderPicks,
/// PointRenderer.RenderStaticIndices).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class PointRenderJobTests
{
    /// <summary>
    /// A 10 mm cube 10 above the plate with one support under its centre (pushed as the single-support tool's click does),
    /// the given support view mode and the support tool started from its toolbar button; a frame of the view with its pick
    /// buffer dirty (a change's Redraw(true)). Gives the frame's GL calls and where the pick pass starts (its framebuffer bound).
    /// </summary>
    private static List<object[]> Drawn(Container view, SelectionMode mode, bool supportSelected, out int pass)
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        SelectionMode before = AppSettings.Selection;
        // The view draws a frame only with a print profile selected (the window's, as the scene layer has it).
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        GlApi gl = AppStartup.GetThemeManager();
        var noted = new PreviewDrawJobTests.NotedGl(gl);
        try
        {
            var support = new SupportSingleObject(cube, new Vector3(5f, 5f, 10f), new Vector3(0f, 0f, -1f), true, AppSettings.GetSupportProfile().SupportSingleSetting);
            AppSettings.UndoHistory.AddStep(new ModelCommand(cube, support));
            support.SetMarked(supportSelected);
            AppSettings.Selection = mode;
            ToolbarClickJobTests4.ClickToolbar<BasicSupport>();
            view.GetPicker().MarkDirty();
            AppStartup.SetThemeManager((GlApi)noted.GetTransparentProxy());
            // The frame: what the view's GL surface runs when it paints (GlView's paint handlers, Container.OnRender among them).
            object surface = view.GetType().GetField("awForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
            ((EventHandler)surface.GetType().GetField("paintRequested", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(surface))(surface, EventArgs.Empty);
        }
        finally
        {
            AppStartup.SetThemeManager(gl);
            AppSettings.SetPrintProfile(profile);
            AppHost.GetToolHost().CloseActiveContext();
            AppSettings.Selection = before;
            view.aagb();
            AppSettings.LoadedModels.Remove(cube);
        }
        pass = noted.Calls.FindLastIndex(c => (string)c[0] == "BindFramebuffer" && (int)c[2] != 0);
        Assert.True(pass > 0);
        return noted.Calls;
    }

    private static bool Dot(object[] call) => (string)call[0] == "DrawArrays" && (DrawMode)call[1] == DrawMode.Points && (int)call[3] == 1;

    [Fact]
    public void InPointLineModeAFrameDrawsTheSelectedSupportsNodesAsDots() => SceneJobTests.InShownWindow(view =>
    {
        var calls = Drawn(view, SelectionMode.Default, true, out int pass);
        // Bendable's point-line drawing: its tip, joint and foot, each the view's one shared point moved there (PointRenderer.RenderStatic).
        Assert.Equal(3, calls.Take(pass).Count(Dot));
    });

    [Fact]
    public void InLoadModeThePickPassDrawsTheSupportsTipById() => SceneJobTests.InShownWindow(view =>
    {
        var calls = Drawn(view, SelectionMode.Load, false, out int pass);
        // The pick pass reaches the support's own pick draw (Bendable.ReleaseResources), whose load-mode branch draws its tip's id as one point.
        Assert.Single(calls.Skip(pass), Dot);
    });

    [Fact]
    public void ThePickPassDrawsThePartsFacesById() => SceneJobTests.InShownWindow(view =>
    {
        var calls = Drawn(view, SelectionMode.None, false, out int pass);
        // The cube's 12 faces are drawn in the pick pass through the pick context (Mesh.RenderPicks), whose end follows the draw;
        // the colour shader of the frame's draw is not bound there.
        int faces = calls.FindIndex(pass, c => (string)c[0] == "DrawArrays" && (DrawMode)c[1] == DrawMode.Triangles && (int)c[3] == 36);
        Assert.True(faces > pass);
        Assert.Equal("SetPointSize", calls[faces + 2][0]);
        Assert.DoesNotContain(calls.Skip(pass), c => (string)c[0] == "UseProgram");
    });
}
