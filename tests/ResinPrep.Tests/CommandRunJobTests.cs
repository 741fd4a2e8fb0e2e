using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class CommandRunJobTests
{
    // A key pressed in the shown window with its 3D view focused, as the form gets it (PreProcessMessage -> ProcessCmdKey).
    internal static void Press(Keys key)
    {
        DocumentManager window = AppStartup.GetMainWindow();
        var form = (Form)(object)window.GetForm();
        form.Activate();
        ((Control)window.GetForm().History()).Focus();
        var message = Message.Create(form.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
        form.PreProcessMessage(ref message);
    }

    private static ObjectGroup SelectedCube()
    {
        var group = new ObjectGroup("cube");
        group.GetMeshes().Add(new MeshModel(SkiaSharp.SKColors.Gray));
        group.Select(0u);
        SceneState.stlObjects.Add(group);
        return group;
    }

    [Fact]
    public void ShortcutKeysRunTheirCommandsThroughTheMenuAndTheToolHost() => SceneJobTests.InShownWindow(shown =>
    {
        // The view commands' shortcuts run through their View menu items (the toolbars hold the commands by name).
        var view = PrinterJobTests.Controls((Form)(object)AppStartup.GetMainWindow().GetForm()).OfType<MenuStrip>().SelectMany(m => m.Items.OfType<ToolStripMenuItem>()).SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>());
        Assert.Contains(view, i => i.ShortcutKeys == Keys.F6 && CommandRegistry.FindCommandById((string)i.Tag) is WireframeView);
        Press(Keys.F6);
        Assert.Equal(CameraModeKind.Default, SceneState.cameraMode);
        Press(Keys.F7);
        Assert.Equal(CameraModeKind.FilledFrame, SceneState.cameraMode);
        Press(Keys.F5);
        Assert.Equal(CameraModeKind.Shaded, SceneState.cameraMode);
        // Delete runs through the tool host (the view has the focus): the selected part goes.
        SelectedCube();
        Press(Keys.Delete);
        Assert.Empty(SceneState.stlObjects);
    });

    [Fact]
    public void TheKeyOfADisabledCommandDoesNothing() => SceneJobTests.InShownWindow(shown =>
    {
        CommandBase wireframe = CommandRegistry.CollectAllCommands().OfType<WireframeView>().First();
        wireframe.SetEnabled(false);
        CommandRegistry.EditCommand5.SetEnabled(false);
        SelectedCube();
        Press(Keys.F6);
        Press(Keys.Delete);
        Assert.Equal(CameraModeKind.Shaded, SceneState.cameraMode);
        Assert.Single(SceneState.stlObjects);
        wireframe.SetEnabled(true);
        CommandRegistry.EditCommand5.SetEnabled(true);
    });

    [Fact]
    public void EnterOnTheCrossSupportModeAppliesItAsItsPanelsApplyDoes() => SceneJobTests.InShownWindow(view =>
    {
        var cube = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        var command = new CrossSupport2();
        command.Execute();
        Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
        foreach (float x in new[] { 3f, 7f })
            ((dynamic)AppHost.ajpy()).pdd.aabw.alvv(new ItemModel(cube, new Vector3(x, 5f, 5f), new Vector3(0f, 0f, -1f)));
        Press(Keys.Enter);
        var cross = Assert.IsType<SupportCrossBuilder>(Assert.Single(cube.GetChildren()));
        Assert.Equal(6, cross.Nodes().Count);
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
    });
}
