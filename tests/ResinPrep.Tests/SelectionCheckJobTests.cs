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
        var support = new SupportSingleObject(cube, new Vector3(5f, 5f, 10f), new Vector3(0f, 0f, -1f), true, AppSettings.GetSupportProfile().SupportSingleSetting);
        AppSettings.vft.isr(new ModelCommand(cube, support));
        ((FSupportSingleSettings)support.gwf()).TopBeamLength = 4.5f;
        ToolbarClickJobTests4.ClickToolbar<BasicSupport>();
        try
        {
            var editor = Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
            Assert.Null(editor.GetSettings<FSupportSingleSettings>());
            uint id = support.GetChildren().First().GetBaseIndexValue();
            CommandRegistry.SelectCommand.HandleClick(id, MouseButtonKind.Left, default(Ray), 0, 0, 0, DateTime.Now.Ticks);
            Assert.True(support.IsMarked());
            // The editor reads the selection when the view's next frame hands on the queued change, after the pick selected.
            Frame(view);
            Assert.Equal(4.5f, editor.GetSettings<FSupportSingleSettings>()?.TopBeamLength);
        }
        finally { AppHost.GetToolHost().CloseActiveContext(); }
    });
}
