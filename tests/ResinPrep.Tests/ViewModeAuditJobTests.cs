using System;
using System.Reflection;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class ViewModeAuditJobTests
{
    [Fact]
    public void LeftViewFromItsToolbarButtonPutsTheEyeOnMinusXWithYToTheLeftAndZUp() =>
        typeof(ViewCheckAuditJobTests).GetMethod("InShownView", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { (Action<Container>)(view =>
        {
            ToolbarClickJobTests4.ClickToolbar<ViewLeftCommand>();
            // The view applies the fitted camera at its next update.
            view.UpdateCamera();
            FCore.pelleria.Machine machine = SceneState.GetMachine();
            Assert.Equal(LayoutMode.Left, AppSettings.ViewMode);
            Assert.Equal(new Vector3(-3f * Math.Max(machine.SizeX, Math.Max(machine.SizeY, machine.SizeZ)), 0f, machine.SizeZ / 4f), AppSettings.PointerPosition);
            // Seen from -X the plate's centre stays in the middle, +Y runs to the left and +Z up (screen points count bottom-up),
            // 1.5 machine widths across the view.
            float step = 10f * view.ViewWidth() / (1.5f * AppSettings.GetSelectedMachine().SizeX);
            Vector3 target = AppSettings.DragStartPosition;
            Vector2 centre = view.ToScreenPoint(target);
            Assert.Equal((view.ViewWidth() / 2f, view.ViewHeight() / 2f), (centre.X, centre.Y));
            Assert.Equal(centre.X - step, view.ToScreenPoint(target + new Vector3(0f, 10f, 0f)).X, 2);
            Assert.Equal(centre.Y + step, view.ToScreenPoint(target + new Vector3(0f, 0f, 10f)).Y, 2);
        }) });

    [Fact]
    public void TheViewPanelsSelectionSwitchesStartOneGenerationRequestAndSwitchItsModeInPlace() => SceneJobTests.InShownWindow(view =>
    {
        try
        {
            // The first switch (ToggleViewCommand) starts the request in its first mode; the third (ViewModeCommand) turns the
            // same request to the preview.
            CommandRegistry.ViewPanelCommand1.Execute();
            var request = Assert.IsType<GenerationRequest>(AppSettings.ActiveMode);
            Assert.Equal(default(GenerationMode), request.GetMode());
            CommandRegistry.ViewPanelCommand3.Execute();
            Assert.Same(request, AppSettings.ActiveMode);
            Assert.Equal((GenerationMode.Preview, nameof(GenerationMode.Preview)), (request.GetMode(), request.GetName()));
        }
        finally { AppSettings.ResetTool(); }
    });

    [Fact]
    public void FilledFrameFromItsToolbarButtonHandsTheFilledStyleToTheMeshShaderInTheNextFrame() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        // The view draws a frame only with a print profile selected (the window's, as the scene layer has it).
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        try
        {
            ToolbarClickJobTests4.ClickToolbar<FilledFrameTool>();
            Assert.Equal(CameraModeKind.FilledFrame, SceneState.cameraMode);
            Assert.True(CommandRegistry.ViewCommand18.IsReadOnly());
            Graphics2.GetMeshShader().ClipMode.Set((int)CameraModeKind.Default);
            // The frame (the view's GL surface's paint): the part's mesh gives the shader the style as its view mode.
            object surface = view.GetType().GetField("awForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
            ((EventHandler)surface.GetType().GetField("paintRequested", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(surface))(surface, EventArgs.Empty);
            Assert.Equal((int)CameraModeKind.FilledFrame, Graphics2.GetMeshShader().ClipMode.Value);
        }
        finally
        {
            AppSettings.SetPrintProfile(profile);
            AppSettings.LoadedModels.Remove(cube);
        }
    });

    [Fact]
    public void ShowIslandsOfTheSceneLayerFlipsTheSettingLocksItsButtonAndMarksThePartsForUpdate() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        ElementBase2 command = AppHost.FindCommand(nameof(ShowIslandsCommand));
        bool shown = SceneState.GetSettings().ShowIslands;
        SceneState.GetSettings().ShowIslands = false;
        command.Close();
        try
        {
            Assert.False(cube.NeedsUpdate());
            command.RaiseChanged();
            Assert.True(SceneState.GetSettings().ShowIslands);
            Assert.True(command.IsReadOnly());
            Assert.Equal(typeof(CurveSamplePainter), command.GetElementType());
            Assert.True(cube.NeedsUpdate());
        }
        finally
        {
            SceneState.GetSettings().ShowIslands = shown;
            command.Close();
        }
    });
}
