using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The view's pick buffer: a frame of the shown window's view whose pick buffer is dirty (a redraw that resets the selection)
/// refreshes it at the frame's end (RenderBuffer.Render: the view's supports, picked points and markers by id), and the view's
/// pick (its GetPixel, as a press on the view reads it) then finds what lies under the pointer.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class PickBufferJobTests
{
    [Fact]
    public void AFrameWithADirtyPickBufferDrawsItAndAPickAtThePartFindsIt() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { -5f, -5f, 0f }, new[] { 5f, 5f, 10f });
        SceneJobTests.PickFaces(cube, Enumerable.Range(0, 12).ToArray());
        // The view draws a frame only with a print profile selected (the window's, as the scene layer has it).
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        try
        {
            // The objects' change hides the machine view (RefreshSceneViews(false)): the 3D view shown again redraws in full, its pick buffer dirty.
            AppSettings.NotifyObjectsChanged(false);
            PreviewDrawJobTests.DrawFrame(view);
            Vector2 at = view.ToScreenPoint(new Vector3(0f, 0f, 5f));
            uint picked = view.GetSelection().GetPixel((int)at.X, (int)at.Y);
            Assert.True(view.Supports.GetTriangle(picked, null) != null, "picked " + picked + " at " + at.X + "," + at.Y + " dirty " + typeof(RenderBuffer).GetField("_framebufferReady", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view.GetSelection()) + " ids " + string.Join(",", view.GetSelection().GetPixelSet(0, 0, 5000, 5000).Take(20)) + " can " + view.CanRender() + " m " + (AppSettings.GetSelectedMachine() != null) + " p " + (AppSettings.GetPrintProfile() != null) + " r " + AppSettings.GetIsRefreshing() + " size " + view.ViewWidth() + "x" + view.ViewHeight());
        }
        finally
        {
            AppSettings.SetPrintProfile(profile);
            AppSettings.LoadedModels.Remove(cube);
        }
    });
}
