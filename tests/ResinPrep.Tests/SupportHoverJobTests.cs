using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The manual support tools' hover previews, each tool started from its command as the program joins it: with the
/// pointer over a part the preview is drawn where the pointer is, with the settings a click would place with.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SupportHoverJobTests
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    private static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);

    /// <summary>The ends of the first line the scene layer's view draws over the part (its node lines), read before the tool is closed (Escape).</summary>
    private static Vector3[] FirstNodeLine(DocumentManager window)
    {
        Vector3[] line = Field<Vector3[]>(Field<ColoredLineBuffer>(window.lza, "nodeLines"), "positions").Take(2).ToArray();
        window.maj();
        return line;
    }

    [Fact]
    public void TreeButtonsLiveHelpDrawsTheTreeThePointerWouldJoinWhereThePointerIs() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        bool live = AppSettings.GetSettings().LiveSupportHelp;
        AppSettings.GetSettings().LiveSupportHelp = true;
        try
        {
            ToolbarClickJobTests4.ClickToolbar<TreeSupportTool>();
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(3f, 5f, 20f), Down, null, 0, default(Ray)));
            // The pointer moves over the part's underside: the view clears its previews and sends where it is.
            view.ClearOverlays();
            Vector3 pointer = new Vector3(7f, 5f, 20f);
            EventBus.Instance().Publish(new StlPlacement(cube, pointer, pointer, 0, null));

            // Foot to hub, and for the pointer and the pick: hub to its junction, junction to it; the pointer is the end of the second.
            Vector3[] ends = Field<Vector3[]>(Field<OutlineBatch>(view, "linesToVisualize"), "positions").Take(10).ToArray();
            Assert.Equal(pointer, ends[5]);
            Assert.Equal(new Vector3(3f, 5f, 20f), ends[9]);
            Assert.Equal(4, Field<ModelBuffer>(view, "pointsToVisualize").Count);
        }
        finally
        {
            view.ClearOverlays();
            AppHost.GetToolHost().CloseActiveContext();
            AppSettings.GetSettings().LiveSupportHelp = live;
        }
    });

    [Fact]
    public void TreeButtonsLiveHelpTakesTheTipDistanceTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        bool live = AppSettings.GetSettings().LiveSupportHelp;
        AppSettings.GetSettings().LiveSupportHelp = true;
        try
        {
            ToolbarClickJobTests4.ClickToolbar<TreeSupportTool>();
            var editor = Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
            Field<System.Collections.Generic.Dictionary<string, IFloatItem>>(editor, "floatInputs")["DistanceObject"].Ratio(3f);
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(3f, 5f, 20f), Down, null, 0, default(Ray)));
            view.ClearOverlays();
            EventBus.Instance().Publish(new StlPlacement(cube, new Vector3(7f, 5f, 20f), new Vector3(7f, 5f, 20f), 0, null));

            // The pointer's junction, the start of the line to the pointer, lies the typed distance below it.
            Assert.Equal(new Vector3(7f, 5f, 17f), Field<Vector3[]>(Field<OutlineBatch>(view, "linesToVisualize"), "positions")[4]);
        }
        finally
        {
            view.ClearOverlays();
            AppHost.GetToolHost().CloseActiveContext();
            AppSettings.GetSettings().LiveSupportHelp = live;
        }
    });

    [Fact]
    public void SingleSupportButtonsLiveHelpDrawsTheTipBeamWithTheLengthTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        bool live = AppSettings.GetSettings().LiveSupportHelp;
        AppSettings.GetSettings().LiveSupportHelp = true;
        try
        {
            ToolbarClickJobTests4.ClickToolbar<SupportTool2>();
            var editor = Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
            Field<System.Collections.Generic.Dictionary<string, IFloatItem>>(editor, "floatInputs")["TopBeamLength"].Ratio(4f);
            view.ClearOverlays();
            Vector3 pointer = new Vector3(5f, 5f, 20f);
            EventBus.Instance().Publish(new StlPlacement(cube, pointer, pointer, 0, null));

            // The tip beam from the pointer, then the column down from its end.
            Vector3[] ends = Field<Vector3[]>(Field<OutlineBatch>(view, "linesToVisualize"), "positions");
            Assert.Equal(pointer, ends[0]);
            Assert.Equal(4f, (ends[1] - ends[0]).Length(), 3);
        }
        finally
        {
            view.ClearOverlays();
            AppHost.GetToolHost().CloseActiveContext();
            AppSettings.GetSettings().LiveSupportHelp = live;
        }
    });

    [Fact]
    public void SingleSupportsHoverDrawsTheTipBeamWithTheLengthTypedInItsEditor() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppHost.FindCommand(nameof(AddSingleSupportCommand)).RaiseChanged();
        SupportToolSettingsJobTests.Type(window, "TopBeamLength", 4f);
        MessageBus.GetInstance().Publish(new ItemSlot(part, new Vector3(5f, 5f, 10f), Down, 0, null));

        Assert.Equal(new[] { new Vector3(5f, 5f, 10f), new Vector3(5f, 5f, 6f) }, FirstNodeLine(window));
    });

    [Fact]
    public void DrainageHolesHoverDrawsItsAxisOneOuterDiameterTypedInItsEditorLong() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppHost.FindCommand(nameof(AddDrainageHoleCommand)).RaiseChanged();
        SupportToolSettingsJobTests.Type(window, "DiameterOutside", 3f);
        MessageBus.GetInstance().Publish(new ItemSlot(part, new Vector3(5f, 5f, 10f), Down, 0, null));

        Assert.Equal(new[] { new Vector3(5f, 5f, 10f), new Vector3(5f, 5f, 7f) }, FirstNodeLine(window));
    });
}
