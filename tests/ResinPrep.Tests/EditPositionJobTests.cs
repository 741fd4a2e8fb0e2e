using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Edit and Move toolbar jobs no other test runs: the support deletes, the move-to-height and centre buttons, the floor switch and the platform closure.</summary>
[Collection(nameof(PrinterJobTests))]
public class EditPositionJobTests
{
    /// <summary>A cube 20 above the plate with a single support under its middle (3 nodes, 2 beams), whose foot beam is picked as the pick command hands it to the lattice.</summary>
    private static SupportLattice SupportWithItsFootBeamPicked(out ObjectGroup cube)
    {
        cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        AppHost.FindCommand(nameof(AddSingleSupportCommand)).RaiseChanged();
        BraceLayerJobTests.Click(cube, 5f, 5f, 20f);
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        cube.Deselect(0u);
        SupportLattice lattice = cube.FindAttachedObject(EdgeLayer.Default);
        lattice.RebuildRenderGeometry();
        MeshModel beams = lattice.GetAllMeshes()[2];
        RenderTarget.WriteState(beams);
        NodeLine foot = lattice.GetBeams().OrderBy(b => System.Math.Min(b.StartNode.Position.Z, b.EndNode.Position.Z)).First();
        lattice.Select(beams.GetPickMask() + (uint)lattice.GetBeams().TakeWhile(b => b != foot).Sum(b => b.GetHandleSize()));
        Assert.Equal(new[] { foot }, lattice.GetSelectedBeams());
        return lattice;
    }

    [Fact]
    public void DeleteSupportPartTakesThePickedFootBeamAndItsLooseFootNodeAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        SupportLattice lattice = SupportWithItsFootBeamPicked(out ObjectGroup cube);
        int steps = SceneState.undoHistory.GetCount();
        ToolbarClickJobTests4.ClickToolbar<DeleteDirectPartCommand>();
        // The foot node had only this beam: it goes too; the middle node keeps the tip beam.
        Assert.Same(lattice, Assert.Single(cube.GetChildren()));
        Assert.Equal((2, 1), (lattice.GetNodes().Count, lattice.GetBeams().Count));
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        new UndoCommand().Run(new string[0]);
        Assert.Equal((3, 2), (lattice.GetNodes().Count, lattice.GetBeams().Count));
    });

    [Fact]
    public void DeleteSupportTakesTheWholeSupportOfThePickedBeamAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        SupportLattice lattice = SupportWithItsFootBeamPicked(out ObjectGroup cube);
        int steps = SceneState.undoHistory.GetCount();
        AppHost.FindCommand(nameof(DeleteSupportCommand)).RaiseChanged();
        Assert.Empty(cube.GetChildren());
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        new UndoCommand().Run(new string[0]);
        Assert.Same(lattice, Assert.Single(cube.GetChildren()));
    });

    [Fact]
    public void TheMoveToHeightButtonsPutTheSelectionOnThePlateAndAtTheMachinesLowAndHighTableDistances() => SceneJobTests.InShownWindow(view =>
    {
        // Height 0 and high are the AppHost layer's buttons (its models; high in WindowToolsBJobTests), low the scene layer's
        // (its selected parts); the scene layer's high command is run by itself.
        RenderContext model = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        model.SetMarked(true);
        ToolbarClickJobTests4.ClickToolbar<ScaleHeightButton>();
        Assert.Equal((0f, 10f), ((float)System.Math.Round(model.GetPrimaryBox().Min.Z, 3), (float)System.Math.Round(model.GetPrimaryBox().Max.Z, 3)));
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        ToolbarClickJobTests4.ClickToolbar<MoveToHeightButton>();
        Assert.Equal(new[] { 0f, 0f, machine.BuildTableDistanceLow, 10f, 10f, machine.BuildTableDistanceLow + 10f }, SceneJobTests.Box(cube));
        new MoveToHeightButton2().RaiseChanged();
        Assert.Equal(new[] { 0f, 0f, machine.BuildTableDistanceHigh, 10f, 10f, machine.BuildTableDistanceHigh + 10f }, SceneJobTests.Box(cube));
    });

    [Fact]
    public void CentreOnTableMovesTheModelsCentreToTheTablesAndItsBottomOntoThePlate() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext model = SceneJobTests.Import(new[] { 20f, 30f, 5f }, new[] { 30f, 40f, 15f });
        model.SetMarked(true);
        // The gizmo takes the selection's centre (25, 35) as its pivot, as after the object tree's changes: the command moves by it.
        AppSettings.ViewOptions.Invalidate();
        ToolbarClickJobTests4.ClickToolbar<ToolbarCommand>();
        Assert.Equal(new[] { -5f, -5f, 0f, 5f, 5f, 10f },
            new[] { model.GetPrimaryBox().Min, model.GetPrimaryBox().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)System.Math.Round(v, 3)));
    });

    [Fact]
    public void FloorSwitchPutsTheSelectedPartOnTheChosenMarkersTopAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup marker = WindowJobTests.SelectedCube(new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 20f });
        marker.Deselect(0u);
        marker.SetAlignment(DisplayLayer.MARKER);
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        int steps = SceneState.undoHistory.GetCount();
        // The panel lists the plate (entry 0) and the marker: the marker is chosen and OK clicked.
        PrinterJobTests.Modal(() => AppHost.FindCommand(nameof(FloorAssignTool)).RaiseChanged(), (tick, buttons, dialog) =>
        {
            PrinterJobTests.Controls(dialog).OfType<System.Windows.Forms.ComboBox>().Single().SelectedIndex = 1;
            PrinterJobTests.Click(buttons.Single(b => b.DialogResult == System.Windows.Forms.DialogResult.OK));
            return false;
        });
        Assert.Equal(20f, cube.GetAngle());
        Assert.Equal(new[] { 0f, 0f, 20f, 10f, 10f, 30f }, SceneJobTests.Box(cube));
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        new UndoCommand().Run(new string[0]);
        Assert.Equal(0f, cube.GetAngle());
        Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 10f }, SceneJobTests.Box(cube));
    });

    [Fact]
    public void PlatformClosureBuildsARimPartAroundThePlatformsOutlineAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        string file = machine.PlatformStlFileName;
        // The machine's platform as the start caches it from its file: a 20 x 20 plate, whose outline the rim closes.
        ObjectGroup plate = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 1f });
        SceneState.stlObjects.Remove(plate);
        var platform = new ObjectThumbnail("closure-plate.stl");
        platform.GetMeshes().Add(plate.GetMeshes()[0]);
        platform.FinishPlacement();
        machine.PlatformStlFileName = platform.GetKey();
        SceneState.thumbnailCache[platform.GetKey()] = platform;
        // The panel closes the outlines under the selected parts (its box ticked by default): a cube stands on the plate.
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 5f, 5f, 1f }, new[] { 15f, 15f, 11f });
        try
        {
            ToolbarClickJobTests4.ClickToolbar<PlatformClosureSupport>();
            int steps = SceneState.undoHistory.GetCount();
            Assert.IsType<PlatformClosurePanel>(window.GetActiveTool()).TriggerSecondaryAction();
            // The panel's defaults, offset 2, wall 2, height 5: a rim on the plate round the outline grown by 2, 5 high.
            ObjectGroup rim = Assert.Single(SceneState.stlObjects, o => o != cube);
            Assert.Equal(DisplayLayer.Support, rim.GetAlignment());
            Assert.Equal(new[] { -2f, -2f, 0f, 22f, 22f, 5f }, SceneJobTests.Box(rim));
            Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
            new UndoCommand().Run(new string[0]);
            Assert.Equal(new[] { cube }, SceneState.stlObjects);
        }
        finally { window.CloseActiveTool(); machine.PlatformStlFileName = file; SceneState.thumbnailCache.TryRemove(platform.GetKey(), out _); }
    });

    [Fact]
    public void PlatformClosureStillBuildsTheRimWhereOneSmallPlatformOutlineVanishesUnderTheWall() => WindowJobTests.WithShownWindow((window, form) =>
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        string file = machine.PlatformStlFileName;
        // A platform of two meshes, so two outlines: the 20 x 20 plate and a 1 x 1 peg beside it.
        ObjectGroup plate = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 1f });
        ObjectGroup peg = WindowJobTests.SelectedCube(new[] { 30f, 10f, 0f }, new[] { 31f, 11f, 1f });
        SceneState.stlObjects.Remove(plate);
        SceneState.stlObjects.Remove(peg);
        var platform = new ObjectThumbnail("closure-plate-and-peg.stl");
        platform.GetMeshes().Add(plate.GetMeshes()[0]);
        platform.GetMeshes().Add(peg.GetMeshes()[0]);
        platform.FinishPlacement();
        machine.PlatformStlFileName = platform.GetKey();
        SceneState.thumbnailCache[platform.GetKey()] = platform;
        // The selected part stands over both outlines.
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 5f, 5f, 1f }, new[] { 32f, 15f, 11f });
        try
        {
            ToolbarClickJobTests4.ClickToolbar<PlatformClosureSupport>();
            var panel = Assert.IsType<PlatformClosurePanel>(window.GetActiveTool());
            // Wall 5 over offset 2: the peg's outline, grown by 2 and then inset by 5, vanishes; the plate's keeps its rim.
            ((IFloatSettings)typeof(PlatformClosurePanel).GetField("wallInput", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel)).SetWidth(5f);
            panel.TriggerSecondaryAction();
            ObjectGroup rim = Assert.Single(SceneState.stlObjects, o => o != cube);
            Assert.Equal(new[] { -2f, -2f, 0f, 22f, 22f, 5f }, SceneJobTests.Box(rim));
        }
        finally { window.CloseActiveTool(); machine.PlatformStlFileName = file; SceneState.thumbnailCache.TryRemove(platform.GetKey(), out _); }
    });
}
