using System;
using System.Linq;
using FCore.objects;
using TK = OpenTK.Graphics.OpenGL;
using Xunit;

/// <summary>
/// Frames of the shown window's view drawn with the program's own GL (the recorder on OpenTK, as the start hands it to the
/// renderers), not through a noting proxy: the renderers that call it as dynamic (AppHost.Gl()) bind only its own members.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class GlCallJobTests
{
    private static void Paint(Container view)
    {
        object surface = view.GetType().GetField("awForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
        ((EventHandler)surface.GetType().GetField("paintRequested", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(surface))(surface, EventArgs.Empty);
    }

    private static int Handle(MeshBase mesh, string name) => (int)typeof(MeshBase).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(mesh);

    [Fact]
    public void InPointLineModeAFrameUploadsTheSharedPointTheSupportsNodesAreDrawnWith() => SceneJobTests.InShownWindow(view =>
    {
        // A 10 mm cube 10 above the plate with one selected support under its centre, in the point-line view mode, the support tool open.
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        SelectionMode before = AppSettings.Selection;
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        try
        {
            var support = new SupportSingleObject(cube, new Vector3(5f, 5f, 10f), new Vector3(0f, 0f, -1f), true, AppSettings.GetSupportProfile().SupportSingleSetting);
            AppSettings.UndoHistory.AddStep(new ModelCommand(cube, support));
            support.SetMarked(true);
            AppSettings.Selection = SelectionMode.Default;
            ToolbarClickJobTests4.ClickToolbar<BasicSupport>();
            // The view's release of its shared point (as on closing): the next frame uploads it dialogOkButton (PointRenderer.Begin).
            view.FacePlaneBatch.Suspend();
            Paint(view);
            // The node dots' vertex array: attribute 0 reads the point's three floats, 12 bytes apart, from its 12-byte buffer.
            TK.GL.BindVertexArray(Handle(view.FacePlaneBatch, "IndexBufferId"));
            TK.GL.GetVertexAttrib(0, TK.VertexAttribParameter.ArrayEnabled, out int enabled);
            TK.GL.GetVertexAttrib(0, TK.VertexAttribParameter.ArraySize, out int size);
            TK.GL.GetVertexAttrib(0, TK.VertexAttribParameter.ArrayStride, out int stride);
            TK.GL.BindVertexArray(0);
            TK.GL.BindBuffer(TK.BufferTarget.ArrayBuffer, Handle(view.FacePlaneBatch, "VertexBufferId"));
            TK.GL.GetBufferParameter(TK.BufferTarget.ArrayBuffer, TK.BufferParameterName.BufferSize, out int bytes);
            TK.GL.BindBuffer(TK.BufferTarget.ArrayBuffer, 0);
            Assert.Equal((1, 3, 12, 12), (enabled, size, stride, bytes));
        }
        finally
        {
            AppSettings.SetPrintProfile(profile);
            AppHost.GetToolHost().CloseActiveContext();
            AppSettings.Selection = before;
            view.aagb();
            AppSettings.LoadedModels.Remove(cube);
        }
    });

    [Fact]
    public void WithLinkedCopiesAsBoxesThePickPassDrawsTheCopysMarkerByItsId() => SceneJobTests.InShownWindow(view =>
    {
        // A 10 mm cube on the plate and a linked copy of it 20 along x (the step an import as linked copies pushes), copies shown as boxes.
        RenderContext cube = SceneJobTests.Import(new[] { -5f, -5f, 0f }, new[] { 5f, 5f, 10f });
        var copy = new FCore.fobject.FLinkedCopy(cube, new Vector3(20f, 0f, 0f));
        bool boxes = AppSettings.Config().BoundingBoxLinkedCopies;
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        GlApi gl = AppStartup.GetThemeManager();
        var noted = new PreviewDrawJobTests.NotedGl(gl);
        try
        {
            AppSettings.UndoHistory.AddStep(new LinkedCopyWrapper(copy));
            AppSettings.Config().BoundingBoxLinkedCopies = true;
            // A frame with the program's GL, then one noted, each with its pick pass (a change's Redraw(true)).
            view.GetPicker().MarkDirty();
            Paint(view);
            view.GetPicker().MarkDirty();
            AppStartup.SetThemeManager((GlApi)noted.GetTransparentProxy());
            Paint(view);
        }
        finally
        {
            AppStartup.SetThemeManager(gl);
            AppSettings.Config().BoundingBoxLinkedCopies = boxes;
            AppSettings.SetPrintProfile(profile);
            AppSettings.LinkedCopies.Remove(copy);
            view.aagb();
            AppSettings.LoadedModels.Remove(cube);
        }
        // The pick pass (its framebuffer bound) draws the copy as the view's shared point at its place, by the copy's pick id.
        int pass = noted.Calls.FindLastIndex(c => (string)c[0] == "BindFramebuffer" && (int)c[2] != 0);
        Assert.True(pass > 0);
        Assert.Single(noted.Calls.Skip(pass), c => (string)c[0] == "DrawArrays" && (DrawMode)c[1] == DrawMode.Points && (int)c[3] == 1);
    });
}
