using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

// Jobs run from their toolbar item in the shown main window (behind the key check), the dialog they open answered as a user would.
[Collection(nameof(PrinterJobTests))]
public class ToolbarClickJobTests2
{
    private static IEnumerable<ToolStripItem> All(ToolStripItemCollection items) =>
        items.Cast<ToolStripItem>().SelectMany(i => (i is ToolStripDropDownItem d ? All(d.DropDownItems) : Enumerable.Empty<ToolStripItem>()).Prepend(i));

    /// <summary>Clicks the main window's toolbar item of command T; each tick meanwhile hands the open modal dialog to answer (true: answered).</summary>
    private static void Click<T>(Func<Form, bool> answer)
    {
        Form main = (Form)(object)AppStartup.GetMainWindow().GetForm();
        ToolStripItem item = PrinterJobTests.Controls(main).OfType<ToolStrip>().SelectMany(s => All(s.Items)).First(i => i.Tag is string id && CommandRegistry.FindCommandById(id) is T);
        bool answered = false;
        using var timer = new Timer { Interval = 150 };
        timer.Tick += (s, e) =>
        {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != main && f.Modal);
            if (dialog != null && !answered) answered = answer(dialog);
        };
        timer.Start();
        typeof(ToolStripItem).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(item, new object[] { EventArgs.Empty });
        Assert.True(answered);
    }

    private static ObjectGroup Box(string name, float[] min, float[] max)
    {
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(min, max).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.RecalcBounds();
        var group = new ObjectGroup(name);
        group.GetMeshes().Add(mesh);
        group.ResetDisplay();
        return group;
    }

    private static void InScene(Action body) => SceneJobTests.InShownWindow(view =>
    {
        var before = SceneState.stlObjects.ToList();
        SceneState.stlObjects.Clear();
        try { body(); }
        finally { SceneState.stlObjects.Clear(); SceneState.stlObjects.AddRange(before); }
    });

    [Fact]
    public void FloorSwitchPutsTheSelectedPartOnTheChosenFloor()
    {
        InScene(() =>
        {
            ObjectGroup cube = Box("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), floor = Box("floor", new[] { 20f, 0f, 6f }, new[] { 30f, 10f, 7f });
            cube.Select(0u);
            floor.SetAlignment(DisplayLayer.MARKER);
            SceneState.stlObjects.AddRange(new[] { cube, floor });
            int steps = SceneState.undoHistory.GetCount();
            // The window lists the ground floor, then the floors: the second entry is the floor whose top is at 7 mm.
            Click<FloorSwitchTool>(dialog =>
            {
                PrinterJobTests.Controls(dialog).OfType<ComboBox>().Single().SelectedIndex = 1;
                PrinterJobTests.Click(PrinterJobTests.Controls(dialog).OfType<ImageButton>().Single(b => b.DialogResult == DialogResult.OK));
                return true;
            });
            cube.ResetDisplay();
            Assert.Equal(new[] { 7f, 17f }, new[] { cube.GetPrimaryBounds().GetMin().Z, cube.GetPrimaryBounds().GetMax().Z });
            Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
        });
    }
}
