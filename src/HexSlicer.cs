/*
 * Adds small hexagonal tips to sliced layers on a per-object grid of scan lines. PostProcess runs
 * once over all layers before the per-layer work. It builds one HexCell grid per object from the
 * first layer, marks grid points in Status where a vertical probe through the object's voxel grid
 * spans a layer's height, and counts coverage by the inset layer outline in Crossings. It then
 * rewrites Status as a run length of consecutive layers that are both marked and covered. Do runs
 * once per layer and emits a hexagon chunk at each such point, shrunk by that run length so tips
 * taper in over slices_taper_count layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Diagnostics;
using ClipperLib;

/// <summary>
/// Keeps its grids between calls, so PostProcess must fill cells before Do can add anything; with
/// an empty cells list Do adds no chunks.
/// </summary>
sealed class HexSlicer : SupportCommandBase
{
    /// <summary>
    /// Only compared with None; every other shape value enables tips.
    /// </summary>
    FCore.pelleria.InkjetSupportShape shape;
    float lenght;
    float width;
    float height;
    int tapered_segments_count = 1000;
    /// <summary>
    /// One grid per object, each holding scan lines whose Status and Crossings byte arrays are
    /// indexed by position and layer.
    /// </summary>
    List<HexCell> cells = new List<HexCell>();
    /// <summary>
    /// Distance between scan lines, also used as the spacing for contour crossings; InitializeCell
    /// replaces both defaults.
    /// </summary>
    float meshing_parameter = 0.6f;
    float meshing_parameter_secondary = 0.6f;
    /// <summary>
    /// Half the tip thickness; ApplyHexFill also insets outlines by 1.05 times this value.
    /// </summary>
    float radius = 0.25f;
    /// <summary>
    /// Number of layers a tip takes to grow to full size, and the length of tapered_barbs.
    /// </summary>
    int slices_taper_count = 40;
    /// <summary>
    /// Entry k holds barb scaled about the origin by (k + 1) / slices_taper_count.
    /// </summary>
    List<DoublePoint>[] tapered_barbs;
    /// <summary>
    /// Gate checked first by PostProcess and Do; when false, both return at once and the grids stay
    /// empty.
    /// </summary>
    bool barbs_protrude = true;
    /// <summary>
    /// Full-size hexagon centred on the origin, moved to each grid point in Do.
    /// </summary>
    List<DoublePoint> barb = new List<DoublePoint>();

    /// <summary>
    /// One lock shared by every write to Status and Crossings across all parallel loops.
    /// </summary>
    readonly object lock_ = new object();


    public HexSlicer(FCore.pelleria.InkjetSupportShape shape, float tipThickness, float tipLenght, int slices_taper_count) : base(LocalizedStrings.LocalizedText0573())
    {
        SetVisible(true);
        IsActive = false;

        this.slices_taper_count = slices_taper_count;

        this.shape = shape;

        // Returns before InitializeCell, so barb stays empty and tapered_barbs stays null; only
        // the barbs_protrude checks keep them from being read.
        if (shape == FCore.pelleria.InkjetSupportShape.None)
        {
            barbs_protrude = false;
            return;
        }

        this.lenght = tipLenght;
        this.width = tipThickness;

        // A zero thickness or length gives no tips.
        if (tipThickness == 0 || tipLenght == 0)
        {
            barbs_protrude = false;
            return;
        }



        // The tip thickness acts as a diameter, so half of it becomes the hexagon radius.
        InitializeCell(tipThickness / 2, tipLenght);
        InitializeBarb();
    }


    void InitializeCell(float _radius, float _height)
    {
        radius = _radius;
        // Spacings 1.5·r and √3·r match a hexagonal tiling of circumradius r; for r = 0.25 they
        // are 0.375 and about 0.433, with height about 0.2165.
        meshing_parameter = 1.5f * _radius;
        meshing_parameter_secondary = (float)Math.Sqrt(3) * _radius;
        // The tip hexagon's radius is shortened by half the tip length passed in, e.g. 0.25 − 0.2
        // / 2 = 0.15 for a length of 0.2.
        barb = GeometryHelpers2.GenerateCirclePoints(DoublePoint.Zero, radius - _height / 2, 6, false);
        height = meshing_parameter_secondary / 2;

    }

    void InitializeBarb()
    {
        tapered_barbs = new List<DoublePoint>[slices_taper_count];

        double A = 1;

        // For slices_taper_count = 40, q = 10 gives a scale of 0.25 stored at index 9, and q = 40
        // stores an unscaled copy at index 39.
        for (int q = 1; q <= slices_taper_count; q++)
        {
            A = (double)q / (double)slices_taper_count;

            List<DoublePoint> bar = barb.ToList();
            for (int w = 0; w < bar.Count; w++)
            {
                // The final step is copied without multiplying.
                if (A != 1)
                    bar[w] *= A;
            }

            tapered_barbs[q - 1] = bar;
        }
    }


    public override void CollectObjects(List<FCore.objects.ObjectGroup> stls)
    {
        // Adds no objects; tips are added only as chunks in Do.
        return;
    }

    public override void PostProcess(List<BuildLayer> bits)
    {
        if (!barbs_protrude)
            return;

        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032504560));

        // One grid per object: the chunks' group id is shared by all objects of one profile.
        Dictionary<int, List<Chunk>> bitUnion = bits[0].GetItems().GroupBy(q => q.LAYER_ID).Select((g, i) => (g, i)).ToDictionary(p => p.i, p => p.g.ToList());
        // Grids come from the first layer only, and the dictionary key is a running index; each
        // HexCell takes its object id from the chunks themselves.
        SetCellGridData(bitUnion, bits.Count);

        Stopwatch st = new Stopwatch();
        st.Restart();

        // Status marks must exist before the final pass below, which needs both Status and
        // Crossings.
        ProcessLayers(bits);

        st.Stop();
        DebugDraw.LogTimedMessage(EncodedStringTable.LookupString(-2032504461), st);

        st.Restart();

        // One iteration per layer; each one counts only its own layer's crossings.
        ParallelRunner.TimedLoopWithStop(SceneState.GetSettings().CPUSlicingMultiThreaded, true, EncodedStringTable.LookupString(-2032504491), () => false, 0, bits.Count, (q, state) =>
        {
            ApplyHexFill(bits[q].GetItems(), bits[q].LayerIndex);
        });

        st.Stop();
        DebugDraw.LogTimedMessage(EncodedStringTable.LookupString(-2032504389), st);

        foreach (HexCell cell in cells)
        {
            foreach (ScanLine line in cell.cell_layer_stat)
            {
                for (int e = 0; e < line.Positions.Count; e++)
                {
                    // Walks each grid point from the last layer down to the first, numbering each
                    // unbroken run of layers that are both marked and covered: with a run of three
                    // layers, the first visited gets 1, the next 2, then 3.
                    int cc = 1;

                    for (int w = bits.Count - 1; w >= 0; w--)
                    {
                        byte TC = line.Status[e, w];
                        byte next = line.Crossings[e, w];

                        // A gap in either array ends the run, so the next covered layer starts
                        // again at 1.
                        if (TC == 0 || next == 0)
                        {
                            cc = 1;
                            continue;
                        }

                        // Counts past 255 do not fit in a byte, so those layers keep the 255 set
                        // by ProcessLayers and Do draws them at full size.
                        if (cc < 256)
                            line.Status[e, w] = (byte)cc;
                        cc += 1;
                    }
                }
            }
        }
    }


    void SetCellGridData(Dictionary<int, List<Chunk>> unionLayers, int bitmap_length)
    {
        foreach (var item in unionLayers)
        {
            if (item.Value.Count == 0)
                continue;

            DoublePoint max = new DoublePoint(double.MinValue, double.MinValue);
            DoublePoint min = new DoublePoint(double.MaxValue, double.MaxValue);

            foreach (var bit in item.Value)
            {
                // The box takes its maximum from chunk starts and its minimum from chunk ends.
                max = DoublePoint.Maximize(bit.Start_, max);
                min = DoublePoint.Minimize(bit.End_, min);
            }

            HexCell cd = new HexCell(item.Value[0].LAYER_ID, min, max, meshing_parameter, meshing_parameter_secondary, height, bitmap_length);

            cells.Add(cd);
        }
    }

    public void ProcessLayers(List<BuildLayer> bits)
    {
        using (var enumerator = cells.GetEnumerator())
            while (enumerator.MoveNext())
            {
                HexCell cell = enumerator.Current;

                // Grids whose id matches no loaded object are skipped and keep all Status values
                // at zero.
                FCore.objects.ObjectGroup outer_envelope = SceneState.stlObjects.FirstOrDefault(q => q.Id.Equals(cell.cell_layer_GUID));
                if (outer_envelope is null)
                    continue;

                float local_overlap = 0.1f;

                // The voxel grid is built once per object and shared read-only by all scan lines
                // in the parallel loop below.
                VoxelSdfGrid slice_solid = new VoxelSdfGrid(outer_envelope.GetTriangles().First(), 0.25f, false, 0f, false, true, null, null);
                slice_solid.Generate();

                ParallelRunner.TimedLoopWithStop(SceneState.GetSettings().CPUSlicingMultiThreaded, true, EncodedStringTable.LookupString(-2032504419) + outer_envelope.Name, () => false, 0, cell.cell_layer_stat.Count, (e, state) =>
                {
                    ScanLine cell_bit_StatusLayer = cell.cell_layer_stat[e];

                    List<Span2> cell_bit_lines = new List<Span2>();
                    List<Vector4> slicing_operations = new List<Vector4>();

                    for (int r = 0; r < cell_bit_StatusLayer.Positions.Count; r++)
                    {
                        double line_height = cell_bit_StatusLayer.Positions[r];
                        double line_offset = cell_bit_StatusLayer.Coordinate;
                        cell_bit_lines.Clear();
                        slicing_operations.Clear();
                        // The probe runs straight down at (Coordinate, Position), from twice the
                        // machine height to just below zero.
                        Vector33 start_coords = new Vector33((float)line_offset, (float)line_height, SceneState.GetMachine().SizeZ * 2f);
                        Vector33 end_coords = new Vector33((float)line_offset, (float)line_height, -1f);

                        slice_solid.CollectSegments(ref start_coords, ref end_coords, local_overlap, slicing_operations, cell_bit_lines, true, 0.001f);
                        // Every layer whose Z lies inside any returned segment is marked 255 at
                        // this point; the final pass in PostProcess later replaces 255 with a run
                        // count.
                        foreach (BuildLayer bit in bits)
                        {
                            int bit_col_idx = bit.LayerIndex;
                            double Y = bit.ZPositionMm;

                            foreach (Span2 trline in cell_bit_lines)
                            {
                                // The segments run straight down, so the layer's Z is taken
                                // strictly between the heights of their two ends.
                                if (trline.ContainsDepth(Y))
                                {
                                    lock (lock_)
                                        cell_bit_StatusLayer.Status[r, bit_col_idx] = 255;
                                }
                            }
                        }
                    }
                });
            }
    }

    /// <summary>
    /// Marks grid points like ProcessLayers does, but by casting a downward ray at the object's
    /// triangulation instead of probing a voxel grid, and it marks the spans the code below picks
    /// out from the ray hits.
    /// </summary>
    public void ApplyExposure(List<BuildLayer> bits)
    {
        using (var enumerator = cells.GetEnumerator())
            while (enumerator.MoveNext())
            {
                HexCell cell = enumerator.Current;

                FCore.objects.ObjectGroup outer_envelope = SceneState.stlObjects.FirstOrDefault(q => q.Id.Equals(cell.cell_layer_GUID));
                if (outer_envelope is null)
                    continue;

                ParallelRunner.TimedLoopWithStop(SceneState.GetSettings().CPUSlicingMultiThreaded, true, EncodedStringTable.LookupString(-2032504419) + outer_envelope.Name, () => false, 0, cell.cell_layer_stat.Count, (e, state) =>
                {
                    ScanLine cell_bit_StatusLayer = cell.cell_layer_stat[e];

                    List<Span2> intersection_points = new List<Span2>();

                    for (int r = 0; r < cell_bit_StatusLayer.Positions.Count; r++)
                    {
                        double line_height = cell_bit_StatusLayer.Positions[r];
                        double line_offset = cell_bit_StatusLayer.Coordinate;
                        intersection_points.Clear();
                        Vector33 direction = -Vector33.UnitZ;

                        InverseRay ray = new InverseRay(new Vector33((float)line_offset, (float)line_height, SceneState.GetMachine().SizeZ * 2f), direction);
                        // Hits are sorted by GetTolerance so that later steps can pair them in
                        // order along the ray.
                        List<MeshTriangle> intersections = outer_envelope.GetTriangulation().CastRay(ray, outer_envelope.GetTriangles().First()).OrderBy(f11 => f11.GetTolerance()).ToList();

                        if (intersections.Count == 0)
                            continue;

                        List<MeshTriangle> intersections_set = new List<MeshTriangle>();

                        // Hits within 0.0001 of an already kept hit are dropped, so a ray through
                        // a shared edge counts once.
                        foreach (MeshTriangle intr in intersections)
                        {
                            bool add_normal_intersection = false;


                            foreach (MeshTriangle intr2 in intersections_set)
                            {
                                if (Math.Abs(intr2.GetTolerance() - intr.GetTolerance()) < 0.0001)
                                {
                                    add_normal_intersection = true;
                                }

                            }

                            if (!add_normal_intersection)
                            {
                                intersections_set.Add(intr);
                            }
                        }

                        intersections = intersections_set;



                        // An odd number of hits leaves this point unmarked.
                        if (intersections.Count % 2 == 0)
                        {
                            // Pairs hits (1,2), (3,4) and so on, stopping before the final pair;
                            // with four hits only (1,2) is checked, and with two hits none are.
                            for (int t = 1; t < intersections.Count - 2; t = t + 2)
                            {
                                int count = t + 1;
                                float d = Vector33.Dot(intersections[0].Mesh.GetFaceNormal(intersections[t].FaceIndex), direction);
                                float d2 = Vector33.Dot(intersections[0].Mesh.GetFaceNormal(intersections[count].FaceIndex), direction);


                                // Against the downward ray direction, d > 0 means a face whose
                                // normal points down and d2 < 0 means a face whose normal points
                                // up, so the pair bounds a gap the ray crosses between those
                                // faces.
                                if (d > 0 && d2 < 0)
                                {
                                    MeshTriangle point1 = intersections[t];
                                    Vector33 a = point1.GetCornerC();

                                    point1 = intersections[count];
                                    Vector33 b = point1.GetCornerC();

                                    intersection_points.Add(new Span2(a, b));
                                }
                            }

                            // A span from the last hit straight down to Z = 0 is always added when
                            // the hit count is even.
                            MeshTriangle last = intersections[intersections.Count - 1];

                            Vector33 lastCorner = last.GetCornerC();
                            Vector33 end = new Vector33(lastCorner.X, lastCorner.Y, 0f);
                            intersection_points.Add(new Span2(lastCorner, end));

                            foreach (BuildLayer args in bits)
                            {
                                int i = args.LayerIndex;
                                double j = args.ZPositionMm;

                                foreach (var ip in intersection_points)
                                {

                                    if (ip.ContainsDepth(j))
                                    {
                                        lock (lock_)
                                            cell_bit_StatusLayer.Status[r, i] = 255;
                                    }

                                }
                            }
                        }
                    }

                });
            }
    }

    /// <summary>
    /// Counts, for one layer, how often each grid point lies inside that layer's inset outline; it
    /// groups the chunks by object and uses the first chunk's Z and layer index for all spans.
    /// </summary>
    public void ApplyHexFill(List<Chunk> bits, int layer)
    {
        foreach (IGrouping<Guid, Chunk> group in bits.Where(q => q.Enabled).GroupBy(q => q.LAYER_ID))
        {
            List<List<IntPoint>> paths = new List<List<IntPoint>>();

            foreach (Chunk bit in group)
                paths.Add(GeometryHelpers2.ToIntPoints(bit.Points));

            // Insets the outline by slightly more than the tip radius; outlines that vanish under
            // the inset get no tips on this layer.
            paths = GeometryHelpers2.OffsetPaths(paths, -1.05f * radius, true);

            if (paths.Count == 0)
                continue;

            List<List<DoublePoint>> contours = GeometryHelpers2.ToDoublePaths(paths);
            List<List<DoublePoint>> outers = new List<List<DoublePoint>>();
            List<List<DoublePoint>> holes = new List<List<DoublePoint>>();

            // Counter-clockwise contours are treated as outers and all others as holes.
            foreach (List<DoublePoint> contour in contours)
            {
                if (GeometryHelpers2.IsCounterClockwise(contour))
                    outers.Add(contour);
                else
                    holes.Add(contour);
            }

            // An object with no chunks on the first layer has no grid, and so gets no tips.
            HexCell cell = cells.FirstOrDefault(q => q.cell_layer_GUID == group.Key);
            if (cell == null)
                continue;
            int lineCount = cell.cell_layer_stat.Count;

            foreach (List<DoublePoint> outer in outers)
            {
                // Only holes that belong directly to this outer are used, so islands nested inside
                // holes keep their own fill.
                List<List<DoublePoint>> inner = GetBiggerDiamond(outer, outers, holes);

                List<List<DoublePoint>> crossings = new List<List<DoublePoint>>();
                // One more list than there are scan lines.
                for (int q = 0; q < lineCount + 1; q++)
                    crossings.Add(new List<DoublePoint>());

                crossings = PolylineMath.CollectContourCrossings(outer, cell.Origin.X, meshing_parameter, crossings);

                foreach (List<DoublePoint> hole in inner)
                    crossings = PolylineMath.CollectContourCrossings(hole, cell.Origin.X, meshing_parameter, crossings);

                for (int l = 0; l < lineCount; l++)
                {
                    // Crossings along a line are sorted by Y and paired 0–1, 2–3 and so on, so
                    // each pair is a stretch inside the outline by the even-odd rule.
                    List<DoublePoint> sorted = crossings[l].OrderBy(p => p.Y).ToList();

                    if (sorted.Count > 1)
                    {
                        for (int t = 0; t < sorted.Count - 1; t++)
                        {
                            if (t % 2 != 0)
                                continue;

                            DoublePoint from = sorted[t];
                            DoublePoint to = sorted[t + 1];
                            Vector33 start = ListUtil.ToVector33(new Point3D2(from.X, from.Y, bits[0].ZCoordinate));
                            Vector33 end = ListUtil.ToVector33(new Point3D2(to.X, to.Y, bits[0].ZCoordinate));
                            Span2 span = new Span2(start, end);
                            // Each covered grid point is counted in this layer's Crossings column;
                            // Do and PostProcess only test whether the count is zero.
                            int layerIndex = bits[0].LayerIndex;
                            ScanLine line = cell.cell_layer_stat[l];

                            for (int p = 0; p < line.Positions.Count; p++)
                            {
                                if (span.ContainsVertical(line.Positions[p]))
                                {
                                    lock (lock_)
                                        line.Crossings[p, layerIndex]++;
                                }
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Returns the holes from another whose first vertex lies inside the given outer, leaving out
    /// any hole that lies inside a different outer which itself sits inside this one.
    /// </summary>
    List<List<DoublePoint>> GetBiggerDiamond(List<DoublePoint> point, List<List<DoublePoint>> current, List<List<DoublePoint>> another)
    {
        List<List<DoublePoint>> nadjena_dijamantska_tacka_iz_drugih_dijamanata = new List<List<DoublePoint>>();

        foreach (var item in another)
        {
            // A hole is tested only by its first vertex.
            if (GeometryHelpers2.ClassifyPointInPolygon(point, item[0]) != 'i')
                continue;

            bool dont_take = false;
            foreach (var item2 in current)
            {
                // The hole's second vertex lies inside item2, and item2's first vertex lies inside
                // this outer, so the hole belongs to the nested outer item2.
                if (item2 != point && GeometryHelpers2.ClassifyPointWinding(item2, item[1]) == CellState.Inside && GeometryHelpers2.ClassifyPointWinding(point, item2[0]) == CellState.Inside)
                {
                    dont_take = true;
                }
            }

            if (!dont_take)
                nadjena_dijamantska_tacka_iz_drugih_dijamanata.Add(item);
        }

        return nadjena_dijamantska_tacka_iz_drugih_dijamanata;
    }


    /// <summary>
    /// Adds this layer's tips: for each grid, every grid point with nonzero Status and Crossings in
    /// this layer's column becomes one hexagon chunk.
    /// </summary>
    public override void Do(List<Chunk> bits, int currentSlice, List<BuildLayer> stls)
    {
        if (!barbs_protrude)
            return;

        Stopwatch st = StartTimer();
        GroupByGuid(bits);

        List<Chunk> inkjets = new List<Chunk>();

        foreach (HexCell cell in cells)
        {
            // The layer index, Z, group id, exposure and Kind of the new chunks all come from the
            // first enabled chunk of the object.
            List<Chunk> layerBits = bits.Where(q => q.LAYER_ID == cell.cell_layer_GUID && q.Enabled).ToList();

            if (layerBits.Count == 0)
                continue;

            int layerIndex = layerBits[0].LayerIndex;
            double z = layerBits[0].ZCoordinate;
            Guid groupId = layerBits[0].GetGroupId();
            float exposure = layerBits[0].GetExposure();

            foreach (ScanLine line in cell.cell_layer_stat)
            {
                for (int e = 0; e < line.Positions.Count; e++)
                {
                    // Skipping zeros guarantees taper is at least 1, so taper − 1 is a valid index
                    // below.
                    if (line.Status[e, layerIndex] == 0 || line.Crossings[e, layerIndex] == 0)
                        continue;

                    double y = line.Positions[e];
                    double x = line.Coordinate;
                    int taper = line.Status[e, layerIndex];

                    List<DoublePoint> pts_taper_full = new List<DoublePoint>(barb.Count);

                    // With slices_taper_count = 40, a run count of 3 uses tapered_barbs[2], scaled
                    // 3/40; counts of 40 and above, including the 255 cap, use the full barb.
                    if (taper < slices_taper_count)
                    {
                        for (int w = 0; w < barb.Count; w++)
                            pts_taper_full.Add(tapered_barbs[taper - 1][w] + new DoublePoint(x, y));
                    }
                    else
                    {
                        for (int w = 0; w < barb.Count; w++)
                            pts_taper_full.Add(barb[w] + new DoublePoint(x, y));
                    }

                    inkjets.Add(new Chunk(pts_taper_full, z, layerBits[0].Kind, false, currentSlice, true, cell.cell_layer_GUID, groupId, exposure));
                }
            }
        }

        // New chunks are added only after the loops, so the per-cell filters above never see the
        // tips.
        bits.AddRange(inkjets);
        StopTimer(st);

        // Memory is compacted every 10 slices under Aggressive and every 50 under Default.
        if (SceneState.GetSettings().SliceMemoryCleanUp == FCore.pelleria.SliceMemoryCleanUp.Aggressive && currentSlice % 10 == 0 || SceneState.GetSettings().SliceMemoryCleanUp == FCore.pelleria.SliceMemoryCleanUp.Default && currentSlice % 50 == 0)
            MemoryCompactor.CompactMemory();
    }
}
