using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Support editing jobs, the hole tools, hollowing and infill, each run from its command as the program joins it.</summary>
[Collection(nameof(PrinterJobTests))]
public class SupportMirrorJobTests
{
    [Fact]
    public void HoleToolFromItsToolbarButtonStartsItsHoleModeWithTheDrainageHoleSettingsAndClosingItEndsTheMode() => SceneJobTests.InShownWindow(view =>
    {
        ToolbarClickJobTests4.ClickToolbar<HoleTool>();
        Assert.IsType<CallbackItem>(AppSettings.ActiveMode);
        Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        AppHost.GetToolHost().CloseActiveContext();
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.Null(AppHost.GetToolHost().PeekActiveTool());
    });

    [Fact]
    public void MirrorSupportsStartsItsPlaneToolAndEditorAndAViewCommandEndsThem() => WindowJobTests.WithShownWindow((window, form) =>
    {
        WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        ElementBase2 command = AppHost.FindCommand(nameof(MirrorSupportsCommand));
        command.RaiseChanged();
        Assert.IsType<CutPlaneMode>(SceneState.activeMode);
        Assert.IsType<MirrorSupportsPlanePanel>(window.GetActiveTool());
        Assert.True(command.IsReadOnly());
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        Assert.IsType<EmptyCommand>(SceneState.activeMode);
        Assert.False(command.IsReadOnly());
    });

    [Fact]
    public void AddDrainageHoleCommandsClickAddsAHoleAlongTheNormalAndItsEndUnlocksTheCommand() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        ElementBase2 command = AppHost.FindCommand(nameof(AddDrainageHoleCommand));
        command.RaiseChanged();
        Assert.IsType<ActionMenuItem>(SceneState.activeMode);
        Assert.True(command.IsReadOnly());
        // A click on the top face reaches the mode as the view's pick does.
        MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, cube, new Vector3(10f, 10f, 20f), new Vector3(0f, 0f, 1f), null, 0, default));
        var hole = Assert.IsType<DrainageHoleObject>(Assert.Single(cube.GetChildren()));
        Vector3 min = hole.GetMeshes()[0].GetTransformedBounds(null).GetMin(), max = hole.GetMeshes()[0].GetTransformedBounds(null).GetMax();
        float depth = Math.Max(SceneState.GetSupportProfile().DrainageHoleSettings.DiameterInside, SceneState.GetSupportProfile().DrainageHoleSettings.DiameterOutside);
        Assert.Equal(new[] { 20f - depth, 20f + depth / 2 }, new[] { min.Z, max.Z }.Select(v => (float)Math.Round(v, 3)));
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        Assert.IsType<EmptyCommand>(SceneState.activeMode);
        Assert.False(command.IsReadOnly());
    });

    [Fact]
    public void HollowFromItsCommandsPanelAddsAnInnerShellOneWallInsideAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        MeshModel before = cube.GetMeshes()[0];
        int steps = SceneState.undoHistory.GetCount();
        AppHost.FindCommand(nameof(HollowOperation)).RaiseChanged();
        var panel = Assert.IsType<PageCacheSettingsView>(window.GetActiveTool());
        // Its mesh reduction (the box ticked as it opens) unticked; the panel's run (its save step) hollows the selection at its
        // default resolution (100 %) with a 1 mm wall, its default.
        PrinterJobTests.Controls((System.Windows.Forms.Control)panel.Owner).OfType<System.Windows.Forms.CheckBox>().Single(b => b.Checked).Checked = false;
        panel.TriggerSecondaryAction();
        for (DateTime until = DateTime.Now.AddSeconds(20); SceneState.undoHistory.GetCount() == steps && DateTime.Now < until; System.Threading.Thread.Sleep(20))
            System.Windows.Forms.Application.DoEvents();
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        MeshModel mesh = Assert.Single(cube.GetMeshes());
        float[] inner = mesh.Vertices.Take(mesh.Vertices.Length - 8).Select(v => v.X).ToArray();
        Assert.Equal(1f, inner.Min(), 1);
        Assert.Equal(19f, inner.Max(), 1);
        Assert.Null(SceneState.GetActiveWorkspace());
        new UndoCommand().Run(new string[0]);
        Assert.Same(before, Assert.Single(cube.GetMeshes()));
    });

    /// <summary>A selected 20 mm cube hollowed to a 10 mm cavity (the inner box faces inward).</summary>
    internal static ObjectGroup SelectedHollowCube()
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        MeshModel mesh = cube.GetMeshes()[0];
        mesh.SetVertices(BinaryStlBox.Corners(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f }).Concat(BinaryStlBox.Corners(new[] { 5f, 5f, 5f }, new[] { 15f, 15f, 15f })).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).Concat(BinaryStlBox.Faces.Select(f => new Triangle2(f[0] + 8, f[2] + 8, f[1] + 8, default(Vector3)))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.RecalcBounds();
        return cube;
    }

    [Fact]
    public void InfillFromItsCommandsPanelSpansTheCavityOfTheHollowedPartWithBeamsAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = SelectedHollowCube();
        int steps = SceneState.undoHistory.GetCount();
        bool tip = SceneState.GetSettings().FinishInfillShowTip;
        SceneState.GetSettings().FinishInfillShowTip = false;
        try
        {
            AppHost.FindCommand(nameof(InfillFeature)).RaiseChanged();
            // The panel's run (its save step) with its defaults: beams 1 mm thick, 8 mm apart.
            Assert.IsType<InfillPage>(window.GetActiveTool()).TriggerSecondaryAction();
            for (DateTime until = DateTime.Now.AddSeconds(20); SceneState.undoHistory.GetCount() == steps && DateTime.Now < until; System.Threading.Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();
        }
        finally { SceneState.GetSettings().FinishInfillShowTip = tip; }
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        SupportLattice lattice = Assert.IsType<SupportLattice>(Assert.Single(cube.GetChildren()));
        // The tilted grid's rays that cross the cavity: a beam each, from wall to wall.
        Assert.Equal(7, lattice.GetBeams().Count);
        Assert.All(lattice.GetBeams().SelectMany(b => new[] { b.StartNode.Position, b.EndNode.Position }), p =>
        {
            float[] c = new[] { p.X, p.Y, p.Z }.Select(v => (float)Math.Round(v, 3)).ToArray();
            Assert.All(c, v => Assert.InRange(v, 5f, 15f));
            Assert.Contains(c, v => v == 5f || v == 15f);
        });
        new UndoCommand().Run(new string[0]);
        Assert.Empty(cube.GetChildren());
    });

    [Fact]
    public void InfillOfASolidPartFindsNoCavityAddsNothingAndFreesThePanel() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        int steps = SceneState.undoHistory.GetCount();
        AppHost.FindCommand(nameof(InfillFeature)).RaiseChanged();
        string[] boxes = LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () =>
        {
            Assert.IsType<InfillPage>(window.GetActiveTool()).TriggerSecondaryAction();
            for (DateTime until = DateTime.Now.AddSeconds(20); SceneState.GetActiveWorkspace() != null && DateTime.Now < until; System.Threading.Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();
        });
        // The job ends with its no-cavity message, which the page shows in an error box; it ends the run (the workspace is let go) and records no step.
        Assert.Equal(new[] { ResourceStrings2.ErrorTitle() }, boxes);
        Assert.Equal("error: " + ResourceStrings2.ErrorTitle() + ": " + LocalizedStrings.LocalizedText219(), AppStartup.GetErrorLogger().GetEntries().Last());
        Assert.Null(SceneState.GetActiveWorkspace());
        Assert.Equal(steps, SceneState.undoHistory.GetCount());
        Assert.Empty(cube.GetChildren());
    });

    [Fact]
    public void AddDrainageHoleCommandsHoleTakesTheDiametersTypedInItsEditor() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        FCore.objects.FDrainageHoleSettings profile = SceneState.GetSupportProfile().DrainageHoleSettings;
        float[] before = { profile.DiameterInside, profile.DiameterOutside };
        AppHost.FindCommand(nameof(AddDrainageHoleCommand)).RaiseChanged();
        // The docked editor's inputs (its settings grid) as the user types into them.
        object grid = typeof(AttachedObjectEditor).GetField("_propertyGrid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Assert.IsType<AttachedObjectEditor>(window.GetActiveTool()));
        var inputs = (System.Collections.Generic.Dictionary<string, IFloatSettings>)typeof(ObjectSettingsPanel).GetField("Floats", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(grid);
        inputs["DiameterInside"].SetWidth(3f);
        inputs["DiameterOutside"].SetWidth(6f);
        MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, cube, new Vector3(10f, 10f, 20f), new Vector3(0f, 0f, 1f), null, 0, default));
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();

        var hole = Assert.IsType<DrainageHoleObject>(Assert.Single(cube.GetChildren()));
        var settings = (FCore.objects.FDrainageHoleSettings)hole.GetSettings();
        Assert.Equal(new[] { 3f, 6f }, new[] { settings.DiameterInside, settings.DiameterOutside });
        // One outer diameter into the part, half of it out, the outer diameter wide at the surface.
        BoundingBox2 box = hole.GetMeshes()[0].GetTransformedBounds(null);
        Assert.Equal(new[] { 7f, 14f, 13f, 23f }, new[] { box.GetMin().X, box.GetMin().Z, box.GetMax().X, box.GetMax().Z }.Select(v => (float)Math.Round(v, 3)));
        // The profile keeps its own (the editor saves to it only when the user setting asks).
        Assert.Equal(before, new[] { profile.DiameterInside, profile.DiameterOutside });
    });
    [Fact]
    public void AddDrainageHoleOnAPartWhoseOtherAttachedObjectItsEditorFollowsTakesTheProfilesDiameters() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 20f, 20f, 20f });
        cube.GetChildren().Add(new SupportPad(cube, new FSupportBaseConnectorSettings { Width = 4, Height = 1 }, "pad"));
        AppHost.FindCommand(nameof(AddDrainageHoleCommand)).RaiseChanged();
        // A scene change: the editor follows the selected part's attached object (its base connector's settings).
        MessageBus.GetInstance().Publish(new ChangedMessage2());
        Assert.IsType<FSupportBaseConnectorSettings>(window.GetAttachedSettings());
        MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, cube, new Vector3(10f, 10f, 20f), new Vector3(0f, 0f, 1f), null, 0, default));
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();

        var settings = (FDrainageHoleSettings)Assert.IsType<DrainageHoleObject>(cube.GetChildren().Last()).GetSettings();
        FDrainageHoleSettings profile = SceneState.GetSupportProfile().DrainageHoleSettings;
        Assert.Equal(new[] { profile.DiameterInside, profile.DiameterOutside }, new[] { settings.DiameterInside, settings.DiameterOutside });
    });
}
