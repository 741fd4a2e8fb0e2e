using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The settings editor a toolbar support tool docks (AttachedSettingsEditor) follows the program's
/// events on the EventBus: a selection change shows the selected support's settings, a refresh
/// updates its apply button for the selection, and a profile load puts the profile's values back.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class PanelFollowJobTests
{
    private static T Field<T>(Type owner, object editor, string name) =>
        (T)owner.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(editor);

    /// <summary>Clicks the basic support's toolbar button and runs the body with the editor it docks, then leaves its mode.</summary>
    private static void InBasicSupportEditor(Action<ZalvaRa.AttachedSettingsEditor> body)
    {
        ToolbarClickJobTests4.ClickToolbar<BasicSupport>();
        try { body(Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool())); }
        finally { AppHost.GetToolHost().CloseActiveContext(); }
    }

    [Fact]
    public void BasicSupportsEditorShowsTheSettingsOfASingleSupportSelectedWhileItIsOpen() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        new SupportTool2().Execute();
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(5f, 5f, 5f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
        AppHost.GetToolHost().CloseActiveContext();
        var support = Assert.IsType<SupportSingleObject>(Assert.Single(cube.GetChildren()));
        ((FSupportSingleSettings)support.GetSettings()).TopBeamLength = 4.5f;
        InBasicSupportEditor(editor =>
        {
            support.SetMarked(true);
            // The selection change as SelectionController queues it on a click and the view's next frame resolves it.
            EventBus.Instance().Dispatch(new ChangedEventArgs());
            EventBus.Instance().Resolve<ChangedEventArgs>();
            Assert.Null(editor.GetSettings<FSupportBasicSettings>());
            Assert.Equal(4.5f, editor.GetSettings<FSupportSingleSettings>().TopBeamLength);
        });
    });

    [Fact]
    public void BasicSupportsEditorEnablesItsApplyButtonOnARefreshAfterASupportIsSelected() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        InBasicSupportEditor(editor =>
        {
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(5f, 5f, 5f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
            Assert.IsType<SupportBasicObject>(Assert.Single(cube.GetChildren())).SetMarked(true);
            var apply = Assert.IsType<ImageButton>(Field<IImageItem>(typeof(SettingsPanelBase), editor, "secondaryItem"));
            Assert.False(apply.IsActive());
            // The mode's refresh after a pick changed it.
            CommandRegistry.Current.Refresh();
            Assert.True(apply.IsActive());
        });
    });

    [Fact]
    public void BasicSupportsEditorsReloadButtonPutsTheProfilesValueBackOverATypedOne() => SceneJobTests.InShownWindow(view => InBasicSupportEditor(editor =>
    {
        float depth = AppSettings.GetSupportProfile().SupportBasicSettings.TipContactDepth;
        Field<System.Collections.Generic.Dictionary<string, IFloatItem>>(typeof(ZalvaRa.AttachedSettingsEditor), editor, "floatInputs")["TipContactDepth"].Ratio(depth + 0.3f);
        Assert.Equal(depth + 0.3f, editor.GetSettings<FSupportBasicSettings>().TipContactDepth, 3);
        PrinterJobTests.Click(Assert.IsType<ImageButton>(Field<IImageItem>(typeof(ZalvaRa.AttachedSettingsEditor), editor, "reloadOption")));
        Assert.Equal(depth, editor.GetSettings<FSupportBasicSettings>().TipContactDepth, 3);
    }));
}
