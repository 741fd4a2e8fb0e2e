using System;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class ViewGapJobTests
{
    [Fact]
    public void ZMinimaToggleOfTheSceneLayerFlipsTheSettingLocksItsButtonAndRefreshesThePartsOverlay() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        // The scene layer's view group command (its toolbar hint), as the console and the toolbars find it.
        ElementBase2 command = AppHost.FindCommand(nameof(ZMinimaToggleCommand));
        bool shown = SceneState.GetSettings().ShowZMinima;
        SceneState.GetSettings().ShowZMinima = false;
        command.Close();
        cube.UpdateOverlay();
        cube.overlay.MarkStale();
        int published = 0;
        MessageBus.GetInstance().Subscribe<OptionFlags>(m => published++);
        try
        {
            Assert.Equal(typeof(StarOverlay), command.GetElementType());
            command.RaiseChanged();
            Assert.True(SceneState.GetSettings().ShowZMinima);
            Assert.True(command.IsReadOnly());
            Assert.Equal(typeof(PointCurveLayout), command.GetElementType());
            // Each part's overlay made current again, then one refresh message for the view.
            Assert.False(cube.overlay.IsStale);
            Assert.Equal(1, published);
        }
        finally
        {
            SceneState.GetSettings().ShowZMinima = shown;
            command.Close();
        }
    });

    [Fact]
    public void NormalViewModeFromItsToolbarButtonDrawsTheSupportsNodesAndStrutsAsMeshes() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        SelectionMode before = AppSettings.Selection;
        // The view draws a frame only with a print profile selected (the window's, as the scene layer has it).
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        GlApi gl = AppStartup.GetThemeManager();
        var noted = new PreviewDrawJobTests.NotedGl(gl);
        try
        {
            var support = new SupportSingleObject(cube, new Vector3(5f, 5f, 10f), new Vector3(0f, 0f, -1f), true, AppSettings.GetSupportProfile().SupportSingleSetting);
            AppSettings.UndoHistory.AddStep(new ModelCommand(cube, support));
            // From the point view (the group's second entry) back to the normal one; the support tool open, as supports are drawn only then.
            CommandRegistry.SecondTab.Execute();
            ToolbarClickJobTests4.ClickToolbar<NormalViewMode>();
            Assert.Equal(SelectionMode.None, AppSettings.Selection);
            Assert.Equal(new[] { true, false }, new[] { CommandRegistry.FirstTab.IsVisible(), CommandRegistry.SecondTab.IsVisible() });
            ToolbarClickJobTests4.ClickToolbar<BasicSupport>();
            AppStartup.SetThemeManager((GlApi)noted.GetTransparentProxy());
            object surface = view.GetType().GetField("awForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
            ((EventHandler)surface.GetType().GetField("paintRequested", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(surface))(surface, EventArgs.Empty);
            // After the cube's 12 faces, Bendable's normal branch: each node's sphere, then each strut's cylinder, as triangles, and no dots.
            var triangles = noted.Calls.Where(c => (string)c[0] == "DrawArrays" && (DrawMode)c[1] == DrawMode.Triangles).Select(c => (int)c[3]).ToList();
            var meshes = support.Nodes().Where(n => n.IsEnabled()).Select(n => n.GetMesh()).Concat(support.Segments().Where(s => s.GetActive()).Select(s => s.GetShape()));
            Assert.Equal(meshes.Select(m => 3 * m.GetTriangleCount()), triangles.Skip(triangles.IndexOf(36) + 1).Take(5));
            Assert.DoesNotContain(noted.Calls, c => (string)c[0] == "DrawArrays" && (DrawMode)c[1] == DrawMode.Points);
        }
        finally
        {
            AppStartup.SetThemeManager(gl);
            AppSettings.SetPrintProfile(profile);
            AppHost.GetToolHost().CloseActiveContext();
            AppSettings.Selection = before;
            view.aagb();
            AppSettings.LoadedModels.Remove(cube);
        }
    });

    [Fact]
    public void TopViewFromItsToolbarButtonWritesThePlatesPictureWithThePartWhereItStands() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 10f, 10f, 0f }, new[] { 20f, 20f, 10f });
        string path = Path.Combine(Path.GetTempPath(), "topview-" + Guid.NewGuid().ToString("N") + ".png");
        DialogFactory dialogs = AppStartup.dialogFactory;
        AppStartup.dialogFactory = new SliceCurveJobTests.Chosen(path, dialogs);
        try
        {
            // The written file is told in a box without caption.
            Assert.Equal(new[] { LocalizedStrings.LocalizedText2322() + EncodedStringTable.LookupString(-2032513939) + path }, LoggerCallJobTests.AnsweredInBox(System.Windows.Forms.DialogResult.OK, () => ToolbarClickJobTests4.ClickToolbar<TopViewExporter>()));
            // RenderFullView on the CPU rasterizer (no shader): 1920 px across the plate, the origin in the middle, seen from above.
            FCore.pelleria.Machine machine = SceneState.GetMachine();
            using var picture = SkiaSharp.SKBitmap.Decode(path);
            Assert.Equal((1920, (int)(1920f * machine.SizeY / machine.SizeX)), (picture.Width, picture.Height));
            float mm = 1920f / machine.SizeX;
            int Px(float x) => (int)(960 + x * mm);
            int Py(float y) => (int)(picture.Height / 2 - y * mm);
            Assert.True(picture.GetPixel(Px(11f), Py(11f)).Red < 200);
            Assert.True(picture.GetPixel(Px(19f), Py(19f)).Red < 200);
            Assert.Equal(SkiaSharp.SKColors.White, picture.GetPixel(Px(9f), Py(11f)));
            Assert.Equal(SkiaSharp.SKColors.White, picture.GetPixel(Px(11f), Py(21f)));
            Assert.EndsWith(path, AppStartup.GetErrorLogger().GetEntries().Last());
        }
        finally
        {
            AppStartup.dialogFactory = dialogs;
            File.Delete(path);
        }
    });
}
