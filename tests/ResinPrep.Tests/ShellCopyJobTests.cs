using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The shell copy of supports (CopySupports toolbar button, SupportEditor), run as the program joins it.</summary>
[Collection(nameof(PrinterJobTests))]
public class ShellCopyJobTests
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    [Fact]
    public void CopySupportsCopiesTheFirstShellsSupportsUnderTheSecondShellAsOneUndoStep() => WindowJobTests.WithShownWindow((window, form) =>
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine(), supports = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m");
        SceneState.SetMachine(supports);
        SceneState.SelectSupportProfile(supports.supportprofiles[0].SId);
        try
        {
            // One part, two shells: 10 mm cubes 10 above the plate, the second 20 to the right of the first.
            ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
            MeshModel mesh = part.GetMeshes()[0];
            mesh.SetVertices(new[] { 0f, 20f }.SelectMany(x => BinaryStlBox.Corners(new[] { x, 0f, 10f }, new[] { x + 10f, 10f, 20f })).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
            mesh.SetTriangles(new[] { 0, 8 }.SelectMany(k => BinaryStlBox.Faces.Select(f => new Triangle2(f[0] + k, f[1] + k, f[2] + k, default(Vector3)))).ToArray());
            mesh.RecalcTriangleNormals();
            mesh.RecalcBounds();
            part.ResetDisplay();
            // Single supports under the first cube.
            foreach (float x in new[] { 3f, 7f })
                new AddSingleSupportCommand().akdz(new SliceInfo(0, 0, 0, part, new Vector3(x, 5f, 10f), Down, null, 0, default));
            SupportLattice lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
            Vector3[] before = lattice.GetNodes().Select(n => n.Position).ToArray();
            int steps = SceneState.undoHistory.GetCount();

            ToolbarClickJobTests4.ClickToolbar<CopySupportsCommand>();
            var editor = Assert.IsType<SupportEditor>(window.maf());
            // A click on the first shell (its face 0), on each support beam (the view's pick ids), then on the second shell (face 12).
            MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, part, new Vector3(5f, 5f, 10f), Down, null, 0, default));
            lattice.RebuildRenderGeometry();
            MeshModel beams = lattice.xgx()[2];
            RenderTarget.WriteState(beams);
            uint id = beams.GetPickMask();
            foreach (NodeLine beam in lattice.GetBeams())
            {
                MessageBus.GetInstance().Publish(new ScreenRequest(part, lattice, id, beam.StartNode.Position, beam.Id));
                id += (uint)beam.GetHandleSize();
            }
            MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, part, new Vector3(25f, 5f, 10f), Down, null, 12, default));
            ImageButton apply = PrinterJobTests.Controls((System.Windows.Forms.Control)editor.Owner).OfType<ImageButton>().Single(b => b.Text == LocalizedStrings.ApplyText());
            // The shell's detection runs in the background; its end lists the second shell and enables Apply.
            for (DateTime until = DateTime.Now.AddSeconds(20); !apply.Enabled && DateTime.Now < until; System.Threading.Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();
            // The page's Apply button copies the picked supports onto the second shell.
            PrinterJobTests.Click(apply);
            for (DateTime until = DateTime.Now.AddSeconds(20); SceneState.undoHistory.GetCount() == steps && DateTime.Now < until; System.Threading.Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();

            Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
            Assert.Equal(before.Length * 2, lattice.GetNodes().Count);
            Assert.Equal(before.Select(p => (p.X + 20f, p.Y, p.Z)).OrderBy(p => p), lattice.GetNodes().Skip(before.Length).Select(n => ((float)Math.Round(n.Position.X, 3), (float)Math.Round(n.Position.Y, 3), (float)Math.Round(n.Position.Z, 3))).OrderBy(p => p));
            new UndoCommand().Run(new string[0]);
            Assert.Equal(before.Length, lattice.GetNodes().Count);
        }
        finally { SceneState.SetMachine(machine); }
    });
}
