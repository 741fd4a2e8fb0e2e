using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// The File group's scene-layer import of Magics thin supports, handed to the thin-support import; the slice-curve
/// toolbar's join tool of the AppHost layer, fed by clicks on a slice document's curves.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class HoleCutJobTests
{
    [Fact]
    public void ImportMagicsSupportsOfTheFileGroupAttachesTheSupportFileToItsPartAtTheConfirmedThickness() => SceneJobTests.InShownWindow(view =>
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "magics-" + System.IO.Path.GetRandomFileName());
        System.IO.Directory.CreateDirectory(folder);
        string part = System.IO.Path.Combine(folder, "cube_1.stl"), supports = System.IO.Path.Combine(folder, "cube-sup_1.stl");
        System.IO.File.Move(BinaryStlBox.Write(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f }), part);
        System.IO.File.Move(BinaryStlBox.Write(new[] { 4f, 4f, 0f }, new[] { 6f, 6f, 5f }), supports);
        var recent = AppSettings.GetAppSettings().RecentFiles?.ToList();
        try
        {
            var command = Assert.IsType<ImportMagicsSupportsCommand>(AppHost.CommandGroups.SelectMany(g => g.GetElements()).Single(e => e is ImportMagicsSupportsCommand));
            // The settings dialog: suffix and thickness typed, OK pressed. The file import's dialog then refuses the stand-in's
            // filter (as in JoinImportJobTests); the files open as its OpenFiles opens them while the flag is set.
            Assert.IsType<ArgumentException>(Record.Exception(() => PrinterJobTests.Modal(() => command.RaiseChanged(), (tick, buttons, dialog) =>
            {
                var controls = PrinterJobTests.Controls(dialog).ToList();
                controls.OfType<ExtendedTextBox>().Single(c => c.Name.EndsWith("SupportFileNameDistinction")).Text = "-sup";
                controls.OfType<NumericUpDown>().Single().Value = 0.5m;
                PrinterJobTests.Click(buttons.Single(b => b.DialogResult == DialogResult.OK));
                return false;
            })));
            // The white label's texts the start applies (the project file's extension is one).
            if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
            FileWorkflow.OpenFile(part, false, false, false, false, null);
            FileWorkflow.OpenFile(supports, false, false, false, false, null);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return AppSettings.GetActiveView() == null && AppSettings.UndoStack.GetCount() == 2; }, 20000));
            RenderContext cube = Assert.Single(AppSettings.LoadedModels);
            // The support file's mesh hangs under the part, scaled by the confirmed thickness about the origin.
            BoundingBox post = Assert.Single(Assert.Single(cube.GetChildren().OfType<ChildItem>()).GetChildren()).ComputeBounds(null);
            Assert.Equal(new[] { 2f, 2f, 0f, 3f, 3f, 2.5f }, new[] { post.Min.X, post.Min.Y, post.Min.Z, post.Max.X, post.Max.Y, post.Max.Z }.Select(v => (float)Math.Round(v, 3)));
        }
        finally
        {
            CommandRegistry.ThinSupportImport.SupportsImported = false;
            AppSettings.GetAppSettings().RecentFiles = recent;
            System.IO.Directory.Delete(folder, true);
        }
    });

    [Fact]
    public void JoinSliceCurvesFromItsToolbarButtonTakesTheClickedCurveOfASlcDocumentOutOfItsLayerAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        using (new CurveJobTests())
        {
            SlcDocument document = CurveJobTests.SlcDocumentOf(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 1f });
            var curves = (CurveGroup)document.GetMeshes().Single();
            var layers = curves.GetLayers().ToList();
            // The sixth layer's curve: its ids follow the first five layers' points.
            uint picked = curves.GetBaseIndexValue() + (uint)layers.Take(5).Sum(l => l.Value.Sum(c => c.Length)) + 1;
            ToolbarClickJobTests4.ClickToolbar<JoinSliceCurvesCommand2>();
            Assert.IsType<CommandCallbacks>(AppSettings.ActiveMode);
            // The click on the curve as SelectionController hands a slice document's pick on.
            EventBus.Instance().Publish(new ObjectBinding(10, 10, 0, document, picked, default(Ray)));
            CommandRegistry.Current.Confirm();
            Assert.Empty(curves.GetLayers()[layers[5].Key]);
            Assert.All(layers.Where((l, i) => i != 5), l => Assert.Single(l.Value));
            Assert.Equal(1, AppSettings.UndoStack.GetCount());
            AppSettings.UndoStack.Undo();
            Assert.Single(curves.GetLayers()[layers[5].Key]);
        }
    });
}
