using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

/// <summary>An SLC file opened with the "split into separate parts" import setting on: its layers grouped into parts by their overlap with the layer below.</summary>
[Collection(nameof(PrinterJobTests))]
public class SlcSplitJobTests
{
    /// <summary>An SLC file of ten 1 mm layers (z 0.5 to 9.5), each holding the same 10 x 10 mm square at every x offset given.</summary>
    private static string WriteCubes(params float[] xs) => ImportJoinJobTests.WriteSlc(10f, Enumerable.Range(0, 10)
        .Select(layer => (layer + 0.5f, xs.Select(x => new[] { x, 0f, x + 10f, 0f, x + 10f, 10f, x, 10f, x, 0f }).ToArray())));

    /// <summary>The file dropped on the main window with the split setting on and the settings dialog confirmed; the parts it loads as.</summary>
    private static List<CurveGroup> DropWithSplit(Form form, string slc)
    {
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        var (models, recent, settings) = (AppSettings.LoadedModels.Count, AppSettings.GetAppSettings().RecentFiles?.ToList(), AppSettings.GetAppSettings().ImportSlcSettings);
        AppSettings.GetAppSettings().ImportSlcSettings = new FCore.pelleria.FImportSlcSettings { ImportSLC = true, SplitIntoSeperateParts = true };
        try
        {
            var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { slc }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            PrinterJobTests.Modal(() => typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { drop }), (tick, buttons, f) =>
            {
                PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
                return false;
            });
            // The file's layer height is not the profile's: the import asks whether to take it, no.
            Assert.Equal(new[] { ResourceStrings2.LayerThicknessTitle() }, LoggerCallJobTests.AnsweredInBox(DialogResult.No, () =>
                Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return AppSettings.LoadedModels.Count > models && AppSettings.GetActiveView() == null; }, 20000))));
            return AppSettings.LoadedModels.Skip(models).Select(part => Assert.IsType<CurveGroup>(Assert.Single(Assert.IsType<SlcDocument>(part).GetMeshes()))).ToList();
        }
        finally
        {
            System.Threading.SpinWait.SpinUntil(() => AppSettings.GetActiveView() == null, 2000);
            AppSettings.LoadedModels.RemoveRange(models, AppSettings.LoadedModels.Count - models);
            AppHost.Register(nameof(AppHost.ActiveSettingsEditor), (object)null);
            (AppSettings.GetAppSettings().RecentFiles, AppSettings.GetAppSettings().ImportSlcSettings) = (recent, settings);
            File.Delete(slc);
        }
    }

    [Fact]
    public void ACubesSlcOpenedWithSplitOnLoadsAsOnePartOfAllItsLayers() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // Every layer holds the same square: each stands on the one below, so the layers stack into one body.
        CurveGroup cube = Assert.Single(DropWithSplit(form, WriteCubes(0f)));
        Assert.Equal(Enumerable.Range(0, 10).Select(z => z + 0.5f), cube.GetLayers().Keys);
    });

    [Fact]
    public void TwoCubesSharingAFaceOpenedWithSplitOnLoadAsTwoPartsOfAllTheirLayers() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // The open of ConfigLoader (SliceFileImporter, CurvesDisplay.SplitIntoLayers), as FileJobTests opens files.
        string slc = WriteCubes(0f, 10f);
        var (profile, console, settings, recent) = (SceneState.GetPrintProfile(), AppStartup.consoleMode, SceneState.GetSettings().ImportSlcSettings, SceneState.GetSettings().RecentFiles?.ToList());
        ImportOperation import = null;
        try
        {
            SceneState.SetPrintProfile(new FCore.pelleria.PrintProfile { LayerThickness = 100 });
            AppStartup.consoleMode = true;
            SceneState.GetSettings().ImportSlcSettings = new FCore.pelleria.FImportSlcSettings { ImportSLC = true, SplitIntoSeperateParts = true };
            ConfigLoader.Load(slc, false, true, true, true, i => import = i);
        }
        finally
        {
            SceneState.SetPrintProfile(profile);
            AppStartup.consoleMode = console;
            (SceneState.GetSettings().ImportSlcSettings, SceneState.GetSettings().RecentFiles) = (settings, recent);
            File.Delete(slc);
        }
        // Each cube's layers stack on their own square; the squares' shared corners alone join nothing, so the cubes stay apart.
        var parts = Assert.IsAssignableFrom<ImportOperation>(import).Objects.Select(part => Assert.IsType<CurvesDisplay>(Assert.Single(part.GetMeshes()))).ToList();
        Assert.Equal(new[] { 0f, 10f }, parts.Select(part => part.GetBounds().GetMin().X).OrderBy(x => x));
        Assert.All(parts, part => Assert.Equal(Enumerable.Range(0, 10).Select(z => z + 0.5f), part.GetLayers().Keys));
    });
}
