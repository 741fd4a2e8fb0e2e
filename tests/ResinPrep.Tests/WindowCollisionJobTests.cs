using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FCore.objects;
using Xunit;

/// <summary>The window's collision detection button on two cubes opened as start arguments, one moved into the other.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowCollisionJobTests
{
    // The faces of the part's first mesh that its analysis overlay marks as cutting another part.
    private static int[] Marked(RenderContext part) =>
        CollisionJobTests.Marked((ObjectOverlay)typeof(SliceAnalysisOverlay).GetField("collisions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(part.SliceAnalysis)).OrderBy(face => face).ToArray();

    [Fact]
    public void CollisionDetectionFromItsToolbarButtonMarksTheFacesWhereTheOpenedCubesCutEachOther() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext[] cubes = SliceJobTests.SelectedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }));
        // The second cube moved by the window's move (the command its move panel runs) to 6, 3 and 2 mm past the first's corner, into it.
        float[] first = SceneJobTests.Box(cubes[0]), second = SceneJobTests.Box(cubes[1]);
        CommandRegistry.Transform.RunTransform(new TransformSettings { TranslationX = first[0] + 6f - second[0], TranslationY = first[1] + 3f - second[1], TranslationZ = 2f, StlObjects = new List<RenderContext> { cubes[1] } });
        Assert.Equal(new[] { 1f, -2f, 2f, 11f, 8f, 12f }, SceneJobTests.Box(cubes[1]));
        Assert.False(AppSettings.GetSettings().CollisionDetection);
        ToolbarClickJobTests4.ClickToolbar<ToggleCollisionDetection>();
        Assert.True(AppSettings.GetSettings().CollisionDetection);
        // The first's top and far y and x sides (facets 2, 3, 6-9) cut the second; the second's bottom and near y and x sides (0, 1, 4, 5, 10, 11) the first.
        Assert.Equal(new[] { 2, 3, 6, 7, 8, 9 }, Marked(cubes[0]));
        Assert.Equal(new[] { 0, 1, 4, 5, 10, 11 }, Marked(cubes[1]));
        ToolbarClickJobTests4.ClickToolbar<ToggleCollisionDetection>();
        Assert.False(AppSettings.GetSettings().CollisionDetection);
        Assert.All(cubes, cube => Assert.Empty(Marked(cube)));
        // The rest of their analysis, which each toggle has the parts run again, is let end.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return cubes.All(cube => !cube.SliceAnalysis.IsSlicing); }, 10000));
    });
}
