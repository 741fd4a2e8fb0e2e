using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class SceneJobTests
{
    public SceneJobTests()
    {
        if (SceneState.GetSettings() == null)
        {
            var settings = new FCore.code.PelleRia();
            settings.ApplyWhiteLabelDefaults();
            SceneState.SetSettings(settings);
        }
        if (SceneState.GetMachine() == null)
            SceneState.SetMachine(new FCore.pelleria.Machine());
        SceneState.undoHistory ??= new ProfileRegistry();
        if (AppStartup.GetDeviceMonitor() == null)
            AppStartup.SetDeviceMonitor(new ItemPairCollector());
    }

    internal static ObjectGroup Cube(string name, float[] min, float[] max, int[][] faces = null)
    {
        var mesh = new MeshModel(SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(min, max).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles((faces ?? BinaryStlBox.Faces).Select(f => new Triangle2(f[0], f[1], f[2], default(Vector3))).ToArray());
        mesh.RecalcTriangleNormals();
        mesh.RecalcBounds();
        var group = new ObjectGroup(name);
        group.GetMeshes().Add(mesh);
        group.ResetDisplay();
        group.Select(0u);
        return group;
    }

    internal static float[] Box(ObjectGroup group)
    {
        group.ResetDisplay();
        Vector3 min = group.GetPrimaryBounds().GetMin(), max = group.GetPrimaryBounds().GetMax();
        return new[] { min.X, min.Y, min.Z, max.X, max.Y, max.Z }.Select(v => (float)Math.Round(v, 3)).ToArray();
    }

    [Fact]
    public void TransformSelectionMovesAndTurnsTheChosenParts()
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        SceneState.stlObjects.Add(cube);
        try
        {
            var command = new TransformSelectionCommand();
            var move = new TransformSettings { TranslationX = 5, TranslationY = -3, TranslationZ = 2 };
            move.selectedParts = new System.Collections.Generic.List<ObjectGroup> { cube };
            Assert.Equal(CommandResult.Success, command.ExecuteTransform(move));
            Assert.Equal(new[] { 5f, -3f, 2f, 15f, 17f, 32f }, Box(cube));

            var turn = new TransformSettings { IsRotation = true, RotationZ = 90 };
            turn.selectedParts = move.selectedParts;
            command.ExecuteTransform(turn);
            Assert.Equal(new[] { 0f, 2f, 2f, 20f, 12f, 32f }, Box(cube));

            var place = new TransformSettings { IsAbsoluteTranslation = true, AbsoluteTranslationOrigin = FCore.pelleria.BoundingBoxSideLocation.XCenterYCenterZMin, TranslationZ = 1 };
            place.selectedParts = move.selectedParts;
            command.ExecuteTransform(place);
            Assert.Equal(new[] { -10f, -5f, 1f, 10f, 5f, 31f }, Box(cube));
        }
        finally { SceneState.stlObjects.Clear(); }
    }

    [Fact]
    public void MoveCommandPutsTheSelectionOnTheFloorAtThePivotAndMoveToHeightOnTheFloor()
    {
        ObjectGroup cube = Cube("cube", new[] { 20f, 30f, 5f }, new[] { 30f, 40f, 15f });
        SceneState.stlObjects.Add(cube);
        try
        {
            SceneState.objectSelection.SetPivot(new Vector3(25f, 35f, 10f));
            new MoveCommand().RaiseChanged();
            Assert.Equal(new[] { -5f, -5f, 0f, 5f, 5f, 10f }, Box(cube));
            new UndoCommand().Run(new string[0]);
            Assert.Equal(new[] { 20f, 30f, 5f, 30f, 40f, 15f }, Box(cube));
            new RedoCommand().Run(new string[0]);
            Assert.Equal(new[] { -5f, -5f, 0f, 5f, 5f, 10f }, Box(cube));

            cube.Translate(0, 0, 7);
            cube.ResetDisplay();
            new ZalvaRa.MoveToHeightCommand().RaiseChanged();
            Assert.Equal(new[] { -5f, -5f, 0f, 5f, 5f, 10f }, Box(cube));
        }
        finally { SceneState.stlObjects.Clear(); SceneState.objectSelection.SetPivot(default); }
    }

    [Fact]
    public void MeshCheckFindsTheHoleOfAnOpenCubeAndTheDuplicateFaceOfAClosedOne()
    {
        ObjectGroup open = Cube("open", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }, faces: BinaryStlBox.Faces.Take(10).ToArray());
        ObjectGroup doubled = Cube("doubled", new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f }, faces: BinaryStlBox.Faces.Concat(BinaryStlBox.Faces.Take(1)).ToArray());
        SceneState.stlObjects.AddRange(new[] { open, doubled });
        bool done = false;
        try { new ProcessingTask2((m, c, t, d) => { }, new NotifyHandler((ok, message) => done = true), SceneState.GetSelectionForEdit()).Start2(true); }
        finally { SceneState.stlObjects.Clear(); }

        Assert.True(done);
        MeshModel a = open.GetMeshes()[0], b = doubled.GetMeshes()[0];
        Assert.Equal(new[] { 4, 0, 1, 0, 0, 1 }, new[] { a.SelectedEdges.Count, a.FoldEdges.Count, a.ContourLoops.Count + a.ClosedContours.Count, a.HighlightedTriangles.Count, a.HighlightedFaces.Count, a.ActiveIndex.Value });
        Assert.Equal(new[] { 0, 3, 0, 0, 1 }, new[] { b.SelectedEdges.Count, b.FoldEdges.Count, b.ContourLoops.Count + b.ClosedContours.Count, b.HighlightedTriangles.Count, b.HighlightedFaces.Count });
    }

    [Fact]
    public void OnlineRepairSendsTheMeshToTheServiceAndItsStepPutsTheAnswerInThePart()
    {
        string address = "http://127.0.0.1:" + PrinterJobTests.FreeTcpPort() + "/";
        MeshRepairServiceStandIn.EnsureRunning(address);
        RepairServiceSettings.Address = address;
        string path = BinaryStlBox.Write(new[] { 1f, 2f, 3f }, new[] { 11f, 22f, 33f });
        try
        {
            var importer = new ModelStlImporter(null, null, path);
            importer.Run(true);
            importer.skipPlacement = true;
            importer.FinishImport();
            FCore.objects.RenderContext model = Assert.Single(importer.importedObjects);
            Mesh before = Assert.Single(model.GetMeshList());
            bool? failed = null;
            var job = new MeshRepairJob((m, c, t, d) => { }, (f, r, m) => failed = f, new System.Collections.Generic.List<FCore.objects.RenderContext> { model }, true);
            job.Run(true);
            Assert.False(failed);
            Assert.Equal(5, job.Output.GetLines().Count);

            job.Output.GetCommands().Start();
            Mesh after = Assert.Single(model.GetMeshList());
            Assert.NotSame(before, after);
            Assert.Equal(12, after.GetTriangles().Length);
            Assert.Equal(new[] { 1f, 2f, 3f, 11f, 22f, 33f }, new[] { after.GetBounds().Min.X, after.GetBounds().Min.Y, after.GetBounds().Min.Z, after.GetBounds().Max.X, after.GetBounds().Max.Y, after.GetBounds().Max.Z });
            job.Output.GetCommands().Stop();
            Assert.Same(before, Assert.Single(model.GetMeshList()));

            // The scene layer's repair panel hands its task's mesh swap to AddNewMesh, which must do it.
            ObjectGroup open = Cube("open", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }, faces: BinaryStlBox.Faces.Take(10).ToArray());
            MeshModel repaired = Cube("closed", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).GetMeshes()[0];
            var swap = new CompositeGroup();
            swap.AddChild(new ObjectEditCommand(open, new System.Collections.Generic.List<MeshModel> { repaired }));
            SceneState.undoHistory.AddNewMesh(swap, false);
            Assert.Same(repaired, Assert.Single(open.GetMeshes()));
        }
        finally { RepairServiceSettings.Address = null; MeshRepairServiceStandIn.Stop(); System.IO.File.Delete(path); }
    }

    [Fact]
    public void HollowingAddsAnInnerShellOneWallInside()
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        var settings = new HollowSettings { WallThickness = 2, ReduceMesh = false };
        settings.selectedParts.Add(cube);
        var finished = new System.Threading.ManualResetEventSlim();
        object edits = null;
        Assert.Equal(CommandResult.BackgroundWorkStarted, new HollowOperation().ExecuteAsync((m, c, t, d) => { }, (stopped, data, message) => { edits = data; finished.Set(); }, settings));
        Assert.True(finished.Wait(4000));
        SceneState.SetActiveWorkspace(null);

        SceneState.undoHistory.AddToHistory((CompositeGroup)edits, false);
        MeshModel mesh = Assert.Single(cube.GetMeshes());
        Assert.True(mesh.Triangles.Length > 24);
        Assert.Equal(new[] { 0f, 0f, 0f, 20f, 20f, 20f }, Box(cube));
        float[] inner = mesh.Vertices.Take(mesh.Vertices.Length - 8).Select(v => v.X).ToArray();
        Assert.Equal(2f, inner.Min(), 1);
        Assert.Equal(18f, inner.Max(), 1);
    }

    [Fact]
    public void HollowingPassesOverAPartWithoutAMeshAndHollowsTheNextOne()
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        var settings = new HollowSettings { WallThickness = 2, ReduceMesh = false };
        settings.selectedParts.Add(new ObjectGroup("empty"));
        settings.selectedParts.Add(cube);
        object edits = null;
        new HollowOperation().ExecuteAsync((m, c, t, d) => { }, (stopped, data, message) => edits = data, settings);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => edits != null, 4000));
        SceneState.SetActiveWorkspace(null);
        SceneState.undoHistory.AddToHistory((CompositeGroup)edits, false);
        Assert.True(Assert.Single(cube.GetMeshes()).Triangles.Length > 24);
    }

    [Fact]
    public void DrainHoleClickAddsAHoleAlongTheSurfaceNormalWithUndo() => WithMainWindow(window =>
    {
        // The click step takes the settings of the tool's editor through the window (none open here: the profile's).
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        if (SceneState.GetMachine().supportprofiles.Count == 0)
            SceneState.GetMachine().supportprofiles.Add(new FCore.pelleria.SupportProfile());
        new AddDrainageHoleCommand().OnHolePlaced(new SliceInfo(0, 0, 0, cube, new Vector3(10f, 10f, 20f), new Vector3(0f, 0f, 2f), null, 0, default));

        var hole = Assert.IsType<DrainageHoleObject>(Assert.Single(cube.GetChildren()));
        BoundingBox2 box = hole.GetMeshes()[0].GetTransformedBounds(null);
        Vector3 min = box.GetMin(), max = box.GetMax();
        var settings = (FCore.objects.FDrainageHoleSettings)hole.GetSettings();
        float depth = System.Math.Max(settings.DiameterInside, settings.DiameterOutside);
        Assert.Equal(new[] { 20f - depth, 20f + depth / 2 }, new[] { min.Z, max.Z });
        Assert.Equal(10f, (min.X + max.X) / 2, 3);
        new UndoCommand().Run(new string[0]);
        Assert.Empty(cube.GetChildren());
    });

    [Fact]
    public void ZBleedStepLiftsDownwardFacesByTheCorrectionAndRevertsIt()
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        var step = new SupportBuilder(0.5f, false, 0f, -0.5f, 0f);
        step.ApplyTo(cube);
        Assert.Equal(new[] { 0f, 0f, 5f, 10f, 10f, 14.5f }, Box(cube));
        step.RevertFrom(cube);
        Assert.Equal(new[] { 0f, 0f, 5f, 10f, 10f, 15f }, Box(cube));
    }

    [Fact]
    public void XyCompensationGrowsAnOutlineByTheCompensation()
    {
        var square = new System.Collections.Generic.List<Point2D> { new Point2D(0, 0), new Point2D(10, 0), new Point2D(10, 10), new Point2D(0, 10) };
        var layer = new ArcMapLayer(5, 1f, 0.05f);
        layer.SetItems(new System.Collections.Generic.List<Chunk> { new Chunk(square, 1, 0, false, 5, false, Guid.Empty, Guid.Empty, 0f) });
        new XYCompensationTool(0.5).ProcessLayer(layer);
        System.Collections.Generic.List<Point2D> points = Assert.Single(layer.GetItems()).Points;
        Assert.Equal(new[] { -0.5, 10.5, -0.5, 10.5 }, new[] { points.Min(p => p.X), points.Max(p => p.X), points.Min(p => p.Y), points.Max(p => p.Y) }.Select(v => Math.Round(v, 3)));
    }

    [Fact]
    public void XyCompensationShrinksAHoleThatStaysAHole()
    {
        // A 10 mm hole (clockwise) in a 20 mm square: the hole shrinks by the compensation and keeps its hole flag.
        var outer = new System.Collections.Generic.List<Point2D> { new Point2D(0, 0), new Point2D(20, 0), new Point2D(20, 20), new Point2D(0, 20) };
        var hole = new System.Collections.Generic.List<Point2D> { new Point2D(5, 5), new Point2D(5, 15), new Point2D(15, 15), new Point2D(15, 5) };
        var layer = new ArcMapLayer(5, 1f, 0.05f);
        layer.SetItems(new System.Collections.Generic.List<Chunk> { new Chunk(outer, 1, 0, false, 5, false, Guid.Empty, Guid.Empty, 0f), new Chunk(hole, 1, 0, false, 5, false, Guid.Empty, Guid.Empty, 0f) });
        new XYCompensationTool(0.5).ProcessLayer(layer);
        Assert.Equal(new[] { false, true }, layer.GetItems().Select(c => c.IsHole()));
        Assert.Equal(new[] { 5.5, 14.5 }, new[] { layer.GetItems()[1].Points.Min(p => p.X), layer.GetItems()[1].Points.Max(p => p.X) }.Select(v => Math.Round(v, 3)));
    }

    [Fact]
    public void OnlineRepairReportsAFailureWhenTheServiceCannotBeReached()
    {
        RepairServiceSettings.Address = "http://127.0.0.1:" + PrinterJobTests.FreeTcpPort() + "/";
        string path = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 1f, 1f, 1f });
        try
        {
            var importer = new ModelStlImporter(null, null, path);
            importer.Run(true);
            importer.skipPlacement = true;
            importer.FinishImport();
            bool? failed = null;
            string error = null;
            new MeshRepairJob((m, c, t, d) => { }, (f, r, m) => { failed = f; error = m; }, importer.importedObjects, true).Run(true);
            Assert.True(failed);
            Assert.False(string.IsNullOrEmpty(error));
        }
        finally { RepairServiceSettings.Address = null; System.IO.File.Delete(path); }
    }

    private static ArcMapLayer HexLayer(int index, params (Guid part, double at)[] squares)
    {
        var layer = new ArcMapLayer(index, 0.05f * (index + 1), 0.05f);
        layer.SetItems(squares.Select(s => new Chunk(new System.Collections.Generic.List<Point2D> { new Point2D(s.at, 0), new Point2D(s.at + 4, 0), new Point2D(s.at + 4, 4), new Point2D(s.at, 4) }, layer.ZPositionMm, 0, false, index, false, s.part, Guid.Empty, 0f)).ToList());
        return layer;
    }

    [Fact]
    public void HexTipsPassOverAPartThatStartsAboveTheFirstLayer()
    {
        Guid low = Guid.NewGuid(), high = Guid.NewGuid();
        var layers = new System.Collections.Generic.List<BuildLayer> { HexLayer(0, (low, 0)), HexLayer(1, (low, 0), (high, 10)) };
        new HexSlicer(FCore.pelleria.InkjetSupportShape.Honeycomb, 0.5f, 0.2f, 40).PostProcess(layers);
    }

    /// <summary>Slices each part (4 mm squares) on two layers under it, with a 50 mm high machine, and tells which parts got hex tips on the second.</summary>
    private static bool[] HexTipsUnder(params ObjectGroup[] parts)
    {
        SceneState.stlObjects.AddRange(parts);
        float height = SceneState.GetMachine().SizeZ;
        SceneState.GetMachine().SizeZ = 50f;
        try
        {
            var squares = parts.Select(p => (p.Id, (double)p.GetPrimaryBounds().GetMin().X)).ToArray();
            var layers = new System.Collections.Generic.List<BuildLayer> { HexLayer(0, squares), HexLayer(1, squares) };
            var hex = new HexSlicer(FCore.pelleria.InkjetSupportShape.Honeycomb, 0.5f, 0.2f, 40);
            hex.PostProcess(layers);
            System.Collections.Generic.List<Chunk> chunks = layers[1].GetItems();
            hex.Do(chunks, 1, layers);
            return parts.Select(p => chunks.Any(c => c.IsSupport && c.LAYER_ID == p.Id)).ToArray();
        }
        finally
        {
            foreach (ObjectGroup part in parts)
                SceneState.stlObjects.Remove(part);
            SceneState.GetMachine().SizeZ = height;
        }
    }

    [Fact]
    public void HexTipsGoUnderAPartAboveThePlate() =>
        Assert.Equal(new[] { true }, HexTipsUnder(Cube("part", new[] { 0f, 0f, 1f }, new[] { 4f, 4f, 3f })));

    [Fact]
    public void HexTipsGoUnderEachOfTwoPartsThatShareAProfile() =>
        Assert.Equal(new[] { true, true }, HexTipsUnder(Cube("left", new[] { 0f, 0f, 1f }, new[] { 4f, 4f, 3f }), Cube("right", new[] { 10f, 0f, 1f }, new[] { 14f, 4f, 3f })));

    [Fact]
    public void AnSvgPartsOriginIsTheCentreOfItsBounds()
    {
        var svg = new SvgFileDisplay("svg");
        svg.SetPrimaryBounds(new BoundingBox2(new Vector3(10f, 20f, 0f), new Vector3(14f, 30f, 2f)));
        Assert.Equal(new Vector3(12f, 25f, 1f), svg.GetOrigin());
    }

    [Fact]
    public void AnSvgPartSavedAndReadBackKeepsItsBoundsAndTheValueAfterIt()
    {
        var svg = new SvgFileDisplay("svg");
        svg.SetPrimaryBounds(new BoundingBox2(new Vector3(10f, 20f, 0f), new Vector3(14f, 30f, 2f)));
        svg.SetSecondaryBounds(svg.GetPrimaryBounds().Clone());
        var stream = new System.IO.MemoryStream();
        var writer = new BinarySerializer(stream);
        writer.Write(new System.Collections.Generic.List<ObjectGroup> { svg });
        writer.Write(1234);
        writer.Flush();
        stream.Position = 0;
        var reader = new ResourceReader(stream);
        // The reader's own steps for one list entry (count, type id); the part has no parameterless
        // constructor for the reader to make it with, so it is made here and reads itself.
        Assert.Equal(new[] { 1, SerializationHelper.GetTypeToIdMap()[typeof(SvgFileDisplay)] }, new[] { reader.ReadInt(), reader.ReadInt() });
        var read = new SvgFileDisplay("read");
        read.Deserialize(reader);
        Assert.Equal(new Vector3(14f, 30f, 2f), read.GetPrimaryBounds().GetMax());
        Assert.Equal(1234, reader.ReadInt());
    }

    [Fact]
    public void PlaneCutSplitsACubeAtThePlane()
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        cube.GetMeshes()[0].FinishBuild(0, 0, false);
        PageOverlay result = TriangleSlicer.SliceTriangles(cube, new Vector3(0f, 0f, 4f), new Vector3(0f, 0f, 1f), new Mesh(cube.GetMeshes()[0]), false);
        Assert.False(result.isActive);
        Assert.Equal(2, result.sources.Count);
        Assert.Equal(new[] { 0f, 4f, 4f, 10f }, result.sources.SelectMany(m => new[] { m.GetBounds().Min.Z, m.GetBounds().Max.Z }).OrderBy(z => z).ToArray());
    }

    [Fact]
    public void SmoothingTheTopFacesMovesTheirCornersToTheMeanOfTheirNeighbours()
    {
        MeshModel mesh = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).GetMeshes()[0];
        mesh.SmoothFaces(new System.Collections.Generic.List<int> { 2, 3 });
        Assert.Equal(new Vector3(4f, 6f, 6f), mesh.Vertices[4]);
        Assert.Equal(new Vector3(0f, 0f, 0f), mesh.Vertices[0]);
    }

    internal static FCore.objects.RenderContext Import(float[] min, float[] max)
    {
        string path = BinaryStlBox.Write(min, max);
        var importer = new ModelStlImporter(null, null, path);
        importer.Run(true);
        importer.skipPlacement = true;
        importer.FinishImport();
        System.IO.File.Delete(path);
        AppSettings.LoadedModels.Add(importer.importedObjects[0]);
        return importer.importedObjects[0];
    }

    internal static float[] Box(FCore.objects.RenderContext model) => new[] { model.GetPrimaryBox().Min, model.GetPrimaryBox().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)Math.Round(v, 3)).ToArray();

    /// <summary>Runs a job of the AppHost layer with what the start gives that layer (document, slice engine, undo/redo commands), then puts it back.</summary>
    internal static void AppHostLayer(Action job)
    {
        UndoRedoHistory history = AppSettings.UndoStack;
        var commands = (CommandRegistry.RedoCommand, CommandRegistry.EditCommand1);
        AppSettings.UndoStack = new UndoRedoHistory();
        AppSettings.SetSliceEngine(new SliceBuilder());
        (CommandRegistry.RedoCommand, CommandRegistry.EditCommand1) = (new RedoCommand(), new UndoCommand());
        AppHost.Register("Document", System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(DocumentManager)));
        try { job(); }
        finally
        {
            AppHost.Register("Document", (object)null);
            (CommandRegistry.RedoCommand, CommandRegistry.EditCommand1) = commands;
            AppSettings.SetSliceEngine(null);
            AppSettings.UndoStack = history;
            AppSettings.LoadedModels.Clear();
            AppSettings.SetActiveView(null);
        }
    }

    [Fact]
    public void RectangularNestingPutsTwoOverlappingCubesApartInsideTheArea() => AppHostLayer(() =>
    {
        AppSettings.SetPrintProfile(new FCore.pelleria.PrintProfile());
        try
        {
            FCore.objects.RenderContext a = Import(new[] { 0f, 0f, 3f }, new[] { 20f, 20f, 23f }), b = Import(new[] { 5f, 5f, 0f }, new[] { 15f, 15f, 10f });
            var options = new ExportOptions { EndX = 50, EndY = 50, NestOrigin = FCore.pelleria.NestOrigin.LeftBottom };
            options.Models.AddRange(new[] { a, b });
            Assert.Equal(CommandResult.BackgroundWorkStarted, new NestPartsCommand().RunNesting(null, null, options, true));
            float[] p = Box(a), q = Box(b);
            Assert.Equal(new[] { 0.5f, 0.5f, 0f, 20.5f, 20.5f, 20f }, p);
            Assert.True(q[0] >= p[3] || q[1] >= p[4]);
            Assert.Equal(new[] { 0f, 10f, 10f, 10f }, new[] { q[2], q[3] - q[0], q[4] - q[1], q[5] });
            Assert.True(q.Min() >= 0 && q[3] <= 50 && q[4] <= 50);
            Assert.Equal(1, AppSettings.UndoStack.GetCount());
        }
        finally { AppSettings.SetPrintProfile(null); }
    });

    [Fact]
    public void InfillBracesTheHollowOfAHollowedCube()
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        // 300 %: 184 cells along the side (0.11 mm), so the shell's edges stay within 0.1 mm of the box (10-20 s).
        var settings = new HollowSettings { WallThickness = 2, ReduceMesh = false, Resolution = 300 };
        settings.selectedParts.Add(cube);
        object edits = null;
        new HollowOperation().ExecuteAsync((m, c, t, d) => { }, (stopped, data, message) => edits = data, settings);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => edits != null, 60000));
        SceneState.SetActiveWorkspace(null);
        SceneState.undoHistory.AddToHistory((CompositeGroup)edits, false);

        object infill = null;
        bool? failed = null;
        new InfillLayerBuilder((m, c, t, d) => { }, (stopped, data, message) => { infill = data; failed = stopped; }, new System.Collections.Generic.List<ObjectGroup> { cube }, 8f, 1f, true).Start2(true);
        Assert.False(failed);
        SceneState.undoHistory.Execute((CompositeGroup)infill, false);
        var lattice = Assert.IsType<SupportLattice>(Assert.Single(cube.GetChildren()));
        Assert.Equal(new[] { 40, 20 }, new[] { lattice.GetNodes().Count, lattice.GetBeams().Count });
        // Each brace end sits on the inner wall (the hollowing's 2 mm shell faces the cavity).
        Assert.All(lattice.GetNodes(), n => Assert.Contains(new[] { n.Position.X, n.Position.Y, n.Position.Z }, v => Math.Abs(v - 2f) < 0.1f || Math.Abs(v - 18f) < 0.1f));
        SceneState.undoHistory.Undo();
        Assert.Empty(cube.GetChildren());
    }

    [Fact]
    public void InfillOfASolidCubeStopsAndAddsNothing()
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        bool? stopped = null;
        new InfillLayerBuilder((m, c, t, d) => { }, (s, data, message) => stopped = s, new System.Collections.Generic.List<ObjectGroup> { cube }, 8f, 1f, true).Start2(true);
        // Stopped: the panel records nothing (a solid part has no inward-facing shell).
        Assert.True(stopped);
        Assert.Empty(cube.GetChildren());
    }

    [Fact]
    public void MesherFacesOutwardAlsoWhereTheLevelFallsOnGridValues()
    {
        var grid = new VoxelSdfGrid(Cube("cube", new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f }).GetMeshes()[0], 1f, true, -2f, false, true, null, null);
        grid.Generate();
        var mesher = new MarchingCubesMesher(grid, -2f, true);
        mesher.Build();
        MeshModel wall = mesher.BuildMesh();
        Assert.NotEmpty(wall.Triangles);
        Assert.All(wall.Triangles, t => Assert.True(Vector3.Dot(t.Normal, wall.Vertices[t.Indices[0]] - new Vector3(10f, 10f, 10f)) > 0));
    }

    [Fact]
    public void DistanceGridsSignTheirCustomVerticesAndNotTheMeshOnes()
    {
        MeshModel model = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).GetMeshes()[0];
        // The given corners shrink the cube to 2.5..7.5; x = 1 lies outside it, x = 5 inside.
        Vector3[] shrunk = model.GetTransformedVertices().Select(v => new Vector3(5f) + 0.5f * (v - new Vector3(5f))).ToArray();
        var grid = new SignedDistanceGrid(new Mesh(model), 1f, true, 0f, false, shrunk);
        grid.Compute();
        var voxels = new VoxelSdfGrid(model, 1f, true, 0f, false, true, shrunk, model.GetTransformedNormals());
        voxels.Generate();
        // The grids start at -1, so world (1, 4, 5) and (5, 4, 5) are cells (2, 5, 6) and (6, 5, 6).
        Assert.Equal(new[] { 1.5f, -1.5f, 1.5f, -1.5f }, new[] { grid.Distances[2][5][6], grid.Distances[6][5][6], voxels.Distances[2][5][6], voxels.Distances[6][5][6] }.Select(d => (float)System.Math.Round(d, 3)));
    }

    [Fact]
    public void VoxelGridsSignWithTheirCustomNormalsAndNotTheMeshOnes()
    {
        MeshModel model = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).GetMeshes()[0];
        // Mirrored in x (x -> 10 - x, normals' x negated): each side face now lies where the mesh has its opposite one.
        Vector3[] mirrored = model.GetTransformedVertices().Select(v => new Vector3(10f - v.X, v.Y, v.Z)).ToArray();
        Vector3[] normals = model.GetTransformedNormals().Select(n => new Vector3(-n.X, n.Y, n.Z)).ToArray();
        var voxels = new VoxelSdfGrid(model, 1f, true, 0f, false, true, mirrored, normals);
        voxels.Generate();
        // The grid starts at -1: cell (0, 5, 6) is world (-1, 4, 5), 1 outside; (2, 5, 6) is (1, 4, 5), 1 inside.
        Assert.Equal(new[] { 1f, -1f }, new[] { voxels.Distances[0][5][6], voxels.Distances[2][5][6] }.Select(d => (float)System.Math.Round(d, 3)));
    }

    [Fact]
    public void IrregularNestingPutsTwoOverlappingCubesApartInsideTheArea() => AppHostLayer(() =>
    {
        AppSettings.SetPrintProfile(new FCore.pelleria.PrintProfile());
        try
        {
            FCore.objects.RenderContext a = Import(new[] { 0f, 0f, 3f }, new[] { 20f, 20f, 23f }), b = Import(new[] { 5f, 5f, 0f }, new[] { 15f, 15f, 10f });
            var options = new ExportOptions { EndX = 50, EndY = 50, NestOrigin = FCore.pelleria.NestOrigin.LeftBottom, UseIrregularNesting = true };
            options.Models.AddRange(new[] { a, b });
            Assert.Equal(CommandResult.BackgroundWorkStarted, new NestPartsCommand().RunNesting(null, null, options, true));
            float[] p = Box(a), q = Box(b);
            Assert.Equal(new[] { 20f, 20f, 3f, 10f, 10f, 0f }, new[] { p[3] - p[0], p[4] - p[1], p[2], q[3] - q[0], q[4] - q[1], q[2] }.Select(v => (float)Math.Round(v, 2)));
            Assert.True(q[0] >= p[3] || q[1] >= p[4]);
            Assert.True(p.Concat(q).Min() >= 0 && Math.Max(p[3], q[3]) <= 50 && Math.Max(p[4], q[4]) <= 50);
            Assert.Equal(1, AppSettings.UndoStack.GetCount());
        }
        finally { AppSettings.SetPrintProfile(null); }
    });

    /// <summary>Runs the body with the main window WindowJobTests builds (the scale page and the join need it), then puts it back.</summary>
    private static void WithMainWindow(Action<DocumentManager> body) => WindowJobTests.WithMainWindow(body);

    /// <summary>Opens the scale tool's page on the main window: its controls by name and its buttons by text.</summary>
    private static (Func<string, IFloatSettings> input, Action<string> click) ScalePage(DocumentManager window)
    {
        new ScaleTool().RaiseChanged();
        var page = Assert.IsType<ShrinkageCalibrationPage>(window.GetActiveTool());
        System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> all(System.Windows.Forms.Control c) => c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => all(k).Prepend(k));
        var controls = all((System.Windows.Forms.Control)page.Owner).ToList();
        return (name => (IFloatSettings)controls.Single(c => c.Name == name), text => controls.OfType<System.Windows.Forms.Button>().Single(b => b.Text == text).PerformClick());
    }

    [Fact]
    public void ScaleToolScalesTheSelectedCubeUniformlyPerAxisByTheProfileShrinkageAndBack() => WithMainWindow(window =>
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        SceneState.stlObjects.Add(cube);
        var (input, click) = ScalePage(window);

        // Scale about the centre on the floor: the factor, one size with the axes unlinked, the profile's shrinkage.
        input("ScaleFactor").SetWidth(2f);
        Assert.Equal(new[] { -5f, -10f, 0f, 15f, 30f, 60f }, Box(cube));
        ((System.Windows.Forms.Control)((ShrinkageCalibrationPage)window.GetActiveTool()).Owner).Controls.Find("ScaleLinkAxes", true).OfType<CheckBoxItem>().Single().SetChecked(false);
        input("ScaleSizeX").SetWidth(10f);
        Assert.Equal(new[] { 0f, -10f, 0f, 10f, 30f, 60f }, Box(cube));
        SceneState.GetPrintProfile().ShrinkageScaleX = 1.1f;
        SceneState.GetPrintProfile().ShrinkageScaleY = 1f;
        SceneState.GetPrintProfile().ShrinkageScaleZ = 0.9f;
        click("Load");
        click(LocalizedStrings.ApplyText());
        Assert.Equal(new[] { -0.5f, -10f, 0f, 10.5f, 30f, 54f }, Box(cube));
        Assert.Equal(1f, input("ShrinkageX").GetWidth());
        click(LocalizedStrings.ButtonResetText());
        Assert.Equal(new[] { 0f, 0f, 0f, 10f, 20f, 30f }, Box(cube));
    });

    [Fact]
    public void ScaleToolScalesTwoSelectedCubesByTheSizeOfTheirCombinedBounds() => WithMainWindow(window =>
    {
        ObjectGroup left = Cube("left", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        ObjectGroup right = Cube("right", new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        SceneState.stlObjects.AddRange(new[] { left, right });
        float height = SceneState.GetMachine().SizeZ;
        SceneState.GetMachine().SizeZ = 50f;
        try
        {
            var (input, click) = ScalePage(window);
            // The size inputs show the pair's bounds (30 wide): 60 doubles each cube (axes linked) about its centre on the floor.
            Assert.Equal(30f, input("ScaleSizeX").GetWidth());
            input("ScaleSizeX").SetWidth(60f);
            Assert.Equal(new[] { -5f, -5f, 0f, 15f, 15f, 20f }, Box(left));
            Assert.Equal(new[] { 15f, -5f, 0f, 35f, 15f, 20f }, Box(right));
        }
        finally { SceneState.stlObjects.Clear(); }
    });

    [Fact]
    public void ScaleToolFitsTheCubeIntoItsShareOfTheBuildVolumeOnTheOrigin() => WithMainWindow(window =>
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        SceneState.SetMachine(new FCore.pelleria.Machine { SizeX = 100, SizeY = 60, SizeZ = 150 });
        try
        {
            ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
            SceneState.stlObjects.Add(cube);
            var (input, click) = ScalePage(window);
            // Two copies halve the longer side (50 x 60 x 150), the 5 mm margin leaves 40 x 50 x 140: Y limits the factor to 2.5.
            input("FitMargin").SetWidth(5f);
            input("FitCopies").SetWidth(2f);
            click("Fit");
            Assert.Equal(new[] { -12.5f, -25f, 0f, 12.5f, 25f, 75f }, Box(cube));
        }
        finally { SceneState.SetMachine(machine); }
    });

    [Fact]
    public void JoinSupportsMergesAPartsSupportsIntoItsMeshAsOneUndoStep()
    {
        // The machine and support meshes a support click is built from, made before the window puts in its GL device.
        using (new SupportJobTests()) WithMainWindow(window =>
        {
            ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f });
            SceneState.undoHistory.Execute(new ModelRegistrar(cube), false);
            new AddSingleSupportCommand().BuildSupportAt(new SliceInfo(0, 0, 0, cube, new Vector3(5f, 5f, 10f), new Vector3(0f, 0f, -1f), null, 0, default));
            var pad = new SupportPad(cube, new FCore.objects.FSupportBaseConnectorSettings { Width = 4, Height = 1 }, "pad");
            cube.GetChildren().Add(pad);
            MeshModel part = cube.GetMeshes()[0];
            int lattice = Assert.IsType<SupportLattice>(cube.GetChildren()[0]).CreateRenderGroups()[0].Triangles.Length;
            new JoinSupportsCommand().RaiseChanged();

            MeshModel joined = Assert.Single(cube.GetMeshes());
            Assert.Equal(12 + lattice + 12, joined.Triangles.Length);
            Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 20f }, Box(cube));
            Assert.Empty(cube.GetChildren());
            new UndoCommand().Run(new string[0]);
            Assert.Same(part, Assert.Single(cube.GetMeshes()));
            Assert.Equal(2, cube.GetChildren().Count);
        });
    }

    [Fact]
    public void JoinSupportMeshMakesTheOtherSelectedModelASupportOfThePartAsOneUndoStep() => WithMainWindow(window => AppHostLayer(() =>
    {
        FCore.objects.RenderContext part = Import(new[] { 0f, 0f, 10f }, new[] { 10f, 10f, 20f }), post = Import(new[] { 4f, 4f, 0f }, new[] { 6f, 6f, 10f });
        part.SetMarked(true);
        post.SetMarked(true);
        // The dialog offers the first selected model as the part; OK is pressed once it shows.
        var ok = new System.Windows.Forms.Timer { Interval = 50 };
        ok.Tick += (o, e) => System.Windows.Forms.Application.OpenForms.OfType<MeshJoinDialog>().ToList().ForEach(d => d.DialogResult = System.Windows.Forms.DialogResult.OK);
        ok.Start();
        try { new JoinSupportMeshCommand().JoinSupportMesh(); }
        finally { ok.Dispose(); }

        Assert.Same(part, Assert.Single(AppSettings.LoadedModels));
        Mesh support = Assert.Single(Assert.IsType<SupportPart>(Assert.Single(part.GetChildren())).GetChildren());
        Assert.Equal(new[] { 4f, 4f, 0f, 6f, 6f, 10f }, new[] { support.GetBounds().Min.X, support.GetBounds().Min.Y, support.GetBounds().Min.Z, support.GetBounds().Max.X, support.GetBounds().Max.Y, support.GetBounds().Max.Z });
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Equal(new[] { part, post }, AppSettings.LoadedModels);
        Assert.Empty(part.GetChildren());
    }));

    [Fact]
    public void SelectAllDeselectAllAndFocusActOnThePrintableParts() => WithMainWindow(window =>
    {
        ObjectGroup a = Cube("a", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), b = Cube("b", new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        SceneState.stlObjects.AddRange(new[] { a, b });
        // The start registers the deselect-all command as the scene layer's service "log".
        object log = AppHost.FindService("log");
        AppHost.Register(new DeselectAllCommand(), "log");
        // Focus turns the camera on the part (PerspectiveViewCommand.LookAt: perspective, zoom 1): it is put back afterwards.
        var camera = (SceneState.viewMode, SceneState.zoom, SceneState.zoomTarget, SceneState.cameraPosition, SceneState.cameraUp, SceneState.cameraTarget);
        try
        {
            new DeselectAllCommand().RaiseChanged();
            Assert.Empty(SceneState.GetActiveObjects());
            new SelectAllCommand().RaiseChanged();
            Assert.Equal(new[] { a, b }, SceneState.GetActiveObjects());
            // Focus on the first selected part clears the selection and hides the other; again on it alone shows the other.
            new FocusCommand().RaiseChanged();
            Assert.Equal(new[] { true, false, false }, new[] { a.Visible, b.Visible, a.IsSelected() });
            a.Select(0u);
            new FocusCommand().RaiseChanged();
            Assert.Equal(new[] { true, true }, new[] { a.Visible, b.Visible });
        }
        finally
        {
            AppHost.Register(log, "log");
            (SceneState.viewMode, SceneState.zoom, SceneState.zoomTarget, SceneState.cameraPosition, SceneState.cameraUp, SceneState.cameraTarget) = camera;
        }
    });

    [Fact]
    public void OrientToFaceTurnsThePickedFaceDownOntoTheFloorAsUndoSteps()
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        SceneState.stlObjects.Add(cube);
        try
        {
            // The pick of facet 8 (on x = 10, normal +X) as PickCommand publishes it.
            new OrientToFaceCommand().HandleFaceSelected(new SliceInfo(0, 0, 0, cube, new Vector3(10f, 5f, 5f), new Vector3(1f, 0f, 0f), null, 8, default));
            Assert.Equal(new[] { -10f, 0f, 0f, 20f, 20f, 10f }, Box(cube));
            new UndoCommand().Run(new string[0]);
            new UndoCommand().Run(new string[0]);
            Assert.Equal(new[] { 0f, 0f, 0f, 10f, 20f, 30f }, Box(cube));
        }
        finally { SceneState.stlObjects.Clear(); }
    }

    [Fact]
    public void AlignToSliceMovesAnUpwardFaceUpToTheNextLayerTopAndADownwardFaceDownToALayerBottom()
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10.02f });
        SceneState.stlObjects.Add(cube);
        ILayerSource slicer = SceneState.GetSlicer();
        var layers = new SupportRebuilder();
        layers.CreateZLayers(SceneState.stlObjects, new FCore.pelleria.PrintProfile { LayerThickness = 50 });
        SceneState.SetSlicer(layers);
        try
        {
            // Picks of the top facet 2 (normal +Z) and the bottom facet 0 (normal -Z).
            new AlignToSliceCommand().ApplyMove(new SliceInfo(0, 0, 0, cube, new Vector3(5f, 5f, 10.02f), new Vector3(0f, 0f, 1f), null, 2, default));
            Assert.Equal(new[] { 0f, 0f, 0.03f, 10f, 10f, 10.05f }, Box(cube));
            new AlignToSliceCommand().ApplyMove(new SliceInfo(0, 0, 0, cube, new Vector3(5f, 5f, 0.03f), new Vector3(0f, 0f, -1f), null, 0, default));
            Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 10.02f }, Box(cube));
        }
        finally { SceneState.SetSlicer(slicer); SceneState.stlObjects.Clear(); }
    }

    [Fact]
    public void PixelGridAndAlignToPixelSnapThePartToThePixelGridOfTheMachine()
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        SceneState.SetMachine(new FCore.pelleria.Machine { SizeX = 100, SizeY = 60, PixelsX = 1000, PixelsY = 600 });
        ObjectGroup cube = Cube("cube", new[] { 0.03f, 0.04f, 0f }, new[] { 10.03f, 10.04f, 10f });
        SceneState.stlObjects.Add(cube);
        try
        {
            // A pick of the bottom facet 0 near its corner 0: the corner goes onto the nearest 0.1 mm pixel corner.
            new PixelGridTool().AlignSelected(new SliceInfo(0, 0, 0, cube, new Vector3(0.1f, 0.1f, 0f), new Vector3(0f, 0f, -1f), null, 0, default));
            Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 10f }, Box(cube));
            // The box's X max / Y min corner onto a multiple of 5 pixels (0.5 mm).
            cube.Translate(0.2f, 0.3f, 0f);
            cube.ResetDisplay();
            var settings = new PlacementSettings { BoundingBoxPoint = FCore.pelleria.BoundingBoxSideLocation.XMaxYMinZMin, AlignToMultipleOfPixels = 5 };
            settings.selectedParts.Add(cube);
            Assert.Equal(CommandResult.Success, new AlignToPixelCommand().Execute(settings));
            Assert.Equal(new[] { 0f, 0.5f, 0f, 10f, 10.5f, 10f }, Box(cube));
        }
        finally { SceneState.SetMachine(machine); SceneState.stlObjects.Clear(); }
    }

    [Fact]
    public void PixelAlignmentShowsThePixelGridWhileItRunsAndHidesItAfter() => InShownWindow(view =>
    {
        SceneState.GetSettings().ShowPixelGrid = false;
        var tool = new PixelGridTool();
        try
        {
            tool.Refresh();
            Assert.True(SceneState.GetSettings().ShowPixelGrid);
            tool.OnAlignmentEnd();
            Assert.False(SceneState.GetSettings().ShowPixelGrid);
        }
        finally { SceneState.ResetTool(); SceneState.GetSettings().ShowPixelGrid = false; }
    });

    [Fact]
    public void OrientFaceOfTheToolbarTurnsThePickedFaceDownOntoTheFloor() => AppHostLayer(() =>
    {
        FCore.objects.RenderContext cube = Import(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        // The pick of facet 8 (on x = 10, normal +X) as SelectionController publishes it.
        new OrientFaceCommand().OnFaceSelected(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(10f, 5f, 5f), new Vector3(1f, 0f, 0f), null, 8, default));
        Assert.Equal(new[] { -10f, 0f, 0f, 20f, 20f, 10f }, Box(cube));
        AppSettings.UndoStack.Undo();
        AppSettings.UndoStack.Undo();
        Assert.Equal(new[] { 0f, 0f, 0f, 10f, 20f, 30f }, Box(cube));
    });

    [Fact]
    public void AlignFaceOfTheToolbarMovesAnUpwardFaceUpToTheNextLayerTop() => AppHostLayer(() =>
    {
        FCore.objects.RenderContext cube = Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10.02f });
        ((SliceBuilder)AppSettings.GetSliceEngine()).BuildLayers(AppSettings.LoadedModels, new FCore.pelleria.PrintProfile { LayerThickness = 50 });
        // The pick of the top facet 2 (normal +Z).
        new AlignFaceCommand().ApplyAlign(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(5f, 5f, 10.02f), new Vector3(0f, 0f, 1f), null, 2, default));
        Assert.Equal(new[] { 0f, 0f, 0.03f, 10f, 10f, 10.05f }, Box(cube));
    });

    [Fact]
    public void AlignFacesAndPixelAlignOfTheToolbarSnapThePartToThePixelGrid() => AppHostLayer(() =>
    {
        AppSettings.SetSelectedMachine(new FCore.pelleria.Machine { SizeX = 100, SizeY = 60, PixelsX = 1000, PixelsY = 600 });
        try
        {
            FCore.objects.RenderContext cube = Import(new[] { 0.03f, 0.04f, 0f }, new[] { 10.03f, 10.04f, 10f });
            // A pick of the bottom facet 0 near its corner 0: the corner goes onto the nearest 0.1 mm pixel corner.
            new AlignFacesCommand().ApplyAlignment(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(0.1f, 0.1f, 0f), new Vector3(0f, 0f, -1f), null, 0, default));
            Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 10f }, Box(cube));
            // The box's X max / Y min corner onto a multiple of 5 pixels (0.5 mm).
            cube.OffsetBy(0.2f, 0.3f, 0f);
            cube.RefreshBoxes();
            var options = new PixelAlignOptions { BoundingBoxPoint = FCore.pelleria.BoundingBoxSideLocation.XMaxYMinZMin, PixelMultiple = 5 };
            options.StlObjects.Add(cube);
            Assert.Equal(CommandResult.Success, new PixelAlignCommand().AlignObjects(options));
            Assert.Equal(new[] { 0f, 0.5f, 0f, 10f, 10.5f, 10f }, Box(cube));
        }
        finally { AppSettings.SetSelectedMachine(null); }
    });

    [Fact]
    public void OrientToFaceToolTurnsThePickedFaceDownAndSetsThePartOnTheFloor()
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 5f }, new[] { 10f, 20f, 35f });
        SceneState.stlObjects.Add(cube);
        try
        {
            // The pick of facet 8 (on x = 10, normal +X) as PickCommand publishes it.
            new OrientToFaceTool().OnFaceSelected(new SliceInfo(0, 0, 0, cube, new Vector3(10f, 5f, 5f), new Vector3(1f, 0f, 0f), null, 8, default));
            Assert.Equal(new[] { -10f, 0f, 0f, 20f, 20f, 10f }, Box(cube));
            new UndoCommand().Run(new string[0]);
            new UndoCommand().Run(new string[0]);
            Assert.Equal(new[] { 0f, 0f, 5f, 10f, 20f, 35f }, Box(cube));
        }
        finally { SceneState.stlObjects.Clear(); }
    }

    [Fact]
    public void OrientToPlaneTurnsThePlaneOfThreePicksDownAndSetsThePartOnTheFloor() => WithMainWindow(window =>
    {
        ObjectGroup cube = Cube("cube", new[] { 0f, 0f, 5f }, new[] { 10f, 20f, 35f });
        SceneState.stlObjects.Add(cube);
        // Three picks on the side x = 10 (normal +X), as the tool's clicks leave them in the list the view's GL load makes.
        window.SceneView.grid3D = new ItemCollection2();
        foreach (Vector3 p in new[] { new Vector3(10f, 0f, 10f), new Vector3(10f, 20f, 10f), new Vector3(10f, 0f, 30f) })
            window.SceneView.grid3D.Add(new HelperTip(cube, p, new Vector3(1f, 0f, 0f)));
        new OrientToPlaneCommand().OrientSelection();
        Assert.Equal(new[] { -10f, 0f, 0f, 20f, 20f, 10f }, Box(cube));
    });

    [Fact]
    public void FloorGeneratorAddsAFloorOfHalfTheBuildHeightAsOneUndoStep() => WithMainWindow(window =>
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        SceneState.SetMachine(new FCore.pelleria.Machine { SizeX = 100, SizeY = 60, SizeZ = 80 });
        SceneState.GetMachine().supportprofiles.Add(new FCore.pelleria.SupportProfile());
        // The preview's message list, which the view's GL load makes.
        AppStartup.SetApplicationTimer(new EntityFactory(window.SceneView));
        try
        {
            new FloorGenerator().RaiseChanged();
            Assert.IsType<GraphPanel>(window.GetActiveTool()).TriggerSecondaryAction();
            ObjectGroup floor = Assert.Single(SceneState.stlObjects);
            Assert.Equal(DisplayLayer.Generated, floor.GetAlignment());
            // Pillars from the floor to half the 80 mm height, inside a margin of 1% of the 100 mm width.
            Assert.Equal(new[] { -49f, -29f, 0f, 49f, 29f, 40f }, Box(floor));
            new UndoCommand().Run(new string[0]);
            Assert.Empty(SceneState.stlObjects);
        }
        finally { window.CloseActiveTool(); SceneState.SetMachine(machine); AppStartup.SetApplicationTimer(null); }
    });

    [Fact]
    public void ReduceMeshHalvesTheTrianglesOfAFlatGridKeepingItsBorderAsOneUndoStep() => AppHostLayer(() =>
    {
        FCore.objects.RenderContext grid = FlatGrid(out FaceMesh mesh);
        object result = null;
        new MeshEdgeFlipOptimizer((m, c, t, d) => { }, (cancelled, data, message) => result = data, new System.Collections.Generic.List<FCore.objects.RenderContext> { grid }, 50, true).Run(true);
        AppSettings.UndoStack.Push((SupportBatch)result, false);
        Mesh reduced = Assert.Single(grid.GetMeshes());
        Assert.Equal(16, reduced.GetTriangles().Length);
        Assert.Equal(new[] { 0f, 0f, 10f, 10f }, new[] { reduced.GetBounds().Min.X, reduced.GetBounds().Min.Y, reduced.GetBounds().Max.X, reduced.GetBounds().Max.Y });
        AppSettings.UndoStack.Undo();
        Assert.Same(mesh, Assert.Single(grid.GetMeshes()));
    });

    [Fact]
    public void ReduceMeshHalvesEachOfTwoFlatGridsInOneRun() => AppHostLayer(() =>
    {
        FCore.objects.RenderContext first = FlatGrid(out FaceMesh a), second = FlatGrid(out FaceMesh b);
        object result = null;
        new MeshEdgeFlipOptimizer((m, c, t, d) => { }, (cancelled, data, message) => result = data, new System.Collections.Generic.List<FCore.objects.RenderContext> { first, second }, 50, true).Run(true);
        AppSettings.UndoStack.Push((SupportBatch)result, false);
        Assert.Equal(16, Assert.Single(first.GetMeshes()).GetTriangles().Length);
        Assert.Equal(16, Assert.Single(second.GetMeshes()).GetTriangles().Length);
    });

    [Fact]
    public void ShellBuildSkipsAPartWithNoMeshAndStillHollowsTheNextPart() => AppHostLayer(() =>
    {
        FCore.objects.RenderContext empty = new FCore.objects.RenderContext("empty"), cube = Import(new[] { 0f, 0f, 0f }, new[] { 20f, 20f, 20f });
        Mesh before = Assert.Single(cube.GetMeshes());
        object result = null;
        var settings = new HollowingSettings { Resolution = 100, WallThickness = 2f, ReduceMesh = false };
        settings.StlObjects = new System.Collections.Generic.List<FCore.objects.RenderContext> { empty, cube };
        new MeshBuildTask((m, c, t, d) => { }, (cancelled, data, message) => result = data, settings).Run(true);
        AppSettings.UndoStack.Push((SupportBatch)result, false);
        Assert.NotSame(before, Assert.Single(cube.GetMeshes()));
    });

    /// <summary>A flat 10 x 10 grid of 4 x 4 cells: 25 corners, 32 triangles, the 9 inner corners free to go.</summary>
    internal static FCore.objects.RenderContext FlatGrid(out FaceMesh mesh)
    {
        mesh = new FaceMesh(AppSettings.NextUniqueId(1), SkiaSharp.SKColors.Gray);
        mesh.SetVertices(Enumerable.Range(0, 25).Select(i => new Vector3(i % 5 * 2.5f, i / 5 * 2.5f, 0f)).ToArray());
        mesh.SetTriangles(Enumerable.Range(0, 16).Select(c => c / 4 * 5 + c % 4).SelectMany(a => new[] { new Triangle2(a, a + 1, a + 6, default), new Triangle2(a, a + 6, a + 5, default) }).ToArray());
        mesh.RecalculateNormals();
        mesh.AssignNeighbors(60, 35, false); // as the import links the facets
        mesh.UpdateBounds();
        return new FCore.objects.RenderContext("grid", mesh);
    }

    [Fact]
    public void ShrinkWrapRebuildsTheCubeFromItsDistanceGridOneOffsetOutsideAsOneUndoStep() => AppHostLayer(() =>
    {
        FCore.objects.RenderContext cube = Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        Mesh before = Assert.Single(cube.GetMeshes());
        object result = null;
        // Cells of 0.5 mm, the wrap 1 mm outside the surface.
        new ModelProcessingTask((m, c, t, d) => { }, (failed, data, message) => result = data, new System.Collections.Generic.List<FCore.objects.RenderContext> { cube }, 0.5f, 1f).Run(true);
        AppSettings.UndoStack.Push((SupportBatch)result, false);
        Mesh wrap = Assert.Single(cube.GetMeshes());
        Assert.NotSame(before, wrap);
        Assert.True(wrap.GetTriangles().Length > 12);
        Assert.All(new[] { wrap.GetBounds().Min.X, wrap.GetBounds().Min.Y, wrap.GetBounds().Min.Z }, v => Assert.Equal(-1f, v, 0.3f));
        Assert.All(new[] { wrap.GetBounds().Max.X, wrap.GetBounds().Max.Y, wrap.GetBounds().Max.Z }, v => Assert.Equal(11f, v, 0.3f));
        AppSettings.UndoStack.Undo();
        Assert.Same(before, Assert.Single(cube.GetMeshes()));
    });

    [Fact]
    public void PlanarHoleFillClosesTheOpenSideOfACubeAsOneUndoStep() => AppHostLayer(() =>
    {
        // The cube without its two facets on x = 0, linked as the import links facets, loaded and selected.
        var mesh = new FaceMesh(AppSettings.NextUniqueId(1), SkiaSharp.SKColors.Gray);
        mesh.SetVertices(BinaryStlBox.Corners(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).Select(c => new Vector3(c[0], c[1], c[2])).ToArray());
        mesh.SetTriangles(BinaryStlBox.Faces.Take(10).Select(f => new Triangle2(f[0], f[1], f[2], default)).ToArray());
        mesh.RecalculateNormals();
        mesh.AssignNeighbors(60, 35, false);
        mesh.UpdateBounds();
        var cube = new FCore.objects.RenderContext("open", mesh);
        cube.RefreshBoxes(); // as the import boxes the part
        AppSettings.LoadedModels.Add(cube);
        cube.SetMarked(true);
        new PlanarHoleFillCommand().RaiseChanged();
        Mesh closed = Assert.Single(cube.GetMeshes());
        Assert.Equal(12, closed.GetTriangles().Length);
        Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 10f }, Box(cube));
        Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 10f }, new[] { closed.GetBounds().Min, closed.GetBounds().Max }.SelectMany(v => new[] { v.X, v.Y, v.Z }));
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Same(mesh, Assert.Single(cube.GetMeshes()));
    });

    [Fact]
    public void JoinDisjointMeshJoinsTheSelectedPartsIntoOnePartAsOneUndoStep() => WithMainWindow(window =>
    {
        ObjectGroup a = Cube("a", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), b = Cube("b", new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 5f });
        SceneState.stlObjects.AddRange(new[] { a, b });
        new JoinDisjointMeshCommand().RaiseChanged();
        ObjectGroup joined = Assert.Single(SceneState.stlObjects);
        Assert.Equal("a", joined.Name);
        Assert.Equal(24, Assert.Single(joined.GetMeshes()).Triangles.Length);
        Assert.Equal(new[] { 0f, 0f, 0f, 30f, 10f, 10f }, Box(joined));
        new UndoCommand().Run(new string[0]);
        Assert.Equal(new[] { a, b }, SceneState.stlObjects.OrderBy(o => o.Name));
    });

    [Fact]
    public void AddTextPutsTheLettersOnTheTopOfThePartAsItsSupportPartWithUndo() => AppHostLayer(() =>
    {
        FCore.objects.RenderContext cube = Import(new[] { 0f, 0f, 0f }, new[] { 20f, 10f, 10f });
        // Two letters 4 mm high, 1 mm deep, from (4, 5) along +X on the top (z = 10), in a font of this machine.
        var options = new TextShapeOptions { Label = "II", Height = 4, Depth = 1, FontFamily = "DejaVu Sans", Point2Primary = new Vector3(4f, 5f, 10f), Point2Secondary = new Vector3(16f, 5f, 10f), Normal1 = new Vector3(0f, 0f, 1f), Normal2 = new Vector3(0f, 0f, 1f) };
        options.StlObjects.Add(cube);
        Assert.Equal(CommandResult.Success, new AddTextCommand().Execute(options));
        Mesh text = Assert.Single(Assert.IsType<SupportPart>(Assert.Single(cube.GetChildren())).GetChildren());
        Assert.NotEmpty(text.GetTriangles());
        // 1 mm deep, half sunk into the top so the letters join the part.
        Assert.Equal(new[] { 9.5f, 10.5f }, new[] { text.GetBounds().Min.Z, text.GetBounds().Max.Z }.Select(v => (float)Math.Round(v, 2)));
        // 4 mm high across the line; the first letter centred on x = 4, the second one spacing further.
        Assert.Equal(4f, text.GetBounds().Max.Y - text.GetBounds().Min.Y, 2);
        Assert.InRange(text.GetBounds().Min.X, 3f, 4f);
        Assert.InRange(text.GetBounds().Max.X, 5f, 7f);
        AppSettings.UndoStack.Undo();
        Assert.Empty(cube.GetChildren());
    });

    [Fact]
    public void AddTextPreviewsNoLettersWhileTheLabelIsEmpty() => AppHostLayer(() =>
    {
        FCore.objects.RenderContext cube = Import(new[] { 0f, 0f, 0f }, new[] { 20f, 10f, 10f });
        try
        {
            // The text panel's preview while the user has cleared the text box.
            var options = new TextShapeOptions { Label = "", Height = 4, Depth = 1, FontFamily = "DejaVu Sans", Point2Primary = new Vector3(4f, 5f, 10f), Point2Secondary = new Vector3(16f, 5f, 10f), Normal1 = new Vector3(0f, 0f, 1f), Normal2 = new Vector3(0f, 0f, 1f) };
            options.StlObjects.Add(cube);
            Assert.Empty(new AddTextCommand().BuildPreview(options).GetTriangles());
        }
        finally { AppSettings.LoadedModels.Remove(cube); }
    });

    [Fact]
    public void ThePartListShowsTheEnclosedVolumeOfACubeInMillilitres()
    {
        FCore.pelleria.Machine machine = SceneState.GetMachine();
        SceneState.SetMachine(new FCore.pelleria.Machine { SizeX = 100, SizeY = 60, SizeZ = 150 });
        SceneState.stlObjects.Add(Cube("cube", new[] { -5f, -10f, 0f }, new[] { 5f, 10f, 30f }));
        try
        {
            // 10 x 20 x 30 mm = 6000 mm3 = 6 ml (its surface is 2200 mm2).
            LayerPreview row = SceneState.BuildPreviewItems().First();
            Assert.Equal(("cube", 6.00f.ToString("F2")), (row.Label, row.Thickness));
        }
        finally { SceneState.SetMachine(machine); SceneState.stlObjects.Clear(); }
    }

    [Fact]
    public void TheFaceToolsLeaveAPartOffThePartLayerWhereItIs()
    {
        ObjectGroup cube = Cube("support", new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 30f });
        cube.SetAlignment(DisplayLayer.Support);
        SceneState.stlObjects.Add(cube);
        try
        {
            int steps = SceneState.undoHistory.GetCount();
            var pick = new SliceInfo(0, 0, 0, cube, new Vector3(10f, 5f, 5f), new Vector3(1f, 0f, 0f), null, 8, default);
            new OrientToFaceCommand().HandleFaceSelected(pick);
            new OrientToFaceTool().OnFaceSelected(pick);
            new AlignToSliceCommand().ApplyMove(pick);
            new PixelGridTool().AlignSelected(pick);
            Assert.Equal(new[] { 0f, 0f, 0f, 10f, 20f, 30f }, Box(cube));
            Assert.Equal(steps, SceneState.undoHistory.GetCount());
        }
        finally { SceneState.stlObjects.Clear(); }
    }

    [Fact]
    public void JoinAndPasteLinkedOnTooSmallASelectionChangeNothing() => WithMainWindow(window =>
    {
        ObjectGroup a = Cube("a", new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), b = Cube("b", new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        b.Deselect();
        SceneState.stlObjects.AddRange(new[] { a, b });
        bool console = AppStartup.consoleMode;
        AppStartup.consoleMode = true; // the message goes to the console, not a message box
        try
        {
            // Joining needs two selected parts: one is refused with a message.
            int messages = AppStartup.GetErrorLogger().GetEntries().Count;
            new JoinDisjointMeshCommand().RaiseChanged();
            Assert.Equal(new[] { a, b }, SceneState.stlObjects);
            Assert.Equal(messages + 1, AppStartup.GetErrorLogger().GetEntries().Count);
            // Pasting linked copies of nothing records no step.
            a.Deselect();
            int steps = SceneState.undoHistory.GetCount();
            new PasteLinkedCopiesCommand().RaiseChanged();
            Assert.Empty(AppSettings.LinkedCopies);
            Assert.Equal(steps, SceneState.undoHistory.GetCount());
        }
        finally { AppStartup.consoleMode = console; }
    });

    /// <summary>Runs the body in the shown main window (WindowJobTests.WithShownWindow: its 3D view loaded, whose marks the face jobs read) with the AppHost layer's document.</summary>
    internal static void InShownWindow(Action<Container> body)
    {
        // The window's machine panel lists the settings' machines: one selected outside them (left by an earlier job) is put aside meanwhile.
        FCore.pelleria.Machine selected = (FCore.pelleria.Machine)typeof(AppSettings).GetField("selectedMachine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        AppSettings.SetSelectedMachine(null);
        try
        {
            WindowJobTests.WithShownWindow((window, form) => AppHostLayer(() => body(AppHost.ajpy().pdd)));
        }
        finally { AppSettings.SetSelectedMachine(selected); }
    }

    /// <summary>Runs the job and puts back the camera that a view reset or a focus sets (SceneState's view mode, camera and view fields).</summary>
    internal static void KeepingTheCamera(Action job)
    {
        var camera = (SceneState.viewMode, SceneState.cameraPosition, SceneState.cameraTarget, SceneState.cameraUp, SceneState.fixedViewZoom, SceneState.freeOrthoZoom, SceneState.viewWidth2D, SceneState.cameraEye, SceneState.upVector, SceneState.lookAtPoint);
        try { job(); }
        finally { (SceneState.viewMode, SceneState.cameraPosition, SceneState.cameraTarget, SceneState.cameraUp, SceneState.fixedViewZoom, SceneState.freeOrthoZoom, SceneState.viewWidth2D, SceneState.cameraEye, SceneState.upVector, SceneState.lookAtPoint) = camera; }
    }

    /// <summary>Marks faces of the model's first mesh as a pick does (the view's pick step, ItemCollection, on the undo stack).</summary>
    internal static void PickFaces(FCore.objects.RenderContext model, params int[] faces) =>
        AppSettings.UndoHistory.AddStep(new ItemCollection(faces.Select(i => (Triangle)model.GetMeshList().First().CreateFaceTriangle(i, model.Id)).ToList(), false));

    [Fact]
    public void RemoveFacesTakesThePickedFacesOutOfThePartAsOneUndoStep() => InShownWindow(view =>
    {
        FCore.objects.RenderContext cube = Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }), other = Import(new[] { 20f, 0f, 0f }, new[] { 30f, 10f, 10f });
        PickFaces(cube, 0, 1, 5);
        PickFaces(other, 2);
        Assert.Equal(4, view.aabv.amqv());
        // The end of the remove-faces mode runs its panel's ProcessUndoRedo (RemoveFacesCommand's completion action): each part loses its own marked faces.
        new XtraFaceChange(AppHost.Locator.OpenSceneFile("faces", false)).ProcessUndoRedo();
        Assert.Equal(new[] { 9, 11 }, new[] { cube, other }.Select(m => m.GetMeshList().First().GetTriangleCount()));
        Assert.Equal(0, view.aabv.amqv());
        AppSettings.UndoStack.Undo();
        Assert.Equal(new[] { 12, 12 }, new[] { cube, other }.Select(m => m.GetMeshList().First().GetTriangleCount()));
    });

    [Fact]
    public void VolumeSupportFillsUnderThePickedFacesUpToTheirHighestPointAsOneUndoStep() => InShownWindow(view =>
    {
        FCore.objects.RenderContext cube = Import(new[] { 0f, 0f, 5f }, new[] { 10f, 10f, 15f });
        PickFaces(cube, 0, 1);
        new GenerateSupportCommand().GenerateSupport();
        var volume = Assert.IsType<SupportVolumeFeature>(Assert.Single(cube.GetChildren()));
        // Under the hull of the two bottom faces (z = 5) from the platform up to their highest point; the marks are cleared.
        BoundingBox box = volume.GetChildren().First().GetBounds();
        Assert.Equal(new[] { 0f, 0f, 0f, 10f, 10f, 5f }, new[] { box.GetMin(), box.GetMax() }.SelectMany(v => new[] { v.X, v.Y, v.Z }).Select(v => (float)Math.Round(v, 3)));
        Assert.Equal(0, view.aabv.amqv());
        AppSettings.UndoStack.Undo();
        Assert.Empty(cube.GetChildren());
    });

    [Fact]
    public void FloorCommandPreviewsTheFloorInTheViewAndAddsItAsAPartAsOneUndoStep() => InShownWindow(view =>
    {
        AppSettings.SetSelectedMachine(new FCore.pelleria.Machine { SizeX = 100, SizeY = 60, SizeZ = 80 });
        var previews = (System.Collections.IList)typeof(Container).GetField("annotations", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
        try
        {
            new GenerateFloorCommand().RaiseChanged();
            Assert.Single(previews);
            AppHost.GetToolHost().PeekActiveTool().Release();
            // Pillars from the platform to half the 80 mm height, inside a margin of 1% of the 100 mm width.
            FCore.objects.RenderContext floor = Assert.Single(AppSettings.LoadedModels);
            Assert.Equal(ItemKind3.Positive, floor.GetMode());
            Assert.Equal(new[] { -49f, -29f, 0f, 49f, 29f, 40f }, Box(floor));
            AppSettings.UndoStack.Undo();
            Assert.Empty(AppSettings.LoadedModels);
        }
        finally { AppHost.GetToolHost().CloseActiveTool(); AppSettings.SetSelectedMachine(null); }
        Assert.Empty(previews);
    });
}
