using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Hollowing's panel at its default resolution (100 %: 50 grid cells along the part's longest side); its run is SupportMirrorJobTests'.</summary>
[Collection(nameof(PrinterJobTests))]
public class HollowJobTests
{
    [Fact]
    public void PanelWarnsOfTooFewCellsAcrossAThinPlateButNotAcrossACube() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // At 100 % a 20 mm cube gets 0.4 mm cells (50 across its thinnest side); a 40 x 40 x 3 plate 0.8 mm cells, under 4 across its 3 mm.
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        AppHost.FindCommand(nameof(HollowOperation)).RaiseChanged();
        var panel = Assert.IsType<PageCacheSettingsView>(window.GetActiveTool());
        var warning = (Label2)typeof(PageCacheSettingsView).GetField("jgs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
        Assert.False(warning.IsVisible());
        SceneState.stlObjects.Remove(cube);
        WindowJobTests.SelectedCube(new[] { 30f, 0f, 0f }, new[] { 70f, 40f, 3f });
        MessageBus.GetInstance().Publish(new ChangedMessage2());
        Assert.True(warning.IsVisible());
    });
}
