using System;
using System.Linq;
using FCore.objects;
using Xunit;

// A base connector joins the selected parts (BaseConnectorTool's click, the toolbar's item) or is read into a part from a
// project; its bars are rebuilt when its settings are edited.
[Collection(nameof(PrinterJobTests))]
public class BaseConnectorJobTests
{
    public BaseConnectorJobTests() => new SceneJobTests();

    [Fact]
    public void EditingABaseConnectorsSettingsRebuildsOneBarBetweenItsTwoLoadedPartsAsOneUndoStep() => SceneJobTests.AppHostLayer(() =>
    {
        RenderContext a = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        RenderContext b = SceneJobTests.Import(new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        // As reading one from a project gives it (EditableObject.ReadModel): an empty mesh list, its settings and the parts' ids.
        var connector = new SupportConnector();
        connector.SetChildren(new System.Collections.Generic.List<Mesh>());
        connector.SetModel(a);
        var before = new FSupportBaseConnectorSettings();
        connector.SetSettings(before);
        // A part no longer loaded adds no point.
        connector.SetConnectedIds(new System.Collections.Generic.List<Guid> { a.Id, b.Id, Guid.NewGuid() });
        var wide = new FSupportBaseConnectorSettings { Width = 2f, Height = 4f, Offset = 0.5f, Hollow = false };
        AppSettings.UndoStack.Execute(new SettingsTarget(connector, wide, connector.GetSettings(), false), false);

        // The bar joins the parts' centres (5, 5) and (25, 5): Width wide, its pointed ends half a width on, grown by twice the
        // Offset (the tips mitred: their sides lean 0.3 in 0.7, so 1.088 on), Height tall on the parts' base.
        Assert.Equal(new[] { 2.91f, 3f, 0f, 27.09f, 7f, 4f }, Box(Assert.Single(connector.GetChildren())));
        AppSettings.UndoStack.Undo();
        // Undone: the settings it had (Width 5, Height 1, Offset 0.5), the bar rebuilt with them.
        Assert.Same(before, connector.GetSettings());
        Assert.Equal(new[] { 1.5f, 0f, 8.5f, 1f }, Box(Assert.Single(connector.GetChildren())).Skip(1).Where((v, i) => i != 2));
    });

    [Fact]
    public void BaseConnectorItemJoinsTheSelectedPartsWithOneBarAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext a = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        RenderContext b = SceneJobTests.Import(new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        a.SetMarked(true);
        b.SetMarked(true);
        ToolbarClickJobTests1.Click<BaseConnectorTool>();

        var connector = Assert.IsType<SupportConnector>(Assert.Single(a.GetChildren()));
        Assert.Equal(new[] { a.Id, b.Id }, connector.GetConnectedIds());
        Assert.Same(AppSettings.GetSupportProfile().SupportBaseConnectorSetting, connector.GetSettings());
        // The profile's connector (Width 6, Height 3, Offset 1.5): one bar from (5, 5) to (25, 5), grown by twice the Offset
        // (its pointed ends 1.088 times that), Height tall on the plate.
        Assert.Equal(new[] { -1.26f, -1f, 0f, 31.26f, 11f, 3f }, Box(Assert.Single(connector.GetChildren())));
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Empty(a.GetChildren().Concat(b.GetChildren()));
    });

    [Fact]
    public void BaseConnectorItemWithOneSelectedPartAddsNothing() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext a = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        SceneJobTests.Import(new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        a.SetMarked(true);
        ToolbarClickJobTests1.Click<BaseConnectorTool>();
        Assert.Empty(a.GetChildren());
        Assert.Equal(0, AppSettings.UndoStack.GetCount());
    });

    private static float[] Box(Mesh mesh) => new[] { mesh.GetBounds().Min, mesh.GetBounds().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)Math.Round(v, 2)).ToArray();
}
