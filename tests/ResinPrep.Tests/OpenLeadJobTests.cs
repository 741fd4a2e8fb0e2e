using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>File > Open of an SVG (FileWorkflow.OpenFile's SVG branch: its settings dialog, then SvgFileFormat run as an ImportOperationTask).</summary>
[Collection(nameof(PrinterJobTests))]
public class OpenLeadJobTests
{
    [Fact]
    public void SvgFromFileOpenComesInAsAnSvgPartOfTheOpensModelList() => SceneJobTests.InShownWindow(view =>
    {
        string path = Path.Combine(Path.GetTempPath(), "svg_" + Path.GetRandomFileName() + ".svg");
        File.WriteAllText(path, "<svg xmlns=\"http://www.w3.org/2000/svg\"><g><polygon points=\"0,0 10,0 10,10\"/></g></svg>");
        // The white label's texts the start applies (the project file's extension is one).
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        var (recent, scene) = (AppSettings.GetAppSettings().RecentFiles?.ToList(), SceneState.stlObjects.ToList());
        try
        {
            // The import settings dialog (curves kept as curves, its default) is confirmed as shown.
            PrinterJobTests.Modal(() => FileWorkflow.OpenFile(path, false, false, false, false, null), (tick, buttons, form) =>
            {
                PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
                return false;
            });
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return AppSettings.GetActiveView() == null && AppSettings.UndoStack.GetCount() == 1; }, 20000));
            // The curves are this layer's SVG part over the file's layers (the file's group names are hidden strings, so none is read
            // here), named after the file, and nothing went into the scene layer's list.
            SvgFileObject svg = Assert.IsType<SvgFileObject>(Assert.Single(AppSettings.LoadedModels));
            Assert.Equal(Path.GetFileName(path), svg.Name);
            Assert.Equal(ItemKind3.Svg, svg.GetKind());
            Assert.IsType<CurveGroup>(Assert.Single(svg.GetMeshes()));
            Assert.Equal(scene, SceneState.stlObjects);
        }
        finally
        {
            System.Threading.SpinWait.SpinUntil(() => AppSettings.GetActiveView() == null, 2000);
            AppHost.Register(nameof(AppHost.ActiveSettingsEditor), (object)null);
            AppSettings.GetAppSettings().RecentFiles = recent;
            SceneState.stlObjects.Clear();
            SceneState.stlObjects.AddRange(scene);
            File.Delete(path);
        }
    });
}
