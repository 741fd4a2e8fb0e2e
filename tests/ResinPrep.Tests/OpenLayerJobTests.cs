using System.IO;
using System.Linq;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class OpenLayerJobTests
{
    private static string F(float v) => v.ToString(System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>A 3MF file of the 10 x 20 x 30 mm box from (1, 2, 3) to (11, 22, 33).</summary>
    private static string WriteThreeMfCube()
    {
        string xml = "<model unit=\"millimeter\" xmlns=\"http://schemas.microsoft.com/3dmanufacturing/core/2015/02\"><resources><object id=\"1\" type=\"model\"><mesh><vertices>"
            + string.Concat(BinaryStlBox.Corners(new[] { 1f, 2, 3 }, new[] { 11f, 22, 33 }).Select(c => $"<vertex x=\"{F(c[0])}\" y=\"{F(c[1])}\" z=\"{F(c[2])}\"/>"))
            + "</vertices><triangles>" + string.Concat(BinaryStlBox.Faces.Select(f => $"<triangle v1=\"{f[0]}\" v2=\"{f[1]}\" v3=\"{f[2]}\"/>"))
            + "</triangles></mesh></object></resources><build><item objectid=\"1\"/></build></model>";
        string path = Path.Combine(Path.GetTempPath(), "cube_" + Path.GetRandomFileName() + ".3mf");
        using (var zip = new System.IO.Compression.ZipArchive(File.Create(path), System.IO.Compression.ZipArchiveMode.Create))
        using (var w = new StreamWriter(zip.CreateEntry("3D/3dmodel.model").Open()))
            w.Write(xml);
        return path;
    }

    [Fact]
    public void AThreeMfCubeOpenedFromTheFileMenuLandsInTheDrawnModelList() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string path = WriteThreeMfCube();
        // The white label's texts the start applies (the project file's extension is one).
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        var (models, groups, recent) = (AppSettings.LoadedModels.Count, SceneState.stlObjects.Count, AppSettings.GetAppSettings().RecentFiles?.ToList());
        try
        {
            // What OpenFileCommand.OpenFiles hands on for the chosen file.
            FileWorkflow.OpenFile(path, false, false, false, false, null);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return AppSettings.LoadedModels.Count > models && AppSettings.GetActiveView() == null; }, 20000),
                $"vfo {AppSettings.LoadedModels.Count - models}, scene {SceneState.stlObjects.Count - groups}");
            var box = Assert.Single(Assert.Single(AppSettings.LoadedModels.Skip(models)).GetMeshList()).GetBounds();
            Assert.Equal(new[] { 1f, 2f, 3f, 11f, 22f, 33f }, new[] { box.Min.X, box.Min.Y, box.Min.Z, box.Max.X, box.Max.Y, box.Max.Z });
        }
        finally
        {
            System.Threading.SpinWait.SpinUntil(() => AppSettings.GetActiveView() == null, 2000);
            AppSettings.SetActiveView(null);
            AppSettings.LoadedModels.RemoveRange(models, AppSettings.LoadedModels.Count - models);
            while (SceneState.stlObjects.Count > groups) SceneState.stlObjects.RemoveAt(SceneState.stlObjects.Count - 1);
            AppSettings.GetAppSettings().RecentFiles = recent;
            File.Delete(path);
        }
    });
}
