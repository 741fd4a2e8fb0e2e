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
            ToolbarClickJobTests4.ClickToolbar<PrintChecksTool>();
            var page = Assert.IsType<GenerationSettingsView>(AppHost.GetToolHost().PeekActiveTool());
            Control[] inputs = Application.OpenForms.Cast<Form>().SelectMany(PrinterJobTests.Controls).ToArray();
            // The island minimum is the page's first input; its Apply stores it and runs the checks.
            ((IFloatItem)inputs.OfType<UnitInputBox>().First()).Ratio(0.2f);
            PrinterJobTests.Click(inputs.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
            // The run is over when the page's button is back to Apply (its finish step, after the part's overlay is filled).
            PropertyInfo running = typeof(SettingsPanelBase).GetProperty("ggg", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return !(bool)running.GetValue(page); }, 20000));

            Assert.Equal(0.2f, AppSettings.vln().IslandMinimumSize);
            Assert.Equal(1, part.apys.GetIslandCount());
        }
        finally
        {
            AppSettings.vln().IslandMinimumSize = minimum;
            AppSettings.vki(null);
        }
    });
}
