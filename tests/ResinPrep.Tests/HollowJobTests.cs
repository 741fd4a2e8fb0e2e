using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Hollowing from its command's panel at the panel's default resolution (100 %: 50 grid cells along the part's longest side).</summary>
[Collection(nameof(PrinterJobTests))]
public class HollowJobTests
{
    [Fact]
    public void HollowFromItsCommandsPanelAtItsDefaultsAddsAnInnerShellOneWallInside() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        int steps = SceneState.undoHistory.GetCount();
        AppHost.FindCommand(nameof(HollowOperation)).RaiseChanged();
        // The panel's run (its save step) as it opens: 100 % resolution, a 1 mm wall, the shell reduced by 20 % (the reducer
        // takes most of the run: 15-30 s for the shell's 96 000 faces).
        Assert.IsType<PageCacheSettingsView>(window.maf()).TriggerSecondaryAction();
        for (DateTime until = DateTime.Now.AddSeconds(120); SceneState.undoHistory.GetCount() == steps && DateTime.Now < until; System.Threading.Thread.Sleep(20))
            System.Windows.Forms.Application.DoEvents();
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        MeshModel mesh = Assert.Single(cube.GetMeshes());
        Vector3[] inner = mesh.Vertices.Take(mesh.Vertices.Length - 8).ToArray();
        foreach (Func<Vector3, float> axis in new Func<Vector3, float>[] { v => v.X, v => v.Y, v => v.Z })
        {
            Assert.Equal(1f, inner.Min(axis), 1);
            Assert.Equal(19f, inner.Max(axis), 1);
        }
    });

    [Fact]
    public void PanelWarnsOfTooFewCellsAcrossAThinPlateButNotAcrossACube() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // At 100 % a 20 mm cube gets 0.4 mm cells (50 across its thinnest side); a 40 x 40 x 3 plate 0.8 mm cells, under 4 across its 3 mm.
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        AppHost.FindCommand(nameof(HollowOperation)).RaiseChanged();
        var panel = Assert.IsType<PageCacheSettingsView>(window.maf());
        var warning = (Label2)typeof(PageCacheSettingsView).GetField("jgs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
        Assert.False(warning.IsVisible());
        SceneState.stlObjects.Remove(cube);
        WindowJobTests.SelectedCube(new[] { 30f, 0f, 0f }, new[] { 70f, 40f, 3f });
        MessageBus.GetInstance().Publish(new ChangedMessage2());
        Assert.True(warning.IsVisible());
    });
}
