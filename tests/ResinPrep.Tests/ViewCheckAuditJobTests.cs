using System;
using System.Collections.Generic;
using System.Reflection;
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
        // The command sets the camera (ModelView.FitToBounds) and publishes OptionFlags, on which the window's view applies it.
        CommandRegistry.ViewCommand11.Execute();

        // The fixed side views centre on the eye's y and z: an eye off the x axis would push the plate off the screen.
        Assert.Equal(LayoutMode.Right, AppSettings.ViewMode);
        Vector2 centre = view.ToScreenPoint(AppSettings.DragStartPosition);
        Assert.Equal(view.ViewWidth() / 2f, centre.X, 2);
        Assert.True(view.ToScreenPoint(AppSettings.DragStartPosition + new Vector3(0f, 10f, 0f)).X > centre.X);
    });

    [Fact]
    public void PrintChecksPageGivesTheViewTheHangingTipAsItsOneZMinimum() =>
        typeof(ViewJobTests).GetMethod("WithLoadedIslandModel", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new FCore.code.PelleRia { ImportMeshReCalculateNormals = true }, (Action<RenderContext>)(part =>
        {
            new PrintChecksTool().Execute();
            var page = Assert.IsType<GenerationSettingsView>(AppHost.GetToolHost().PeekActiveTool());
            // The page's run is over when its button is back to Apply (after every part's overlay is filled); a run that went well shows no message box.
            PropertyInfo running = typeof(SettingsPanelBase).GetProperty("ggg", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () =>
            {
                typeof(GenerationSettingsView).GetMethod("OnApply", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
                for (int i = 0; i < 100 && (bool)running.GetValue(page); i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            }));

            // The island model's pyramid hangs tip down to z 5 (its vertex normal points down); the cubes' lowest corners sit on flat bottoms.
            var minima = (List<Vector3>)typeof(SliceAnalysisOverlay).GetField("zMinima", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(part.AnalysisOverlay);
            Assert.Equal(new Vector3(42f, 2f, 5f), Assert.Single(minima));
        }) });
}
