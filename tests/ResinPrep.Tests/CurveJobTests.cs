using System.IO;
using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class CurveJobTests : System.IDisposable
{
    private readonly FCore.pelleria.PrintProfile profile = SceneState.GetPrintProfile();
    private readonly ILayerSource slicer = SceneState.GetSlicer();
    private readonly FCore.pelleria.PrintProfile loadedProfile = AppSettings.GetPrintProfile();

    public CurveJobTests()
    {
        if (SceneState.GetSettings() == null)
        {
            var settings = new FCore.code.PelleRia();
            settings.ApplyWhiteLabelDefaults();
            SceneState.SetSettings(settings);
        }
        if (AppStartup.GetErrorLogger() == null)
            AppStartup.SetErrorLogger(new DefaultErrorLogger());
        if (SceneState.GetMachine() == null)
            SceneState.SetMachine(new FCore.pelleria.Machine());
        SceneState.undoHistory ??= new ProfileRegistry();
        SceneState.SetPrintProfile(new FCore.pelleria.PrintProfile { LayerThickness = 100 });
        SceneState.SetSlicer(SceneState.GetPrintProfile().CreateLayerModel());
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
    }

    public void Dispose()
    {
        SceneState.SetPrintProfile(profile);
        SceneState.SetSlicer(slicer);
        AppSettings.SetPrintProfile(loadedProfile);
    }

    /// <summary>Boxes (min, max pairs) opened by the STL importer and written by SlcExporter to a new .slc file.</summary>
    private static string WriteSlc(params float[][] boxes)
    {
        string slc = Path.Combine(Path.GetTempPath(), "curves_" + Path.GetRandomFileName() + ".slc");
        var machine = AppSettings.GetSelectedMachine();
        AppSettings.SetSelectedMachine(machine ?? SceneState.GetMachine());
        var cubes = Enumerable.Range(0, boxes.Length / 2).Select(i =>
        {
            string path = BinaryStlBox.Write(boxes[2 * i], boxes[2 * i + 1]);
            var importer = new ModelStlImporter(null, null, path);
            importer.Run(true);
            importer.skipPlacement = true;
            importer.FinishImport();
            File.Delete(path);
            return Assert.Single(importer.importedObjects);
        }).ToList();
        try
        {
            cubes.ForEach(AppSettings.LoadedModels.Add);
            var export = new SlcExporter(null, null, slc, new FCore.pelleria.FExportSlcSettings(), false);
            string error = "not finished";
            export.callback = (failed, message) => error = message;
            export.Run(true);
            Assert.Null(error);
            return slc;
        }
        finally
        {
            cubes.ForEach(c => AppSettings.LoadedModels.Remove(c));
            AppSettings.SetSelectedMachine(machine);
        }
    }

    /// <summary>The boxes' SLC file read back by SliceFileImporter as one selected slice part.</summary>
    internal static SliceObject SlcOf(params float[][] boxes)
    {
        string slc = WriteSlc(boxes);
        var slices = new SliceFileImporter(null, null, slc, false, 0.05f, false, false, 0, false, false);
        try { slices.Start2(true); }
        finally { File.Delete(slc); }
        var part = Assert.IsType<SliceObject>(Assert.Single(slices.Objects));
        part.Select(0u);
        return part;
    }

    /// <summary>The boxes' SLC file read back by the open workflow's SlcModelImporter (curves kept, not split) as one selected, loaded document.</summary>
    internal static SlcDocument SlcDocumentOf(params float[][] boxes)
    {
        string slc = WriteSlc(boxes);
        var importer = new SlcModelImporter(null, null, slc, false, 0.05f, false, false, 0, false, false);
        try { importer.Run(true); }
        finally { File.Delete(slc); }
        var document = Assert.IsType<SlcDocument>(Assert.Single(importer.importedObjects));
        document.UpdateBounds(); // as the import's end gives a part without bounds its bounds (ModelImporter.FinishImport)
        document.Select(0u);
        AppSettings.LoadedModels.Add(document);
        return document;
    }

    /// <summary>Runs a job of the AppHost layer in the main window as SceneJobTests does (WindowJobTests.WithMainWindow, SceneJobTests.AppHostLayer).</summary>
    private static void InMainWindow(System.Action job)
    {
        WindowJobTests.WithMainWindow(window => SceneJobTests.AppHostLayer(job));
    }

    /// <summary>Starts the command the way its toolbar entry does and waits for its job to end.</summary>
    private static void RunJob(System.Action start, System.Func<bool> done)
    {
        start();
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 4000)
            System.Threading.Thread.Sleep(10);
    }

    [Fact]
    public void SliceCurvesSplitsTwoSeparateCubesIntoOnePartEachAsOneUndoStep()
    {
        SliceObject slices = SlcOf(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 1f }, new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 1f });
        var curves = (CurvesDisplay)slices.GetMeshes().Single();
        // 1 mm sliced at 0.05 mm: 20 layers at their middles (0.025 .. 0.975), both cubes' curves in each.
        Assert.Equal(new[] { 20f, 0.025f, 0.975f }, new[] { curves.GetLayers().Count, curves.GetLayers().Keys.First(), curves.GetLayers().Keys.Last() }.Select(v => (float)System.Math.Round(v, 3)));
        Assert.All(curves.GetLayers().Values, layer => Assert.Equal(2, layer.Count));
        SceneState.stlObjects.Add(slices);
        try
        {
            RunJob(() => new SliceCurvesCommand().Refresh(), () => SceneState.GetActiveWorkspace() == null);
            Assert.Null(SceneState.GetActiveWorkspace());
            var parts = SceneState.stlObjects.OfType<SliceObject>().ToList();
            Assert.Equal(2, parts.Count);
            Assert.DoesNotContain(slices, parts);
            var bounds = parts.Select(p => ((CurvesDisplay)p.GetMeshes().Single()).GetBounds()).OrderBy(b => b.GetMin().X).ToList();
            Assert.Equal(new[] { 0f, 10f, 20f, 30f }, new[] { bounds[0].GetMin().X, bounds[0].GetMax().X, bounds[1].GetMin().X, bounds[1].GetMax().X });
            Assert.All(parts, p => Assert.Equal(curves.GetLayers().Keys, ((CurvesDisplay)p.GetMeshes().Single()).GetLayers().Keys));
            SceneState.undoHistory.Undo();
            Assert.Equal(new[] { slices }, SceneState.stlObjects.OfType<SliceObject>());
        }
        finally { SceneState.stlObjects.RemoveAll(p => p is SliceObject); }
    }

    [Fact]
    public void SliceCurvesToMeshTurnsTheSelectedSlcCubeIntoAMeshPartInItsPlace()
    {
        SliceObject slices = SlcOf(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 1f });
        SceneState.stlObjects.Add(slices);
        try
        {
            var command = new SliceCurvesToMeshCommand();
            string error = "not finished";
            var settings = new ReduceSettings { ReduceMesh = false, selectedParts = { slices } };
            RunJob(() => Assert.Equal(CommandResult.BackgroundWorkStarted, command.Execute(null, (failed, data, message) => error = message, settings)), () => error != "not finished");
            Assert.Null(error);
            var part = Assert.Single(SceneState.stlObjects);
            Assert.IsNotType<SliceObject>(part);
            MeshModel mesh = Assert.Single(part.GetMeshes());
            var b = mesh.GetBounds();
            // 20 layers of 0.05 (keys 0.025 .. 0.975), each a slab up to its key with 28 triangles (walls and caps).
            Assert.Equal(20 * 28, mesh.GetTriangles().Length);
            Assert.Equal(new[] { 0f, 0f, -0.025f, 10f, 10f, 0.975f }, new[] { b.GetMin().X, b.GetMin().Y, b.GetMin().Z, b.GetMax().X, b.GetMax().Y, b.GetMax().Z });
        }
        finally { SceneState.SetActiveWorkspace(null); SceneState.stlObjects.Clear(); }
    }

    [Fact]
    public void SplitSliceCurvesSplitsTheSelectedSlcDocumentOfTwoCubesIntoTwoDocuments() => InMainWindow(() =>
    {
        SlcDocument document = SlcDocumentOf(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 1f }, new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 1f });
        try
        {
            RunJob(() => new SplitSliceCurvesCommand().RaiseChanged(), () => AppSettings.GetActiveRunner() == null);
            Assert.Null(AppSettings.GetActiveRunner());
            var parts = AppSettings.LoadedModels.OfType<SlcDocument>().ToList();
            Assert.Equal(2, parts.Count);
            Assert.DoesNotContain(document, parts);
            var groups = parts.Select(p => (CurveGroup)p.GetMeshes().Single()).OrderBy(g => g.GetBounds().GetMin().X).ToList();
            Assert.Equal(new[] { 0f, 10f, 20f, 30f }, groups.SelectMany(g => new[] { g.GetBounds().GetMin().X, g.GetBounds().GetMax().X }));
            Assert.All(groups, g => Assert.Equal(((CurveGroup)document.GetMeshes().Single()).GetLayers().Keys, g.GetLayers().Keys));
            Assert.All(groups, g => Assert.All(g.GetLayers().Values, layer => Assert.Single(layer)));
        }
        finally { AppSettings.LoadedModels.RemoveAll(p => p is SlcDocument); }
    });

    [Fact]
    public void CompactSliceCurvesDropsAnEmptiedLayerAndMovesTheOnesAboveDownAsOneUndoStep() => InMainWindow(() =>
    {
        SlcDocument document = SlcDocumentOf(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 1f });
        var curves = (CurveGroup)document.GetMeshes().Single();
        var keys = curves.GetLayers().Keys.ToList();
        curves.GetLayers()[keys[5]].Clear();
        try
        {
            new CompactSliceCurvesCommand().RaiseChanged();
            var compacted = ((CurveGroup)document.GetMeshes().Single()).GetLayers();
            Assert.Equal(keys.Take(keys.Count - 1), compacted.Keys);
            Assert.All(compacted.Values, layer => Assert.Single(layer));
            AppSettings.UndoStack.Undo();
            Assert.Equal(keys, ((CurveGroup)document.GetMeshes().Single()).GetLayers().Keys);
        }
        finally { AppSettings.LoadedModels.Remove(document); }
    });

    [Fact]
    public void CurveGroupingRelationsOfTwoContoursInOneAnotherOnTheEdgeApartAndCrossing()
    {
        Contour Square(double x0, double y0, double x1, double y1, params Point2D[] extra) =>
            new Contour(new[] { new Point2D(x0, y0), new Point2D(x1, y0) }.Concat(extra).Concat(new[] { new Point2D(x1, y1), new Point2D(x0, y1) }).ToList(), 0.0, 0, false, 0, false, System.Guid.Empty, System.Guid.Empty, 0f);
        var outer = Square(0, 0, 10, 10);
        Assert.Equal(ShapeRelation.FirstInside, GeometryUtil.ClassifyShapeRelation(Square(2, 2, 4, 4), outer, false));
        Assert.Equal(ShapeRelation.SecondInside, GeometryUtil.ClassifyShapeRelation(outer, Square(2, 2, 4, 4), false));
        // The layer above a straight wall: same corners, one point on the edge below (a slicing crossing).
        Assert.NotEqual(ShapeRelation.Disjoint, GeometryUtil.ClassifyShapeRelation(Square(0, 0, 10, 10, new Point2D(10, 5)), outer, false));
        Assert.Equal(ShapeRelation.Disjoint, GeometryUtil.ClassifyShapeRelation(Square(20, 0, 30, 10), outer, false));
        Assert.Equal(ShapeRelation.Overlapping, GeometryUtil.ClassifyShapeRelation(Square(5, -5, 15, 5), outer, false));
    }
}
