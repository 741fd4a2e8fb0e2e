using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class ViewCheckAuditJobTests
{
    // Runs the body in the shown window's view and puts the camera the view commands set back after.
    private static void InShownView(Action<Container> body) => SceneJobTests.InShownWindow(view =>
    {
        Vector3 eye = AppSettings.PointerPosition, target = AppSettings.DragStartPosition, up = AppSettings.OriginPoint;
        LayoutMode mode = AppSettings.ViewMode;
        try { body(view); }
        finally
        {
            (AppSettings.PointerPosition, AppSettings.DragStartPosition, AppSettings.OriginPoint, AppSettings.ViewMode) = (eye, target, up, mode);
            view.UpdateCamera();
        }
    });

    [Fact]
    public void RightViewCommandPutsTheEyeOnPlusXSoThePlateStaysInTheMiddleWithYToTheRight() => InShownView(view =>
    {
        CommandRegistry.ViewCommand11.Execute();

        // The fixed side views centre on the eye's y and z: an eye off the x axis would push the plate off the screen.
        Assert.Equal(LayoutMode.Right, AppSettings.ViewMode);
        Vector2 centre = view.ToScreenPoint(AppSettings.DragStartPosition);
        Assert.Equal(view.ViewWidth() / 2f, centre.X, 2);
        Assert.True(view.ToScreenPoint(AppSettings.DragStartPosition + new Vector3(0f, 10f, 0f)).X > centre.X);
    });
}
