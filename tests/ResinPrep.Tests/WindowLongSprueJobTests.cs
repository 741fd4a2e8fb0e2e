using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The window's long sprue (CommandRegistry.SprueSettingsPage, in the sprue group's menu) on a cube opened as the start argument.</summary>
[Collection(nameof(PrinterJobTests))]
public class WindowLongSprueJobTests
{
    /// <summary>A licence that grants the Sprues feature and nothing else, for the test's own call.</summary>
    private sealed class SpruesLicence : ApplicationLicense
    {
        public override bool HasFeature(LicenseType type) => type == LicenseType.Sprues;
    }

    [Fact]
    public void LongSprueFromItsMenuItemRunsASprueFromTheFirstPickToTheSecondOnTheOpenedCube() => WithSprues(() =>
    {
        RenderContext cube = SliceJobTests.SelectedAtStart(BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f })).Single();
        int steps = AppSettings.UndoStack.GetCount();
        Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, WindowExportJobTests.ClickMenu<SprueSettingsPage>));
        Assert.IsType<BatchSpawner>(AppSettings.ActiveMode);
        var panel = Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        Assert.NotNull(panel.GetSettings<FSprueLongSettings>());
        // Two picks on the top face, as the view's pick sends them: the second runs the sprue (as the window's reservoir sprue).
        foreach (float x in new[] { -5f, 5f })
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 0f, 20f), new Vector3(0f, 0f, 1f), null, 0, default(Ray)));
        // Two segments (10 mm over two middle diameters of 3 mm): the picks at the object's diameter, their middle at the
        // middle diameter.
        var sprue = Assert.IsType<Bendable>(Assert.Single(cube.GetChildren()));
        Assert.Equal(2, sprue.Segments().Count);
        Assert.Equal(new[] { "Object -5 1", "Middle 0 3", "Object 5 1" }, sprue.Nodes().Select(n => n.GetKind() + " " + n.GetPosition().X + " " + n.GetWidth()));
        BoundingBox box = sprue.ComputeBounds(null);
        Assert.Equal(new[] { -5.5f, -1.5f, 18.5f, 5.5f, 1.5f, 21.5f }, new[] { box.Min, box.Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)Math.Round(v, 2)));
        Assert.Equal(1792, sprue.GetMeshes().Sum(m => m.GetTriangles().Length));
        Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
        // The panel's close ends the mode and the panel and frees the command; the sprue stays one undo step.
        var inputs = Application.OpenForms.Cast<Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        PrinterJobTests.Click(inputs.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.ktx()));
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.Null(AppHost.GetToolHost().PeekActiveTool());
        Assert.False(CommandRegistry.SprueCommand2.IsReadOnly());
        Assert.Equal(steps + 1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Empty(cube.GetChildren());
    });

    /// <summary>
    /// In the shown window, with the Sprues feature granted in this call only: the start's licence filter keeps the sprue group
    /// (without the feature it takes it off); the tool, the panel, the licence and what the filter hid are put back after.
    /// </summary>
    internal static void WithSprues(Action body) => SceneJobTests.InShownWindow(view =>
    {
        ApplicationLicense licence = AppHost.GetLicense();
        AppHost.SetLicense(new SpruesLicence());
        try
        {
            CommandRegistry.ApplyLicenseFilters();
            Assert.Contains(CommandRegistry.SprueToolbar, CommandRegistry.CommandGroups);
            body();
        }
        finally
        {
            AppSettings.ResetTool();
            AppHost.GetToolHost().CloseActiveTool();
            AppHost.SetLicense(licence);
            foreach (CommandBase command in new CommandBase[] { CommandRegistry.PowerLatticeCommand, CommandRegistry.FileCommand4, CommandRegistry.ToolRegistration })
                command.IsExpanded(true);
        }
    });
}
