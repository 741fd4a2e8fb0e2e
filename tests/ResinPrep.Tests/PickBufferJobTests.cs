using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The view's pick buffer: a full redraw of the shown window's view (its pick buffer dirty) refreshes the buffer at the
/// frame's end (RenderBuffer.Render, through the tool host's Scene: the view's marked support faces, picked points and
/// markers by id) and reads it back for the view's picks.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class PickBufferJobTests
{
    [Fact]
    public void AFullRedrawDrawsTheMarkedSupportFacesIntoThePickBufferAndReadsItBack() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { -5f, -5f, 0f }, new[] { 5f, 5f, 10f });
        SceneJobTests.PickFaces(cube, 0, 1, 5);
        // The view draws a frame only with a print profile selected (the window's, as the scene layer has it).
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        GlApi gl = AppStartup.GetThemeManager();
        var noted = new PreviewDrawJobTests.NotedGl(gl);
        try
        {
            // The full redraw a change asks for (ChangedMessage: Redraw(true)) marks the pick buffer dirty and paints the frame
            // at once (GlView.Start).
            AppStartup.SetThemeManager((GlApi)noted.GetTransparentProxy());
            view.Redraw(true);
        }
        finally
        {
            AppStartup.SetThemeManager(gl);
            AppSettings.SetPrintProfile(profile);
            view.aagb();
            AppSettings.LoadedModels.Remove(cube);
        }
        // The pick pass: the pick buffer's framebuffer bound, the three marked faces (the view's Supports) drawn as 9 vertices, then read back.
        int pass = noted.Calls.FindLastIndex(c => (string)c[0] == "BindFramebuffer" && (int)c[2] != 0);
        int read = noted.Calls.FindIndex(Math.Max(pass, 0), c => (string)c[0] == "ReadPixels");
        Assert.True(pass >= 0 && read > pass);
        Assert.Contains(noted.Calls.Skip(pass).Take(read - pass), c => (string)c[0] == "DrawArrays" && (DrawMode)c[1] == DrawMode.Triangles && (int)c[3] == 9);
    });
}
