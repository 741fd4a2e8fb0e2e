using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// A click in the shown window's view picks through SelectionController (CommandRegistry.SelectCommand.HandleClick, as
/// Container's mouse-up hands it the pick buffer's id): the selection change it queues reaches the panels that follow the
/// selection at the end of the view's next frame (Container resolves the queued ChangedEventArgs), after the pick selected.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SelectionCheckJobTests
{
    /// <summary>A frame of the view (RenderMeshJobTests.Frame), with the window's print profile selected, as the scene layer has it.</summary>
    private static void Frame(Container view)
    {
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        try { RenderMeshJobTests.Frame(view); }
        finally { AppSettings.SetPrintProfile(profile); }
    }

    [Fact]
    public void AClickOnASupportShowsItsSettingsInTheOpenSupportEditorAfterTheNextFrame() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        var supports = new[] { 2f, 8f }.Select(x => new SupportSingleObject(cube, new Vector3(x, 5f, 10f), new Vector3(0f, 0f, -1f), true, (FSupportSingleSettings)AppSettings.GetSupportProfile().SupportSingleSetting.Clone())).ToArray();
        foreach (var support in supports) AppSettings.UndoHistory.AddStep(new ModelCommand(cube, support));
        ((FSupportSingleSettings)supports[1].GetSettings()).TopBeamLength = 4.5f;
        // With no tool active, a click on the first support, the Edit toolbar's support editor opened on it, then a click on
        // the second: it alone is selected.
        Action<SupportSingleObject> click = support => WindowSupportConnectorJobTests.Click(support.GetChildren().First().GetBaseIndexValue(), default(Ray));
        click(supports[0]);
        ToolbarClickJobTests4.ClickToolbar<SupportEditTool>();
        try
        {
            var editor = Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
            Assert.NotEqual(4.5f, editor.GetSettings<FSupportSingleSettings>().TopBeamLength);
            click(supports[1]);
            Assert.Equal(new[] { false, true }, supports.Select(support => support.IsMarked()));
            // The editor reads the selection when the view's next frame hands on the queued change, after the pick selected.
            Frame(view);
            Assert.Equal(4.5f, editor.GetSettings<FSupportSingleSettings>()?.TopBeamLength);
        }
        finally { AppHost.GetToolHost().CloseActiveContext(); }
    });

    [Fact]
    public void AShiftRightClickOnAnUnselectedSupportLeavesItSelected() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        var support = new SupportSingleObject(cube, new Vector3(5f, 5f, 10f), new Vector3(0f, 0f, -1f), true, (FSupportSingleSettings)AppSettings.GetSupportProfile().SupportSingleSetting.Clone());
        AppSettings.UndoHistory.AddStep(new ModelCommand(cube, support));
        // Shift held (AppSettings.SetShiftDown, as the window's key handler sets it); the press time lies past the context menu's window.
        AppSettings.SetShiftDown(true);
        try { CommandRegistry.SelectCommand.HandleClick(support.GetChildren().First().GetBaseIndexValue(), MouseButtonKind.Right, default(Ray), 0, 0, 0, 0L); }
        finally { AppSettings.SetShiftDown(false); }
        Assert.True(support.IsMarked());
    });
}
