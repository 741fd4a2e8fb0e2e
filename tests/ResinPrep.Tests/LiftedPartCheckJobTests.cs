using FCore.objects;
using Xunit;

/// <summary>
/// The print checks (PrintChecksTool, first in the Export toolbar, opens GenerationSettingsView) on a part lifted off the plate: the layer
/// stack (LayerMath.GetMaxHeight) reaches the part's top, not its height.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class LiftedPartCheckJobTests
{
    [Fact]
    public void PrintChecksMapTheCriticalSurfacesOfAPartLiftedAboveItsOwnHeightUpToItsTop() => SceneJobTests.InShownWindow(view =>
    {
        // A 5 mm cube lifted to z 10 with no supports yet: the checks slice from the plate up to its top at z 15.
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 5f, 5f, 15f });
        try
        {
            PlaneCutJobTests.RunPanel<PrintChecksTool, GenerationSettingsView>();

            Assert.True(cube.AnalysisOverlay.HasPreviewData());
            SliceHeader map = ((SupportGenerator2)AppSettings.GetActiveView()).RasterInfoByPart[cube.Id];
            Assert.Equal(5f, map.Reserved * map.Min.Height, 1);
        }
        finally { AppSettings.SetActiveView(null); }
    });
}
