using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// Copy, Paste and Delete from the shown window's Edit toolbar (CommandRegistry.CopyToClipboardCommand/3/5) on a part of the AppHost
/// layer (AppSettings.LoadedModels, the list the view draws) selected in the view: each is one step of the window's Undo.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class ClipboardLayerJobTests
{
    private static float[] Box(RenderContext model) => new[] { model.GetPrimaryBox().Min, model.GetPrimaryBox().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)System.Math.Round(v, 3)).ToArray();

    [Fact]
    public void CopyAndPasteFromTheToolbarAddACloneOfTheSelectedPartOneStepAcrossItsShorterSide() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        cube.SetMarked(true);
        ToolbarClickJobTests4.ClickToolbar<CopyToClipboardCommand>();
        ToolbarClickJobTests4.ClickToolbar<PasteCommand>();
        Assert.Equal(2, AppSettings.LoadedModels.Count);
        // 1.1 x the 10 mm width beside it, the cube left where it was.
        Assert.Equal(new[] { 11f, 0f, 0f, 21f, 20f, 30f }, Box(AppSettings.LoadedModels[1]));
        Assert.Equal(new[] { 0f, 0f, 0f, 10f, 20f, 30f }, Box(cube));
    });

    [Fact]
    public void CopyAndPasteOfAPartCarryingASprueStarCloneTheStarWithThePart() => SceneJobTests.InShownWindow(view =>
    {
        // A sprue star (CommandRegistry.SprueSupport) joining two picks on the underside of the cube, as SprueJobTests runs it.
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        CommandRegistry.SprueCommand5.Execute();
        foreach (float x in new[] { 3f, 7f })
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 5f, 5f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
        CommandRegistry.Current.Confirm();
        AppHost.GetToolHost().CloseActiveContext();
        Assert.IsType<SprueStarObject>(Assert.Single(cube.GetChildren()));
        cube.SetMarked(true);
        ToolbarClickJobTests4.ClickToolbar<CopyToClipboardCommand>();
        ToolbarClickJobTests4.ClickToolbar<PasteCommand>();
        Assert.Equal(2, AppSettings.LoadedModels.Count);
        var star = Assert.IsType<SprueStarObject>(Assert.Single(AppSettings.LoadedModels[1].GetChildren()));
        // The copy has a star of its own: the two picks' objects and their joint.
        Assert.NotSame(cube.GetChildren()[0], star);
        Assert.Equal(new[] { "Joint", "Object", "Object" }, star.Nodes().Select(n => n.GetKind().ToString()).OrderBy(k => k));
        Assert.Equal(new[] { 11f, 0f, 5f, 21f, 10f, 15f }, Box(AppSettings.LoadedModels[1]));
    });

    [Fact]
    public void DeleteFromTheToolbarTakesTheSelectedPartOutOfTheViewsListAndUndoPutsItBack() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), other = SceneJobTests.Import(new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        cube.SetMarked(true);
        ToolbarClickJobTests4.ClickToolbar<DeleteCommand>();
        Assert.Equal(new[] { other }, AppSettings.LoadedModels);
        ToolbarClickJobTests4.ClickToolbar<UndoCommand>();
        Assert.Equal(new[] { other, cube }, AppSettings.LoadedModels);
    });
}
