using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The sprue tools stand behind the Sprues licence (CommandRegistry.ApplyLicenseFilters drops their toolbar without it):
/// the tests begin behind it, at the step the tool runs on its picks.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SprueJobTests
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    /// <summary>A 10 x 10 x 5 cube 5 above the plate, added to the scene as one undo step, in the main window (the place tools keep their picks in its view).</summary>
    private static void WithCube(Action<ObjectGroup> body)
    {
        GlApi gl = AppStartup.GetThemeManager();
        try
        {
            AppStartup.SetThemeManager(new GlCallRecorder());
            WindowJobTests.WithMainWindow(w =>
            {
                w.lza.OnViewReady(null, EventArgs.Empty);
                var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
                mesh.SetVertices(BinaryStlBox.Corners(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 10f }).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
                mesh.SetTriangles(BinaryStlBox.Faces.Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
                mesh.RecalcTriangleNormals();
                mesh.RecalcBounds();
                var part = new ObjectGroup("cube");
                part.GetMeshes().Add(mesh);
                part.ResetDisplay();
                SceneState.undoHistory.Execute(new ModelRegistrar(part), false);
                body(part);
            });
        }
        finally
        {
            SceneState.activeMode = new EmptyCommand();
            AppStartup.SetThemeManager(gl);
        }
    }

    /// <summary>A pick of the place tool on the part's underside (the tool's click step: the point goes to the view's picks through the undo history).</summary>
    private static void Pick(ObjectGroup part, float x, float y) =>
        SceneState.undoHistory.mdn(new ItemSelection(new HelperTip(part, new Vector3(x, y, 5f), Down)), false);

    private static string At(object kind, float x, float y, float z) => kind + " " + string.Join(",", new[] { x, y, z }.Select(v => Math.Round(v, 3)));

    /// <summary>Asserts the one sprue the tool added to the part (its links and its nodes, any order); undo takes it off again.</summary>
    private static void AssertAdded<T>(ObjectGroup part, int links, params string[] nodes) where T : AttachedLineObject
    {
        var sprue = Assert.IsType<T>(Assert.Single(part.GetChildren()));
        Assert.Equal(links, sprue.GetJoints().Count);
        Assert.Equal(nodes.OrderBy(n => n), sprue.GetSegments().Select(n => At(n.GetKind(), n.GetPosition().X, n.GetPosition().Y, n.GetPosition().Z)).OrderBy(n => n));
        new UndoCommand().Run(new string[0]);
        Assert.Empty(part.GetChildren());
    }

    [Fact]
    public void SprueToolClickAddsOneRodOutOfTheSurfaceAsOneUndoStep() => WithCube(part =>
    {
        new SprueCommand().ApplySprue(new SliceInfo(0, 0, 0, part, new Vector3(5f, 5f, 5f), new Vector3(0f, 0f, -2f), null, 0, default));
        float length = SceneState.GetSettings().SprueSingleSettings.Length;
        AssertAdded<SprueSingle>(part, 1, At(EndKind.Begin, 5f, 5f, 5f), At(EndKind.End, 5f, 5f, 5f - length));
    });

    [Fact]
    public void SprueBarToolJoinsItsPicksAlongABarBelowThemWithAnEndPastTheFirst() => WithCube(part =>
    {
        Pick(part, 2f, 5f);
        Pick(part, 8f, 5f);
        new SprueBarCommand().PlaceSprueBar();
        FSprueBarSettings s = SceneState.GetSettings().SprueBarSettings;
        float z = 5f - s.DistanceJunction;
        Assert.NotSame(s, ((SprueBarBuilder)Assert.Single(part.GetChildren())).GetSettings());
        AssertAdded<SprueBarBuilder>(part, 4, At(EndKind.Object, 2f, 5f, 5f), At(EndKind.Object, 8f, 5f, 5f), At(EndKind.Junction, 2f, 5f, z), At(EndKind.Junction, 8f, 5f, z), At(EndKind.End, 2f - s.Length, 5f, z));
    });

    [Fact]
    public void SprueReservoirToolRunsOneReservoirFromTheFirstPickToTheSecond() => WithCube(part =>
    {
        Pick(part, 3f, 5f);
        Pick(part, 7f, 5f);
        new SprueReservoirPage().OnConfirmed();
        AssertAdded<SprueReservoirElement>(part, 1, At(EndKind.Sprue, 3f, 5f, 5f), At(EndKind.Sprue, 7f, 5f, 5f));
    });

    [Fact]
    public void LongSprueToolSplitsTheSprueBetweenItsPicksIntoSegmentsTwoMiddleDiametersLong() => WithCube(part =>
    {
        Pick(part, 0f, 5f);
        Pick(part, 10f, 5f);
        new SprueSettingsPage().ApplyTool();
        int segments = (int)Math.Ceiling(10f / (2f * SceneState.GetSettings().SprueLongSettings.DiameterMiddle));
        Assert.True(segments > 1);
        AssertAdded<SprueLongAttachment>(part, segments, Enumerable.Range(0, segments + 1)
            .Select(i => At(i == 0 || i == segments ? EndKind.Object : EndKind.Middle, 10f * i / segments, 5f, 5f)).ToArray());
    });

    [Fact]
    public void SprueStarToolJoinsItsPicksAtTheirCentre() => WithCube(part =>
    {
        Pick(part, 2f, 5f);
        Pick(part, 8f, 5f);
        Pick(part, 5f, 2f);
        new SprueStarSettingsPlugin().OnConfirmed();
        AssertAdded<SprueStarPart>(part, 3, At(EndKind.Object, 2f, 5f, 5f), At(EndKind.Object, 8f, 5f, 5f), At(EndKind.Object, 5f, 2f, 5f), At(EndKind.Joint, 5f, 4f, 5f));
    });

    [Fact]
    public void MultiSprueToolLinksItsPicksToOneJunctionAlongTheirNormalsAndAnEndBeyond() => WithCube(part =>
    {
        Pick(part, 2f, 5f);
        Pick(part, 8f, 5f);
        new MultiSettingsCommand().EnableMultiSettings();
        FSprueMultiSettings s = SceneState.GetSettings().SprueMultiSettings;
        AssertAdded<MultiSprueSupport>(part, 3, At(EndKind.Object, 2f, 5f, 5f), At(EndKind.Object, 8f, 5f, 5f), At(EndKind.Junction, 5f, 5f, 5f - s.DistanceJunction),
            At(EndKind.End, 5f, 5f, 5f - s.DistanceJunction - s.Length));
    });

    [Fact]
    public void SprueRingModeShowsItsSettingsAndItsApplyRingsThePicksAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        var cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        var command = new SprueRingTool();
        command.Execute();
        Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
        Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        // Two points picked on the underside, as the view keeps its picks.
        foreach (float x in new[] { 3f, 7f })
            ((dynamic)AppHost.ajpy()).pdd.aabw.alvv(new ItemModel(cube, new Vector3(x, 5f, 5f), Down));
        CommandRegistry.Current.Confirm();
        var ring = Assert.IsType<SprueRing>(Assert.Single(cube.GetChildren()));
        float radius = AppSettings.GetSettings().SprueRingSettings.RingOuterDiameter / 2f;
        // Each pick's contact, and its end on the ring round their middle (5, 5, 5) towards it.
        Assert.Equal(new[] { At(SegmentKind.Contact, 3f, 5f, 5f), At(SegmentKind.Contact, 7f, 5f, 5f), At(SegmentKind.End, 5f - radius, 5f, 5f), At(SegmentKind.End, 5f + radius, 5f, 5f) }.OrderBy(t => t),
            ring.Nodes().Select(n => At(n.GetKind(), n.Position().X, n.Position().Y, n.Position().Z)).OrderBy(t => t));
        Assert.Equal(3, ring.Segments().Count);
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.False(command.IsVisible());
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
    });

    [Fact]
    public void LinkingAMeshWhoseFaceGivesACornerTwiceLeavesThatZeroLengthEdgeUnlinkedAndLinksTheRest()
    {
        // Such faces come from a swept profile point on the sweep's axis, as in the discs the sprue nodes show.
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f), new Vector3(1f, 1f, 0f) });
        mesh.SetTriangles(new[] { new Triangle2(0, 1, 2, default(Vector3)), new Triangle2(2, 1, 3, default(Vector3)), new Triangle2(1, 1, 3, default(Vector3)) });
        mesh.ylp(0, 0, false);

        Triangle2[] t = mesh.GetTriangles();
        Assert.Equal(new[] { -1, 1, -1, 0, 2, -1, -1, 1, 1 }, new[] { t[0].Neighbors[0], t[0].Neighbors[1], t[0].Neighbors[2], t[1].Neighbors[0], t[1].Neighbors[1], t[1].Neighbors[2], t[2].Neighbors[0], t[2].Neighbors[1], t[2].Neighbors[2] });
    }
}
