using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FCore.objects;
using Xunit;

/// <summary>
/// The view's shared wire shapes (the unit line, circle, quarter arc, cube and square the view builds when it loads, which
/// WireMesh.DrawLine/DrawPoint/DrawMarker/DrawPlane/DrawQuad scale and place through AppHost.Current().Meshes): the drag
/// selection's rectangle, a part's box while the view is turned and the gumball of a selected part, each drawn in a frame of the
/// shown window's view (the gumball's arrow heads are the view's shared cone, GizmoRenderer's static draws). And the
/// view toolbar's analysis toggles (exact support collision, cups), after which every loaded part runs its analysis again.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class RenderMeshJobTests
{
    // What the mouse does on the view's GL surface (its MouseDown/MouseMove/MouseUp, which the view handles).
    private static void Mouse(Container view, string what, System.Windows.Forms.MouseButtons button, int x, int y) =>
        typeof(System.Windows.Forms.Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(view.GetType().GetField("awForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view), new object[] { new System.Windows.Forms.MouseEventArgs(button, 1, x, y, 0) });

    // One frame of the view (its surface's paint, as PointRenderJobTests draws it): the glDrawArrays calls as (mode, count).
    internal static List<(DrawMode, int)> Frame(Container view)
    {
        GlApi gl = AppStartup.GetThemeManager();
        var noted = new PreviewDrawJobTests.NotedGl(gl);
        AppStartup.SetThemeManager((GlApi)noted.GetTransparentProxy());
        try
        {
            object surface = view.GetType().GetField("awForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
            ((EventHandler)surface.GetType().GetField("paintRequested", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(surface))(surface, EventArgs.Empty);
        }
        finally { AppStartup.SetThemeManager(gl); }
        return noted.Calls.Where(c => (string)c[0] == "DrawArrays").Select(c => ((DrawMode)c[1], (int)c[3])).ToList();
    }

    // A 10 mm cube on the plate in the shown window's view, made ready to draw (a frame needs a print profile selected); the
    // body runs with it, then the view is put back.
    private static void WithCube(Action<Container, RenderContext> body) => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { -5f, -5f, 0f }, new[] { 5f, 5f, 10f });
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        try
        {
            // 250 ms after its start the view's hover wait runs out and marks the pick buffer for redrawing (from the timer's thread):
            // that is let happen and a frame drawn, so the frames below draw the pick pass only when the test or the mouse asks for it.
            System.Threading.SpinWait.SpinUntil(() => !view.IsBusyInteracting(), 2000);
            System.Threading.Thread.Sleep(50);
            Frame(view);
            body(view, cube);
        }
        finally
        {
            AppSettings.SetPrintProfile(profile);
            view.aagb();
            AppSettings.LoadedModels.Remove(cube);
        }
    });

    [Fact]
    public void DraggingWithTheLeftButtonDrawsTheSelectionRectangleUntilReleased() => WithCube((view, cube) =>
    {
        Mouse(view, "MouseDown", System.Windows.Forms.MouseButtons.Left, 20, 20);
        // The view takes a move only 40 ms after the last one.
        System.Threading.Thread.Sleep(60);
        Mouse(view, "MouseMove", System.Windows.Forms.MouseButtons.Left, 200, 300);
        // The rectangle is the view's shared square (4 edges, 6 vertices each) stretched over the drag (WireMesh.DrawQuad).
        Assert.Single(Frame(view), d => d == (DrawMode.Triangles, 24));
        Mouse(view, "MouseUp", System.Windows.Forms.MouseButtons.Left, 200, 300);
        Assert.DoesNotContain(Frame(view), d => d == (DrawMode.Triangles, 24));
    });

    [Fact]
    public void WhileTheViewIsTurnedAPartIsDrawnAsItsBoundingBox() => WithCube((view, cube) =>
    {
        bool boxWhileMoving = AppSettings.GetConfig().BoundingBoxDuringRotatePanZoom;
        AppSettings.GetConfig().BoundingBoxDuringRotatePanZoom = true;
        try
        {
            // The cube's 12 faces.
            Assert.Contains(Frame(view), d => d == (DrawMode.Triangles, 36));
            Mouse(view, "MouseDown", System.Windows.Forms.MouseButtons.Right, 200, 200);
            // Drawn as its box (RenderContext.DrawSelectionBox): the view's shared cube (12 edges) sized and placed on it (WireMesh.DrawPlane).
            List<(DrawMode, int)> turning = Frame(view);
            Assert.Contains(turning, d => d == (DrawMode.Triangles, 72));
            Assert.DoesNotContain(turning, d => d == (DrawMode.Triangles, 36));
            // Let go elsewhere (a release where it was pressed is a right click, which opens the context menu).
            Mouse(view, "MouseUp", System.Windows.Forms.MouseButtons.Right, 240, 200);
            Assert.Contains(Frame(view), d => d == (DrawMode.Triangles, 36));
        }
        finally { AppSettings.GetConfig().BoundingBoxDuringRotatePanZoom = boxWhileMoving; }
    });

    [Fact]
    public void ASelectedPartShowsTheGumballsRingAndArrowHeadsAlsoInThePickPass() => WithCube((view, cube) =>
    {
        // The part selected, the gumball set on the selection (as a selection change does it).
        cube.SetMarked(true);
        try
        {
            Assert.Equal(new Vector3(0f, 0f, 5f), AppSettings.ViewOptions.Invalidate());
            // The handles the part's options allow: a rotation ring (the view's shared quarter arc of 40 segments, WireMesh.DrawMarker)
            // and two arrows whose heads are the view's shared 10-sided cone (GizmoRenderer.DrawThickLine).
            List<(DrawMode, int)> drawn = Frame(view);
            Assert.Single(drawn, d => d == (DrawMode.Triangles, 240));
            Assert.Equal(2, drawn.Count(d => d == (DrawMode.Triangles, 60)));
            // The pick pass at the frame's end draws them again, by their handle ids (DrawMarkerIndexed, DrawThickLineBuffered).
            view.GetPicker().MarkDirty();
            drawn = Frame(view);
            Assert.Equal(2, drawn.Count(d => d == (DrawMode.Triangles, 240)));
            Assert.Equal(4, drawn.Count(d => d == (DrawMode.Triangles, 60)));
        }
        finally
        {
            cube.SetMarked(false);
            AppSettings.ViewOptions.Invalidate();
        }
    });

    // The part's live analysis (its SliceAnalysisOverlay) runs only while the critical surface preview (from DrawCriticalArea) and
    // live intersection are on, and slices at the print profile's layer thickness (the window's, as the scene layer has it); the
    // toggle runs with them, then the part's run is waited for.
    internal static void WithLiveAnalysis(RenderContext part, Action toggle)
    {
        bool critical = AppSettings.GetSettings().DrawCriticalArea;
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        (CriticalSurfacePreview analysis, LiveIntersectionCommand live) = (CommandRegistry.ViewCommand27, CommandRegistry.ViewCommand29);
        AppSettings.GetSettings().DrawCriticalArea = true;
        (CommandRegistry.ViewCommand27, CommandRegistry.ViewCommand29) = (new CriticalSurfacePreview(), new LiveIntersectionCommand());
        try
        {
            toggle();
            Assert.NotNull(part.SliceAnalysis);
            for (int i = 0; i < 100 && part.SliceAnalysis.IsSlicing; i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            Assert.False(part.SliceAnalysis.IsSlicing);
        }
        finally
        {
            (CommandRegistry.ViewCommand27, CommandRegistry.ViewCommand29) = (analysis, live);
            AppSettings.GetSettings().DrawCriticalArea = critical;
            AppSettings.SetPrintProfile(profile);
            AppSettings.LoadedModels.Remove(part);
        }
    }

    [Fact]
    public void TheExactCollisionToggleRunsTheAnalysisOfAPartWithASupportThroughIt() => SceneJobTests.InShownWindow(view =>
    {
        // A 10 mm cube from z 10 with one support from the middle of its top face, which runs down through the cube to the plate.
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppSettings.UndoHistory.AddStep(new ModelCommand(cube, new SupportSingleObject(cube, new Vector3(5f, 5f, 20f), Vector3.UnitZ, true, AppSettings.GetSupportProfile().SupportSingleSetting)));
        bool exact = AppSettings.GetSettings().CalculateExactPartSupportCollision;
        try
        {
            WithLiveAnalysis(cube, () => CommandRegistry.ExactSupportCollisionToggle.Execute());
            Assert.True(AppSettings.GetSettings().CalculateExactPartSupportCollision);
            // The run's result was put on the part (its lists stay null until a run ends without error).
            Assert.NotNull(typeof(SliceAnalysisOverlay).GetField("zMinima", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cube.SliceAnalysis));
        }
        finally { AppSettings.GetSettings().CalculateExactPartSupportCollision = exact; }
    });

    private static object Checks(string name, params object[] args) => typeof(PrintCheckJobTests).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

    [Fact]
    public void TheCupsToggleRunsThePartsAnalysisWhichCountsTheUpsideDownCup() => SceneJobTests.InShownWindow(view =>
    {
        // The cup of the print checks: 20 x 20 x 10 with a 16 x 16 x 8 hollow open at z 0, which the plate closes.
        var cup = (RenderContext)Checks("Import", Checks("Cup"));
        AppSettings.LoadedModels.Add(cup);
        bool cups = AppSettings.GetSettings().ShowCups;
        try
        {
            WithLiveAnalysis(cup, () => CommandRegistry.ShowCupsToggle.Execute());
            Assert.True(AppSettings.GetSettings().ShowCups);
            Assert.Equal(1, cup.SliceAnalysis.GetCupCount());
        }
        finally { AppSettings.GetSettings().ShowCups = cups; }
    });

    [Fact]
    public void ThePrintabilityCommandRunsTheViewsPartsAnalysisWithTheMap() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        bool map = AppSettings.GetSettings().DrawPrintibility;
        try
        {
            WithLiveAnalysis(cube, () => CommandRegistry.PrintabilityCommand.RaiseChanged());
            Assert.True(AppSettings.GetSettings().DrawPrintibility);
        }
        finally { AppSettings.GetSettings().DrawPrintibility = map; }
    });
}
