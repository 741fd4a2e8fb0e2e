using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The manual support tools, each started from its command as the program joins it: the support a
/// click (or the picks and Enter) places takes the settings typed into the tool's docked editor,
/// which writes them to the support profile only when the user setting asks.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SupportToolSettingsJobTests
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    /// <summary>Types value into the named field of the editor the command docked, as the user does.</summary>
    internal static void Type(DocumentManager window, string field, float value)
    {
        object grid = typeof(AttachedObjectEditor).GetField("_propertyGrid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Assert.IsType<AttachedObjectEditor>(window.GetActiveTool()));
        var inputs = (System.Collections.Generic.Dictionary<string, IFloatSettings>)typeof(ObjectSettingsPanel).GetField("Floats", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(grid);
        inputs[field].SetWidth(value);
    }

    /// <summary>A click on the part as the view's pick sends it.</summary>
    private static void Click(ObjectGroup part, float x, float y, float z, Vector3 normal) =>
        MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, part, new Vector3(x, y, z), normal, null, 0, default));

    private static float[] Heights(ObjectGroup part) =>
        Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren())).GetNodes().Select(n => (float)Math.Round(n.Position.Z, 3)).ToArray();

    [Fact]
    public void BasicSupportsFootTakesTheFootHeightTypedInItsEditor() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppHost.FindCommand(nameof(FSupportCommand)).RaiseChanged();
        Type(window, "FootHeight", 3f);
        Click(part, 5f, 5f, 10f, Down);
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();

        // The foot's middle half its height over the part's floor.
        Assert.Equal(part.GetAngle() + 1.5f, Heights(part)[1]);
    });

    [Fact]
    public void SingleSupportsTipBeamTakesTheLengthTypedInItsEditor() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppHost.FindCommand(nameof(AddSingleSupportCommand)).RaiseChanged();
        Type(window, "TopBeamLength", 4f);
        Click(part, 5f, 5f, 10f, Down);
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();

        Assert.Equal(new[] { 10f, 6f }, Heights(part).Take(2));
    });

    [Fact]
    public void SingleSupportOnAPartWhoseOtherAttachedObjectItsEditorFollowsTakesTheProfilesTipBeam() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        part.GetChildren().Add(new SupportPad(part, new FSupportBaseConnectorSettings { Width = 4, Height = 1 }, "pad"));
        AppHost.FindCommand(nameof(AddSingleSupportCommand)).RaiseChanged();
        Type(window, "TopBeamLength", 4f);
        // A scene change: the editor follows the selected part's attached object (its base connector's settings).
        MessageBus.GetInstance().Publish(new ChangedMessage2());
        Assert.IsType<FSupportBaseConnectorSettings>(window.GetAttachedSettings());
        Click(part, 5f, 5f, 10f, Down);
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();

        var lattice = Assert.IsType<SupportLattice>(part.GetChildren().Last());
        Assert.Equal(10f - SceneState.GetSupportProfile().SupportSingleSetting.TopBeamLength, lattice.GetNodes()[1].Position.Z, 3);
    });

    [Fact]
    public void LatticeSupportsTipTakesTheContactDepthTypedInItsEditor() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppHost.FindCommand(nameof(LatticeSupportCommand)).RaiseChanged();
        Type(window, "TipContactDepth", 0.7f);
        Click(part, 5f, 5f, 10f, Down);
        SceneState.activeMode.RunEnterAction();
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();

        Assert.Contains(10.7f, Heights(part));
    });

    [Fact]
    public void TreeSupportsTipsTakeTheContactDepthTypedInItsEditor() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppHost.FindCommand(nameof(TreeSupportSetting)).RaiseChanged();
        Type(window, "TipContactDepth", 0.7f);
        Click(part, 3f, 5f, 10f, Down);
        Click(part, 7f, 5f, 10f, Down);
        SceneState.activeMode.RunEnterAction();
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();

        Assert.Equal(2, Heights(part).Count(z => z == 10.7f));
    });

    [Fact]
    public void InternalSupportsTipsTakeTheContactDepthTypedInItsEditor() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppHost.FindCommand(nameof(InternalSupportTool)).RaiseChanged();
        Type(window, "TipContactDepth", 0.7f);
        Click(part, 3f, 5f, 12f, new Vector3(0f, 0f, 1f));
        Click(part, 5f, 5f, 18f, Down);
        SceneState.activeMode.RunEnterAction();
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();

        Assert.Equal(new[] { 18.7f, 11.3f }, new[] { Heights(part).First(), Heights(part).Last() });
    });

    [Fact]
    public void InternalPropJoinsItsTwoClicksWithTheContactDepthTypedInItsEditor() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        AppHost.FindCommand(nameof(InternalPropsCommand)).RaiseChanged();
        Type(window, "TipContactDepth", 0.7f);
        // The second of its two picks builds the prop.
        Click(part, 5f, 5f, 12f, Down);
        Click(part, 5f, 5f, 18f, new Vector3(0f, 0f, 1f));
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();

        Assert.Equal(new[] { 12.7f, 17.3f }, Heights(part));
    });

    /// <summary>
    /// Clicks the toolbar button of tool T (the CommandBase layer), types the contact depth into the settings editor it opens,
    /// picks the given points on a 10 mm cube 20 above the plate (normals down on its underside, up on its top) and confirms;
    /// gives the heights of the nodes of what the one undo step added.
    /// </summary>
    private static float[] PlaceWithTypedDepth<T>(float depth, params Vector3[] picks) where T : CommandBase
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        ToolbarClickJobTests4.ClickToolbar<T>();
        var editor = Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        var inputs = (System.Collections.Generic.Dictionary<string, IFloatItem>)typeof(ZalvaRa.AttachedSettingsEditor).GetField("floatInputs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(editor);
        inputs["TipContactDepth"].Ratio(depth);
        foreach (Vector3 p in picks)
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, p, new Vector3(0f, 0f, p.Z < 25f ? -1f : 1f), null, 0, default(Ray)));
        CommandRegistry.Current.Confirm();
        AppHost.GetToolHost().CloseActiveContext();
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        return Assert.IsAssignableFrom<Bendable>(Assert.Single(cube.GetChildren())).Nodes().Select(n => (float)Math.Round(n.Position().Z, 3)).ToArray();
    }

    [Fact]
    public void BasicSupportButtonsSupportTakesTheContactDepthTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
        Assert.Equal(20.7f, PlaceWithTypedDepth<BasicSupport>(0.7f, new Vector3(3f, 5f, 20f))[0]));

    [Fact]
    public void SingleSupportButtonsSupportTakesTheContactDepthTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
        Assert.Equal(20.7f, PlaceWithTypedDepth<SupportTool2>(0.7f, new Vector3(3f, 5f, 20f))[0]));

    [Fact]
    public void LatticeButtonsTipsTakeTheContactDepthTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
        Assert.Equal(2, PlaceWithTypedDepth<SupportLatticeTool>(0.7f, new Vector3(3f, 5f, 20f), new Vector3(7f, 5f, 20f)).Count(z => z == 20.7f)));

    [Fact]
    public void TreeButtonsTipsTakeTheContactDepthTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
        Assert.Equal(2, PlaceWithTypedDepth<TreeSupportTool>(0.7f, new Vector3(3f, 5f, 20f), new Vector3(7f, 5f, 20f)).Count(z => z == 20.7f)));

    [Fact]
    public void InternalTreeButtonsFootTakesTheContactDepthTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
        Assert.Equal(20.7f, PlaceWithTypedDepth<InternalTreeSupport>(0.7f, new Vector3(3f, 5f, 20f), new Vector3(7f, 5f, 20f))[0]));

    [Fact]
    public void CrossButtonsTipsTakeTheContactDepthTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
        Assert.Equal(2, PlaceWithTypedDepth<CrossSupport2>(0.7f, new Vector3(3f, 5f, 20f), new Vector3(7f, 5f, 20f)).Count(z => z == 20.7f)));

    [Fact]
    public void InternalPropButtonsPropTakesTheContactDepthTypedInItsEditor() => SceneJobTests.InShownWindow(view =>
        Assert.Equal(new[] { 19.3f, 30.7f }, PlaceWithTypedDepth<InternalPropSupport>(0.7f, new Vector3(5f, 5f, 20f), new Vector3(5f, 5f, 30f))));
}
