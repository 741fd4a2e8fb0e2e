using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class ToolbarClickJobTests4
{
    /// <summary>Clicks the command's button on the main window's toolbars (in their drop-downs), as the user does.</summary>
    internal static void ClickToolbar<T>() where T : CommandBase
    {
        IEnumerable<ToolStripItem> All(ToolStripItemCollection items) => items.Cast<ToolStripItem>().SelectMany(i => i is ToolStripDropDownItem d ? All(d.DropDownItems).Prepend(i) : new[] { i });
        Form main = (Form)(object)AppStartup.GetMainWindow().GetForm();
        PrinterJobTests.Controls(main).OfType<ToolStrip>().SelectMany(s => All(s.Items)).OfType<ToolStripButton>().First(b => b.Tag is string id && CommandRegistry.FindCommandById(id) is T).PerformClick();
    }

    [Fact]
    public void ZBleedCompensationFromItsToolbarButtonLiftsTheDownwardFacesOfTheSelectedPartAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        cube.SetMarked(true);
        ClickToolbar<ZBleedCompensationCommand>();
        Assert.IsType<MeasurementPanel>(AppHost.GetToolHost().PeekActiveTool());
        Control[] inputs = Application.OpenForms.Cast<Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        ((IFloatItem)inputs.OfType<UnitInputBox>().First()).Ratio(0.5f);
        PrinterJobTests.Click(inputs.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.mel()));
        // The underside is lifted by the correction and the part moved back down onto its old lowest point: the top drops by it.
        Assert.Equal(new[] { 5f, 14.5f }, new[] { cube.GetPrimaryBox().Min.Z, cube.GetPrimaryBox().Max.Z }.Select(v => (float)Math.Round(v, 3)));
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
    });

    [Fact]
    public void TreeSupportFromItsToolbarButtonJoinsTwoPicksOnTheUndersideInOneTreeAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 25f });
        ClickToolbar<TreeSupportTool>();
        Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
        foreach (float x in new[] { 3f, 7f })
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 5f, 20f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
        CommandRegistry.Current.Confirm();
        // Two tips, their two junctions, the branch and the foot.
        SupportTreeBuilder tree = Assert.IsType<SupportTreeBuilder>(Assert.Single(cube.GetChildren()));
        Assert.Equal(new[] { 3f, 7f }, tree.Nodes().Where(n => n.GetKind() == SegmentKind.SupportTreeSp).Select(n => n.Position().X));
        Assert.Equal(6, tree.Nodes().Count);
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
    });

    [Fact]
    public void UdpUploadFromItsToolbarButtonListsTheCtbBoardThatAnswersTheDiscovery() => SceneJobTests.InShownWindow(view =>
    {
        int FreeUdpPort() { using var u = new System.Net.Sockets.UdpClient(0); return ((System.Net.IPEndPoint)u.Client.LocalEndPoint).Port; }
        int printerPort = FreeUdpPort();
        using var printer = new CtbUdpPrinterStandIn(printerPort);
        printer.Start();
        FCore.pelleria.Machine before = SceneState.GetMachine();
        var machine = new FCore.pelleria.Machine { SectionUdpUpload = true, UdpServerPort = FreeUdpPort(), UdpClientPort = printerPort, DeviceConnectorMachineAddress = "127.0.0.1" };
        AppSettings.SetSelectedMachine(machine);
        SceneState.SetMachine(machine);
        List<string> boards = null;
        try
        {
            PrinterJobTests.Modal(ClickToolbar<UdpUploadCommand>, (tick, buttons, form) =>
            {
                var list = PrinterJobTests.Controls(form).OfType<ComboBox>().First();
                boards = list.Items.Cast<object>().Select(b => list.GetItemText(b)).ToList();
                return boards.Count > 0;
            });
            Assert.Equal(new[] { EncodedStringTable.LookupString(-2032513257) + "127.0.0.1" }, boards);
            Assert.Equal("discovery", printer.Received.First().Split(' ')[0]);
        }
        finally { SceneState.SetMachine(before); }
    });

    [Fact]
    public void EditSupportFromItsToolbarButtonOpensTheEditorOnTheSelectedSupportsSettings() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        new SupportTool2().Execute();
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(5f, 5f, 5f), new Vector3(0f, 0f, -1f), null, 0, default(Ray)));
        AppHost.GetToolHost().CloseActiveContext();
        var support = Assert.IsType<SupportSingleObject>(Assert.Single(cube.GetChildren()));
        support.SetMarked(true);
        ClickToolbar<SupportEditTool>();
        // Back in the placeholder mode, the editor shows the single support's settings for the selection.
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        var editor = Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        Assert.NotNull(editor.GetSettings<FCore.objects.FSupportSingleSettings>());
        Assert.Equal(1, ZalvaRa.AttachedSettingsEditor.CountAttachedSettings());
    });
}
