using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// The minimum sizes of the print checks: PrintChecksTool (first in the Export toolbar) opens GenerationSettingsView, whose island
/// minimum decides which floating sections count as islands (MinimumSizesPage and PrintChecksCommand, their scene-layer twins, stay out).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class MinSizeCheckJobTests
{
    private static object Checks(string name, params object[] args) => typeof(PrintCheckJobTests).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

    // The print checks from the shown window's toolbar: the page's island minimum set when given, its Apply clicked, until its button is back to
    // Apply (the finish step, after each part's overlay is filled).
    private static void RunPage(float? islandMinimum = null)
    {
        ToolbarClickJobTests4.ClickToolbar<PrintChecksTool>();
        var page = Assert.IsType<GenerationSettingsView>(AppHost.GetToolHost().PeekActiveTool());
        Control[] inputs = Application.OpenForms.Cast<Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        // The island minimum is the page's first input; its Apply stores it and runs the checks.
        if (islandMinimum != null) ((IFloatItem)inputs.OfType<UnitInputBox>().First()).Ratio(islandMinimum.Value);
        PrinterJobTests.Click(inputs.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
        PropertyInfo running = typeof(SettingsPanelBase).GetProperty("ggg", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return !(bool)running.GetValue(page); }, 20000));
    }

    [Fact]
    public void PrintChecksFromTheToolbarCountTheThinFloatingRodAsAnIslandOnceThePagesMinimumIsBelowItsSection() => SceneJobTests.InShownWindow(view =>
    {
        // One part: a 10 mm cube on the plate and beside it a 0.5 x 0.5 mm rod floating from z 5 (0.25 mm² a layer, below the default
        // 1 mm² minimum).
        var part = (RenderContext)Checks("Import", ((System.Collections.Generic.IEnumerable<float[]>)Checks("Box", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }, false, false))
            .Concat((System.Collections.Generic.IEnumerable<float[]>)Checks("Box", new[] { 20f, 0f, 5f }, new[] { 20.5f, 0.5f, 10f }, false, false)));
        AppSettings.LoadedModels.Add(part);
        float minimum = AppSettings.vln().IslandMinimumSize;
        try
        {
            RunPage(0.2f);

            Assert.Equal(0.2f, AppSettings.vln().IslandMinimumSize);
            Assert.Equal(1, part.apys.GetIslandCount());
        }
        finally
        {
            AppSettings.vln().IslandMinimumSize = minimum;
            AppSettings.vki(null);
        }
    });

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
