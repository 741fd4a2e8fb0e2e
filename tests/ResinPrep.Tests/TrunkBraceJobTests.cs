using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

/// <summary>
/// Support jobs as the program joins them: the bracing of the split scaffolding's trunks (the automatic supports' default
/// structure), the scene layer's sprue commands and the support profile editor's edit of one settings group.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class TrunkBraceJobTests
{
    // A 10 mm cube from z 20 supported by the support command's console run (AppHost's SupportCommand, no arguments: the selected
    // parts, the selected support profile: split scaffolding), sampled on a grid, the part left where it is.
    private static SupportLattice SplitLattice()
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 25f });
        SupportProfile profile = SceneState.GetSupportProfile();
        var (sampling, lift) = (profile.PointSampling, profile.PlaceAboveBase);
        profile.PointSampling = PointSampling.Grid;
        profile.PlaceAboveBase = false;
        SceneState.GetSlicer().CreateZLayers(new List<ObjectGroup> { cube }, SceneState.GetPrintProfile());
        try
        {
            Assert.Equal(SupportStructureType.SplitScaffolding, profile.SupportStructureType);
            Assert.Equal(CommandResult.BackgroundWorkStarted, AppHost.FindCommand(nameof(SupportCommand)).Run(new string[0]));
            var run = Assert.IsType<SupportGenerator>(SceneState.GetActiveWorkspace());
            for (int i = 0; i < 500 && run.IsRunning(); i++) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            Assert.Equal((false, false), (run.IsRunning(), run.HasFailed()));
        }
        finally
        {
            (profile.PointSampling, profile.PlaceAboveBase) = (sampling, lift);
            SceneState.SetActiveWorkspace(null);
        }
        return Assert.IsType<SupportLattice>(Assert.Single(cube.GetChildren()));
    }

    [Fact]
    public void TheSplitScaffoldingsFreeStandingTrunksAreBracedToTheirNeighbours() => WindowJobTests.WithShownWindow((window, form) =>
    {
        SupportLattice lattice = SplitLattice();
        // The 5 x 5 grid's contacts: the trunks of the corners and the centre reach the plate, the others join two of them
        // (their Default braces). Each free-standing corner trunk is braced to the centre one, 5.66 mm away: one diagonal (the
        // trunks being closer than their four sizes), centred in their shared brace range (z 5 to half a brace below z 14).
        Assert.Equal(new[] { (1f, 1f, 5f, 5f, 6.109f, 11.766f), (9f, 1f, 5f, 5f, 6.109f, 11.766f), (9f, 9f, 5f, 5f, 6.109f, 11.766f), (1f, 9f, 5f, 5f, 6.109f, 11.766f) },
            lattice.plates.Where(b => b.EndStyle == ConnectionKind.Diagonal).Select(b => (b.StartBeam.StartNode.Position.X, b.StartBeam.StartNode.Position.Y, b.EndBeam.StartNode.Position.X,
                b.EndBeam.StartNode.Position.Y, BraceLayerJobTests.Height(b.StartBeam, b.RenderDisStart), BraceLayerJobTests.Height(b.EndBeam, b.EndOffset))));
    });

    [Fact]
    public void TheSceneLayersMultiSprueCommandLinksItsPicksToOneJunctionBelowTheirMiddleAndAnEndBeyond() => SceneJobTests.InShownWindow(view =>
    {
        // The command as AppHost finds it (the scene layer's multi sprue, on the settings' SprueMultiSettings), run as the
        // sprue toolbar's scene entries are: two picks on the cube's underside, the panel's apply, Escape.
        string sprue = SprueJobTests.RunSceneEntry<MultiSprueSupport>(AppHost.FindCommand(nameof(MultiSettingsCommand)), 3f, 7f);
        FSprueMultiSettings s = SceneState.GetSettings().SprueMultiSettings;
        float z = 5f - s.DistanceJunction;
        Assert.Equal(SprueJobTests.Sprue(3, new[] { SprueJobTests.At(EndKind.Object, 3f, 5f, 5f), SprueJobTests.At(EndKind.Object, 7f, 5f, 5f),
            SprueJobTests.At(EndKind.Junction, 5f, 5f, z), SprueJobTests.At(EndKind.End, 5f, 5f, z - s.Length) }), sprue);
    });

    [Fact]
    public void TheSceneLayersSprueCommandAddsARodFromTheClickedPointAlongItsNormalAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        int steps = SceneState.undoHistory.GetCount();
        // The command as AppHost finds it; a click on the cube's underside reaches its tool as the view's pick sends it; Escape.
        ElementBase2 command = AppHost.FindCommand(nameof(SprueCommand));
        command.RaiseChanged();
        Assert.IsType<ActionMenuItem>(SceneState.activeMode);
        MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, cube, new Vector3(5f, 5f, 5f), new Vector3(0f, 0f, -1f), null, 0, default));
        SceneState.ResetTool();
        Assert.False(command.IsReadOnly());

        // One rod from the click, the settings' length down along the underside's normal.
        var sprue = Assert.IsType<SprueSingle>(Assert.Single(cube.GetChildren()));
        float length = SceneState.GetSettings().SprueSingleSettings.Length;
        Assert.Equal(SprueJobTests.Sprue(1, new[] { SprueJobTests.At(EndKind.Begin, 5f, 5f, 5f), SprueJobTests.At(EndKind.End, 5f, 5f, 5f - length) }),
            SprueJobTests.Sprue(sprue.GetJoints().Count, sprue.GetSegments().Select(n => SprueJobTests.At(n.GetKind(), n.GetPosition().X, n.GetPosition().Y, n.GetPosition().Z))));
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
    });

    [Fact]
    public void TheSceneLayersSprueStarCommandJoinsItsPicksAtTheirCentre() => SceneJobTests.InShownWindow(view =>
    {
        string sprue = SprueJobTests.RunSceneEntry<SprueStarPart>(AppHost.FindCommand(nameof(SprueStarSettingsPlugin)), 3f, 7f);
        Assert.Equal(SprueJobTests.Sprue(2, new[] { SprueJobTests.At(EndKind.Object, 3f, 5f, 5f), SprueJobTests.At(EndKind.Object, 7f, 5f, 5f), SprueJobTests.At(EndKind.Joint, 5f, 5f, 5f) }), sprue);
    });

    [Fact]
    public void TheSceneLayersReservoirCommandRunsOneReservoirFromTheFirstPickToTheSecondAtTheSecondClick() => SceneJobTests.InShownWindow(view =>
    {
        string sprue = SprueJobTests.RunSceneEntry<SprueReservoirElement>(AppHost.FindCommand(nameof(SprueReservoirPage)), 3f, 7f);
        Assert.Equal(SprueJobTests.Sprue(1, new[] { SprueJobTests.At(EndKind.Sprue, 3f, 5f, 5f), SprueJobTests.At(EndKind.Sprue, 7f, 5f, 5f) }), sprue);
    });

    [Fact]
    public void TheSceneLayersSprueRingCommandRingsThePicksRoundTheirMiddle() => SceneJobTests.InShownWindow(view =>
    {
        string sprue = SprueJobTests.RunSceneEntry<SprueRingFeature>(AppHost.FindCommand(nameof(SprueRingPage)), 3f, 7f);
        float radius = SceneState.GetSettings().SprueRingSettings.RingOuterDiameter / 2f;
        // Each pick and its end on the ring round their middle (5, 5, 5), pushed out from it; the ring through the ends.
        Assert.Equal(SprueJobTests.Sprue(3, new[] { SprueJobTests.At(EndKind.LINE_POINT_BASE, 3f, 5f, 5f), SprueJobTests.At(EndKind.LINE_POINT_BASE, 7f, 5f, 5f),
            SprueJobTests.At(EndKind.LINE_POINT_RADIUS, 5f - radius, 5f, 5f), SprueJobTests.At(EndKind.LINE_POINT_RADIUS, 5f + radius, 5f, 5f) }), sprue);
    });

    [Fact]
    public void TheSupportProfileEditorsEditButtonShowsThePickedSettingsAndItsOkWritesThemIntoTheProfile() => WindowJobTests.WithShownWindow((window, form) =>
    {
        SupportProfile profile = SceneState.GetSupportProfile().Duplicate(SceneState.GetMachine().Id, false, string.Empty);
        bool shown = false;
        PrinterJobTests.Modal(() =>
        {
            // As the machine page's support profile edit opens it; the single-support settings picked in its list, then its edit button.
            var host = AppStartup.dialogFactory.CreateWindowHost("edit", true);
            new SupportSettingsEditor(host, profile);
            var list = PrinterJobTests.Controls((System.Windows.Forms.Control)host).OfType<ZalvaRa.ThumbnailListView<FAttachedObjectSettings>>().Single();
            // The list's selection needs its window handle (made when the window shows).
            System.IntPtr handle = list.Handle;
            list.Items.Cast<ThumbnailListItem>().Single(i => i.GetTagValue() == profile.SupportSingleSetting).Selected = true;
            PrinterJobTests.Click(PrinterJobTests.Controls((System.Windows.Forms.Control)host).OfType<ImageButton>().First(b => b.Heading() == LocalizedStrings.LocalizedText176()));
        }, (tick, buttons, dialog) =>
        {
            // The edit dialog shows the single-support settings' inputs: the tip diameter is changed, then OK.
            PrinterJobTests.Controls(dialog).OfType<NumericInputControl>().Single(c => c.Name == "DiameterTop").SetWidth(0.7f);
            PrinterJobTests.Click(buttons.Single(b => b.Heading() == "OK"));
            return shown = true;
        });
        Assert.True(shown);
        Assert.Equal(0.7f, profile.SupportSingleSetting.DiameterTop);
        Assert.NotEqual(0.7f, SceneState.GetSupportProfile().SupportSingleSetting.DiameterTop);
    });
}
