using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FCore.objects;
using Xunit;

/// <summary>Bracing of single supports (the single support tool) and the exact support-collision check, as the program joins them.</summary>
[Collection(nameof(PrinterJobTests))]
public class SupportBraceJobTests
{
    [Fact]
    public void ASecondSingleSupportIsBracedToTheColumnBesideIt() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        // Two single supports clicked under the raised cube (the tool's click, as the view's pick sends it), bracing on (the profile's single-support setting).
        Assert.True(SceneState.GetSupportProfile().SupportSingleSetting.Brace);
        AppHost.FindCommand(nameof(AddSingleSupportCommand)).RaiseChanged();
        foreach (float x in new[] { 3f, 7f })
            MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, cube, new Vector3(x, 5f, 20f), new Vector3(0f, 0f, -1f), null, 0, default));
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        SupportLattice lattice = cube.FindAttachedObject(EdgeLayer.Default);
        NodeLine[] columns = lattice.GetBeams().Where(b => b.EndKind == EndKind.Main).ToArray();
        Assert.Equal(2, columns.Length);
        // The second column (x = 7) is braced to the first, 4 mm away: its braces span z 5 (the lowest brace height) to 16.8 - 1.125
        // (half a brace below the column's top), one diagonal a step (4 mm at 45°, the columns being closer than their four sizes):
        // rising from the bottom, falling at the top.
        float Height(NodeLine column, float ratio) => (float)System.Math.Round(column.StartNode.Position.Z + ratio * (column.EndNode.Position.Z - column.StartNode.Position.Z), 3);
        Assert.All(lattice.plates, brace => Assert.Equal((columns[1], columns[0], ConnectionKind.Diagonal), (brace.StartBeam, brace.EndBeam, brace.EndStyle)));
        Assert.Equal(new[] { (5f, 9f), (15.675f, 11.675f) }, lattice.plates.Select(b => (Height(b.StartBeam, b.RenderDisStart), Height(b.EndBeam, b.EndOffset))));
    });

    [Fact]
    public void TheExactCollisionToggleFindsTheSupportColumnWhereItCrossesTheCube() => SceneJobTests.InShownWindow(view =>
    {
        // A 10 mm cube from z 10 with one support from the middle of its top face, which runs down through the cube to the plate.
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppSettings.UndoHistory.AddStep(new ModelCommand(cube, new SupportSingleObject(cube, new Vector3(5f, 5f, 20f), Vector3.UnitZ, true, AppSettings.GetSupportProfile().SupportSingleSetting)));
        bool exact = AppSettings.GetSettings().CalculateExactPartSupportCollision;
        try
        {
            // The toggle runs the part's analysis (as RenderMeshJobTests runs it, with the live analysis on).
            typeof(RenderMeshJobTests).GetMethod("WithLiveAnalysis", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { cube, (System.Action)(() => CommandRegistry.ExactSupportCollisionToggle.Execute()) });
            var found = (List<List<Vector3>>)typeof(SliceAnalysisOverlay).GetField("intersectingSupports", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cube.SliceAnalysis);
            // The column's outlines inside the cube, from its bottom layer (z 10.025) up to where the tip's sphere takes over;
            // none of the support's foot on the plate.
            Assert.NotNull(found);
            Assert.Equal(10.025f, found.Min(c => c[0].Z), 3);
            Assert.All(found, outline => Assert.All(outline, p =>
            {
                Assert.InRange(p.Z, 10f, 20f);
                Assert.InRange(new Vector3(p.X - 5f, p.Y - 5f, 0f).Length(), 0f, 1.6f);
            }));
        }
        finally { AppSettings.GetSettings().CalculateExactPartSupportCollision = exact; }
    });
}
