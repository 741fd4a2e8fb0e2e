using System.IO;
using System.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

/// <summary>Jobs that reach their command through a named AppHost slot (AppHost.lou, camera, ViewCamera, lpj, Renderer ...).</summary>
[Collection(nameof(PrinterJobTests))]
public class HostSlotJobTests
{
    [Fact]
    public void ACameraCommandFreesTheTopViewBeforeItLocksItself()
    {
        ElementBase2 top = AppHost.lou, iso = AppHost.loz;
        try
        {
            top.SetReadOnly(true);
            iso.Refresh();
            Assert.Equal(new[] { false, true }, new[] { top.IsReadOnly(), iso.IsReadOnly() });
        }
        finally { top?.SetReadOnly(false); iso.SetReadOnly(false); }
    }

    /// <summary>Runs the body in the shown window (the start's commands registered) and puts the camera back.</summary>
    private static void WithCamera(System.Action body) => WindowJobTests.WithShownWindow((window, form) =>
    {
        var (mode, position, target, up) = (SceneState.viewMode, SceneState.cameraPosition, SceneState.cameraTarget, SceneState.cameraUp);
        try { body(); }
        finally { (SceneState.viewMode, SceneState.cameraPosition, SceneState.cameraTarget, SceneState.cameraUp) = (mode, position, target, up); }
    });

    [Fact]
    public void FocusOnAPartAimsThePerspectiveCameraAtIt() => WithCamera(() =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        new FocusCommand().ToggleFocus(cube);
        // The eye at the centre plus three times the extent, looking at the centre.
        Assert.Equal(LayoutMode.Perspective, SceneState.viewMode);
        Assert.Equal(new Vector3(5f, 10f, 15f), SceneState.cameraTarget);
        Assert.Equal(new Vector3(35f, 70f, 105f), SceneState.cameraPosition);
    });

    [Fact]
    public void TheZoomDialogFitsThePerspectiveCameraToTheMachineAtTheChosenZoom() => WithCamera(() =>
    {
        var zoom = new ZoomSettingsView(AppStartup.DialogService.CreateDialog("zoom", true));
        var levels = (ExportModeSource)typeof(ZoomSettingsView).GetField("zoomSelector", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(zoom);
        void Choose(int level) => ((System.Windows.Forms.RadioButton)((System.Windows.Forms.Control)levels).Controls[level]).PerformClick();
        Choose(2); // 100 %
        Vector3 target = SceneState.cameraTarget;
        float fitted = (SceneState.cameraPosition - target).Length();
        Choose(1); // 200 %: half the distance
        Assert.Equal(LayoutMode.Perspective, SceneState.viewMode);
        Assert.Equal(new Vector3(0f, 0f, SceneState.GetMachine().SizeZ / 2f), target);
        Assert.True(fitted > SceneState.GetMachine().SizeX);
        Assert.Equal(fitted / 2f, (SceneState.cameraPosition - target).Length(), 2);
    });

    [Fact]
    public void APrintJobWritesTheMachinesTopViewPictureWithItsExportFiles() => WindowJobTests.WithShownWindow((window, form) =>
    {
        Machine before = SceneState.GetMachine();
        var machine = new Machine(MachineType.DLP, "m") { SizeX = 100f, SizeY = 50f, SizeZ = 100f, PixelsX = 100, PixelsY = 50, SliceFormatId = SliceFormat.Tiff8, GCodeExportForDlp = false };
        machine.exportfiles.Add(new MachineExportFile { FFileName = "top.png", FTypeId = MachineExportFileType.TopViewWithNames });
        string folder = Path.Combine(Path.GetTempPath(), "slots-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        SceneState.SetMachine(machine);
        try
        {
            PrintJob job = PrintJob.CreateForFormat(Path.Combine(folder, "job"), machine, SceneState.GetPrintProfile(), null, 0, 0f);
            job.PrepareDirectory();
            typeof(PrintJob).GetMethod("WriteExportFiles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(job, null);
            // The top view with part names, at the job's path and separator as the writer joins them (TopViewExporter.RenderFullView): 1920 px across the plate's longer side.
            using var picture = SkiaSharp.SKBitmap.Decode(job.Path + FileSystemHelper.GetSeparator() + "top.png");
            Assert.Equal(new[] { 1920, 960 }, new[] { picture.Width, picture.Height });
        }
        finally
        {
            SceneState.SetMachine(before);
            Directory.Delete(folder, true);
        }
    });

    [Fact]
    public void TheObjectTreesFocusIconHidesTheOtherSelectedPartAndAimsTheCameraAtItsOwn() => WithCamera(() =>
    {
        ObjectGroup a = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), b = WindowJobTests.SelectedCube(new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        new ObjectTreeNode(a).FIcon2.PerformClick();
        Assert.Equal(new[] { true, false }, new[] { a.Visible, b.Visible });
        Assert.Equal(new Vector3(5f, 5f, 5f), SceneState.cameraTarget);
    });

    [Fact]
    public void TheNestingPanelsRunPutsTwoOverlappingPartsApart() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup a = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), b = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        var areas = SceneState.GetNestAreas();
        SceneState.SetNestAreas(new System.Collections.Generic.List<FCore.pelleria.public_objects.NestArea> { NestAreaBuilder.CreateNestArea(SceneState.GetMachine(), 0f) });
        try
        {
            new NestingPanel2(AppStartup.dialogFactory.CreateFileStore("nest", false), false).TriggerSecondaryAction();
            var job = SceneState.GetActiveWorkspace();
            for (int i = 0; i < 80 && job.IsRunning(); i++) { System.Threading.Thread.Sleep(50); System.Windows.Forms.Application.DoEvents(); }
            Assert.False(job.IsRunning());
            Vector3 amin = a.GetPrimaryBounds().GetMin(), amax = a.GetPrimaryBounds().GetMax(), bmin = b.GetPrimaryBounds().GetMin(), bmax = b.GetPrimaryBounds().GetMax();
            Assert.True(amax.X <= bmin.X || bmax.X <= amin.X || amax.Y <= bmin.Y || bmax.Y <= amin.Y);
        }
        finally { SceneState.SetNestAreas(areas); }
    });

    [Fact]
    public void SavingTheNestingPanelAgainWhileItRunsKeepsTheRunningJobsCustomAngles() => WindowJobTests.WithShownWindow((window, form) =>
    {
        WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        var areas = SceneState.GetNestAreas();
        SceneState.SetNestAreas(new System.Collections.Generic.List<FCore.pelleria.public_objects.NestArea> { NestAreaBuilder.CreateNestArea(SceneState.GetMachine(), 0f) });
        try
        {
            var panel = new NestingPanel2(AppStartup.dialogFactory.CreateFileStore("nest", false), false);
            System.Reflection.FieldInfo Field(string name) => typeof(NestingPanel2).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            ((CheckBoxInput)Field("customAnglesCheck").GetValue(panel)).SetChecked(true);
            panel.TriggerSecondaryAction();
            var angles = (System.Collections.Generic.List<float>)Field("rotationAngles").GetValue(panel);
            panel.TriggerSecondaryAction(); // still busy: starts nothing
            Assert.Equal(new[] { 0f, 90f, 180f, 270f }, angles);
            var job = SceneState.GetActiveWorkspace();
            for (int i = 0; i < 80 && job.IsRunning(); i++) { System.Threading.Thread.Sleep(50); System.Windows.Forms.Application.DoEvents(); }
        }
        finally { SceneState.SetNestAreas(areas); }
    });

    [Fact]
    public void TheSliceCurvesToMeshPanelsRunTurnsTheSlcCubeIntoAMeshPart() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // A 10 x 10 x 1 mm cube read from an SLC file as slice curves (CurveJobTests.SlcOf).
        var slices = (SliceObject)typeof(CurveJobTests).GetMethod("SlcOf", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .Invoke(null, new object[] { new[] { new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 1f } } });
        SceneState.stlObjects.Add(slices);
        try
        {
            new FilterPanel(AppStartup.dialogFactory.OpenDialog("curves", false)).TriggerSecondaryAction();
            for (int i = 0; i < 80 && SceneState.GetActiveWorkspace()?.IsRunning() == true; i++) System.Threading.Thread.Sleep(50);
            var part = Assert.Single(SceneState.stlObjects);
            Assert.IsNotType<SliceObject>(part);
            var b = Assert.Single(part.GetMeshes()).GetBounds();
            Assert.Equal(new[] { 0f, 0f, 10f, 10f }, new[] { b.GetMin().X, b.GetMin().Y, b.GetMax().X, b.GetMax().Y });
        }
        finally { SceneState.SetActiveWorkspace(null); }
    });

    [Fact]
    public void TheToolbarsIsometricViewFreesTheToolbarsTopView() => SceneJobTests.InShownWindow(view =>
    {
        ToolbarClickJobTests4.ClickToolbar<SwitchToTopView>();
        Assert.True(CommandRegistry.ViewCommand8.IsReadOnly());
        ToolbarClickJobTests4.ClickToolbar<IsometricViewCommand>();
        Assert.Equal(new[] { false, true }, new[] { CommandRegistry.ViewCommand8.IsReadOnly(), CommandRegistry.ViewCommand13.IsReadOnly() });
        // The camera slots the isometric view frees are the toolbar's commands.
        Assert.Same(CommandRegistry.ViewCommand8, AppHost.lou);
    });

    [Fact]
    public void TheSliceSessionsJobPreviewIsTheScenesTopViewWithTheLogoInItsCorner() => WindowJobTests.WithShownWindow((window, form) =>
    {
        WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        var logo = ThemeConfig.GetLogoBitmap();
        ThemeConfig.SetLogoBitmap(new SkiaSharp.SKBitmap(8, 8));
        ThemeConfig.GetLogoBitmap().Erase(SkiaSharp.SKColors.Red);
        try
        {
            using var preview = new SliceSession("job", null, null, SceneState.GetMachine(), SceneState.GetPrintProfile()).GetPreviewBitmap();
            // 1024 x 768 on white, the cube framed in the middle, the logo (at most 1/8 of the width) 5 px in from the lower right corner.
            Assert.Equal(new[] { 1024, 768 }, new[] { preview.Width, preview.Height });
            Assert.Equal(SkiaSharp.SKColors.White, preview.GetPixel(2, 2));
            Assert.NotEqual(SkiaSharp.SKColors.White, preview.GetPixel(512, 384));
            Assert.Equal(SkiaSharp.SKColors.Red, preview.GetPixel(1024 - 5 - 64, 768 - 5 - 64));
            Assert.Equal(SkiaSharp.SKColors.White, preview.GetPixel(1024 - 5 - 140, 768 - 5 - 64));
        }
        finally { ThemeConfig.SetLogoBitmap(logo); SceneState.stlObjects.Clear(); }
    });

    [Fact]
    public void TheSprueSettingsPagePutsItsTwoColumnTableUnderItsRoot()
    {
        var page = new SettingsGroup();
        page.RunCommand();
        // The table the toolkit factory made (AppHost.DisplaySettings), split 70 / 30 in per cent.
        var table = Assert.IsType<SelectableItem>(Assert.Single(((System.Windows.Forms.Control)page.GetControl()).Controls.Cast<System.Windows.Forms.Control>()));
        Assert.Equal(new[] { 70f, 30f }, table.ColumnStyles.Cast<System.Windows.Forms.ColumnStyle>().Select(c => c.Width));
    }
}
