using System;
using System.IO;
using System.Linq;
using FCore.pelleria;
using Xunit;

/// <summary>
/// The device connector's tool-pane mode (the slice end refreshes the pane, which takes the sliced file) and the camera presets
/// (a preset fits the plate as the left view does).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class DeviceViewLeadJobTests
{
    [Fact]
    public void SliceEndInToolPaneModeRefreshesTheConnectorPaneWhichSendsTheSlicedFile()
    {
        using var printer = new HttpPostPrinterStandIn(PrinterJobTests.FreeTcpPort());
        printer.Start();
        Machine before = SceneState.GetMachine();
        SceneState.SetMachine(new Machine { SectionDeviceConnector = true, DeviceConnectorStartAfterSlicing = true, DeviceConnectorShowInToolPane = true,
            DeviceConnectorType = FDeviceConnectorType.ChiTuBox, DeviceConnectorMachineAddress = "127.0.0.1:" + printer.Port + "/" + EncodedStringTable.LookupString(-2032513870) });
        string job = PrinterJobTests.JobFile("pane.ctb", 900);
        try
        {
            // The pane (AppHost.DeviceConnectorPane) opens with the file the slice handed it: Connect, then Send.
            PrinterJobTests.Modal(() => ((SliceCommand)AppHost.FindCommand(nameof(SliceCommand))).ScheduleSliceCompletion(job, false), (tick, buttons, form) =>
            {
                if (tick == 2)
                    PrinterJobTests.Click(buttons.First(b => b.Heading() == LocalizedStrings.ConnectText()));
                if (tick == 4)
                    PrinterJobTests.Click(buttons.First(b => b.Heading() == LocalizedStrings.ResourceText0692()));
                return tick > 4 && printer.Received.Count > 0;
            });

            Assert.Equal(File.ReadAllBytes(job), printer.Files["pane.ctb"]);
        }
        finally
        {
            DeviceConnectorPaneState.PendingFile = null;
            SceneState.SetMachine(before);
            Directory.Delete(Path.GetDirectoryName(job), true);
        }
    }

    [Fact]
    public void RightViewFromItsToolbarButtonFitsThePlateSeenFromTheRight() => SceneJobTests.InShownWindow(view =>
    {
        var (target, eye, up, zoom, orthoZoom, size) = (AppSettings.DragStartPosition, AppSettings.PointerPosition, AppSettings.OriginPoint, AppSettings.MinScale, AppSettings.MaxScale, SceneState.viewSize);
        // Zoomed in three times on a point beside the plate.
        (AppSettings.DragStartPosition, AppSettings.PointerPosition, AppSettings.MinScale) = (new Vector3(25f, 5f, 10f), new Vector3(-50f, 5f, 10f), 3f);
        try
        {
            ToolbarClickJobTests4.ClickToolbar<RightViewSwitch>();

            // As the left view: zoom 1, the eye 3 largest machine sizes to the right of a quarter of the machine's height over the plate's centre.
            Machine machine = SceneState.GetMachine();
            float height = machine.SizeZ / 4f;
            Assert.Equal(LayoutMode.Right, SceneState.viewMode);
            Assert.Equal(1f, AppSettings.MinScale);
            Assert.Equal(new Vector3(0f, 0f, height), AppSettings.DragStartPosition);
            Assert.Equal(new Vector3(3f * Math.Max(machine.SizeX, Math.Max(machine.SizeY, machine.SizeZ)), 0f, height), AppSettings.PointerPosition);
        }
        finally
        {
            (AppSettings.DragStartPosition, AppSettings.PointerPosition, AppSettings.OriginPoint) = (target, eye, up);
            (AppSettings.MinScale, AppSettings.MaxScale, SceneState.viewSize) = (zoom, orthoZoom, size);
        }
    });
}
