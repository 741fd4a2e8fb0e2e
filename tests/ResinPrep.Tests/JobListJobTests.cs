using System.IO;
using System.Linq;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class JobListJobTests
{
    /// <summary>
    /// The shown window with the program's own 20-layer PhotonS job of a 2 mm cube in the scene's job list (SliceCurveJobTests);
    /// when <paramref name="select"/> is set, its node in the job tree is clicked, as the user picks the job to inspect.
    /// </summary>
    private static void WithJob(bool select, System.Action<PhotonSFormat, string, System.Windows.Forms.Form> body) => WindowJobTests.WithShownWindow((window, form) =>
        SliceCurveJobTests.WithCubeJob((job, written) =>
        {
            if (select) new PrintJobNode(job).Click();
            body(job, written, form);
        }));

    /// <summary>The objects the window's property grids show.</summary>
    private static object[] Shown(System.Windows.Forms.Form form) =>
        PrinterJobTests.Controls(form).OfType<System.Windows.Forms.PropertyGrid>().Select(g => g.SelectedObject).Where(o => o != null).ToArray();

    [Fact]
    public void JobPropertiesOfTheJobToolbarShowTheSelectedJob() => WithJob(true, (job, written, form) =>
    {
        CommandRegistry.JobCommand2.RaiseChanged();
        var shown = Assert.IsType<PhotonSFormat>(Assert.Single(Shown(form)));
        Assert.Same(job, shown);
        Assert.Equal(20, shown.LayerCount);
    });

    [Fact]
    public void JobPropertiesShowTheClickedJobNotTheFirstInTheList() => WithJob(false, (first, written, form) =>
        SliceCurveJobTests.WithCubeJob((second, other) =>
        {
            new PrintJobNode(second).Click();
            CommandRegistry.JobCommand2.RaiseChanged();
            Assert.Same(second, Assert.Single(Shown(form)));
        }));

    [Fact]
    public void SlicePropertiesOfTheJobToolbarCountTheLitPixelsOfTheShownLayer() => WithJob(false, (job, written, form) =>
    {
        var (active, index) = (SceneState.sliceActive, SceneState.lowerSliceIndex);
        try
        {
            // The view's slice slider at layer 10 (what UpdateSliceRange leaves), a frame of the view (its jobs are drawn at that
            // layer), then the job's node clicked.
            (SceneState.sliceActive, SceneState.lowerSliceIndex) = (true, 10);
            SceneState.NotifyExtraObjectsChanged();
            new PrintJobNode(job).Click();
            CommandRegistry.JobCommand3.RaiseChanged();
            var stats = Assert.IsType<JobDescriptor>(Assert.Single(Shown(form)));
            // Layer 10 of the 120 x 80 px job: the cube's 2 mm square at 0.2 mm a pixel lights 10 x 10 pixels.
            Assert.Equal(new[] { 10, 120, 80, 100, 9500 }, new[] { stats.LayerIndex, stats.WidthPixels, stats.HeightPixels, stats.LitPixelCount, stats.DarkPixelCount });
        }
        finally { (SceneState.sliceActive, SceneState.lowerSliceIndex) = (active, index); }
    });

    [Fact]
    public void ExportJobToolWritesTheSelectedJobOfTheScenesListAgainUnderTheChosenName() => WithJob(true, (job, written, form) =>
    {
        // The white label's defaults the start applies (its export file types), as FormatJobTests has them.
        if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
        string copy = written + "-copy";
        try
        {
            PrinterJobTests.Modal(() =>
            {
                AppStartup.dialogFactory = new SliceCurveJobTests.Chosen(copy, AppStartup.dialogFactory);
                // The scene layer's export element (the Job group's slot holds the window layer's JobExportCommand).
                AppHost.FindCommand(nameof(ExportJobTool)).RaiseChanged();
            }, (tick, buttons, dialog) => SceneState.GetActiveWorkspace() == null);
            Assert.Equal(copy, job.Path);
            Assert.Equal(File.ReadAllBytes(written), File.ReadAllBytes(copy));
        }
        finally { File.Delete(copy); }
    });
}
