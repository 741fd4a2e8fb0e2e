using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>The scene layer's shell copy of supports (its SupportShellCopyCommand, SupportEditor) and its choice of shells (HoleDetectionJob after the orientation optimizer's rules).</summary>
[Collection(nameof(PrinterJobTests))]
public class ShellRuleJobTests
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    [Fact]
    public void CopySupportsCopiesTheFirstShellsSupportsUnderTheSecondShellAsOneUndoStep() =>
        AssertCopies(2, (click, save) => click(1), 20f);

    [Fact]
    public void SaveCopiesTheFirstShellsSupportsUnderEveryOtherLikeShellAndNeverOntoTheFirst() =>
        AssertCopies(3, (click, save) => save(), 20f, 40f);

    [Fact]
    public void AfterADetectionThePageTakesTheNextShellClick() =>
        AssertCopies(3, (click, save) => { click(1); click(2); }, 20f, 40f);

    [Fact]
    public void SaveAfterAClickedShellListsThatShellOnce() =>
        AssertCopies(2, (click, save) => { click(1); save(); }, 20f);

    /// <summary>
    /// One part of shells 10 mm cubes 10 mm apart, two supports under the first: the page picks
    /// the first shell and the supports, then <paramref name="pick"/> clicks shells (by index) or
    /// Save; Apply must copy the supports once by each of <paramref name="offsets"/> in X, as one undo step.
    /// </summary>
    private static void AssertCopies(int shells, Action<Action<int>, Action> pick, params float[] offsets) => WindowJobTests.WithShownWindow((window, form) =>
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine(), supports = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m");
        SceneState.SetMachine(supports);
        SceneState.SelectSupportProfile(supports.supportprofiles[0].SId);
        try
        {
            ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
            MeshModel mesh = part.GetMeshes()[0];
            mesh.SetVertices(Enumerable.Range(0, shells).SelectMany(s => BinaryStlBox.Corners(new[] { s * 20f, 0f, 10f }, new[] { s * 20f + 10f, 10f, 20f })).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
            mesh.SetTriangles(Enumerable.Range(0, shells).SelectMany(s => BinaryStlBox.Faces.Select(f => new Triangle2(f[0] + 8 * s, f[1] + 8 * s, f[2] + 8 * s, default(Vector3)))).ToArray());
            mesh.RecalcTriangleNormals();
            mesh.RecalcBounds();
            part.ResetDisplay();
            foreach (float x in new[] { 3f, 7f })
                new AddSingleSupportCommand().BuildSupportAt(new SliceInfo(0, 0, 0, part, new Vector3(x, 5f, 10f), Down, null, 0, default));
            SupportLattice lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
            Vector3[] before = lattice.GetNodes().Select(n => n.Position).ToArray();
            int steps = SceneState.undoHistory.GetCount();

            AppHost.FindCommand(nameof(ZalvaRa.SupportShellCopyCommand)).RaiseChanged();
            var editor = Assert.IsType<SupportEditor>(window.GetActiveTool());
            var buttons = PrinterJobTests.Controls((System.Windows.Forms.Control)editor.Owner).OfType<ImageButton>().ToList();
            ImageButton apply = buttons.Single(b => b.Text == LocalizedStrings.ApplyText()), save = buttons.Last(b => b.Parent.Controls.OfType<ProgressIndicator>().Any());
            Action wait = () =>
            {
                for (DateTime until = DateTime.Now.AddSeconds(20); SceneState.GetActiveWorkspace() != null && DateTime.Now < until; System.Threading.Thread.Sleep(20))
                    System.Windows.Forms.Application.DoEvents();
            };
            // Shell s's first face is 12 * s; each detection is waited for until the page releases it.
            Action<int> click = s =>
            {
                MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, part, new Vector3(s * 20f + 5f, 5f, 10f), Down, null, 12 * s, default));
                wait();
            };
            click(0);
            lattice.RebuildRenderGeometry();
            MeshModel beams = lattice.GetAllMeshes()[2];
            RenderTarget.WriteState(beams);
            uint id = beams.GetPickMask();
            foreach (NodeLine beam in lattice.GetBeams())
            {
                MessageBus.GetInstance().Publish(new ScreenRequest(part, lattice, id, beam.StartNode.Position, beam.Id));
                id += (uint)beam.GetHandleSize();
            }
            // The page's Save button (the base's secondary action, beside its progress bar) detects with no clicked shell (-1).
            pick(click, () => { PrinterJobTests.Click(save); wait(); });
            PrinterJobTests.Click(apply);
            for (DateTime until = DateTime.Now.AddSeconds(20); SceneState.undoHistory.GetCount() == steps && DateTime.Now < until; System.Threading.Thread.Sleep(20))
                System.Windows.Forms.Application.DoEvents();

            Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
            Assert.Equal(offsets.SelectMany(d => before.Select(p => (p.X + d, p.Y, p.Z))).OrderBy(p => p), lattice.GetNodes().Skip(before.Length).Select(n => ((float)Math.Round(n.Position.X, 3), (float)Math.Round(n.Position.Y, 3), (float)Math.Round(n.Position.Z, 3))).OrderBy(p => p));
            new UndoCommand().Run(new string[0]);
            Assert.Equal(before.Length, lattice.GetNodes().Count);
        }
        finally { window.CloseActiveTool(); AppSettings.SetTool(new PlaceholderMode(), false); SceneState.SetMachine(machine); }
    });
}
