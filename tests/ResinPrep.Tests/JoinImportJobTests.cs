using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// The Mesh toolbar's join commands on two selected cubes, and the File toolbar's import of Magics thin supports.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class JoinImportJobTests
{
    [Fact]
    public void JoinDisjointMeshFromItsCommandMakesOnePartOfBothCubesAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup a = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), b = WindowJobTests.SelectedCube(new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        int steps = SceneState.undoHistory.GetCount();
        AppHost.FindCommand(nameof(JoinDisjointMeshCommand)).RaiseChanged();
        ObjectGroup joined = Assert.Single(SceneState.stlObjects);
        MeshModel mesh = Assert.Single(joined.GetMeshes());
        Assert.Equal(24, mesh.GetTriangles().Length);
        Assert.Equal(new[] { 0f, 0f, 0f, 30f, 10f, 10f }, SceneJobTests.Box(joined));
        Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        SceneState.undoHistory.Undo();
        // The group's steps are undone last to first: the second cube comes back first.
        Assert.Equal(new[] { b, a }, SceneState.stlObjects);
    });

    [Fact]
    public void JoinMeshFromItsToolbarButtonMakesTheOtherSelectedCubeASupportOfThePartAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext part = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f }), post = SceneJobTests.Import(new[] { 4f, 4f, 0f }, new[] { 6f, 6f, 10f });
        part.SetMarked(true);
        post.SetMarked(true);
        // The join dialog offers the first selected model as the part; OK is pressed once it shows.
        var ok = new Timer { Interval = 50 };
        ok.Tick += (o, e) => Application.OpenForms.OfType<MeshJoinDialog>().ToList().ForEach(d => d.DialogResult = DialogResult.OK);
        ok.Start();
        try { ToolbarClickJobTests4.ClickToolbar<JoinMeshCommand>(); }
        finally { ok.Dispose(); }
        Assert.Same(part, Assert.Single(AppSettings.LoadedModels));
        Mesh support = Assert.Single(Assert.IsType<SupportPart>(Assert.Single(part.GetChildren())).GetChildren());
        Assert.Equal(12, support.GetTriangleCount());
        AppSettings.UndoStack.Undo();
        Assert.Equal(new[] { part, post }, AppSettings.LoadedModels);
    });

    [Fact]
    public void ImportThinSupportsFromItsToolbarButtonAttachesTheSupportFileToItsPartAtTheChosenThickness() => SceneJobTests.InShownWindow(view =>
    {
        // A part file and the support file Magics writes beside it: its name is the part's with the suffix before the "_".
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "magics-" + System.IO.Path.GetRandomFileName());
        System.IO.Directory.CreateDirectory(folder);
        string part = System.IO.Path.Combine(folder, "cube_1.stl"), supports = System.IO.Path.Combine(folder, "cube-sup_1.stl");
        System.IO.File.Move(BinaryStlBox.Write(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f }), part);
        System.IO.File.Move(BinaryStlBox.Write(new[] { 4f, 4f, 0f }, new[] { 6f, 6f, 5f }), supports);
        var recent = AppSettings.GetAppSettings().RecentFiles?.ToList();
        try
        {
            // The settings dialog: the user types the suffix and a thickness and presses OK.
            Exception dialog = Record.Exception(() => PrinterJobTests.Modal(() => ToolbarClickJobTests4.ClickToolbar<ImportThinSupportsCommand>(), (tick, buttons, form) =>
            {
                var controls = PrinterJobTests.Controls(form).ToList();
                controls.OfType<ExtendedTextBox>().Single(c => c.Name.EndsWith("SupportFileNameDistinction")).Text = "-sup";
                controls.OfType<NumericUpDown>().Single().Value = 0.5m;
                PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
                return false;
            }));
            Assert.Equal(new object[] { true, "-sup", 0.5f }, new object[] { CommandRegistry.ThinSupportImport.SupportsImported, CommandRegistry.ThinSupportImport.SupportFilesSuffix, CommandRegistry.ThinSupportImport.SupportFilesThickness });
            // The import command's file dialog takes its filter from hidden strings, which the stand-in gives as plain numbers:
            // Mono's dialog refuses such a filter. From here the files open as OpenFiles opens them while the flag is set.
            Assert.IsType<ArgumentException>(dialog);
            // The white label's texts the start applies (the project file's extension is one).
            if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
            bool ended = false;
            FileWorkflow.OpenFile(part, false, false, false, false, null);
            FileWorkflow.OpenFile(supports, false, false, false, false, importer => ended = true);
            // The second import waits in the queue until the first ends, then runs; its end (on the window's thread) calls the open's callback.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return ended; }, 60000));
            // Each import ended with an undo step of its own.
            Assert.Equal(2, AppSettings.UndoStack.GetCount());
            RenderContext cube = Assert.Single(AppSettings.LoadedModels);
            Assert.Equal("cube_1.stl", cube.Name);
            // The support file's mesh hangs under the part, scaled by the thickness about the origin.
            ChildItem attached = Assert.Single(cube.GetChildren().OfType<ChildItem>());
            BoundingBox post = Assert.Single(attached.GetChildren()).ComputeBounds(null);
            Assert.Equal(new[] { 2f, 2f, 0f, 3f, 3f, 2.5f }, new[] { post.Min.X, post.Min.Y, post.Min.Z, post.Max.X, post.Max.Y, post.Max.Z }.Select(v => (float)Math.Round(v, 3)));
            // Owned by the part: scaled on its own (the gizmo scales while the change is collected, one workflow update makes the
            // undo step), the support, now (8,8,0)-(12,12,10), widens the part's bounds past its side at 10.
            AppSettings.IsSliceEnabled = true;
            attached.Transform(4f, 4f, 4f, Vector3.Zero2);
            AppSettings.IsSliceEnabled = false;
            AppSettings.RunWorkflowUpdate(false);
            BoundingBox box = cube.GetSecondaryBox();
            Assert.Equal(new[] { 0f, 0f, 0f, 12f, 12f, 15f }, new[] { box.Min.X, box.Min.Y, box.Min.Z, box.Max.X, box.Max.Y, box.Max.Z }.Select(v => (float)Math.Round(v, 3)));
        }
        finally
        {
            AppSettings.IsSliceEnabled = false;
            CommandRegistry.ThinSupportImport.SupportsImported = false;
            AppSettings.GetAppSettings().RecentFiles = recent;
            System.IO.Directory.Delete(folder, true);
        }
    });

    [Fact]
    public void JoinMeshWithOnlyThePartSelectedAsksForTwoAndOpensNoDialog() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext part = SceneJobTests.Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
        SceneJobTests.Import(new[] { 4f, 4f, 0f }, new[] { 6f, 6f, 10f });
        part.SetMarked(true);
        int shown = AppStartup.GetErrorLogger().GetEntries().Count;
        bool dialog = false;
        var watch = new Timer { Interval = 50 };
        watch.Tick += (o, e) => Application.OpenForms.OfType<MeshJoinDialog>().ToList().ForEach(d => { dialog = true; d.DialogResult = DialogResult.Cancel; });
        watch.Start();
        // Its message is shown in a box without caption.
        try { Assert.Equal(new[] { LocalizedStrings.LocalizedText0652() + EncodedStringTable.LookupString(-2032524384) }, LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () => ToolbarClickJobTests4.ClickToolbar<JoinMeshCommand>())); }
        finally { watch.Dispose(); }
        Assert.False(dialog);
        Assert.Equal("info: " + LocalizedStrings.LocalizedText0652() + EncodedStringTable.LookupString(-2032524384), AppStartup.GetErrorLogger().GetEntries().Last());
        Assert.Equal(shown + 1, AppStartup.GetErrorLogger().GetEntries().Count);
        Assert.Equal(2, AppSettings.LoadedModels.Count);
        Assert.Empty(part.GetChildren());
        Assert.Equal(0, AppSettings.UndoStack.GetCount());
    });

    [Fact]
    public void ASupportFileWhosePartIsNotLoadedAttachesNothing() => SceneJobTests.InShownWindow(view =>
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "magics-" + System.IO.Path.GetRandomFileName());
        System.IO.Directory.CreateDirectory(folder);
        string supports = System.IO.Path.Combine(folder, "cube-sup_1.stl");
        System.IO.File.Move(BinaryStlBox.Write(new[] { 4f, 4f, 0f }, new[] { 6f, 6f, 5f }), supports);
        try
        {
            // Another part is loaded, but none named as the support file says.
            RenderContext other = SceneJobTests.Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
            var importer = new ModelStlImporter(null, null, supports, "-sup", 0.5f);
            importer.Run(true);
            // That is told in a box without caption.
            Assert.StartsWith("could not find a parent mesh", Assert.Single(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, importer.FinishImport)));
            Assert.True(importer.IsFilterMatch);
            Assert.Equal(new[] { other }, AppSettings.LoadedModels);
            Assert.Empty(other.GetChildren());
            Assert.Equal(0, AppSettings.UndoStack.GetCount());
            Assert.Contains(AppStartup.GetErrorLogger().GetEntries(), e => e.Contains("could not find a parent mesh"));
        }
        finally
        {
            System.IO.Directory.Delete(folder, true);
        }
    });
}
