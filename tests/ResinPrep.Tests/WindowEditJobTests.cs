using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The window's select all, deselect all and focus buttons on the parts opened as the start arguments.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowEditJobTests
{
    /// <summary>20 mm cubes given as the start arguments, opened as the window's start opens them and selected; the parts the window lists.</summary>
    private static RenderContext[] OpenedCubes(int count) => SliceJobTests.SelectedAtStart(Enumerable.Range(0, count).Select(i => BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f })).ToArray());

    // The click on the window's toolbar button, with no message box, and the window's message loop run after it.
    private static void Click<T>() where T : CommandBase
    {
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, ToolbarClickJobTests4.ClickToolbar<T>));
        System.Windows.Forms.Application.DoEvents();
    }

    [Fact]
    public void SelectAllFromItsToolbarButtonSelectsTheOpenedPart() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = OpenedCubes(1).Single();
        cube.Deselect(0u);
        Click<SelectAllCommand>();
        Assert.True(cube.IsMarked());
        Assert.Equal(new[] { cube }, AppSettings.GetRegularModels());
    });

    [Fact]
    public void AClickInTheViewOnAFacetOfTheOpenedPartWithNoToolActiveSelectsIt() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = OpenedCubes(1).Single();
        cube.Deselect(0u);
        System.Windows.Forms.Application.DoEvents();
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        // The id the view's pick buffer holds for the underside's first facet, and a ray up through it, as Container hands them.
        WindowSupportConnectorJobTests.Click(cube.GetMeshList().First().GetBaseIndexValue(), new Ray(new Vector3(-5f, -5f, -10f), new Vector3(0f, 0f, 1f)));
        Assert.True(cube.IsMarked());
        Assert.Equal(new[] { cube }, AppSettings.GetRegularModels());
    });

    [Fact]
    public void DeselectAllFromItsToolbarButtonDeselectsTheSelectedPart() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = OpenedCubes(1).Single();
        Click<DeselectAllCommand2>();
        Assert.False(cube.IsMarked());
        Assert.Empty(AppSettings.GetRegularModels());
    });

    [Fact]
    public void FocusFromItsToolbarButtonHidesTheOtherOfTwoOpenedParts() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext[] cubes = OpenedCubes(2);
        cubes[0].Deselect(0u);
        cubes[1].Select(0u);
        SceneJobTests.KeepingTheCamera(() =>
        {
            Click<FocusCommand2>();
            Assert.Equal(new[] { false, true }, cubes.Select(c => c.Visible));
            Assert.Equal(new[] { cubes[1] }, AppSettings.GetActiveModels());
            // The camera looks at the focused part's centre.
            Assert.Equal(cubes[1].GetPrimaryBox().Center(), SceneState.cameraTarget);
        });
    });
}
