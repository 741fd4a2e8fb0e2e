using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// Slips on the paths of the window's host: a part picked in the object tree moves the gumball's pivot (the centre-on-table
/// command reads it); the STL link hands its program a file inside the temp folder it made for it; the bottom view from its button.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class HostSlipJobTests
{
    [Fact]
    public void CentreOnTableAfterAPickInTheObjectTreeCentresThePickedCube() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 40f, -30f, 5f }, new[] { 60f, -10f, 15f });
        // The tree lists the part on the scene's change message (rebuild), as after an import.
        EventBus.GetRegistry().Register(new ChangedMessage(true, false, false, false, false, false));
        Form main = (Form)(object)AppStartup.GetMainWindow().GetForm();
        TreeListPanel parts = PrinterJobTests.Controls(main).OfType<TreeListPanel>().Single(p => p.Nodes.OfType<StlTreeNode>().Any());
        var tree = PrinterJobTests.Controls(parts).OfType<BrightIdeasSoftware.TreeListView>().Single();
        // A click on the part's name in the tree selects it (StlTreeNode.Click), then the centre-on-table button.
        System.Drawing.Rectangle cell = tree.Items.Cast<ListViewItem>().Single().SubItems[0].Bounds;
        typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.Right - 4, cell.Top + cell.Height / 2, 0) });
        Assert.True(cube.IsMarked());
        ToolbarClickJobTests4.ClickToolbar<ToolbarCommand>();
        Assert.Equal(new[] { -10f, -10f, 0f, 10f, 10f, 10f },
            new[] { cube.apyz().Min, cube.apyz().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)Math.Round(v, 3)));
    });

    [Fact]
    public void StlLinkExportsIntoItsOwnNewTempFolderAndStartsTheProgramWithThatFile() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string dir = Path.Combine(Path.GetTempPath(), "link-" + Path.GetRandomFileName()), script = Path.Combine(dir, "prog.sh"), got = Path.Combine(dir, "got.txt");
        Directory.CreateDirectory(dir);
        File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > " + got + ".tmp\nmv " + got + ".tmp " + got + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
        FCore.pelleria.Machine machine = AppSettings.GetMachineSetup();
        string before = machine.StlLinkPath;
        string[] folders = Directory.GetDirectories(AppHost.GetTempFolder());
        machine.StlLinkPath = script;
        try
        {
            FileJobTests.WithInScene(FileJobTests.OpenedStl(BinaryStlBox.Write(new[] { 0f, 0, 0 }, new[] { 10f, 10f, 10f })), null, () =>
            {
                CommandRegistry.StlLinkExporter.RaiseChanged();
                // The export file's extension comes from the hidden strings, so under their stand-in no writer takes the file:
                // the export's end is called here as the writer calls it when done.
                FileWorkflow.PostExportResult(true, null);
            });
            Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(got), 20000));
            // The file the program gets is in the one folder the export made below the temp folder.
            string folder = Assert.Single(Directory.GetDirectories(AppHost.GetTempFolder()).Except(folders));
            Assert.StartsWith(folder + FileUtils.GetSeparator(), File.ReadAllText(got).Trim());
        }
        finally
        {
            machine.StlLinkPath = before;
            CommandRegistry.StlLinkExporter.ExportPending = false;
            Directory.Delete(dir, true);
            foreach (string made in Directory.GetDirectories(AppHost.GetTempFolder()).Except(folders)) Directory.Delete(made, true);
        }
    });

    [Fact]
    public void BottomViewFromItsToolbarButtonPutsTheEyeBelowTheTargetAtTheSameDistance() => SceneJobTests.InShownWindow(view =>
    {
        var (target, eye, up) = (AppSettings.DragStartPosition, AppSettings.PointerPosition, AppSettings.OriginPoint);
        // The eye 75 mm beside its target.
        (AppSettings.DragStartPosition, AppSettings.PointerPosition) = (new Vector3(25f, 5f, 10f), new Vector3(-50f, 5f, 10f));
        try
        {
            ToolbarClickJobTests4.ClickToolbar<SwitchToBottomViewCommand>();
            Assert.Equal(LayoutMode.Bottom, SceneState.viewMode);
            Assert.Equal(new Vector3(25f, 5f, -65f), AppSettings.PointerPosition);
            // Looking along Z, the view's up is Y.
            Assert.Equal(Vector3.UnitY, AppSettings.OriginPoint);
        }
        finally { (AppSettings.DragStartPosition, AppSettings.PointerPosition, AppSettings.OriginPoint) = (target, eye, up); }
    });
}
