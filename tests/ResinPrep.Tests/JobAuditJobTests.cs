using System;
using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// Jobs that no other test runs: the crash report's Send against the web service stand-in, and the
/// grid and pixel snap toggles from their toolbar buttons on a gizmo drag in the shown window.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class JobAuditJobTests
{
    [Fact]
    public void TheCrashReportsSendUploadsTheEncryptedReportToTheWebServiceAddress()
    {
        string folder = Path.Combine(Path.GetTempPath(), "resinprep-crash-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        using var server = new VendorWebServiceStandIn(PrinterJobTests.FreeTcpPort(), folder);
        server.Start();
        string address = VendorWebService.BaseUrl;
        VendorWebService.BaseUrl = server.Address;
        CrashReporter store = AppStartup.GetProfileStore();
        ErrorLogger logger = AppStartup.GetErrorLogger();
        var entries = new DefaultErrorLogger();
        AppStartup.SetErrorLogger(entries);
        try
        {
            // The panel the start makes (acly); an exception of the window thread shows it, and the user sends the report.
            PrinterJobTests.Modal(() =>
            {
                AppStartup.SetProfileStore(new CrashReporter(AppStartup.dialogFactory.CreateDirectoryStore(string.Empty, true)));
                CrashReporter.OnThreadException(null, new System.Threading.ThreadExceptionEventArgs(new InvalidOperationException("disk full")));
            }, (tick, buttons, form) =>
            {
                if (tick == 1)
                    PrinterJobTests.Click(buttons.Single(b => b.Heading() == LocalizedStrings.LocalizedText3132()));
                return entries.GetEntries().Any();
            });

            // One report, under its id, the label and the version; its zip is encrypted with the label as the program's key.
            string sent = Assert.Single(server.Received);
            Assert.StartsWith("report ", sent);
            Assert.EndsWith(" from " + ColorPalette.GetDownloadFolder() + " " + SceneState.installedVersion, sent);
            using var zip = new System.IO.Compression.ZipArchive(new MemoryStream(Cipher.Decrypt(Assert.Single(server.Files).Value, ColorPalette.GetDownloadFolder())));
            using var reader = new StreamReader(Assert.Single(zip.Entries).Open());
            Assert.Contains("disk full", reader.ReadToEnd());
        }
        finally
        {
            AppStartup.SetProfileStore(store);
            AppStartup.SetErrorLogger(logger);
            VendorWebService.BaseUrl = address;
            Directory.Delete(folder, true);
        }
    }

    // The part's box after a gizmo drag by the steps given (GumballTool as the view drives it: the grab, the steps, the release).
    private static float[] Dragged(RenderContext part, params Vector3[] steps)
    {
        AppSettings.ViewOptions.BeginTargetDrag(part, new Vector3(5f, 5f, 10f));
        foreach (Vector3 step in steps)
            AppSettings.ViewOptions.ApplyTranslation(step);
        AppSettings.ViewOptions.EndDrag(default(Ray));
        return new[] { part.GetPrimaryBox().Min, part.GetPrimaryBox().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)Math.Round(v, 3)).ToArray();
    }

    [Fact]
    public void GridSnapFromItsToolbarButtonMovesTheDraggedPartInWholeGridSteps() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        cube.SetMarked(true);
        float distance = AppSettings.GetSettings().GridSnapDistance;
        ToolbarClickJobTests4.ClickToolbar<GridSnapItem>();
        try
        {
            Assert.True(AppSettings.GetSettings().GridSnap);
            // On a 1 mm grid three 0.4 mm steps move the part one whole step (at the third), not 1.2 mm.
            AppSettings.GetSettings().GridSnapDistance = 1f;
            Vector3 step = new Vector3(0.4f, 0f, 0f);
            Assert.Equal(new[] { 1f, 0f, 0f, 11f, 10f, 10f }, Dragged(cube, step, step, step));
        }
        finally
        {
            ToolbarClickJobTests4.ClickToolbar<GridSnapItem>();
            AppSettings.GetSettings().GridSnapDistance = distance;
        }
    });

    [Fact]
    public void PixelSnapFromItsToolbarButtonPutsTheDraggedPartOnThePixelGridAtTheRelease() => SceneJobTests.InShownWindow(view =>
    {
        // The sample machine's pixels are 0.05 mm (96 mm over 1920 px).
        Assert.Equal(0.05f, AppSettings.GetSelectedMachine().GetPixelPitch().X, 4);
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        cube.SetMarked(true);
        // The snap steps by the pixel grid as last drawn (SceneOverlay.pixelGridStep, which the zoom sets): one pixel here.
        int drawnStep = SceneOverlay.pixelGridStep;
        SceneOverlay.pixelGridStep = 1;
        ToolbarClickJobTests4.ClickToolbar<PixelSnapToggle>();
        try
        {
            Assert.True(AppSettings.GetSettings().PixelSnap);
            // Dragged by (0.33, 0.22), the part's corner goes to the nearest pixel corner (0.35, 0.2).
            Assert.Equal(new[] { 0.35f, 0.2f, 0f, 10.35f, 10.2f, 10f }, Dragged(cube, new Vector3(0.33f, 0.22f, 0f)));
        }
        finally
        {
            ToolbarClickJobTests4.ClickToolbar<PixelSnapToggle>();
            SceneOverlay.pixelGridStep = drawnStep;
        }
    });
}
