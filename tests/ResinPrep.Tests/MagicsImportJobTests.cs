using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// A Magics thin support the File toolbar's import attached to its part, changed on its own afterwards.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class MagicsImportJobTests
{
    [Fact]
    public void AnImportedThinSupportScaledOnItsOwnWidensItsPartsBoundsWithTheSupport() => SceneJobTests.InShownWindow(view =>
    {
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "magics-" + System.IO.Path.GetRandomFileName());
        System.IO.Directory.CreateDirectory(folder);
        string part = System.IO.Path.Combine(folder, "cube_1.stl"), supports = System.IO.Path.Combine(folder, "cube-sup_1.stl");
        System.IO.File.Move(BinaryStlBox.Write(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f }), part);
        System.IO.File.Move(BinaryStlBox.Write(new[] { 4f, 4f, 0f }, new[] { 6f, 6f, 5f }), supports);
        var recent = AppSettings.vln().RecentFiles?.ToList();
        try
        {
            // What the import's settings dialog leaves (JoinImportJobTests runs the dialog), then the files open as OpenFiles opens them.
            CommandRegistry.adkj.afji = "-sup";
            CommandRegistry.adkj.afjh = 0.5f;
            CommandRegistry.adkj.afjg = true;
            if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
            FileWorkflow.OpenFile(part, false, false, false, false, null);
            FileWorkflow.OpenFile(supports, false, false, false, false, null);
            Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return AppSettings.vkh() == null && AppSettings.UndoStack.GetCount() == 2; }, 20000));
            RenderContext cube = Assert.Single(AppSettings.LoadedModels);
            ChildItem attached = Assert.Single(cube.GetChildren().OfType<ChildItem>());
            // The gizmo scales a selected child while the change is collected, then one workflow update makes it an undo step.
            AppSettings.IsSliceEnabled = true;
            attached.Transform(4f, 4f, 4f, Vector3.Zero2);
            AppSettings.IsSliceEnabled = false;
            AppSettings.RunWorkflowUpdate(false);
            // The support, now (8,8,0)-(12,12,10), reaches past the cube's side at 10.
            BoundingBox box = cube.GetSecondaryBox();
            Assert.Equal(new[] { 0f, 0f, 0f, 12f, 12f, 15f }, new[] { box.Min.X, box.Min.Y, box.Min.Z, box.Max.X, box.Max.Y, box.Max.Z }.Select(v => (float)Math.Round(v, 3)));
        }
        finally
        {
            AppSettings.IsSliceEnabled = false;
            CommandRegistry.adkj.afjg = false;
            AppSettings.vln().RecentFiles = recent;
            System.IO.Directory.Delete(folder, true);
        }
    });
}
