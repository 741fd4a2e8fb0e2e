using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// Jobs whose last step calls a service AppHost hands out as dynamic (AppHost.ajpy(), AppHost.MainView): the call binds at
/// run time on the object behind the slot, under the name the caller uses.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class DynamicCallJobTests
{
    [Fact]
    public void EnterInTheViewRunsTheColumnDesignersOrientationPageOnThePickedPart() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        CommandRegistry.ToolRegistration.RaiseChanged();
        var designer = Assert.IsType<SupportColumnDesigner>(AppHost.GetToolHost().PeekActiveTool());
        var controls = PrinterJobTests.Controls((System.Windows.Forms.Control)designer.node).ToList();
        // A click on the part (the view's pick) makes it the designer's model; then its orientation page.
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(5f, 5f, 10f), new Vector3(0f, 0f, 1f), null, 0, default(Ray)));
        controls.OfType<Style>().Single().SetPath(PlateFeature.Orientation.ToString());
        try
        {
            // Enter with the 3D view focused: the tool host releases the designer, which runs its page while the view has the focus.
            CommandRunJobTests.Press(System.Windows.Forms.Keys.Enter);
            // The page's defaults (no tilt or turn, 5 mm up): the upright cube is lifted 5 mm off the plate, and its undo button takes over.
            Assert.Equal(new[] { 5f, 15f }, new[] { (float)System.Math.Round(cube.GetPrimaryBox().GetMin().Z, 3), (float)System.Math.Round(cube.GetPrimaryBox().GetMax().Z, 3) });
            var buttons = PrinterJobTests.Controls(controls.OfType<System.Windows.Forms.TabPage>().Single(p => p.Name == PlateFeature.Orientation.ToString())).OfType<ImageButton>().ToList();
            Assert.Equal(new[] { false, true }, new[] { "orientButton", "undoOrientButton" }.Select(n => buttons.Single(b => ((IImageItem)b).Heading() == n).Enabled));
        }
        finally { AppHost.GetToolHost().CloseActiveContext(); }
    });

    [Fact]
    public void TheBatchProcessorsOkLaysOutThePartsAndItsEndPutsTheCameraBackToTheMachinesDefault()
    {
        if (AppStartup.GetDeviceMonitor() == null)
            AppStartup.SetDeviceMonitor(new ItemPairCollector());
        using (new SupportJobTests()) WindowJobTests.WithShownWindow((window, form) =>
        {
            string file = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
            var eye = SceneState.cameraEye;
            try
            {
                var importer = new StlImporter(null, null, file) { SkipPlacement = true };
                importer.Start2(true);
                importer.ProcessImports();
                ObjectGroup part = importer.Objects.Single();
                SceneState.undoHistory.Execute(new ModelRegistrar(part), false);
                SceneState.GetSlicer().CreateZLayers(importer.Objects, SceneState.GetPrintProfile());
                SceneState.cameraEye = new Vector3(1f, 2f, 3f);
                // The batch dialog as the File toolbar's batch command makes it; its OK starts the job and keeps the dialog open.
                var page = new NestingJobPage(AppStartup.dialogFactory.CreateOwner(ResourceStrings.GetString(1582490024), true));
                page.StartNesting();
                var watch = System.Diagnostics.Stopwatch.StartNew();
                // The job's end hands its step to the window's thread: it lets go of the job, then resets the camera.
                while ((SceneState.GetActiveWorkspace() != null || SceneState.cameraEye.X == 1f) && watch.Elapsed.TotalSeconds < 30)
                    System.Windows.Forms.Application.DoEvents();
                Assert.Null(SceneState.GetActiveWorkspace());
                part.ResetDisplay();
                Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
                // The end resets the camera: the eye three machine widths back at build height.
                var machine = SceneState.GetMachine();
                Assert.Equal(new[] { -3f * machine.SizeX, -3f * machine.SizeY, machine.SizeZ }, new[] { SceneState.cameraEye.X, SceneState.cameraEye.Y, SceneState.cameraEye.Z });
            }
            finally
            {
                SceneState.cameraEye = eye;
                SceneState.stlObjects.Clear();
                File.Delete(file);
            }
        });
    }

    [Fact]
    public void ClickingAJobsParameterNodeSelectsThatJobForTheJobToolbar() => WindowJobTests.WithShownWindow((window, form) =>
        SliceCurveJobTests.WithCubeJob((first, written) => SliceCurveJobTests.WithCubeJob((second, other) =>
        {
            new PrintJobNode(first).Click();
            // The second job's ParentNode child is clicked.
            new PrintJobNode(second).FChildren.OfType<ParentNode>().Single().Click();
            CommandRegistry.JobCommand2.RaiseChanged();
            Assert.Same(second, Assert.Single(PrinterJobTests.Controls(form).OfType<System.Windows.Forms.PropertyGrid>().Select(g => g.SelectedObject), o => o != null));
        })));

    private static object Checks(string name, params object[] args) => typeof(PrintCheckJobTests).GetMethod(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, args);

    [Fact]
    public void AFrameAfterThePrintChecksDrawsTheCupTheyFoundInThePart() => SceneJobTests.InShownWindow(view => Checks("WithChecks", new FCore.code.PelleRia(), (System.Action)(() =>
    {
        var cup = (RenderContext)Checks("Import", Checks("Cup"));
        typeof(CupCheckJobTests).GetMethod("RunPage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { new[] { cup } });
        Assert.Equal(1, cup.AnalysisOverlay.GetCupCount());
        AppSettings.LoadedModels.Add(cup);
        try
        {
            // A frame of the view with the program's GL (the surface's paint): the part's overlay draws the cup's outlines over it.
            object surface = view.GetType().GetField("awForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
            ((System.EventHandler)surface.GetType().GetField("paintRequested", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(surface))(surface, System.EventArgs.Empty);
            var renderer = typeof(SliceAnalysisOverlay).GetField("cupRenderer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cup.AnalysisOverlay);
            Assert.True((bool)renderer.GetType().GetMethod("IsUploaded").Invoke(renderer, null));
        }
        finally { AppSettings.LoadedModels.Remove(cup); }
    })));
}
