using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The manual support tools' hover previews, each tool started from its command as the program joins it: with the
/// pointer over a part the preview is drawn where the pointer is, with the settings a click would place with (the
/// ones typed into the tool's editor).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SupportHoverJobTests
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    private static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);

    /// <summary>
    /// With live support help on, clicks the toolbar button of tool T (the CommandBase layer), types value into the
    /// named field of the editor it opens (none for no field), picks the given points on the underside of a 10 mm cube
    /// 20 above the plate and moves the pointer there (the view clears its previews and sends where it is); gives the
    /// ends of the lines the view's preview then holds, and the number of its points.
    /// </summary>
    private static (Vector3[] Ends, int Points) Hover<T>(Container view, string field, float value, Vector3 pointer, params Vector3[] picks) where T : CommandBase
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        bool live = AppSettings.GetSettings().LiveSupportHelp;
        AppSettings.GetSettings().LiveSupportHelp = true;
        try
        {
            ToolbarClickJobTests4.ClickToolbar<T>();
            if (field != null)
                Field<System.Collections.Generic.Dictionary<string, IFloatItem>>(Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool()), "floatInputs")[field].Ratio(value);
            foreach (Vector3 p in picks)
                EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, p, Down, null, 0, default(Ray)));
            view.ClearOverlays();
            EventBus.Instance().Publish(new StlPlacement(cube, pointer, pointer, 0, null));
            return (Field<Vector3[]>(Field<OutlineBatch>(view, "linesToVisualize"), "positions").ToArray(), Field<ModelBuffer>(view, "pointsToVisualize").Count);
        }
        finally
        {
            view.ClearOverlays();
            AppHost.GetToolHost().CloseActiveContext();
            AppSettings.GetSettings().LiveSupportHelp = live;
        }
    }

    [Fact]
    public void TreeButtonsLiveHelpDrawsTheTreeThePointerWouldJoinWhereThePointerIs() => SceneJobTests.InShownWindow(view =>
    {
        Vector3 pointer = new Vector3(7f, 5f, 20f);
        var preview = Hover<TreeSupportTool>(view, null, 0f, pointer, new Vector3(3f, 5f, 20f));

        // Foot to hub, then for the pointer and the pick: hub to its junction, junction to it.
        Assert.Equal(pointer, preview.Ends[5]);
        Assert.Equal(new Vector3(3f, 5f, 20f), preview.Ends[9]);
        Assert.Equal(4, preview.Points);
    });

    [Fact]
    public void TreeButtonsLiveHelpTakesTheTipDistanceTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
        // The pointer's junction, where its line to the pointer starts, lies the typed distance below it.
        Assert.Equal(new Vector3(7f, 5f, 17f), Hover<TreeSupportTool>(view, "DistanceObject", 3f, new Vector3(7f, 5f, 20f), new Vector3(3f, 5f, 20f)).Ends[4]));

    [Fact]
    public void SingleSupportButtonsLiveHelpDrawsTheTipBeamWithTheLengthTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
    {
        Vector3 pointer = new Vector3(5f, 5f, 20f);
        Vector3[] ends = Hover<SupportTool2>(view, "TopBeamLength", 4f, pointer).Ends;

        // The tip beam from the pointer, then the column down from its end.
        Assert.Equal(pointer, ends[0]);
        Assert.Equal(4f, (ends[1] - ends[0]).Length(), 3);
    });

    /// <summary>The ends of the first line the scene layer's view draws over the part (its node lines), read before the tool is closed (Escape).</summary>
    private static Vector3[] FirstNodeLine(DocumentManager window)
    {
        Vector3[] line = Field<Vector3[]>(Field<ColoredLineBuffer>(window.SceneView, "nodeLines"), "positions").Take(2).ToArray();
        window.CloseActiveTool();
        return line;
    }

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
