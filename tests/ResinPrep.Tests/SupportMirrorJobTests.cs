using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Support editing jobs and the hole tool, each run from its command as the program joins it.</summary>
[Collection(nameof(PrinterJobTests))]
public class SupportMirrorJobTests
{
    [Fact]
    public void HoleToolFromItsToolbarButtonAddsADrainageHoleAtTheClickedPointAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        ToolbarClickJobTests4.ClickToolbar<HoleTool>();
        Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(3f, 5f, 20f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
        CommandRegistry.Current.Confirm();
        AppHost.GetToolHost().CloseActiveContext();
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        var cylinder = Assert.IsType<CylinderMesh>(Assert.Single(Assert.IsType<FileItem>(Assert.Single(cube.GetChildren())).GetChildren()));
        float d = AppSettings.GetSupportProfile().DrainageHoleSettings.DiameterOutside;
        Assert.Equal(new[] { 3f - d / 2f, 3f + d / 2f }, new[] { cylinder.GetWorldVertices().Min(p => p.X), cylinder.GetWorldVertices().Max(p => p.X) }.Select(x => (float)Math.Round(x, 3)));
    });

    [Fact]
    public void CopySupportsFromItsToolbarButtonOpensTheShellCopyEditor() => WindowJobTests.WithShownWindow((window, form) =>
    {
        WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        ToolbarClickJobTests4.ClickToolbar<CopySupportsCommand>();
        Assert.IsType<SupportEditor>(window.maf());
    });

    [Fact]
    public void MirrorSupportsStartsItsPlaneToolAndEditorAndAViewCommandEndsThem() => WindowJobTests.WithShownWindow((window, form) =>
    {
        WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        ElementBase2 command = AppHost.FindCommand(nameof(MirrorSupportsCommand));
        command.RaiseChanged();
        Assert.IsType<awn>(SceneState.activeMode);
        Assert.IsType<daq>(window.maf());
        Assert.True(command.IsReadOnly());
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        Assert.IsType<EmptyCommand>(SceneState.activeMode);
        Assert.False(command.IsReadOnly());
    });
}
