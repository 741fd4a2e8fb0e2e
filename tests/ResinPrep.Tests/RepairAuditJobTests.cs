using System;
using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Mesh diagnosis from its toolbar button, the open's own weld and normals on cube files with faults, and the undo steps (UndoCommand2) of the support dimensions panel.</summary>
[Collection(nameof(PrinterJobTests))]
public class RepairAuditJobTests
{
    [Fact]
    public void MeshDiagnosisFromItsToolbarButtonCountsAZeroAreaFaceAndAFlippedFaceOfTheSelectedCube() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // A closed cube with face 0 turned over and a face of no area (three corners on one line) as a piece of its own.
        MeshModel mesh = WindowJobTests.SelectedCube(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).GetMeshes()[0];
        mesh.SetVertices(mesh.Vertices.Concat(new[] { new Vector3(20f, 0f, 0f), new Vector3(25f, 0f, 0f), new Vector3(30f, 0f, 0f) }).ToArray());
        Triangle2[] faces = mesh.Triangles;
        faces[0] = new Triangle2(faces[0].VertexIndices[0], faces[0].VertexIndices[2], faces[0].VertexIndices[1], default(Vector3));
        mesh.SetTriangles(faces.Append(new Triangle2(8, 9, 10, default(Vector3))).ToArray());
        ToolbarClickJobTests4.ClickToolbar<MeshDiagnosisCommand>();
        var panel = Assert.IsType<MeshErrorsPanel>(window.GetActiveTool());
        panel.TriggerSecondaryAction();
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { System.Windows.Forms.Application.DoEvents(); return MeshRepairJobTests.Counts(panel).Last() != "0"; }, 20000));
        // The three open edges of the flat face round one planar hole, the turned face, the face of no area, two pieces.
        Assert.Equal(new[] { "3", "1", "0", "0", "0", "1", "1", "0", "2" }, MeshRepairJobTests.Counts(panel));
    });

    [Fact]
    public void OpeningAnStlDropsAFaceWhoseCornersMeetAndCountsItAndATwiceStandingFace() => SceneJobTests.InShownWindow(view =>
    {
        // A box file with two facets more: facet 0 again, and one whose three corners are one point off the box.
        string path = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        byte[] box = System.IO.File.ReadAllBytes(path);
        byte[] point = new[] { 20f, 20f, 20f }.SelectMany(BitConverter.GetBytes).ToArray();
        byte[] file = box.Concat(box.Skip(84).Take(50)).Concat(new byte[12]).Concat(point).Concat(point).Concat(point).Concat(new byte[2]).ToArray();
        BitConverter.GetBytes(14u).CopyTo(file, 80);
        System.IO.File.WriteAllBytes(path, file);
        try
        {
            var importer = new ModelStlImporter(null, null, path);
            importer.Run(true);
            importer.skipPlacement = true;
            // The weld must not wait on its own busy mesh.
            Assert.True(System.Threading.Tasks.Task.Run(importer.FinishImport).Wait(20000));
            FaceMesh mesh = Assert.IsType<FaceMesh>(Assert.Single(Assert.Single(importer.importedObjects).GetMeshList()));
            // The weld drops the point face and its lone corner (the part's report counts it) and keeps the twice standing face,
            // whose three edges now have three faces.
            Assert.Equal(new[] { 13, 8 }, new[] { mesh.GetTriangles().Length, mesh.GetVertices().Length });
            Assert.Equal(new[] { 1, 2, 3, 0 }, new[] { mesh.FaceTriples.Count, mesh.SelectedFaces.Count, mesh.SeamEdges.Count, mesh.CreaseEdges.Count });
        }
        finally { System.IO.File.Delete(path); }
    });

    [Fact]
    public void TheSupportDimensionsPanelsTipContactWidthIsOneUndoStepOfTheTipsBeamEnds() => WindowJobTests.WithShownWindow((window, form) =>
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine(), supports = new FCore.pelleria.Machine(FCore.pelleria.MachineType.DLP, "m");
        SceneState.SetMachine(supports);
        SceneState.SelectSupportProfile(supports.supportprofiles[0].SId);
        try
        {
            ObjectGroup part = WindowJobTests.SelectedCube(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
            SceneState.GetSlicer().CreateZLayers(new System.Collections.Generic.List<ObjectGroup> { part }, SceneState.GetPrintProfile());
            new SupportGenerator(null, null, new System.Collections.Generic.List<ObjectGroup> { part }, supports.supportprofiles[0]).StartImmediate(true, true, true);
            SupportLattice lattice = Assert.IsType<SupportLattice>(Assert.Single(part.GetChildren()));
            Func<float[]> tipEnds = () => lattice.GetNodes().Where(n => n.Orientation == AxisMode.Tip && n.Connections.Count == 1)
                .Select(n => n.Connections[0].StartNode == n ? n.Connections[0].StartSize : n.Connections[0].EndSize).ToArray();
            float[] before = tipEnds();
            Assert.NotEmpty(before);
            int steps = SceneState.undoHistory.GetCount();
            AppHost.FindCommand(nameof(ToolPanelElement)).RaiseChanged();
            var panel = Assert.IsType<ChartRenderer2>(window.GetActiveTool());
            ((IFloatSettings)((System.Windows.Forms.Control)panel.Owner).Controls.Find("TipContactWidth", true).Single()).SetWidth(0.7f);
            // Each tip's end of its beam takes the width, as one step; its undo puts the old widths back.
            Assert.All(tipEnds(), w => Assert.Equal(0.7f, w, 3));
            Assert.Equal(steps + 1, SceneState.undoHistory.GetCount());
            SceneState.undoHistory.Undo();
            Assert.Equal(before, tipEnds());
        }
        finally { window.CloseActiveTool(); SceneState.SetMachine(machine); }
    });

    [Fact]
    public void OpeningAnStlWithRecalculatedNormalsTurnsAStoredNormalThatPointsInOut() => SceneJobTests.InShownWindow(view =>
    {
        // The box file's first facet (its bottom, wound to face down) stores a normal pointing up, into the box.
        string path = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        byte[] file = System.IO.File.ReadAllBytes(path);
        BitConverter.GetBytes(1f).CopyTo(file, 84 + 8);
        System.IO.File.WriteAllBytes(path, file);
        bool recalculate = AppSettings.GetSettings().ImportMeshReCalculateNormals;
        AppSettings.GetSettings().ImportMeshReCalculateNormals = true;
        try
        {
            var importer = new ModelStlImporter(null, null, path);
            importer.Run(true);
            importer.skipPlacement = true;
            importer.FinishImport();
            Mesh mesh = Assert.Single(Assert.Single(importer.importedObjects).GetMeshList());
            // With the setting on the normal is the facet's winding's: down, as its neighbour's.
            Assert.Equal(new[] { -1f, -1f }, mesh.GetTriangles().Take(2).Select(t => t.Normal.Z));
        }
        finally { AppSettings.GetSettings().ImportMeshReCalculateNormals = recalculate; System.IO.File.Delete(path); }
    });
}
