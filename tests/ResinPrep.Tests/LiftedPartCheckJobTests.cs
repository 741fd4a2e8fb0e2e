using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// The print checks (PrintChecksTool, first in the Export toolbar, opens GenerationSettingsView) on a part lifted off the plate: the layer
/// stack (LayerMath.GetMaxHeight) reaches the part's top, not its height.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class LiftedPartCheckJobTests
{
    // The print checks from the shown window's toolbar: the page's Apply clicked, until its button is back to Apply (the finish step, after
    // each part's overlay is filled).
    private static void RunPage()
    {
        ToolbarClickJobTests4.ClickToolbar<PrintChecksTool>();
        var page = Assert.IsType<GenerationSettingsView>(AppHost.GetToolHost().PeekActiveTool());
        Control[] inputs = Application.OpenForms.Cast<Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        PrinterJobTests.Click(inputs.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
        PropertyInfo running = typeof(SettingsPanelBase).GetProperty("ggg", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return !(bool)running.GetValue(page); }, 20000));
    }

    [Fact]
    public void PrintChecksMapTheCriticalSurfacesOfAPartLiftedAboveItsOwnHeightUpToItsTop() => SceneJobTests.InShownWindow(view =>
    {
        // A 5 mm cube lifted to z 10 with no supports yet: the checks slice from the plate up to its top at z 15.
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 5f, 5f, 15f });
        try
        {
            RunPage();

            Assert.True(cube.apys.HasPreviewData());
            SliceHeader map = ((SupportGenerator2)AppSettings.vkh()).RasterInfoByPart[cube.Id];
            Assert.Equal(5f, map.Reserved * map.Min.Height, 1);
        }
        finally { AppSettings.vki(null); }
    });
}
