using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The gumball's pivot follows a click in the view: SelectionController commits the pick to the gumball (AppSettings.RenderView,
/// as PickCommand's CommitSelection in the scene layer), so the centre-on-table command moves the clicked model by its own centre.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SelectionPivotJobTests
{
    [Fact]
    public void CentreOnTableAfterAClickOnACubeAwayFromTheCentrePutsItsMiddleOnTheTablesCentreAndItsBottomOnThePlate() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 40f, -30f, 5f }, new[] { 60f, -10f, 15f });
        CommandRegistry.SelectCommand.HandleClick(cube.GetMeshList().First().GetBaseIndexValue(), MouseButtonKind.Left, default(Ray), 0, 0, 0, DateTime.Now.Ticks);
        Assert.True(cube.IsMarked());
        ToolbarClickJobTests4.ClickToolbar<ToolbarCommand>();
        Assert.Equal(new[] { -10f, -10f, 0f, 10f, 10f, 10f },
            new[] { cube.GetPrimaryBox().Min, cube.GetPrimaryBox().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)Math.Round(v, 3)));
    });
}
