using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The eight entries of the sprue toolbar (CommandRegistry.ProfileSettingsPage..8), each run as the user runs it in the shown window.
/// The sprue tools stand behind the Sprues licence (CommandRegistry.ApplyLicenseFilters drops their toolbar without it): the
/// tests begin behind it, at the toolbar's command.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SprueJobTests
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    internal static string At(object kind, float x, float y, float z) => kind + " " + string.Join(",", new[] { x, y, z }.Select(v => Math.Round(v, 3)));

    /// <summary>A sprue as its link count and its nodes (kind and position, in order).</summary>
    internal static string Sprue(int links, IEnumerable<string> nodes) => links + " links: " + string.Join("; ", nodes.OrderBy(n => n));

    /// <summary>
    /// An entry of the AppHost layer: its command opens its mode and its settings panel; clicks on the underside (z = 5) of a
    /// 10 x 10 x 10 cube 5 above the plate at the given x (y = 5) reach the mode as the view's pick does; Enter confirms (a
    /// mode that runs on each click or at its last pick takes none) and Escape ends it. Mode, panel and command are released
    /// and the one sprue it added is one undo step. Returns the sprue (Sprue).
    /// </summary>
    private static string RunHostEntry<T>(CommandBase entry, params float[] xs) where T : Bendable
    {
        var cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        entry.Execute();
        Assert.IsNotType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        foreach (float x in xs)
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 5f, 5f), Down, null, 0, default(Ray)));
        CommandRegistry.Current.Confirm();
        AppHost.GetToolHost().CloseActiveContext();
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.Null(AppHost.GetToolHost().PeekActiveTool());
        Assert.False(entry.IsVisible());
        var sprue = Assert.IsType<T>(Assert.Single(cube.GetChildren()));
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Empty(cube.GetChildren());
        return Sprue(sprue.Segments().Count, sprue.Nodes().Select(n => At(n.GetKind(), n.Position().X, n.Position().Y, n.Position().Z)));
    }

    /// <summary>
    /// An entry of the scene layer, run as RunHostEntry's: the clicks reach its place tool as the view's pick does, the
    /// settings panel's apply resumes the tool (a tool that runs at its last pick takes none) and Escape ends it.
    /// </summary>
    internal static string RunSceneEntry<T>(ElementBase2 entry, params float[] xs) where T : AttachedLineObject
    {
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f }).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.RecalcBounds();
        var part = new ObjectGroup("cube");
        part.GetMeshes().Add(mesh);
        part.ResetDisplay();
        SceneState.undoHistory.Execute(new ModelRegistrar(part), false);
        try
        {
            int steps = SceneState.undoHistory.GetCount();
            entry.Execute();
            Assert.IsType<RepeatPlaceTool>(SceneState.activeMode);
            var panel = Assert.IsType<AttachedObjectEditor>(AppStartup.GetMainWindow().GetActiveTool());
            foreach (float x in xs)
                MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, part, new Vector3(x, 5f, 5f), Down, null, 0, default));
            panel.TriggerSecondaryAction();
            SceneState.ResetTool();
            Assert.IsType<EmptyCommand>(SceneState.activeMode);
            Assert.Null(AppStartup.GetMainWindow().GetActiveTool());
            Assert.False(entry.IsReadOnly());
            var sprue = Assert.IsType<T>(Assert.Single(part.GetChildren()));
            Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
            new UndoCommand().Run(new string[0]);
            Assert.Empty(part.GetChildren());
            return Sprue(sprue.GetJoints().Count, sprue.GetSegments().Select(n => At(n.GetKind(), n.GetPosition().X, n.GetPosition().Y, n.GetPosition().Z)));
        }
        finally { SceneState.stlObjects.Remove(part); }
    }

    [Fact]
    public void SingleSprueEntryAddsARodFromTheClickedPointAlongTheNormal() => SceneJobTests.InShownWindow(view =>
    {
        var sprue = RunHostEntry<Bendable>(CommandRegistry.SprueCommand1, 5f);
        float length = AppSettings.GetSettings().SprueSingleSettings.Length;
        Assert.Equal(Sprue(1, new[] { At(SegmentKind.Straight, 5f, 5f, 5f), At(SegmentKind.Straight, 5f, 5f, 5f - length) }), sprue);
    });

    [Fact]
    public void LongSprueEntrySplitsTheSprueBetweenItsTwoPicksIntoSegmentsTwoMiddleDiametersLong() => SceneJobTests.InShownWindow(view =>
    {
        var sprue = RunSceneEntry<SprueLongAttachment>(CommandRegistry.SprueCommand2, 0f, 10f);
        int segments = (int)Math.Ceiling(10f / (2f * SceneState.GetSettings().SprueLongSettings.DiameterMiddle));
        Assert.True(segments > 1);
        Assert.Equal(Sprue(segments, Enumerable.Range(0, segments + 1).Select(i => At(i == 0 || i == segments ? EndKind.Object : EndKind.Middle, 10f * i / segments, 5f, 5f))), sprue);
    });

    [Fact]
    public void SprueBarEntryJoinsItsPicksAlongABarBelowThemWithAnEndPastTheFirst() => SceneJobTests.InShownWindow(view =>
    {
        // The scene layer's sprue bar as AppHost finds it (the window's slot SprueBarCommand2 is SprueBarCommand2: WindowSprueBarJobTests).
        var sprue = RunSceneEntry<SprueBarBuilder>(AppHost.FindCommand(nameof(SprueBarCommand)), 2f, 8f);
        FSprueBarSettings s = SceneState.GetSettings().SprueBarSettings;
        float z = 5f - s.DistanceJunction;
        Assert.Equal(Sprue(4, new[] { At(EndKind.Object, 2f, 5f, 5f), At(EndKind.Object, 8f, 5f, 5f), At(EndKind.Junction, 2f, 5f, z), At(EndKind.Junction, 8f, 5f, z), At(EndKind.End, 2f - s.Length, 5f, z) }), sprue);
    });

    [Fact]
    public void SprueRingEntryRingsThePicksRoundTheirMiddle() => SceneJobTests.InShownWindow(view =>
    {
        var sprue = RunHostEntry<SprueRing>(CommandRegistry.SprueCommand4, 3f, 7f);
        float radius = AppSettings.GetSettings().SprueRingSettings.RingOuterDiameter / 2f;
        // Each pick's contact, and its end on the ring round their middle (5, 5, 5) towards it.
        Assert.Equal(Sprue(3, new[] { At(SegmentKind.Contact, 3f, 5f, 5f), At(SegmentKind.Contact, 7f, 5f, 5f), At(SegmentKind.End, 5f - radius, 5f, 5f), At(SegmentKind.End, 5f + radius, 5f, 5f) }), sprue);
    });

    [Fact]
    public void SprueStarEntryJoinsItsPicksAtTheirCentre() => SceneJobTests.InShownWindow(view =>
    {
        var sprue = RunHostEntry<SprueStarObject>(CommandRegistry.SprueCommand5, 3f, 7f);
        Assert.Equal(Sprue(2, new[] { At(SegmentKind.Object, 3f, 5f, 5f), At(SegmentKind.Object, 7f, 5f, 5f), At(SegmentKind.Joint, 5f, 5f, 5f) }), sprue);
    });

    [Fact]
    public void ReservoirEntryRunsOneReservoirFromTheFirstPickToTheSecondAtTheSecondClick() => SceneJobTests.InShownWindow(view =>
    {
        var sprue = RunHostEntry<SprueReservoir>(CommandRegistry.SprueCommand6, 3f, 7f);
        Assert.Equal(Sprue(1, new[] { At(SegmentKind.Straight, 3f, 5f, 5f), At(SegmentKind.Straight, 7f, 5f, 5f) }), sprue);
    });

    [Fact]
    public void MultiSprueEntryLinksItsPicksToOneJunctionAlongTheirNormalsAndAnEndBeyond() => SceneJobTests.InShownWindow(view =>
    {
        var sprue = RunHostEntry<SprueMultiPart>(CommandRegistry.SprueCommand7, 3f, 7f);
        FSprueMultiSettings s = AppSettings.GetSettings().SprueMultiSettings;
        float z = 5f - s.DistanceJunction;
        Assert.Equal(Sprue(3, new[] { At(SegmentKind.JustSprue, 3f, 5f, 5f), At(SegmentKind.JustSprue, 7f, 5f, 5f), At(SegmentKind.Junction, 5f, 5f, z), At(SegmentKind.End, 5f, 5f, z - s.Length) }), sprue);
    });

    [Fact]
    public void MultiSprue2EntryBranchesEachPickToItsJunctionAndJoinsThemPastTheirCentreWithATaperedEnd() => SceneJobTests.InShownWindow(view =>
    {
        // The scene layer's multi sprue 2, an AppHost element (the sprue group's slot holds the window's: WindowMultiSprueJobTests).
        var sprue = RunSceneEntry<SprueMultiTwoModel>(AppHost.FindCommand(nameof(MachineSelectionPage)), 2f, 8f);
        FSprueMulti2Settings s = SceneState.GetSettings().SprueMulti2Settings;
        float z = 5f - s.DistanceJunction, top = z - s.DistanceJunction2;
        Assert.Equal(Sprue(5, new[] { At(EndKind.Doppel, 2f, 5f, 5f), At(EndKind.Doppel, 8f, 5f, 5f), At(EndKind.Junction, 2f, 5f, z), At(EndKind.Junction, 8f, 5f, z),
            At(EndKind.Single, 5f, 5f, top), At(EndKind.Bottom, 5f, 5f, top - s.Length) }), sprue);
    });

    [Fact]
    public void LinkingAMeshWhoseFaceGivesACornerTwiceLeavesThatZeroLengthEdgeUnlinkedAndLinksTheRest()
    {
        // Such faces come from a swept profile point on the sweep's axis, as in the discs the sprue nodes show.
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f), new Vector3(1f, 1f, 0f) });
        mesh.SetTriangles(new[] { new Triangle2(0, 1, 2, default(Vector3)), new Triangle2(2, 1, 3, default(Vector3)), new Triangle2(1, 1, 3, default(Vector3)) });
        mesh.FinishBuild(0, 0, false);

        Triangle2[] t = mesh.GetTriangles();
        Assert.Equal(new[] { -1, 1, -1, 0, 2, -1, -1, 1, 1 }, new[] { t[0].Neighbors[0], t[0].Neighbors[1], t[0].Neighbors[2], t[1].Neighbors[0], t[1].Neighbors[1], t[1].Neighbors[2], t[2].Neighbors[0], t[2].Neighbors[1], t[2].Neighbors[2] });
    }
}
