/*
 * Turns support nodes under a model into a grid lattice of vertical columns and diagonal braces,
 * with tip beams, bridges and single feet, then emits it as triangle meshes or as structural
 * members and lines. Build must run first: it sizes the grid around the owner's bounds, drops
 * columns from the nodes, braces neighbours, attaches tips and prunes in a set order. All passes
 * share cells, indexed [x][y][z], and columnTops, where -1 means no column. DiagonalXUp on (x,y,z)
 * joins that node to (x+1,y,z+1), DiagonalXDown on (x,y,z) joins (x,y,z+1) to (x+1,y,z), and the Y
 * flags mirror this.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FCore.objects;

/// <summary>
/// Represents a large support lattice made of columns and diagonal braces.
/// </summary>
[FileType(FCore.io.FTypes.FSupportLargeLattice)]
internal sealed class SupportLattice2 : AttachedObjectGroup, ISerializableSettings
{
    #region Fields

    /// <summary>
    /// The minimum coordinate of the grid.
    /// </summary>
    private Vector33 minCoord;

    /// <summary>
    /// The cells.
    /// </summary>
    private NodeFlags[][][] cells;

    /// <summary>
    /// The highest filled layer per column, -1 for unused columns.
    /// </summary>
    private int[][] columnTops;

    /// <summary>
    /// The cell count along x.
    /// </summary>
    private int countX;

    /// <summary>
    /// The cell count along y.
    /// </summary>
    private int countY;

    /// <summary>
    /// The layer count.
    /// </summary>
    private int countZ;

    /// <summary>
    /// The horizontal cell size.
    /// </summary>
    private float cellSize;

    /// <summary>
    /// The layer height.
    /// </summary>
    private float layerHeight;

    /// <summary>
    /// The distance grid of the model.
    /// </summary>
    private VoxelSdfGrid grid;

    /// <summary>
    /// The lattice settings.
    /// </summary>
    private FSupportLargeLatticeSettings pillarSettings;

    /// <summary>
    /// The tangent of the overhang angle.
    /// </summary>
    private float overhangTangent;

    /// <summary>
    /// The platform edges.
    /// </summary>
    private float platformMaxX;
    /// <summary>
    /// Read from the machine in Build. IsInsidePlatform rejects points closer than ColumnThickness
    /// to any of these four edges, but only when PreventGenerationOutsidePlatform is set.
    /// </summary>
    private float platformMaxY;
    private float platformMinX;
    private float platformMinY;

    /// <summary>
    /// The scratch points of the segment test.
    /// </summary>
    private Vector33 segmentStart;
    /// <summary>
    /// segmentStart and segmentEnd are overwritten by every IsSegmentBlocked call, so they only
    /// hold the segment of the latest test.
    /// </summary>
    private Vector33 segmentEnd;

    /// <summary>
    /// The tips attached to the lattice.
    /// </summary>
    private readonly List<SupportRecord> tipSupports = [];

    /// <summary>
    /// The supports below the columns.
    /// </summary>
    private readonly List<SupportRecord> lowerSupports = [];

    /// <summary>
    /// The bridges between two surface points.
    /// </summary>
    private readonly List<ParameterBindings> bridgeSupports = [];

    /// <summary>
    /// The low points supported by single feet.
    /// </summary>
    private readonly List<TopSeed> topSeeds = [];

    /// <summary>
    /// The timers.
    /// </summary>
    private readonly Dictionary<string, Stopwatch> timer = [];

    /// <summary>
    /// The overhang angle.
    /// </summary>
    private float angle = 30f;

    /// <summary>
    /// The height below which points get a single foot.
    /// </summary>
    private float minimumLatticeHeight = 10f;

    /// <summary>
    /// The projection directions.
    /// </summary>
    private readonly List<Vector22> projectionDirection =
    [
        new(-1f, 0f),
        new(1f, 0f),
        new(0f, -1f),
        new(0f, 1f),
        new(-1f, -1f),
        new(1f, 1f),
        new(1f, -1f),
        new(-1f, 1f),
        new(-2f, 0f),
        new(2f, 0f),
        new(0f, -2f),
        new(0f, 2f),
        new(-2f, -2f),
        new(2f, 2f),
        new(2f, -2f),
        new(-2f, 2f)
    ];

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SupportLattice2"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="group">The object group.</param>
    /// <param name="settings">The settings.</param>
    public SupportLattice2(string name, ObjectGroup group, FSupportLargeLatticeSettings settings) : base(group,
        settings, string.Concat(LocalizedStrings.LocalizedText2613(), EncodedStringTable.LookupString(-2032513257),
            (group.GetChildren().OfType<SupportLatticeSplit>().Count() + 1).ToString()))
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SupportLattice2"/> class.
    /// </summary>
    public SupportLattice2()
    { }

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets the number of properties.
    /// </summary>
    public short PropertyCount => 0;

    /// <summary>
    /// Writes the properties.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void Serialize(SettingsWriter writer)
    {
        // In the compact format the base state is skipped and only the depth marker below is
        // written. Deserialize tests the same flag, so reads line up with writes.
        if (!SerializationHelper.UseCompactFormat)
            base.Serialize(writer);

        // PropertyCount is zero, so this class adds no properties of its own after the base data.
        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    /// <summary>
    /// Reads the properties.
    /// </summary>
    /// <param name="reader">The reader.</param>
    public void Deserialize(IValueReader reader)
    {
        // This has to test the same flag as Serialize. Otherwise the reader would consume base
        // data that was never written, or skip data that was.
        if (!SerializationHelper.UseCompactFormat)
            base.Deserialize(reader);

        // Read last, in the same order Serialize writes it.
        SerializationHelper.LoadDepth(reader);
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    public SupportLattice2 CloneLattice() => (SupportLattice2)CopyState();

    /// <summary>
    /// Builds the lattice cells from the support nodes.
    /// </summary>
    public void Build(List<Node> nodes, VoxelSdfGrid grid, float angle, bool usePattern, int patternX, int patternY)
    {
        // Kept for the whole build. The segment tests in FillColumn, AddDiagonals,
        // AddSupportDiagonals, IsSegmentBlocked, IsTipBlocked and TryAddBridge all run against it.
        this.grid = grid;
        this.angle = angle;
        // GetTipDirection multiplies the horizontal length of a normal by this tangent to find how
        // far down a tip must point. At 30 degrees it is about 0.577.
        overhangTangent = (float)Math.Tan(MathUtil.DegToRad * this.angle);
        // The platform limits are cached once per build for IsInsidePlatform.
        platformMaxX = SceneState.GetMachine().GetPlatformMaxX();
        platformMaxY = SceneState.GetMachine().GetPlatformMaxY();
        platformMinX = SceneState.GetMachine().GetPlatformMinX();
        platformMinY = SceneState.GetMachine().GetPlatformMinY();
        // The owner's bounds set the grid extent in InitializeGrid and give the bottom height
        // passed to CleanFootLevel.
        var bounds = GetOwner().GetPrimaryBounds();
        pillarSettings = (FSupportLargeLatticeSettings)GetSettings();
        // InitializeGrid reads pillarSettings, so the settings cast above must come first. It sets
        // cellSize, layerHeight, minCoord and the counts that every index helper and pass below
        // relies on.
        InitializeGrid(bounds);
        // When FillColumn splits its downward ray into spans, hits closer than this in Z count as
        // one hit.
        var mergeDistance = 0.001f;
        var radius = pillarSettings.ColumnThickness;
        var bottom = bounds.GetMin().Z;
        // Nodes lower than two lattice spacings are not joined to the lattice; AttachTips gives
        // them single feet instead. With a spacing of 2 the limit is Z 4.
        minimumLatticeHeight = pillarSettings.LatticeSpacing * 2f;

        // Each phase is timed under its own key. Repeated StartTime calls on one key keep adding
        // to the same Stopwatch.
        StartTime(EncodedStringTable.LookupString(-2032605496));
        TransformSpace();
        StopTime(EncodedStringTable.LookupString(-2032605496));

        // Highest nodes go first. FillColumn returns early for a column whose top is already set,
        // so each column's height comes from the highest node touching it, and lower nodes reuse
        // that column.
        nodes = nodes.OrderByDescending(node => node.Position.Z).ToList();

        StartTime(EncodedStringTable.LookupString(-2032605481));
        foreach (var node in nodes)
        {
            // Truncated indices place the node between columns x and x+1 and between y and y+1.
            // The four FillColumn calls drop a column at each corner of that cell, skipping
            // corners past the grid's far edge.
            var x = ToIndexX(ref node.Position);
            var y = ToIndexY(ref node.Position);
            var z = ToIndexZ(ref node.Position);
            FillColumn(x, y, z, mergeDistance, radius, false);
            if (x + 1 < countX)
                FillColumn(x + 1, y, z, mergeDistance, radius, false);
            if (x + 1 < countX && y + 1 < countY)
                FillColumn(x + 1, y + 1, z, mergeDistance, radius, false);
            if (y + 1 < countY)
                FillColumn(x, y + 1, z, mergeDistance, radius, false);
        }
        StopTime(EncodedStringTable.LookupString(-2032605481));

        StartTime(EncodedStringTable.LookupString(-2032605920));
        // Runs once all node columns exist, because it looks for columns with no neighbour in the
        // same layer and adds one beside them.
        ExtendIsolatedColumns();
        StopTime(EncodedStringTable.LookupString(-2032605920));

        StartTime(EncodedStringTable.LookupString(-2032605943));
        // FillTallGaps reads columnTops, so it sees the columns added by the step above.
        FillTallGaps(mergeDistance, radius);
        StopTime(EncodedStringTable.LookupString(-2032605943));

        StartTime(EncodedStringTable.LookupString(-2032605844));
        // Braces are added only after all column cells are set, because each diagonal needs a node
        // at both ends.
        AddDiagonals(usePattern, patternX, patternY);
        StopTime(EncodedStringTable.LookupString(-2032605844));

        StartTime(EncodedStringTable.LookupString(-2032605840));
        // Tips are attached before the pruning passes. The TipAnchor flag they set keeps those
        // nodes from being lowered, trimmed, cleaned off the foot layer or reduced later.
        AttachTips(nodes);
        StopTime(EncodedStringTable.LookupString(-2032605840));

        StartTime(EncodedStringTable.LookupString(-2032605885));
        // Adds braces under nodes that rest on nothing, before SmoothHeight decides which tops
        // still lack support.
        AddSupportDiagonals(1);
        StopTime(EncodedStringTable.LookupString(-2032605885));

        StartTime(EncodedStringTable.LookupString(-2032605791));
        // SmoothHeight, TrimColumnTops and CleanFootLevel run in this order. Tops that lost
        // support are lowered or dropped first, and the foot layer is cleaned last.
        SmoothHeight();
        StopTime(EncodedStringTable.LookupString(-2032605791));

        StartTime(EncodedStringTable.LookupString(-2032605818));
        TrimColumnTops();
        StopTime(EncodedStringTable.LookupString(-2032605818));

        StartTime(EncodedStringTable.LookupString(-2032605716));
        CleanFootLevel(bottom);
        StopTime(EncodedStringTable.LookupString(-2032605716));

        StartTime(EncodedStringTable.LookupString(-2032605702));
        // ReduceBeams runs last because it needs the final brace flags to find nodes that are
        // braced on all four sides.
        ReduceBeams();
        StopTime(EncodedStringTable.LookupString(-2032605702));
    }

    /// <summary>
    /// Gets the world point of a grid cell.
    /// </summary>
    public Vector33 GetWorldPoint(int x, int y, int z)
    {
        // Same mapping as the ref overload further down, but returned as a new value. For cellSize
        // 2, layerHeight 2.5 and minCoord (-21, -21, 1), cell (3, 0, 2) maps to (-15, -21, 6).
        var point = new Vector33
        {
            X = GetMinCoord().X + x * cellSize,
            Y = GetMinCoord().Y + y * cellSize,
            Z = GetMinCoord().Z + z * layerHeight
        };
        return point;
    }

    /// <summary>
    /// Gets the x index of a point.
    /// </summary>
    public int ToIndexX(ref Vector33 point) => MathUtil.Clamp((int)((point.X - GetMinCoord().X) / cellSize), 0, countX);

    /// <summary>
    /// Gets the y index of a point.
    /// </summary>
    public int ToIndexY(ref Vector33 point) => MathUtil.Clamp((int)((point.Y - GetMinCoord().Y) / cellSize), 0, countY);

    /// <summary>
    /// Gets the layer index of a point.
    /// </summary>
    public int ToIndexZ(ref Vector33 point) => MathUtil.Clamp((int)((point.Z - pillarSettings.FootHeight) / layerHeight), 0, countZ);

    /// <summary>
    /// Gets the rounded grid index of a point.
    /// </summary>
    public TriangleIndices ToGridIndex(ref Vector33 point)
    {
        var fx = (point.X - GetMinCoord().X) / cellSize;
        var fy = (point.Y - GetMinCoord().Y) / cellSize;
        // FootHeight is the grid's Z origin, because InitializeGrid sets minCoord.Z to it;
        // ToIndexZ subtracts the same value.
        var fz = (point.Z - pillarSettings.FootHeight) / layerHeight;
        // Rounds to the nearest cell with halves going away from zero, and does not clamp, unlike
        // ToIndexX and its siblings. So 2.5 gives 3, -2.5 gives -3, and points outside the grid
        // give indices outside it.
        var ix = (int)Math.Round(fx, MidpointRounding.AwayFromZero);
        var iy = (int)Math.Round(fy, MidpointRounding.AwayFromZero);
        var iz = (int)Math.Round(fz, MidpointRounding.AwayFromZero);
        return new TriangleIndices(ix, iy, iz);
    }

    /// <summary>
    /// Adds the lattice meshes.
    /// </summary>
    public void AddPlatformMeshes()
    {
        // The four meshes are built from the state Build leaves behind and are added in a set
        // order: lattice, tips, bridges, low feet.
        StartTime(EncodedStringTable.LookupString(-2032606085));
        var lattice = BuildLatticeMesh();
        GetMeshes().Add(lattice);
        StopTime(EncodedStringTable.LookupString(-2032606085));

        StartTime(EncodedStringTable.LookupString(-2032606136));
        var tips = BuildTipMesh();
        GetMeshes().Add(tips);
        StopTime(EncodedStringTable.LookupString(-2032606136));

        StartTime(EncodedStringTable.LookupString(-2032606119));
        var bridges = BuildBridgeMesh();
        GetMeshes().Add(bridges);
        StopTime(EncodedStringTable.LookupString(-2032606119));

        StartTime(EncodedStringTable.LookupString(-2032606042));
        var seeds = BuildTopSeedMesh();
        GetMeshes().Add(seeds);
        StopTime(EncodedStringTable.LookupString(-2032606042));
    }

    /// <summary>
    /// Builds the structural elements of the lattice.
    /// </summary>
    public void BuildElements(SupportLattice2 lattice, FSupportLargeLatticeSettings settings, ObjectGroup group,
        List<StructuralMember> members, List<NodeLine> lines, List<BraceElement> braces)
    {
        group.FindAttachedObject(EdgeLayer.Default);
        var kind = ElementKind.Lattice;
        var footKind = ElementKind.Lattice;
        // Joint and column members are 1.3 times ColumnThickness wide; the lines joining them keep
        // the plain thickness.
        var scale = 1.3f;
        // Holds the vertical lines of each column. Entries stay null for columns that were never
        // filled.
        var columnLines = new List<NodeLine>[countX, countY];
        // BuildColumns must run first, because braces, tips and lower supports look up the column
        // lines it stores. Bridges and low feet only add members of their own.
        BuildColumns(members, lines, columnLines, settings, kind, footKind, scale);
        BuildBraces(braces, columnLines);
        BuildTipElements(columnLines, members, lines, kind, scale);
        BuildLowerElements(columnLines, members, lines, kind, scale);
        BuildBridgeElements(members, lines, kind, scale);
        BuildTopSeedElements(members, lines, kind, footKind, scale);
    }

    /// <summary>
    /// Builds the mesh of the columns and braces.
    /// </summary>
    public MeshModel BuildLatticeMesh()
    {
        var origin = GetMinCoord();
        var prisms = new PrismCorners[countX][][];
        var prismIndex = 0;
        var vertexCount = 0;
        // The first pass gives every node cell a prism and an offset into the vertex array. A
        // layer-0 prism takes 16 vertices and any other prism 12, so offsets are a running sum: a
        // foot and then two nodes above it start at 0, 16 and 28.
        for (var x = 0; x < prisms.Length; x++)
        {
            prisms[x] = new PrismCorners[countY][];
            for (var y = 0; y < prisms[x].Length; y++)
            {
                // Unused columns keep a null prism row. The later passes skip the same columns, so
                // that row is never indexed.
                if (GetColumnTops()[x][y] < 0)
                    continue;

                prisms[x][y] = new PrismCorners[countZ];
                for (var z = 0; z < countZ; z++)
                {
                    // Only node cells get corners. Brace-only cells reuse the prisms of the nodes
                    // their brace joins.
                    if (!HasNode(x, y, z))
                        continue;

                    // The triangle pass reads Layer as the base vertex index of this prism and
                    // addresses its corners as Layer plus 0 to 15.
                    prisms[x][y][z].SetCorners(prismIndex, vertexCount, x, y, z, cellSize, layerHeight,
                        pillarSettings.ColumnThickness, pillarSettings.ExtraVerticalStiffness,
                        pillarSettings.DiameterFootBottom, pillarSettings.DiameterFootTop, ref origin);
                    prismIndex++;
                    vertexCount += z == 0 ? 16 : 12;
                }
            }
        }

        var totalVertices = vertexCount;
        var triangles = new List<Triangle2>();
        var posX = Vector33.UnitX;
        var negX = -Vector33.UnitX;
        var posY = Vector33.UnitY;
        var negY = -Vector33.UnitY;
        // Normals of the sloped brace faces in the x–z and y–z planes.
        var diagXZ = new Vector33(1f, 0f, 1f).Normalized();
        var diagNegXZ = new Vector33(-1f, 0f, 1f).Normalized();
        var diagNegXNegZ = new Vector33(-1f, 0f, -1f).Normalized();
        var diagXNegZ = new Vector33(1f, 0f, -1f).Normalized();
        var diagYZ = new Vector33(0f, 1f, 1f).Normalized();
        var diagNegYZ = new Vector33(0f, -1f, 1f).Normalized();
        var diagNegYNegZ = new Vector33(0f, -1f, -1f).Normalized();
        var diagYNegZ = new Vector33(0f, 1f, -1f).Normalized();

        // The second pass emits triangles. A side of a prism is left open where a brace tube or
        // the column tube attaches, and that tube's faces take its place.
        for (var x = 0; x < prisms.Length; x++)
        {
            for (var y = 0; y < prisms[x].Length; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                for (var z = 0; z < countZ; z++)
                {
                    // IsOccupied also lets through cells that hold only a down brace. Such a brace
                    // is stored on the cell below its upper end and runs between two other nodes,
                    // so it must be drawn even when this cell has no node.
                    if (!IsOccupied(x, y, z))
                        continue;

                    var hasNode = HasNode(x, y, z);
                    var flags = GetCells()[x][y][z];
                    var a = prisms[x][y][z].Layer;
                    // DiagonalXDown here runs from node (x, z+1) down to node (x+1, z). Its tube
                    // joins the -X upper side of the lower prism (corners 4, 8, 11, 7) to the +X
                    // lower side of the upper prism (corners 1, 5, 6, 2).
                    if ((flags & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown)
                    {
                        var lower = prisms[x + 1][y][z].Layer;
                        var upper = prisms[x][y][z + 1].Layer;
                        AddQuadFaces(triangles, lower + 4, lower + 8, lower + 11, lower + 7, upper + 1, upper + 5, upper + 6, upper + 2,
                            ref negY, ref diagXZ, ref posY, ref diagNegXNegZ);
                    }
                    // Y counterpart of the brace above: the -Y upper side of (x, y+1, z) meets the
                    // +Y lower side of (x, y, z+1).
                    if ((flags & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown)
                    {
                        var lower = prisms[x][y + 1][z].Layer;
                        var upper = prisms[x][y][z + 1].Layer;
                        AddQuadFaces(triangles, lower + 5, lower + 9, lower + 8, lower + 4, upper + 2, upper + 6, upper + 7, upper + 3,
                            ref posX, ref diagYZ, ref negX, ref diagNegYNegZ);
                    }

                    // Everything below draws this node's own prism, so cells that only hold braces
                    // stop here.
                    if (!hasNode)
                        continue;

                    // A column going up is a four-sided tube from this prism's top ring (corners 8
                    // to 11) to the bottom ring (0 to 3) of the prism one layer up.
                    if ((flags & NodeFlags.ColumnUp) == NodeFlags.ColumnUp)
                    {
                        var top = prisms[x][y][z + 1].Layer;
                        AddQuadFaces(triangles, a + 8, a + 9, a + 10, a + 11, top, top + 1, top + 2, top + 3,
                            ref negY, ref posX, ref posY, ref negX);
                    }
                    else if ((flags & NodeFlags.ColumnTop) == NodeFlags.ColumnTop)
                    {
                        // A column top with nothing above it gets an upward cap over its top ring.
                        triangles.Add(new Triangle2(a + 8, a + 9, a + 10, Vector33.UnitZ, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 8, a + 10, a + 11, Vector33.UnitZ, -1, -1, -1));
                    }

                    // An up brace leaves through the +X upper side (5, 6, 10, 9) and enters the -X
                    // lower side of the prism at (x+1, z+1). Without such a brace, that side is
                    // capped.
                    if ((flags & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp)
                    {
                        var next = prisms[x + 1][y][z + 1].Layer;
                        AddQuadFaces(triangles, a + 5, a + 6, a + 10, a + 9, next, next + 3, next + 7, next + 4,
                            ref diagXNegZ, ref posY, ref diagNegXZ, ref negY);
                    }
                    else
                    {
                        triangles.Add(new Triangle2(a + 5, a + 6, a + 10, Vector33.UnitX, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 5, a + 10, a + 9, Vector33.UnitX, -1, -1, -1));
                    }

                    // Y counterpart, leaving through the +Y upper side (6, 7, 11, 10).
                    if ((flags & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp)
                    {
                        var next = prisms[x][y + 1][z + 1].Layer;
                        AddQuadFaces(triangles, a + 7, a + 11, a + 10, a + 6, next, next + 4, next + 5, next + 1,
                            ref negX, ref diagNegYZ, ref posX, ref diagYNegZ);
                    }
                    else
                    {
                        triangles.Add(new Triangle2(a + 6, a + 7, a + 11, Vector33.UnitY, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 6, a + 11, a + 10, Vector33.UnitY, -1, -1, -1));
                    }

                    // The -X upper side stays open when column x-1 holds a down brace in this
                    // layer, because that brace ends here and its tube covers the side. Column 0
                    // has no such neighbour, so it is always capped.
                    if (x == 0 || (GetCells()[x - 1][y][z] & NodeFlags.DiagonalXDown) != NodeFlags.DiagonalXDown)
                    {
                        triangles.Add(new Triangle2(a + 4, a + 8, a + 7, -Vector33.UnitX, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 7, a + 8, a + 11, -Vector33.UnitX, -1, -1, -1));
                    }

                    // The -Y counterpart of the test above.
                    if (y == 0 || (GetCells()[x][y - 1][z] & NodeFlags.DiagonalYDown) != NodeFlags.DiagonalYDown)
                    {
                        triangles.Add(new Triangle2(a + 4, a + 5, a + 9, -Vector33.UnitY, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 4, a + 9, a + 8, -Vector33.UnitY, -1, -1, -1));
                    }

                    // A foot prism gets a downward bottom quad on corners 0 to 3, four sides up to
                    // ring 12 to 15, and a ledge of upward faces from that ring in to ring 4 to 7.
                    if (z == 0)
                    {
                        triangles.Add(new Triangle2(a, a + 2, a + 1, -Vector33.UnitZ, -1, -1, -1));
                        triangles.Add(new Triangle2(a, a + 3, a + 2, -Vector33.UnitZ, -1, -1, -1));
                        triangles.Add(new Triangle2(a, a + 13, a + 12, -Vector33.UnitY, -1, -1, -1));
                        triangles.Add(new Triangle2(a, a + 1, a + 13, -Vector33.UnitY, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 1, a + 14, a + 13, Vector33.UnitX, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 1, a + 2, a + 14, Vector33.UnitX, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 2, a + 15, a + 14, Vector33.UnitY, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 2, a + 3, a + 15, Vector33.UnitY, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 3, a + 12, a + 15, -Vector33.UnitX, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 3, a, a + 12, -Vector33.UnitX, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 12, a + 5, a + 4, Vector33.UnitZ, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 12, a + 13, a + 5, Vector33.UnitZ, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 13, a + 6, a + 5, Vector33.UnitZ, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 13, a + 14, a + 6, Vector33.UnitZ, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 14, a + 7, a + 6, Vector33.UnitZ, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 14, a + 15, a + 7, Vector33.UnitZ, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 15, a + 4, a + 7, Vector33.UnitZ, -1, -1, -1));
                        triangles.Add(new Triangle2(a + 15, a + 12, a + 4, Vector33.UnitZ, -1, -1, -1));
                    }
                    else
                    {
                        // A prism that starts a column run gets a bottom cap. Inside a run, the
                        // tube from the prism below covers that face.
                        if (IsColumnStart(x, y, z))
                        {
                            triangles.Add(new Triangle2(a, a + 2, a + 1, -Vector33.UnitZ, -1, -1, -1));
                            triangles.Add(new Triangle2(a, a + 3, a + 2, -Vector33.UnitZ, -1, -1, -1));
                        }
                        // The lower +X side stays open when the cell below holds DiagonalXDown,
                        // whose brace starts at this node and leaves through this side. On the
                        // last column this side is always capped.
                        if (z == 0 || x == countX - 1 || (GetCells()[x][y][z - 1] & NodeFlags.DiagonalXDown) != NodeFlags.DiagonalXDown)
                        {
                            triangles.Add(new Triangle2(a + 1, a + 2, a + 6, Vector33.UnitX, -1, -1, -1));
                            triangles.Add(new Triangle2(a + 1, a + 6, a + 5, Vector33.UnitX, -1, -1, -1));
                        }
                        // Same rule for the lower +Y side and DiagonalYDown below.
                        if (z == 0 || y == countY - 1 || (GetCells()[x][y][z - 1] & NodeFlags.DiagonalYDown) != NodeFlags.DiagonalYDown)
                        {
                            triangles.Add(new Triangle2(a + 2, a + 3, a + 7, Vector33.UnitY, -1, -1, -1));
                            triangles.Add(new Triangle2(a + 2, a + 7, a + 6, Vector33.UnitY, -1, -1, -1));
                        }
                        // The lower -X side stays open when cell (x-1, z-1) holds DiagonalXUp,
                        // whose brace arrives at this node from below on the -X side.
                        if (z == 0 || x == 0 || (GetCells()[x - 1][y][z - 1] & NodeFlags.DiagonalXUp) != NodeFlags.DiagonalXUp)
                        {
                            triangles.Add(new Triangle2(a, a + 7, a + 3, -Vector33.UnitX, -1, -1, -1));
                            triangles.Add(new Triangle2(a, a + 4, a + 7, -Vector33.UnitX, -1, -1, -1));
                        }
                        // Same rule for the lower -Y side and DiagonalYUp at (x, y-1, z-1).
                        if (z == 0 || y == 0 || (GetCells()[x][y - 1][z - 1] & NodeFlags.DiagonalYUp) != NodeFlags.DiagonalYUp)
                        {
                            triangles.Add(new Triangle2(a, a + 1, a + 5, -Vector33.UnitY, -1, -1, -1));
                            triangles.Add(new Triangle2(a, a + 5, a + 4, -Vector33.UnitY, -1, -1, -1));
                        }
                    }
                }
            }
        }

        // Vertices are written in the same column, row and layer order as the first pass, so each
        // prism's block lands at the offset stored as its Layer.
        var vertices = new Vector33[totalVertices];
        var index = 0;
        for (var x = 0; x < prisms.Length; x++)
        {
            for (var y = 0; y < prisms[x].Length; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                for (var z = 0; z < countZ; z++)
                {
                    if (!HasNode(x, y, z))
                        continue;

                    var prism = prisms[x][y][z];
                    vertices[index++] = prism.Point01;
                    vertices[index++] = prism.Point02;
                    vertices[index++] = prism.Point03;
                    vertices[index++] = prism.Point04;
                    vertices[index++] = prism.Point05;
                    vertices[index++] = prism.Point06;
                    vertices[index++] = prism.Point07;
                    vertices[index++] = prism.Point08;
                    vertices[index++] = prism.Point09;
                    vertices[index++] = prism.Point10;
                    vertices[index++] = prism.Point11;
                    vertices[index++] = prism.Point12;
                    // Only foot prisms carry the four extra corners, matching the 16 vertices
                    // counted for them in the first pass.
                    if (prism.PointCount == 16)
                    {
                        vertices[index++] = prism.Point13;
                        vertices[index++] = prism.Point14;
                        vertices[index++] = prism.Point15;
                        vertices[index++] = prism.Point16;
                    }
                }
            }
        }

        StartTime(EncodedStringTable.LookupString(-2032606067));
        var mesh = new MeshModel(SceneState.GetSettings().NodeLineColor);
        mesh.SetTriangles(triangles.ToArray());
        mesh.SetVertices(vertices);
        // Adjacency is built only for the lattice mesh; the tip, bridge and foot meshes only
        // recompute bounds.
        mesh.BuildAdjacency();
        mesh.RecalcBounds();
        StopTime(EncodedStringTable.LookupString(-2032606067));
        return mesh;
    }

    /// <summary>
    /// Adds the eight triangles that join a bottom and a top quad.
    /// </summary>
    public void AddQuadFaces(List<Triangle2> triangles, int bottom0, int bottom1, int bottom2, int bottom3,
        int top0, int top1, int top2, int top3, ref Vector33 normal0, ref Vector33 normal1, ref Vector33 normal2,
        ref Vector33 normal3)
    {
        // Side i runs from bottom i and bottom i+1 up to top i+1 and top i, as two triangles that
        // share normal i; the fourth side wraps from bottom3 back to bottom0. No caps are added,
        // so the ends of the tube are the prism faces that callers leave open.
        triangles.Add(new Triangle2(bottom0, bottom1, top1, normal0, -1, -1, -1));
        triangles.Add(new Triangle2(bottom0, top1, top0, normal0, -1, -1, -1));
        triangles.Add(new Triangle2(bottom1, bottom2, top2, normal1, -1, -1, -1));
        triangles.Add(new Triangle2(bottom1, top2, top1, normal1, -1, -1, -1));
        triangles.Add(new Triangle2(bottom2, bottom3, top3, normal2, -1, -1, -1));
        triangles.Add(new Triangle2(bottom2, top3, top2, normal2, -1, -1, -1));
        triangles.Add(new Triangle2(bottom3, bottom0, top0, normal3, -1, -1, -1));
        triangles.Add(new Triangle2(bottom3, top0, top3, normal3, -1, -1, -1));
    }

    /// <summary>
    /// Gets the profile lines at a height.
    /// </summary>
    public List<List<Vector22>> GetProfileLines(float height) => new List<List<Vector22>>();

    /// <summary>
    /// Reads a buffer.
    /// </summary>
    public void ReadBuffer(byte[] buffer, int width, int height, float scale)
    {
    }

    /// <summary>
    /// Called when the settings changed.
    /// </summary>
    public override void OnSettingsChanged(FAttachedObjectSettings settings)
    {
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Copies the lattice object.
    /// </summary>
    protected override ObjectCopy CopyState()
    {
        // The copy made by the base is kept, but its settings are swapped for the object that
        // CreateInstance returns, so it no longer holds this lattice's settings reference.
        var copy = (SupportLattice2)base.CopyState();
        copy.SetSettings(GetSettings().CreateInstance());
        return copy;
    }

    #endregion

    #region Private Methods

    private Vector33 GetMinCoord() => minCoord;

    private void SetMinCoord(Vector33 val) => minCoord = val;

    private NodeFlags[][][] GetCells() => cells;

    private void SetCells(NodeFlags[][][] val) => cells = val;

    private int[][] GetColumnTops() => columnTops;

    private void SetColumnTops(int[][] val) => columnTops = val;

    /// <summary>
    /// Starts the time.
    /// </summary>
    /// <param name="key">The key.</param>
    private void StartTime(string key)
    {
        // The Stopwatch is created on first use. Start continues a stopped watch's total, so a key
        // timed inside a loop, such as the segment test in FillColumn, reports the sum over all
        // calls.
        if (!timer.ContainsKey(key))
            timer.Add(key, new Stopwatch());
        timer[key].Start();
    }

    /// <summary>
    /// Stops the time
    /// </summary>
    /// <param name="key">The key.</param>
    private void StopTime(string key) => timer[key].Stop();

    /// <summary>
    /// Determines whether a point keeps clear of the platform edges.
    /// </summary>
    private bool IsInsidePlatform(ref Vector33 point)
    {
        // With the option off, every point counts as inside.
        if (!pillarSettings.PreventGenerationOutsidePlatform)
            return true;

        // Each edge is pulled in by ColumnThickness. With platformMaxX 100 and a thickness of 2, X
        // 98 passes and X 98.5 fails.
        if (point.X > platformMaxX - pillarSettings.ColumnThickness)
            return false;
        if (point.X < platformMinX + pillarSettings.ColumnThickness)
            return false;
        if (point.Y > platformMaxY - pillarSettings.ColumnThickness)
            return false;
        if (point.Y < platformMinY + pillarSettings.ColumnThickness)
            return false;
        return true;
    }

    /// <summary>
    /// Determines whether a node starts a column without any support below.
    /// </summary>
    private bool IsUnsupportedNode(int x, int y, int z)
    {
        // A node is unsupported when nothing stands under it in its own column and no brace
        // reaches it from the layer below. HasDiagonalSupport treats layer 0 as supported.
        if (HasNode(x, y, z) && !HasNode(x, y, z - 1))
            return !HasDiagonalSupport(x, y, z);
        return false;
    }

    /// <summary>
    /// Determines whether a node starts a column that rests on diagonals.
    /// </summary>
    private bool IsBracedFloatingNode(int x, int y, int z)
    {
        // The other kind of column start: nothing stands under the node in its column, but a brace
        // reaches it from below.
        if (HasNode(x, y, z) && !HasNode(x, y, z - 1))
            return HasDiagonalSupport(x, y, z);
        return false;
    }

    /// <summary>
    /// Adds diagonals below unsupported nodes.
    /// </summary>
    private void AddSupportDiagonals(int pass)
    {
        // Without MinimizeInternalSupports, unsupported nodes are left as they are.
        if (!pillarSettings.MinimizeInternalSupports)
            return;

        var from = Vector33.Zero;
        var to = Vector33.Zero;
        var radius = pillarSettings.ColumnThickness;
        // Border cells are skipped on all three axes, so every neighbour index below stays inside
        // the grid. Layers run bottom up, and a brace added under a node makes HasDiagonalSupport
        // true for it, so nodes higher up can lean on nodes handled earlier in the same pass.
        for (var z = 1; z < countZ - 1; z++)
        {
            for (var x = 1; x < countX - 1; x++)
            {
                for (var y = 1; y < countY - 1; y++)
                {
                    if (GetColumnTops()[x][y] < 0)
                        continue;

                    var flags = GetCells()[x][y][z];
                    if (!IsUnsupportedNode(x, y, z))
                        continue;

                    // A plain column top is left alone unless a tip hangs from it; SmoothHeight
                    // and TrimColumnTops handle the rest.
                    if ((flags & NodeFlags.ColumnTop) == NodeFlags.ColumnTop && (flags & NodeFlags.TipAnchor) != NodeFlags.TipAnchor)
                        continue;

                    // All four neighbours one layer down are tried, so several braces may be
                    // added. A neighbour qualifies only if it is a node with a node under it in
                    // its own column, and the brace must clear the model by ColumnThickness.
                    GetWorldPoint(ref from, x, y, z);
                    GetWorldPoint(ref to, x - 1, y, z - 1);
                    if (HasNode(x - 1, y, z - 1) && !IsUnsupportedNode(x - 1, y, z - 1) && !IsBracedFloatingNode(x - 1, y, z - 1) &&
                        !grid.IntersectSegment(ref from, ref to, radius, null))
                        GetCells()[x - 1][y][z - 1] |= NodeFlags.DiagonalXUp;

                    GetWorldPoint(ref to, x, y - 1, z - 1);
                    if (HasNode(x, y - 1, z - 1) && !IsUnsupportedNode(x, y - 1, z - 1) && !IsBracedFloatingNode(x, y - 1, z - 1) &&
                        !grid.IntersectSegment(ref from, ref to, radius, null))
                        GetCells()[x][y - 1][z - 1] |= NodeFlags.DiagonalYUp;

                    // For the +X and +Y neighbours the brace is stored on this column's cell one
                    // layer down, as a down brace. Braces always live on the end cell with the
                    // smaller x or y.
                    GetWorldPoint(ref to, x + 1, y, z - 1);
                    if (HasNode(x + 1, y, z - 1) && !IsUnsupportedNode(x + 1, y, z - 1) && !IsBracedFloatingNode(x + 1, y, z - 1) &&
                        !grid.IntersectSegment(ref from, ref to, radius, null))
                        GetCells()[x][y][z - 1] |= NodeFlags.DiagonalXDown;

                    GetWorldPoint(ref to, x, y + 1, z - 1);
                    if (HasNode(x, y + 1, z - 1) && !IsUnsupportedNode(x, y + 1, z - 1) && !IsBracedFloatingNode(x, y + 1, z - 1) &&
                        !grid.IntersectSegment(ref from, ref to, radius, null))
                        GetCells()[x][y][z - 1] |= NodeFlags.DiagonalYDown;
                }
            }
        }
    }

    /// <summary>
    /// Removes beams according to the structure type.
    /// </summary>
    private void ReduceBeams()
    {
        // Counts the removals of the first pass for the log line at the end.
        var removed = 0;
        int startZ;
        // Full keeps every beam. Heavier stops after the first pass. Any other type runs both
        // passes.
        if (pillarSettings.StructureType == FLargeLatticeStructureType.Full)
            return;

        for (var x = 1; x < countX; x++)
        {
            for (var y = 1; y < countY; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                // Columns where x and y have the same parity start at layer 1 and the others at
                // layer 2, so removals are staggered between neighbouring columns. Both loops
                // start at 1 because cells at x-1 and y-1 are read.
                var evenX = (x & 1) == 0;
                var evenY = (y & 1) == 0;
                if (evenX & evenY || !evenY && !evenX)
                    startZ = 1;
                else
                    startZ = 2;

                for (var z = startZ; z < countZ - 1; z++)
                {
                    // Node z is removed when the node below (z-1) continues up, has up braces
                    // toward x+1 and y+1, and receives down braces from x-1 and y-1, and the node
                    // above (z+1) is tied down on all four sides in the same way. The node at z
                    // then only links those two nodes.
                    var below = GetCells()[x][y][z - 1];
                    if ((below & NodeFlags.DiagonalXUp) != NodeFlags.DiagonalXUp || (below & NodeFlags.DiagonalYUp) != NodeFlags.DiagonalYUp)
                        continue;

                    if ((GetCells()[x - 1][y][z - 1] & NodeFlags.DiagonalXDown) != NodeFlags.DiagonalXDown)
                        continue;

                    if ((GetCells()[x][y - 1][z - 1] & NodeFlags.DiagonalYDown) != NodeFlags.DiagonalYDown ||
                        (below & NodeFlags.ColumnUp) != NodeFlags.ColumnUp)
                        continue;

                    var current = GetCells()[x][y][z];
                    if ((current & NodeFlags.ColumnUp) == NodeFlags.ColumnUp &&
                        (current & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown &&
                        (current & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown &&
                        (GetCells()[x - 1][y][z] & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp &&
                        (GetCells()[x][y - 1][z] & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp &&
                        (current & NodeFlags.TipAnchor) != NodeFlags.TipAnchor)
                    {
                        // Clearing ColumnUp at z-1 and z drops both segments. z-1 becomes a column
                        // top, and z is marked Reduced for the second pass. A tip-anchored node at
                        // z is never removed.
                        GetCells()[x][y][z - 1] &= ~NodeFlags.ColumnUp;
                        GetCells()[x][y][z] &= ~NodeFlags.ColumnUp;
                        GetCells()[x][y][z - 1] |= NodeFlags.ColumnTop;
                        GetCells()[x][y][z] |= NodeFlags.Reduced;
                        removed++;
                        // Skips one extra layer, so the next layer checked is z+2. After a removal
                        // at z=3, layer 5 is checked next.
                        z++;
                    }
                }
            }
        }

        // Heavier keeps the result of the first pass.
        if (pillarSettings.StructureType == FLargeLatticeStructureType.Heavier)
            return;

        for (var x = 1; x < countX; x++)
        {
            for (var y = 1; y < countY; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                var evenX = (x & 1) == 0;
                var evenY = (y & 1) == 0;
                if (evenX & evenY || !evenY && !evenX)
                    startZ = 1;
                else
                    startZ = 2;

                // The second pass uses the same staggered start layers. It strips all eight braces
                // at node z when the nodes directly below and above it were both removed in the
                // first pass.
                for (var z = startZ; z < countZ - 1; z++)
                {
                    var current = GetCells()[x][y][z];
                    var below = GetCells()[x][y][z - 1];
                    var above = GetCells()[x][y][z + 1];
                    // The four tests on layer z cover the braces from z up to x+1 and y+1 and the
                    // braces coming down from x-1 and y-1 at z+1. The four tests on z-1 cover the
                    // braces from z down to x+1 and y+1 and the braces coming up from x-1 and y-1
                    // at z-1.
                    if ((below & NodeFlags.Reduced) == NodeFlags.Reduced &&
                        (above & NodeFlags.Reduced) == NodeFlags.Reduced &&
                        (current & NodeFlags.Reduced) != NodeFlags.Reduced &&
                        (current & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp &&
                        (current & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp &&
                        (GetCells()[x - 1][y][z] & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown &&
                        (GetCells()[x][y - 1][z] & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown &&
                        (GetCells()[x][y][z - 1] & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown &&
                        (GetCells()[x][y][z - 1] & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown &&
                        (GetCells()[x - 1][y][z - 1] & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp &&
                        (GetCells()[x][y - 1][z - 1] & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp &&
                        (current & NodeFlags.TipAnchor) != NodeFlags.TipAnchor)
                    {
                        GetCells()[x][y][z] &= ~NodeFlags.DiagonalXUp;
                        GetCells()[x - 1][y][z] &= ~NodeFlags.DiagonalXDown;
                        GetCells()[x][y][z] &= ~NodeFlags.DiagonalYUp;
                        GetCells()[x][y - 1][z] &= ~NodeFlags.DiagonalYDown;
                        GetCells()[x][y][z - 1] &= ~NodeFlags.DiagonalXDown;
                        GetCells()[x][y][z - 1] &= ~NodeFlags.DiagonalYDown;
                        GetCells()[x - 1][y][z - 1] &= ~NodeFlags.DiagonalXUp;
                        GetCells()[x][y - 1][z - 1] &= ~NodeFlags.DiagonalYUp;
                        GetCells()[x][y][z] |= NodeFlags.Reduced;
                        // The node is marked Reduced, and its ColumnTop is cleared along with the
                        // braces.
                        GetCells()[x][y][z] &= ~NodeFlags.ColumnTop;
                        // Together with the loop step this moves four layers on before the next
                        // check.
                        z += 3;
                    }
                }
            }
        }

        // Logs only the first-pass count. A Heavier build returns above and never reaches this
        // line.
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032605752) + removed.ToString());
    }

    /// <summary>
    /// Lowers column tops that have no diagonal connection.
    /// </summary>
    private void SmoothHeight()
    {
        for (var x = 0; x < countX; x++)
        {
            for (var y = 0; y < countY; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                // Layers run top down. When a top is lowered onto z-1, the next iteration examines
                // that new top and may lower it again, until a brace holds it or it reaches layer
                // 0.
                for (var z = countZ - 1; z >= 1; z--)
                {
                    if (!IsColumnTop(x, y, z))
                        continue;

                    // Tip-anchored tops are never lowered and never get extra upward braces.
                    var anchored = (GetCells()[x][y][z] & NodeFlags.TipAnchor) == NodeFlags.TipAnchor;
                    var lowered = false;
                    // A top with no diagonal link at all first tries a brace down in x and one
                    // down in y. Both calls run, so the top may gain two braces.
                    if (!HasDiagonalSupport(x, y, z) && !HasUpwardDiagonal(x, y, z))
                    {
                        var addedX = TryAddXDiagonalBelow(x, y, z);
                        var addedY = TryAddYDiagonalBelow(x, y, z);
                        if (!addedX && !addedY)
                        {
                            if (!anchored)
                            {
                                // The whole cell is reset, which clears any brace flags stored on
                                // it, and the node below becomes the top.
                                GetCells()[x][y][z] = NodeFlags.None;
                                GetCells()[x][y][z - 1] |= NodeFlags.ColumnTop;
                                GetCells()[x][y][z - 1] &= ~NodeFlags.ColumnUp;
                                lowered = true;
                            }
                        }
                    }

                    // Tops that keep their place also try an upward brace in x and in y toward the
                    // next layer; both are attempted.
                    if (!anchored && !lowered)
                    {
                        TryAddXDiagonalAbove(x, y, z);
                        TryAddYDiagonalAbove(x, y, z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes column tops that have no upward diagonal.
    /// </summary>
    private void TrimColumnTops()
    {
        // Works layer by layer from the top. A top removed at z leaves a new top at z-1, which is
        // checked when the loop reaches the next layer down.
        for (var z = countZ - 1; z >= 1; z--)
        {
            for (var x = 0; x < countX; x++)
            {
                for (var y = 0; y < countY; y++)
                {
                    // A top that is not tip-anchored and has no brace going up is dropped. The
                    // braces reaching it from below are cleared with it, and the node under it
                    // becomes the top.
                    if (GetColumnTops()[x][y] >= 0 && IsColumnTop(x, y, z) &&
                        (GetCells()[x][y][z] & NodeFlags.TipAnchor) != NodeFlags.TipAnchor && !HasUpwardDiagonal(x, y, z))
                    {
                        RemoveXDiagonalsBelow(x, y, z);
                        RemoveYDiagonalsBelow(x, y, z);
                        GetCells()[x][y][z] = NodeFlags.None;
                        GetCells()[x][y][z - 1] |= NodeFlags.ColumnTop;
                        GetCells()[x][y][z - 1] &= ~NodeFlags.ColumnUp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cleans the foot layer.
    /// </summary>
    private void CleanFootLevel(float bottom)
    {
        for (var x = 0; x < countX; x++)
        {
            for (var y = 0; y < countY; y++)
            {
                // A foot cell with no node and no brace linking it to layer 1 is reset, which
                // drops any brace flags stored on it.
                if (!HasNode(x, y, 0) && !HasUpwardDiagonal(x, y, 0))
                    GetCells()[x][y][0] = NodeFlags.None;

                // A foot that is only a top, with no brace up and no tip, loses its ColumnTop, so
                // no node remains there.
                if ((GetCells()[x][y][0] & NodeFlags.ColumnTop) == NodeFlags.ColumnTop && !HasUpwardDiagonal(x, y, 0) &&
                    (GetCells()[x][y][0] & NodeFlags.TipAnchor) != NodeFlags.TipAnchor)
                    GetCells()[x][y][0] &= ~NodeFlags.ColumnTop;
            }
        }
    }

    /// <summary>
    /// Removes the x diagonals that end in a node.
    /// </summary>
    private void RemoveXDiagonalsBelow(int x, int y, int z)
    {
        // Layer 0 has nothing below it.
        if (z == 0)
            return;

        // Clears the two x braces that meet this node from the layer below: the one rising from
        // (x-1, z-1), and the one stored on (x, z-1) that runs from this node down to (x+1, z-1).
        if (x > 0 && (GetCells()[x - 1][y][z - 1] & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp)
            GetCells()[x - 1][y][z - 1] &= ~NodeFlags.DiagonalXUp;

        if ((GetCells()[x][y][z - 1] & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown)
            GetCells()[x][y][z - 1] &= ~NodeFlags.DiagonalXDown;
    }

    /// <summary>
    /// Removes the y diagonals that end in a node.
    /// </summary>
    private void RemoveYDiagonalsBelow(int x, int y, int z)
    {
        // Y counterpart of RemoveXDiagonalsBelow.
        if (z == 0)
            return;

        if (y > 0 && (GetCells()[x][y - 1][z - 1] & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp)
            GetCells()[x][y - 1][z - 1] &= ~NodeFlags.DiagonalYUp;

        if ((GetCells()[x][y][z - 1] & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown)
            GetCells()[x][y][z - 1] &= ~NodeFlags.DiagonalYDown;
    }

    /// <summary>
    /// Tries to support a node by a y diagonal from below.
    /// </summary>
    private bool TryAddYDiagonalBelow(int x, int y, int z)
    {
        // Layer 0 has no layer below to brace from.
        if (z == 0)
            return false;

        // First choice is a brace from this node down to (x, y+1, z-1), stored as DiagonalYDown on
        // the cell below. This column needs a node at z-1 and the target must be a node. The cell
        // below must not already hold DiagonalYUp, the brace that would cross this one in the same
        // panel.
        if (y < countY - 1 && HasNode(x, y, z - 1) && HasNode(x, y + 1, z - 1) &&
            (GetCells()[x][y][z - 1] & NodeFlags.DiagonalYUp) != NodeFlags.DiagonalYUp &&
            !IsSegmentBlocked(x, y, z, x, y + 1, z - 1, pillarSettings.ColumnThickness))
        {
            GetCells()[x][y][z - 1] |= NodeFlags.DiagonalYDown;
            return true;
        }

        // Otherwise, a brace up from (x, y-1, z-1) to this node. It is refused if that cell
        // already holds the crossing DiagonalYDown.
        if (y > 0 && HasNode(x, y, z - 1) && HasNode(x, y - 1, z - 1) &&
            (GetCells()[x][y - 1][z - 1] & NodeFlags.DiagonalYDown) != NodeFlags.DiagonalYDown &&
            !IsSegmentBlocked(x, y, z, x, y - 1, z - 1, pillarSettings.ColumnThickness))
        {
            GetCells()[x][y - 1][z - 1] |= NodeFlags.DiagonalYUp;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tries to support a node by an x diagonal from below.
    /// </summary>
    private bool TryAddXDiagonalBelow(int x, int y, int z)
    {
        if (z == 0)
            return false;

        // Same choice along x, +X first and then -X. The first option that passes wins, and the
        // other is not tried.
        if (x < countX - 1 && HasNode(x, y, z - 1) && HasNode(x + 1, y, z - 1) &&
            (GetCells()[x][y][z - 1] & NodeFlags.DiagonalXUp) != NodeFlags.DiagonalXUp &&
            !IsSegmentBlocked(x, y, z, x + 1, y, z - 1, pillarSettings.ColumnThickness))
        {
            GetCells()[x][y][z - 1] |= NodeFlags.DiagonalXDown;
            return true;
        }

        if (x > 0 && HasNode(x, y, z - 1) && HasNode(x - 1, y, z - 1) &&
            (GetCells()[x - 1][y][z - 1] & NodeFlags.DiagonalXDown) != NodeFlags.DiagonalXDown &&
            !IsSegmentBlocked(x, y, z, x - 1, y, z - 1, pillarSettings.ColumnThickness))
        {
            GetCells()[x - 1][y][z - 1] |= NodeFlags.DiagonalXUp;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tries to connect a node by an x diagonal to a node above.
    /// </summary>
    private bool TryAddXDiagonalAbove(int x, int y, int z)
    {
        // The top layer has nothing above it.
        if (z == countZ - 1)
            return false;

        // Toward +X, only the target node at (x+1, z+1) is checked. The crossing brace that blocks
        // it is DiagonalXDown on this same cell.
        if (x < countX - 1 && HasNode(x + 1, y, z + 1) &&
            (GetCells()[x][y][z] & NodeFlags.DiagonalXDown) != NodeFlags.DiagonalXDown &&
            !IsSegmentBlocked(x, y, z, x + 1, y, z + 1, pillarSettings.ColumnThickness))
        {
            GetCells()[x][y][z] |= NodeFlags.DiagonalXUp;
            return true;
        }

        // Toward -X, the brace is stored on (x-1, z) as a down brace from (x-1, z+1) to this node,
        // so that column needs nodes at both z and z+1.
        if (x > 0 && HasNode(x - 1, y, z) && HasNode(x - 1, y, z + 1) &&
            (GetCells()[x - 1][y][z] & NodeFlags.DiagonalXUp) != NodeFlags.DiagonalXUp &&
            !IsSegmentBlocked(x, y, z, x - 1, y, z + 1, pillarSettings.ColumnThickness))
        {
            GetCells()[x - 1][y][z] |= NodeFlags.DiagonalXDown;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tries to connect a node by a y diagonal to a node above.
    /// </summary>
    private bool TryAddYDiagonalAbove(int x, int y, int z)
    {
        if (z == countZ - 1)
            return false;

        // Y counterpart of TryAddXDiagonalAbove, trying +Y first.
        if (y < countY - 1 && HasNode(x, y + 1, z + 1) &&
            (GetCells()[x][y][z] & NodeFlags.DiagonalYDown) != NodeFlags.DiagonalYDown &&
            !IsSegmentBlocked(x, y, z, x, y + 1, z + 1, pillarSettings.ColumnThickness))
        {
            GetCells()[x][y][z] |= NodeFlags.DiagonalYUp;
            return true;
        }

        if (y > 0 && HasNode(x, y - 1, z) && HasNode(x, y - 1, z + 1) &&
            (GetCells()[x][y - 1][z] & NodeFlags.DiagonalYUp) != NodeFlags.DiagonalYUp &&
            !IsSegmentBlocked(x, y, z, x, y - 1, z + 1, pillarSettings.ColumnThickness))
        {
            GetCells()[x][y - 1][z] |= NodeFlags.DiagonalYDown;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Determines whether a diagonal from below ends in the node.
    /// </summary>
    private bool HasDiagonalSupport(int x, int y, int z)
    {
        // Layer 0 stands on the platform, so it always counts as supported.
        if (z == 0)
            return true;

        // Checks the four braces that join this node to layer z-1: down to y+1 (stored here one
        // layer down), up from y-1, and the two x counterparts.
        var fromY = (GetCells()[x][y][z - 1] & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown;
        if (y > 0)
            fromY = fromY || (GetCells()[x][y - 1][z - 1] & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp;

        var fromX = (GetCells()[x][y][z - 1] & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown;
        if (x > 0)
            fromX = fromX || (GetCells()[x - 1][y][z - 1] & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp;

        return fromY | fromX;
    }

    /// <summary>
    /// Determines whether a diagonal leaves the node upwards.
    /// </summary>
    private bool HasUpwardDiagonal(int x, int y, int z)
    {
        // Checks the four braces that join this node to layer z+1: its own up braces, and the down
        // braces stored at x-1 and y-1 that start one layer up and end here.
        if ((GetCells()[x][y][z] & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp)
            return true;
        if ((GetCells()[x][y][z] & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp)
            return true;
        if (x > 0 && (GetCells()[x - 1][y][z] & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown)
            return true;
        if (y > 0 && (GetCells()[x][y - 1][z] & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown)
            return true;
        return false;
    }

    /// <summary>
    /// Determines whether the cell holds a node.
    /// </summary>
    private bool HasNode(int x, int y, int z)
    {
        // A node is a cell where a column segment starts or a column ends. Brace flags alone do
        // not make a node.
        if ((GetCells()[x][y][z] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp)
            return true;
        return (GetCells()[x][y][z] & NodeFlags.ColumnTop) == NodeFlags.ColumnTop;
    }

    /// <summary>
    /// Determines whether a column starts at the node.
    /// </summary>
    private bool IsColumnStart(int x, int y, int z)
    {
        // Layer 0 always counts as a start.
        if (z == 0)
            return true;

        // Above layer 0, a node starts a run when the cell below does not continue up into it.
        if (HasNode(x, y, z))
            return (GetCells()[x][y][z - 1] & NodeFlags.ColumnUp) != NodeFlags.ColumnUp;
        return false;
    }

    /// <summary>
    /// Determines whether the cell holds any geometry.
    /// </summary>
    private bool IsOccupied(int x, int y, int z)
    {
        // True for ColumnUp, ColumnTop, DiagonalXDown or DiagonalYDown. Up braces are drawn only
        // from node cells, later in the mesh loop, so they are not tested here.
        var flags = GetCells()[x][y][z];
        if ((flags & NodeFlags.ColumnUp) != NodeFlags.ColumnUp)
        {
            if ((flags & NodeFlags.ColumnTop) != NodeFlags.ColumnTop && (flags & NodeFlags.DiagonalXDown) != NodeFlags.DiagonalXDown)
                return (flags & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown;
        }
        return true;
    }

    /// <summary>
    /// Determines whether the cell is a column top.
    /// </summary>
    private bool IsColumnTop(int x, int y, int z) => (GetCells()[x][y][z] & NodeFlags.ColumnTop) == NodeFlags.ColumnTop;

    /// <summary>
    /// Adds neighbour columns beside columns that stand alone.
    /// </summary>
    private void ExtendIsolatedColumns()
    {
        // New neighbour columns start two layers above the highest node that stands alone, clamped
        // to countZ.
        var extension = 2;
        var seedsX = new List<TriangleIndices>();
        for (var x = 0; x < countX; x++)
        {
            for (var y = 0; y < countY; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                var top = -1;
                // Scans down from the top for the first node with no node beside it in x at the
                // same layer. Edge columns look only inward, and the scan stops at the first such
                // node.
                for (var z = countZ - 1; z >= 1; z--)
                {
                    if (!HasNode(x, y, z))
                        continue;

                    bool hasNeighbour;
                    if (x == 0)
                        hasNeighbour = HasNode(x + 1, y, z);
                    else if (x == countX - 1)
                        hasNeighbour = HasNode(x - 1, y, z);
                    else
                        hasNeighbour = HasNode(x - 1, y, z) || HasNode(x + 1, y, z);

                    if (!hasNeighbour && z > top)
                    {
                        top = z;
                        break;
                    }
                }

                // Seeds are collected before any column is filled, so a column added for one seed
                // does not change which columns count as alone in this pass.
                if (top > -1)
                {
                    top = Math.Min(countZ, top + extension);
                    seedsX.Add(new TriangleIndices(x, y, top));
                }
            }
        }

        foreach (var seed in seedsX)
        {
            var x = seed.X;
            var y = seed.Y;
            var z = seed.Z;
            // Columns right of the middle try x+1 first and columns left of it try x-1 first, so
            // the new column goes outward. The other side is tried only when the first call
            // inserts nothing, including when the target already has a column. For countX 32, x 20
            // tries 21 first and x 10 tries 9 first.
            if (x > countX / 2 && x < countX - 1)
            {
                if (FillColumn(x + 1, y, z, 0.001f, pillarSettings.ColumnThickness, false) == 0 && x > 0)
                    FillColumn(x - 1, y, z, 0.001f, pillarSettings.ColumnThickness, false);
            }
            else if (x > 0 && FillColumn(x - 1, y, z, 0.001f, pillarSettings.ColumnThickness, false) == 0 && x < countX - 1)
            {
                FillColumn(x + 1, y, z, 0.001f, pillarSettings.ColumnThickness, false);
            }
        }

        // The y pass runs after the x fills, so the columns just added count as neighbours here.
        var seedsY = new List<TriangleIndices>();
        for (var x = 0; x < countX; x++)
        {
            for (var y = 0; y < countY; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                var top = -1;
                for (var z = countZ - 1; z >= 1; z--)
                {
                    if (!HasNode(x, y, z))
                        continue;

                    bool hasNeighbour;
                    if (y == 0)
                        hasNeighbour = HasNode(x, y + 1, z);
                    else if (y == countY - 1)
                        hasNeighbour = HasNode(x, y - 1, z);
                    else
                        hasNeighbour = HasNode(x, y - 1, z) || HasNode(x, y + 1, z);

                    if (!hasNeighbour && z > top)
                    {
                        top = z;
                        break;
                    }
                }

                if (top > -1)
                {
                    top = Math.Min(countZ, top + extension);
                    seedsY.Add(new TriangleIndices(x, y, top));
                }
            }
        }

        foreach (var seed in seedsY)
        {
            var x = seed.X;
            var y = seed.Y;
            var z = seed.Z;
            // Same outward choice along y.
            if (y > countY / 2 && y < countY - 1)
            {
                if (FillColumn(x, y + 1, z, 0.001f, pillarSettings.ColumnThickness, false) == 0 && y > 0)
                    FillColumn(x, y - 1, z, 0.001f, pillarSettings.ColumnThickness, false);
            }
            else if (y > 0 && FillColumn(x, y - 1, z, 0.001f, pillarSettings.ColumnThickness, false) == 0 && y < countY - 1)
            {
                FillColumn(x, y + 1, z, 0.001f, pillarSettings.ColumnThickness, false);
            }
        }
    }

    /// <summary>
    /// Adds columns beside tall unsupported columns.
    /// </summary>
    private void FillTallGaps(float mergeDistance, float radius)
    {
        // Highest column top in the grid, as a layer index.
        var highest = -1;
        foreach (var row in GetColumnTops())
        {
            foreach (var top in row)
                highest = Math.Max(highest, top);
        }

        // MaxVerticalUnsupportedHeight is compared with and subtracted from layer indices, so it
        // counts layers. If no column is that tall, there is nothing to do.
        if (pillarSettings.MaxVerticalUnsupportedHeight > highest)
            return;

        // Integer division: with a highest top of 25 and a limit of 10 there are 2 steps, and a
        // column topped at layer 25 is probed at layers 15 and 5.
        var steps = highest / pillarSettings.MaxVerticalUnsupportedHeight;
        var probe = Vector33.Zero;
        for (var step = 1; step <= steps; step++)
        {
            for (var x = 1; x < countX - 1; x++)
            {
                for (var y = 1; y < countY - 1; y++)
                {
                    if (GetColumnTops()[x][y] < 0)
                        continue;

                    var z = GetColumnTops()[x][y] - step * pillarSettings.MaxVerticalUnsupportedHeight;
                    // Probes below layer 2 are skipped.
                    if (z < 2)
                        continue;

                    var left = GetColumnTops()[x - 1][y];
                    var right = GetColumnTops()[x + 1][y];
                    var front = GetColumnTops()[x][y + 1];
                    var back = GetColumnTops()[x][y - 1];
                    // A column counts as covered along x only when both x neighbours reach layer
                    // z, and along y only when both y neighbours do. Otherwise a column is added
                    // on the + side, or on the - side if that adds nothing.
                    var coveredX = left >= z && !(right < z);
                    var coveredY = front >= z && !(back < z);
                    var extend = false;
                    if (!coveredX)
                    {
                        var added = 0;
                        GetWorldPoint(ref probe, x + 1, y, z);
                        // The neighbour's grid point at layer z must keep ColumnThickness clear of
                        // the platform edges; a side that fails this is not filled.
                        if (IsInsidePlatform(ref probe))
                            added = FillColumn(x + 1, y, z, mergeDistance, radius, extend);
                        if (added == 0)
                        {
                            GetWorldPoint(ref probe, x - 1, y, z);
                            if (IsInsidePlatform(ref probe))
                                FillColumn(x - 1, y, z, mergeDistance, radius, extend);
                        }
                    }

                    if (!coveredY)
                    {
                        var added = 0;
                        GetWorldPoint(ref probe, x, y + 1, z);
                        if (IsInsidePlatform(ref probe))
                            added = FillColumn(x, y + 1, z, mergeDistance, radius, extend);
                        if (added == 0)
                        {
                            GetWorldPoint(ref probe, x, y - 1, z);
                            if (IsInsidePlatform(ref probe))
                                FillColumn(x, y - 1, z, mergeDistance, radius, extend);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills a column down from a layer to the model or the platform.
    /// </summary>
    /// <returns>The number of column spans inserted.</returns>
    private int FillColumn(int x, int y, int z, float mergeDistance, float radius, bool extend)
    {
        // A column is filled at most once. Later calls return 0 and leave its top where the first
        // call put it.
        if (GetColumnTops()[x][y] >= 0)
            return 0;

        var hits = new List<Vector4>();
        var unique = new List<Vector4>();
        var spans = new List<Span2>();
        // The ray runs from the grid point at layer z straight down to Z 0 and is tested with the
        // column radius. Hits come back as Vector4 values, with the position in XYZ and a W that
        // the code below uses for ordering and sign.
        var start = GetMinCoord() + new Vector33(x * cellSize, y * cellSize, z * layerHeight);
        var end = new Vector33(start.GetXy(), 0f);
        StartTime(EncodedStringTable.LookupString(-2032606145));
        var hit = grid.IntersectSegment(ref start, ref end, radius, hits);
        StopTime(EncodedStringTable.LookupString(-2032606145));
        if (hit)
        {
            // A hit reported without any hit points adds nothing.
            if (hits.Count == 0)
                return 0;

            // Hits are sorted by the size of W. A hit within mergeDistance in Z of one already
            // kept is dropped, so a surface reported twice counts once.
            hits = hits.OrderBy(h => Math.Abs(h.W)).ToList();
            foreach (var candidate in hits)
            {
                var duplicate = false;
                foreach (var kept in unique)
                {
                    if (Math.Abs(kept.Z - candidate.Z) < mergeDistance)
                    {
                        duplicate = true;
                        break;
                    }
                }
                if (!duplicate)
                    unique.Add(candidate);
            }

            // When the first hit has a negative W, the first span starts at that hit, and the hit
            // is not used as a span end.
            if (unique[0].W < 0f)
            {
                start = unique[0].Xyz();
                unique.RemoveAt(0);
            }

            // The remaining hits alternate between ending a span and starting the next. A start at
            // Z 50 with hits at 30 and 20 gives one span from 50 to 30 and another from 20 down to
            // the platform.
            var open = true;
            for (var i = 0; i < unique.Count; i++)
            {
                if (open)
                {
                    spans.Add(new Span2(start, unique[i].Xyz()));
                    open = false;
                }
                else
                {
                    start = unique[i].Xyz();
                    open = true;
                }
            }

            // After an even number of remaining hits the last span is still open, and it runs down
            // to Z 0.
            if (open)
                spans.Add(new Span2(start, new Vector33(start.GetXy(), 0f)));
        }
        else
        {
            // With no hit, one span runs from the start to the platform.
            spans.Add(new Span2(start, new Vector33(start.GetXy(), 0f)));
        }

        StartTime(EncodedStringTable.LookupString(-2032606204));
        // Returns how many spans became column runs.
        var count = InsertColumnSpans(spans, x, y, grid);
        StopTime(EncodedStringTable.LookupString(-2032606204));
        return count;
    }

    /// <summary>
    /// Marks the column cells of the spans.
    /// </summary>
    private int InsertColumnSpans(List<Span2> spans, int x, int y, VoxelSdfGrid sdf)
    {
        var inserted = 0;
        var highest = -1;
        var start = Vector33.Zero;
        var end = Vector33.Zero;
        foreach (var span in spans)
        {
            start = span.Start;
            end = span.End;
            // The top node sits one layer below the layer that holds the span start, clamped to 0.
            var upperIndex = ToIndexZ(ref start) - 1;
            if (upperIndex < 0)
                upperIndex = 0;

            var lowerIndex = ToIndexZ(ref end);
            // A span ending on the model rather than the platform starts one layer above its end
            // layer, and one more if that layer is closer to the end point than 4 TipBeamDiameter
            // plus DiameterTop. With FootHeight 1, layerHeight 3 and an end at Z 10, index 3
            // becomes 4 at Z 13; a gap of 3 is below a limit of 3.2, so it becomes 5.
            if (lowerIndex > 0)
            {
                lowerIndex++;
                if (GetWorldPoint(x, y, lowerIndex).Z - end.Z < 4f * pillarSettings.TipBeamDiameter + pillarSettings.DiameterTop)
                    lowerIndex++;
            }

            // columnTops takes the highest upper index over all spans, including spans too short
            // to insert.
            highest = Math.Max(highest, upperIndex);
            // A span that reaches the platform from layer 0 or 1 only marks a foot top. It is not
            // counted as inserted, so FillColumn returns 0 for it.
            if (lowerIndex == 0 && upperIndex == 0)
            {
                GetCells()[x][y][0] |= NodeFlags.ColumnTop;
            }
            else if (lowerIndex < upperIndex)
            {
                // Sets ColumnUp on each layer from lower to upper-1 and ColumnTop on upper. A span
                // whose raised bottom is not below its top adds nothing.
                for (var z = lowerIndex; z < upperIndex; z++)
                    GetCells()[x][y][z] |= NodeFlags.ColumnUp;
                GetCells()[x][y][upperIndex] |= NodeFlags.ColumnTop;

                // A run standing on the model gets a lower support at its foot. The support point
                // is found by casting straight down from the span start to Z 0 and taking the hit
                // with the smallest |W|.
                if (lowerIndex > 0)
                {
                    var hits = new List<Vector4>();
                    var below = new Vector33(end.GetXy(), 0f);
                    sdf.IntersectSegment(ref start, ref below, 0f, hits);
                    hits = hits.OrderBy(h => Math.Abs(h.W)).ToList();
                    if (hits.Count > 0)
                    {
                        var contact = hits[0].Xyz();
                        // The value returned by NearestSurfacePoint is stored as the support's
                        // Normal.
                        var normal = sdf.NearestSurfacePoint(ref contact);
                        lowerSupports.Add(new SupportRecord(x, y, lowerIndex, hits[0].Xyz(), normal));
                    }
                    else
                    {
                        // When nothing is hit straight down, each direction shifts the ray end
                        // sideways by one or two ColumnThickness per axis in one of eight compass
                        // directions, and two thicknesses lower. The first direction that hits is
                        // used.
                        foreach (var direction in projectionDirection)
                        {
                            hits.Clear();
                            var from = start;
                            var to = end + new Vector33(direction.X * pillarSettings.ColumnThickness,
                                direction.Y * pillarSettings.ColumnThickness, -2f * pillarSettings.ColumnThickness);
                            if (sdf.IntersectSegment(ref from, ref to, 0f, hits) && hits.Count > 0)
                            {
                                hits = hits.OrderBy(h => Math.Abs(h.W)).ToList();
                                var contact = hits[0].Xyz();
                                var normal = sdf.NearestSurfacePoint(ref contact);
                                // Normals with Z below 0.5 get Z set to 1 before normalizing,
                                // which tilts them upward: (1, 0, 0.2) becomes about (0.71, 0,
                                // 0.71).
                                if (normal.Z < 0.5f)
                                {
                                    normal.Z = 1f;
                                    normal.Normalize();
                                }
                                lowerSupports.Add(new SupportRecord(x, y, lowerIndex, contact, normal));
                                break;
                            }
                        }
                    }
                }

                inserted++;
            }
        }

        // Every span list reaching here has at least one span, so the top is set to 0 or more. A
        // column that FillColumn has visited is never filled again.
        GetColumnTops()[x][y] = highest;
        return inserted;
    }

    /// <summary>
    /// Adds the diagonal braces between neighbour columns.
    /// </summary>
    private void AddDiagonals(bool usePattern, int patternX, int patternY)
    {
        var from = Vector33.Zero;
        var to = Vector33.Zero;
        // Phases start at 1, so the thinning pass removes nothing unless usePattern sets a phase
        // to 0.
        var phaseX = 1;
        var phaseY = 1;
        var radius = pillarSettings.ColumnThickness;
        for (var x = 0; x < countX; x++)
        {
            for (var y = 0; y < countY; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                // Braces in each vertical panel alternate with layer parity: an up brace where x
                // and z have equal parity, a down brace otherwise. For x 0 that gives (0,0) up to
                // (1,1), then (0,2) down to (1,1), then (0,2) up to (1,3), a zigzag meeting at
                // shared nodes. The next panel is offset by one layer.
                var evenX = (x & 1) == 0;
                var evenY = (y & 1) == 0;
                for (var z = 0; z < countZ; z++)
                {
                    var evenZ = (z & 1) == 0;
                    if (evenX & evenZ || !evenX && !evenZ)
                    {
                        // The far end counts as a node if it is a top at z+1 or if its column
                        // continues up from z.
                        if (x + 1 < countX && z + 1 < countZ &&
                            ((GetCells()[x][y][z] & NodeFlags.ColumnTop) == NodeFlags.ColumnTop || (GetCells()[x][y][z] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp) &&
                            ((GetCells()[x + 1][y][z + 1] & NodeFlags.ColumnTop) == NodeFlags.ColumnTop || (GetCells()[x + 1][y][z] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp))
                        {
                            GetWorldPoint(ref from, x, y, z);
                            GetWorldPoint(ref to, x + 1, y, z + 1);
                            // Each brace must clear the model by ColumnThickness along its whole
                            // segment.
                            if (!grid.IntersectSegment(ref from, ref to, radius, null))
                                GetCells()[x][y][z] |= NodeFlags.DiagonalXUp;
                        }
                    }

                    if (!evenX & evenZ || evenX && !evenZ)
                    {
                        // A down brace needs this column to continue up from z, so that a node
                        // exists at z+1, and it needs a node at (x+1, z).
                        if (x + 1 < countX && (GetCells()[x][y][z] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp &&
                            ((GetCells()[x + 1][y][z] & NodeFlags.ColumnTop) == NodeFlags.ColumnTop || (GetCells()[x + 1][y][z] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp))
                        {
                            GetWorldPoint(ref from, x, y, z + 1);
                            GetWorldPoint(ref to, x + 1, y, z);
                            if (!grid.IntersectSegment(ref from, ref to, radius, null))
                                GetCells()[x][y][z] |= NodeFlags.DiagonalXDown;
                        }
                    }

                    // The y panels follow the same parity rule, with y in place of x.
                    if (evenY & evenZ || !evenY && !evenZ)
                    {
                        if (y + 1 < countY && z + 1 < countZ &&
                            ((GetCells()[x][y][z] & NodeFlags.ColumnTop) == NodeFlags.ColumnTop || (GetCells()[x][y][z] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp) &&
                            ((GetCells()[x][y + 1][z + 1] & NodeFlags.ColumnTop) == NodeFlags.ColumnTop || (GetCells()[x][y + 1][z] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp))
                        {
                            GetWorldPoint(ref from, x, y, z);
                            GetWorldPoint(ref to, x, y + 1, z + 1);
                            if (!grid.IntersectSegment(ref from, ref to, radius, null))
                                GetCells()[x][y][z] |= NodeFlags.DiagonalYUp;
                        }
                    }

                    if (!evenY & evenZ || evenY && !evenZ)
                    {
                        if (y + 1 < countY && (GetCells()[x][y][z] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp &&
                            ((GetCells()[x][y + 1][z] & NodeFlags.ColumnTop) == NodeFlags.ColumnTop || (GetCells()[x][y + 1][z] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp))
                        {
                            GetWorldPoint(ref from, x, y, z + 1);
                            GetWorldPoint(ref to, x, y + 1, z);
                            if (!grid.IntersectSegment(ref from, ref to, radius, null))
                                GetCells()[x][y][z] |= NodeFlags.DiagonalYDown;
                        }
                    }
                }
            }
        }

        // Thinning pass: in columns where x is a multiple of patternX (or y of patternY), a brace
        // is removed when the columns on both sides carry the opposite brace in the same layer.
        for (var x = 0; x < countX; x++)
        {
            for (var y = 0; y < countY; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                var evenX = (x & 1) == 0;
                var evenY = (y & 1) == 0;
                for (var z = 0; z < countZ; z++)
                {
                    var evenZ = (z & 1) == 0;
                    // phaseX and phaseY stay 1 unless usePattern is set and the matching pattern
                    // size is positive.
                    if (usePattern)
                    {
                        if (patternX > 0)
                            phaseX = x % patternX;
                        if (patternY > 0)
                            phaseY = y % patternY;
                    }

                    if (evenX & evenZ || !evenX && !evenZ)
                    {
                        if (x + 1 < countX && z + 1 < countZ && phaseX == 0 &&
                            (GetCells()[x][y][z] & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp &&
                            (GetCells()[x - 1][y][z] & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown &&
                            (GetCells()[x + 1][y][z] & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown)
                            GetCells()[x][y][z] &= ~NodeFlags.DiagonalXUp;
                    }

                    if (!evenX & evenZ || evenX && !evenZ)
                    {
                        if (x + 1 < countX && phaseX == 0 &&
                            (GetCells()[x][y][z] & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown &&
                            (GetCells()[x - 1][y][z] & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp &&
                            (GetCells()[x + 1][y][z] & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp)
                            GetCells()[x][y][z] &= ~NodeFlags.DiagonalXDown;
                    }

                    if (evenY & evenZ || !evenY && !evenZ)
                    {
                        if (y + 1 < countY && z + 1 < countZ && phaseY == 0 &&
                            (GetCells()[x][y][z] & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp &&
                            (GetCells()[x][y - 1][z] & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown &&
                            (GetCells()[x][y + 1][z] & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown)
                            GetCells()[x][y][z] &= ~NodeFlags.DiagonalYUp;
                    }

                    if (!evenY & evenZ || evenY && !evenZ)
                    {
                        if (y + 1 < countY && phaseY == 0 &&
                            (GetCells()[x][y][z] & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown &&
                            (GetCells()[x][y - 1][z] & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp &&
                            (GetCells()[x][y + 1][z] & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp)
                            GetCells()[x][y][z] &= ~NodeFlags.DiagonalYDown;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Determines whether the tip of a node cannot reach a cell.
    /// </summary>
    private bool IsTipBlocked(Node node, int x, int y, int z, ref Vector33 cellPoint, ref Vector33 direction, ref Vector33 tipEnd)
    {
        GetWorldPoint(ref cellPoint, x, y, z);
        // The node's TransformedReference serves as the surface normal. The tip leans down at
        // least the overhang angle and ends TopBeamLength away from the node.
        GetTipDirection(ref node.TransformedReference, out direction, false);
        GetTipEnd(ref node.Position, ref direction, out tipEnd);
        // The tip is blocked when the segment from its end to the cell, widened by
        // TipBeamDiameter, touches the model. All three ref outputs are filled in for the caller.
        return grid.IntersectSegment(ref tipEnd, ref cellPoint, pillarSettings.TipBeamDiameter, null);
    }

    /// <summary>
    /// Determines whether the segment between two cells hits the model.
    /// </summary>
    private bool IsSegmentBlocked(int x1, int y1, int z1, int x2, int y2, int z2, float radius)
    {
        // Writes into the shared scratch fields rather than into locals.
        GetWorldPoint(ref segmentStart, x1, y1, z1);
        GetWorldPoint(ref segmentEnd, x2, y2, z2);
        return grid.IntersectSegment(ref segmentStart, ref segmentEnd, radius, null);
    }

    /// <summary>
    /// Gets the tip direction limited by the overhang angle.
    /// </summary>
    private void GetTipDirection(ref Vector33 normal, out Vector33 direction, bool upward)
    {
        // Starts from the normal and changes only its Z before normalizing.
        direction = normal;
        Vector22 planar;
        if (upward)
        {
            // Upward mode raises Z to at least the horizontal length, so the result points at
            // least 45 degrees up: (1, 0, 0) becomes about (0.71, 0, 0.71).
            planar = normal.GetXy();
            var minZ = planar.Length();
            if (direction.Z < minZ)
                direction.Z = minZ;
        }
        else
        {
            planar = normal.GetXy();
            // Downward mode caps Z at minus the horizontal length times the overhang tangent. At
            // 30 degrees, (1, 0, 0) becomes (1, 0, -0.577), and after normalizing (0.87, 0, -0.5),
            // which is 30 degrees below horizontal. Normals already steeper than that keep their
            // Z.
            var maxZ = -planar.Length() * overhangTangent;
            if (direction.Z > maxZ)
                direction.Z = maxZ;
        }
        direction.Normalize();
    }

    /// <summary>
    /// Gets the contact point inside the surface.
    /// </summary>
    private void GetContactPoint(ref Vector33 point, ref Vector33 direction, out Vector33 contact)
    {
        // Steps back from the point by TipContactDepth against the given direction. Callers pass
        // either the stored normal or the limited tip direction.
        contact = point - direction * pillarSettings.TipContactDepth;
    }

    /// <summary>
    /// Gets the end point of the tip beam.
    /// </summary>
    private void GetTipEnd(ref Vector33 point, ref Vector33 direction, out Vector33 end)
    {
        // The tip end lies TopBeamLength from the point along the direction.
        var length = pillarSettings.TopBeamLength;
        end = point + length * direction;
    }

    /// <summary>
    /// Tries to attach a node to the nearest reachable lattice node.
    /// </summary>
    private bool TryAttachToLattice(Node node, int x, int y, int z, int from, int to)
    {
        // A negative layer cannot be attached to.
        if (z < 0)
            return false;

        var bestDistance = float.MaxValue;
        var found = false;
        var bestX = 0;
        var bestY = 0;
        var cellPoint = Vector33.Zero;
        var tipEnd = Vector33.Zero;
        var direction = Vector33.Zero;
        // With from 0 and to 2 the window covers columns x to x+1 and y to y+1, the four columns
        // Build filled around this node.
        for (var dx = from; dx < to; dx++)
        {
            for (var dy = from; dy < to; dy++)
            {
                var cx = x + dx;
                var cy = y + dy;
                if (!HasNode(cx, cy, z))
                    continue;

                // Only the horizontal squared distance is compared, because the caller sets the
                // layer.
                var distance = (GetWorldPoint(cx, cy, z).GetXy() - node.Position.GetXy()).LengthSquared();
                // Once a candidate has been found, cells farther away skip the segment test.
                if (found && distance > bestDistance)
                    continue;

                // The first clear cell in a dy run is taken and ends that run. The next dx run can
                // still replace it with a cell that is no farther away.
                if (!IsTipBlocked(node, cx, cy, z, ref cellPoint, ref direction, ref tipEnd))
                {
                    bestX = cx;
                    bestY = cy;
                    found = true;
                    bestDistance = distance;
                    break;
                }
            }
        }

        if (!found)
            return false;

        // The record keeps the node's position and reference normal. TipAnchor on the chosen cell
        // protects it from the later pruning passes.
        tipSupports.Add(new SupportRecord(bestX, bestY, z, node.Position, node.TransformedReference));
        GetCells()[bestX][bestY][z] |= NodeFlags.TipAnchor;
        return true;
    }

    /// <summary>
    /// Attaches the nodes to the lattice, to bridges or to single feet.
    /// </summary>
    private void AttachTips(List<Node> nodes)
    {
        foreach (var node in nodes)
        {
            // Nodes at platform level get nothing.
            if (node.Position.Z < 0.05f)
                continue;

            // Nodes below minimumLatticeHeight become single-foot seeds and never reach the
            // lattice.
            if (node.Position.Z < minimumLatticeHeight)
            {
                topSeeds.Add(new TopSeed(node.Position, node.TransformedReference));
                continue;
            }

            var position = node.Position;
            var x = ToIndexX(ref position);
            var y = ToIndexY(ref position);
            // Tries the layer below the node's own layer, then one layer lower, and finally falls
            // back to a bridge. A node that fails all three gets no record.
            var z = ToIndexZ(ref position) - 1;
            if (z < 0)
                z = 0;

            var attached = TryAttachToLattice(node, x, y, z, 0, 2);
            if (!attached && z > 0)
            {
                z--;
                attached = TryAttachToLattice(node, x, y, z, 0, 2);
            }

            if (!attached)
                TryAddBridge(node);
        }
    }

    /// <summary>
    /// Tries to support a node by a bridge to the surface below.
    /// </summary>
    private bool TryAddBridge(Node node)
    {
        GetTipDirection(ref node.TransformedReference, out var direction, false);
        GetTipEnd(ref node.Position, ref direction, out var tipEnd);
        // The test starts 0.1 out along the reference normal, so the ray does not begin on the
        // surface the node sits on.
        var start = node.Position + 0.1f * node.TransformedReference;
        // The tip beam must reach its end without touching the model.
        if (grid.IntersectSegment(ref start, ref tipEnd, 0f, null))
            return false;

        // From the tip end, a ray goes straight down. Its nearest hit by |W| is where the lower
        // half of the bridge lands; if nothing is hit, the node is not bridged.
        var below = new Vector33(tipEnd.GetXy(), 0f);
        var hits = new List<Vector4>();
        if (grid.IntersectSegment(ref tipEnd, ref below, 0f, hits))
        {
            if (hits.Count == 0)
                return false;

            hits = hits.OrderBy(h => Math.Abs(h.W)).ToList();
            var contact = hits[0].Xyz();
            var normal = grid.NearestSurfacePoint(ref contact);
            // The builders read FirstSource and SecondSource as the node and its normal,
            // ThirdSource and FourthSource as the lower contact and its normal, and FifthSource as
            // the joint at the tip end.
            var bridge = new ParameterBindings(node.Position, node.TransformedReference, hits[0].Xyz(), normal, tipEnd);
            bridgeSupports.Add(bridge);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Transforms the space.
    /// </summary>
    private void TransformSpace()
    {
    }

    /// <summary>
    /// Initializes the grid around the bounds.
    /// </summary>
    private void InitializeGrid(BoundingBox2 bounds)
    {
        // Adds a margin of 10.5 cells on each side in x and y. Z starts at FootHeight and gets no
        // margin at the top.
        var margin = 10.5f;
        cellSize = pillarSettings.LatticeSpacing;
        // Layers are taller than cells by ExtraVerticalStiffness.
        layerHeight = pillarSettings.LatticeSpacing + pillarSettings.ExtraVerticalStiffness;
        SetMinCoord(new Vector33(bounds.GetMin().X - margin * cellSize, bounds.GetMin().Y - margin * cellSize, pillarSettings.FootHeight));
        var max = bounds.GetMax() + new Vector33(margin * cellSize, margin * cellSize, 0f);
        // Counts include both ends: model X from 0 to 20 with spacing 2 gives a range of -21 to 41
        // and countX = 62 / 2 + 1 = 32.
        countX = (int)((max.X - GetMinCoord().X) / cellSize) + 1;
        countY = (int)((max.Y - GetMinCoord().Y) / cellSize) + 1;
        countZ = (int)((max.Z - GetMinCoord().Z) / layerHeight) + 1;
        SetCells(new NodeFlags[countX][][]);
        SetColumnTops(new int[countX][]);
        for (var x = 0; x < GetCells().Length; x++)
        {
            GetCells()[x] = new NodeFlags[countY][];
            GetColumnTops()[x] = new int[countY];
            // Every column starts at -1, meaning no column. The cell arrays start at the enum's
            // default value.
            RandomUtils.Fill(GetColumnTops()[x], -1);
            for (var y = 0; y < GetCells()[x].Length; y++)
                GetCells()[x][y] = new NodeFlags[countZ];
        }
    }

    /// <summary>
    /// Sets a point to the world position of a grid cell.
    /// </summary>
    private void GetWorldPoint(ref Vector33 point, int x, int y, int z)
    {
        // Writes in place. Indices are not clamped, so indices outside the grid map to points
        // outside it.
        point.X = GetMinCoord().X + x * cellSize;
        point.Y = GetMinCoord().Y + y * cellSize;
        point.Z = GetMinCoord().Z + z * layerHeight;
    }

    /// <summary>
    /// These per-primitive counts size the mesh arrays before any faces are appended.
    /// </summary>
    private int GetCylinderTriangleCount() => CylinderPrimitive2.UnitTriangleCount();

    private int GetCylinderVertexCount() => CylinderPrimitive2.UnitVertexCount();

    private int GetSphereTriangleCount() => SphereMesh.GetBaseFaceCount();

    private int GetSphereVertexCount() => SphereMesh.GetBaseVertexCount();

    /// <summary>
    /// Builds the column members and lines.
    /// </summary>
    private void BuildColumns(List<StructuralMember> members, List<NodeLine> lines, List<NodeLine>[,] columnLines,
        FSupportLargeLatticeSettings settings, ElementKind kind, ElementKind footKind, float scale)
    {
        // Three parallel lists per column: each member, whether a line starts at it going up, and
        // whether a line from below ends at it.
        var columnMembers = new List<StructuralMember>();
        var startsLine = new List<bool>();
        var endsLine = new List<bool>();
        for (var x = 0; x < countX; x++)
        {
            for (var y = 0; y < countY; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                columnLines[x, y] = new List<NodeLine>();
                columnMembers.Clear();
                startsLine.Clear();
                endsLine.Clear();
                for (var z = 0; z < countZ; z++)
                {
                    if (!HasNode(x, y, z))
                        continue;

                    // Nodes strictly inside a straight run are skipped unless a tip hangs there,
                    // so a run becomes lines between its kept nodes only.
                    if (z > 0 && z < countZ - 1 && HasNode(x, y, z - 1) && HasNode(x, y, z + 1) &&
                        (GetCells()[x][y][z] & NodeFlags.TipAnchor) != NodeFlags.TipAnchor)
                        continue;

                    var fromBelow = false;
                    if (z > 0 && (GetCells()[x][y][z - 1] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp)
                        fromBelow = true;

                    var goesUp = (GetCells()[x][y][z] & NodeFlags.ColumnUp) == NodeFlags.ColumnUp;
                    var footOffset = 0f;
                    // Layer-0 members sit half a FootHeight lower. Since the grid's Z origin is
                    // FootHeight, the foot ends up at Z FootHeight / 2.
                    if (z == 0)
                        footOffset = 0.5f * settings.FootHeight;

                    var position = GetMinCoord() + new Vector33(cellSize * x, cellSize * y, z * layerHeight - footOffset);
                    if (z == 0)
                    {
                        // A foot with no column above gets a foot member and a short column stub,
                        // joined by one line. The stub is the larger of 0.51 ColumnThickness times
                        // scale and 0.6 FootHeight, for example 1.33 for thickness 2, scale 1.3
                        // and FootHeight 1.
                        if (!goesUp)
                        {
                            var height = Math.Max(0.51f * settings.ColumnThickness * scale, 0.6f * settings.FootHeight);
                            var top = position + new Vector33(0f, 0f, height);
                            columnMembers.Add(new StructuralMember(footKind, AxisMode.Foot, ref position, settings.DiameterFootBottom, settings.DiameterFootTop));
                            startsLine.Add(true);
                            endsLine.Add(false);
                            columnMembers.Add(new StructuralMember(AxisMode.Column, ref top, settings.ColumnThickness * scale));
                            startsLine.Add(false);
                            endsLine.Add(true);
                        }
                        else
                        {
                            // A foot under a column only starts a line.
                            columnMembers.Add(new StructuralMember(footKind, AxisMode.Foot, ref position, settings.DiameterFootBottom, settings.DiameterFootTop));
                            startsLine.Add(goesUp);
                            endsLine.Add(fromBelow);
                        }
                    }
                    else if (!goesUp && !fromBelow)
                    {
                        // A node with no segment above or below gets a stub half a ColumnThickness
                        // tall, so it still forms a line.
                        var offset = 0.5f * settings.ColumnThickness;
                        var upper = GetMinCoord() + new Vector33(cellSize * x, cellSize * y, z * layerHeight + offset);
                        columnMembers.Add(new StructuralMember(AxisMode.Column, ref position, settings.ColumnThickness * scale));
                        startsLine.Add(true);
                        endsLine.Add(false);
                        columnMembers.Add(new StructuralMember(AxisMode.Column, ref upper, settings.ColumnThickness * scale));
                        startsLine.Add(false);
                        endsLine.Add(true);
                    }
                    else
                    {
                        columnMembers.Add(new StructuralMember(AxisMode.Column, ref position, settings.ColumnThickness * scale));
                        startsLine.Add(goesUp);
                        endsLine.Add(fromBelow);
                    }
                }

                // Lines join consecutive kept members where the lower one starts a line and the
                // upper one ends one. A top followed by the start of a new run is not joined.
                for (var i = 0; i < columnMembers.Count - 1; i++)
                {
                    if (startsLine[i] && endsLine[i + 1])
                    {
                        var line = new NodeLine(kind, BeamKind.Column, columnMembers[i], columnMembers[i + 1],
                            settings.ColumnThickness, settings.ColumnThickness);
                        lines.Add(line);
                        columnLines[x, y].Add(line);
                    }
                }

                members.AddRange(columnMembers);
            }
        }
    }

    /// <summary>
    /// Builds the braces between the column lines.
    /// </summary>
    private void BuildBraces(List<BraceElement> braces, List<NodeLine>[,] columnLines)
    {
        // Braces are 0.8 ColumnThickness wide, and 1.5 times that high plus
        // ExtraVerticalStiffness.
        var braceWidth = pillarSettings.ColumnThickness * 0.8f;
        var braceHeight = braceWidth * 1.5f + pillarSettings.ExtraVerticalStiffness;
        for (var x = 0; x < countX; x++)
        {
            for (var y = 0; y < countY; y++)
            {
                if (GetColumnTops()[x][y] < 0)
                    continue;

                for (var z = 0; z < countZ; z++)
                {
                    if ((GetCells()[x][y][z] & NodeFlags.DiagonalXUp) == NodeFlags.DiagonalXUp)
                    {
                        var lower = GetMinCoord() + new Vector33(cellSize * x, cellSize * y, layerHeight * z);
                        var upper = GetMinCoord() + new Vector33(cellSize * (x + 1), cellSize * y, layerHeight * (z + 1));
                        // On layer 0 the low end is lifted so that half the brace height stays
                        // above Z 0. With FootHeight 0.5 and a height of 2.4, the end moves to
                        // about 1.2.
                        if (z == 0 && lower.Z - 0.5f * braceHeight < 0f)
                            lower.Z = 0.501f * braceHeight;

                        // Each end attaches to the first column line that covers its height. If
                        // either column has no such line, the brace is not built.
                        var first = columnLines[x, y].Where(line => line.ContainsX(lower.Z)).FirstOrDefault();
                        var second = columnLines[x + 1, y].Where(line => line.ContainsX(upper.Z)).FirstOrDefault();
                        if (first != null && second != null)
                            braces.Add(new BraceElement(first, first.GetPositionRatio(lower.Z), second,
                                second.GetPositionRatio(upper.Z), braceHeight, braceWidth, ConnectionKind.Default));
                    }

                    if ((GetCells()[x][y][z] & NodeFlags.DiagonalYUp) == NodeFlags.DiagonalYUp)
                    {
                        var lower = GetMinCoord() + new Vector33(cellSize * x, cellSize * y, layerHeight * z);
                        var upper = GetMinCoord() + new Vector33(cellSize * x, cellSize * (y + 1), layerHeight * (z + 1));
                        if (z == 0 && lower.Z - 0.5f * braceHeight < 0f)
                            lower.Z = 0.501f * braceHeight;

                        var first = columnLines[x, y].Where(line => line.ContainsX(lower.Z)).FirstOrDefault();
                        var second = columnLines[x, y + 1].Where(line => line.ContainsX(upper.Z)).FirstOrDefault();
                        if (first != null && second != null)
                            braces.Add(new BraceElement(first, first.GetPositionRatio(lower.Z), second,
                                second.GetPositionRatio(upper.Z), braceHeight, braceWidth, ConnectionKind.Default));
                    }

                    // For down braces, the upper end is on column x at z+1 and the lower end on
                    // column x+1 at z, matching how the flag is stored.
                    if ((GetCells()[x][y][z] & NodeFlags.DiagonalXDown) == NodeFlags.DiagonalXDown)
                    {
                        var upper = GetMinCoord() + new Vector33(cellSize * x, cellSize * y, layerHeight * (z + 1));
                        var lower = GetMinCoord() + new Vector33(cellSize * (x + 1), cellSize * y, layerHeight * z);
                        if (z == 0 && lower.Z - 0.5f * braceHeight < 0f)
                            lower.Z = 0.501f * braceHeight;

                        var first = columnLines[x, y].Where(line => line.ContainsX(upper.Z)).FirstOrDefault();
                        var second = columnLines[x + 1, y].Where(line => line.ContainsX(lower.Z)).FirstOrDefault();
                        if (first != null && second != null)
                            braces.Add(new BraceElement(first, first.GetPositionRatio(upper.Z), second,
                                second.GetPositionRatio(lower.Z), braceHeight, braceWidth, ConnectionKind.Default));
                    }

                    if ((GetCells()[x][y][z] & NodeFlags.DiagonalYDown) == NodeFlags.DiagonalYDown)
                    {
                        var upper = GetMinCoord() + new Vector33(cellSize * x, cellSize * y, layerHeight * (z + 1));
                        var lower = GetMinCoord() + new Vector33(cellSize * x, cellSize * (y + 1), layerHeight * z);
                        if (z == 0 && lower.Z - 0.5f * braceHeight < 0f)
                            lower.Z = 0.501f * braceHeight;

                        var first = columnLines[x, y].Where(line => line.ContainsX(upper.Z)).FirstOrDefault();
                        var second = columnLines[x, y + 1].Where(line => line.ContainsX(lower.Z)).FirstOrDefault();
                        if (first != null && second != null)
                            braces.Add(new BraceElement(first, first.GetPositionRatio(upper.Z), second,
                                second.GetPositionRatio(lower.Z), braceHeight, braceWidth, ConnectionKind.Default));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the tip members attached to the lattice.
    /// </summary>
    private void BuildTipElements(List<NodeLine>[,] columnLines, List<StructuralMember> members, List<NodeLine> lines,
        ElementKind kind, float scale)
    {
        var direction = Vector33.Zero;
        var contact = Vector33.Zero;
        var tipEnd = Vector33.Zero;
        var cellPoint = Vector33.Zero;
        foreach (var support in tipSupports)
        {
            // The direction is limited downward, but the contact point is set back along the
            // stored normal, not along the limited direction.
            GetTipDirection(ref support.Normal, out direction, false);
            GetContactPoint(ref support.Position, ref support.Normal, out contact);
            GetTipEnd(ref support.Position, ref direction, out tipEnd);
            GetWorldPoint(ref cellPoint, support.CellX, support.CellY, support.CellZ);
            // The joint links by a branch to the nearest node on the column line that covers the
            // anchor cell. With no such line, the tip is dropped.
            var column = columnLines[support.CellX, support.CellY].Where(line => line.ContainsX(cellPoint.Z)).FirstOrDefault();
            if (column != null)
            {
                var node = column.GetNearestNode(cellPoint.Z);
                var joint = new StructuralMember(AxisMode.Column, ref tipEnd, pillarSettings.ColumnThickness * scale);
                var tip = new StructuralMember(AxisMode.Tip, ref contact, pillarSettings.DiameterTop);
                // The tip line tapers from TipBeamDiameter at the surface to ColumnThickness at
                // the joint.
                var tipLine = new NodeLine(kind, BeamKind.Tip, tip, joint, pillarSettings.TipBeamDiameter, pillarSettings.ColumnThickness);
                var branch = new NodeLine(kind, BeamKind.Branch, joint, node, pillarSettings.ColumnThickness, pillarSettings.ColumnThickness);
                members.Add(joint);
                members.Add(tip);
                lines.Add(tipLine);
                lines.Add(branch);
            }
        }
    }

    /// <summary>
    /// Builds the tip members below the columns.
    /// </summary>
    private void BuildLowerElements(List<NodeLine>[,] columnLines, List<StructuralMember> members, List<NodeLine> lines,
        ElementKind kind, float scale)
    {
        var direction = Vector33.Zero;
        var contact = Vector33.Zero;
        var tipEnd = Vector33.Zero;
        var cellPoint = Vector33.Zero;
        foreach (var support in lowerSupports)
        {
            // Skips records whose cell has lost both its node and any tip anchor in the pruning
            // passes, and records whose node a brace now reaches from below.
            if (!HasNode(support.CellX, support.CellY, support.CellZ) &&
                (GetCells()[support.CellX][support.CellY][support.CellZ] & NodeFlags.TipAnchor) != NodeFlags.TipAnchor)
                continue;

            if (HasDiagonalSupport(support.CellX, support.CellY, support.CellZ))
                continue;

            // Here the surface lies below the column, so the direction is limited upward.
            GetTipDirection(ref support.Normal, out direction, true);
            GetContactPoint(ref support.Position, ref support.Normal, out contact);
            GetTipEnd(ref support.Position, ref direction, out tipEnd);
            GetWorldPoint(ref cellPoint, support.CellX, support.CellY, support.CellZ);
            var column = columnLines[support.CellX, support.CellY].Where(line => line.ContainsX(cellPoint.Z)).FirstOrDefault();
            if (column != null)
            {
                var node = column.GetNearestNode(cellPoint.Z);
                var joint = new StructuralMember(AxisMode.Column, ref tipEnd, pillarSettings.ColumnThickness * scale);
                var tip = new StructuralMember(AxisMode.Tip, ref contact, pillarSettings.DiameterTop);
                var tipLine = new NodeLine(kind, BeamKind.Tip, tip, joint, pillarSettings.TipBeamDiameter, pillarSettings.ColumnThickness);
                var branch = new NodeLine(kind, BeamKind.Branch, joint, node, pillarSettings.ColumnThickness, pillarSettings.ColumnThickness);
                members.Add(joint);
                members.Add(tip);
                lines.Add(tipLine);
                lines.Add(branch);
            }
        }
    }

    /// <summary>
    /// Builds the bridge members.
    /// </summary>
    private void BuildBridgeElements(List<StructuralMember> members, List<NodeLine> lines, ElementKind kind, float scale)
    {
        // Beyond this vertical gap between the lower contact and the joint, an extra joint is
        // added. With thickness 2 and TopBeamLength 4 the limit is 9, so a contact at Z 10 under a
        // joint at Z 25 gets two segments.
        var maxDirectDistance = (pillarSettings.ColumnThickness + pillarSettings.TopBeamLength) * 1.5f;
        var upperDirection = Vector33.Zero;
        var upperContact = Vector33.Zero;
        var lowerDirection = Vector33.Zero;
        var lowerContact = Vector33.Zero;
        var lowerEnd = Vector33.Zero;
        foreach (var bridge in bridgeSupports)
        {
            // The upper end uses the node normal limited downward. The lower end uses the contact
            // normal limited upward, and its extra joint sits TopBeamLength from the contact along
            // that direction.
            GetTipDirection(ref bridge.SecondSource, out upperDirection, false);
            GetContactPoint(ref bridge.FirstSource, ref upperDirection, out upperContact);
            GetTipDirection(ref bridge.FourthSource, out lowerDirection, true);
            GetContactPoint(ref bridge.ThirdSource, ref lowerDirection, out lowerContact);
            GetTipEnd(ref bridge.ThirdSource, ref lowerDirection, out lowerEnd);
            var upperTip = new StructuralMember(AxisMode.Tip, ref upperContact, pillarSettings.DiameterTop);
            var joint = new StructuralMember(AxisMode.Column, ref bridge.FifthSource, pillarSettings.ColumnThickness * scale);
            var lowerTip = new StructuralMember(AxisMode.Tip, ref lowerContact, pillarSettings.DiameterTop);
            members.Add(upperTip);
            members.Add(joint);
            members.Add(lowerTip);
            lines.Add(new NodeLine(kind, BeamKind.Tip, upperTip, joint, pillarSettings.TipBeamDiameter, pillarSettings.ColumnThickness));
            if (Math.Abs(bridge.ThirdSource.Z - bridge.FifthSource.Z) < maxDirectDistance)
            {
                lines.Add(new NodeLine(kind, BeamKind.Tip, lowerTip, joint, pillarSettings.TipBeamDiameter, pillarSettings.ColumnThickness));
            }
            else
            {
                var lowerJoint = new StructuralMember(AxisMode.Column, ref lowerEnd, pillarSettings.ColumnThickness * scale);
                members.Add(lowerJoint);
                lines.Add(new NodeLine(kind, BeamKind.Branch, joint, lowerJoint, pillarSettings.ColumnThickness, pillarSettings.ColumnThickness));
                lines.Add(new NodeLine(kind, BeamKind.Tip, lowerTip, lowerJoint, pillarSettings.TipBeamDiameter, pillarSettings.ColumnThickness));
            }
        }
    }

    /// <summary>
    /// Builds the members of the low points on single feet.
    /// </summary>
    private void BuildTopSeedElements(List<StructuralMember> members, List<NodeLine> lines, ElementKind kind,
        ElementKind footKind, float scale)
    {
        var halfColumn = pillarSettings.ColumnThickness / 2f;
        var halfTip = pillarSettings.DiameterTop / 2f;
        // Seeds fall into three height bands. Below half DiameterTop plus 0.1 they get nothing
        // here; below TopBeamLength, a tip runs straight onto a foot; higher up, a tip runs to a
        // joint at the tip end and a column runs down to a foot beneath it.
        var lowLimit = halfTip + 0.1f;
        var beamLength = pillarSettings.TopBeamLength;
        var direction = Vector33.Zero;
        var contact = Vector33.Zero;
        var tipEnd = Vector33.Zero;
        var foot = Vector33.Zero;
        foreach (var seed in topSeeds)
        {
            GetTipDirection(ref seed.Normal, out direction, false);
            GetContactPoint(ref seed.Position, ref direction, out contact);
            GetTipEnd(ref seed.Position, ref direction, out tipEnd);
            if (seed.Position.Z < lowLimit)
            {
                foot.SetXy(contact.GetXy());
            }
            else if (seed.Position.Z < beamLength && seed.Position.Z >= lowLimit)
            {
                foot.SetXy(contact.GetXy());
                // Feet sit at half FootHeight.
                foot.Z = 0.5f * pillarSettings.FootHeight;
                var tip = new StructuralMember(AxisMode.Tip, ref contact, pillarSettings.DiameterTop);
                var footMember = new StructuralMember(footKind, AxisMode.Foot, ref foot, pillarSettings.DiameterFootBottom, pillarSettings.DiameterFootTop);
                var line = new NodeLine(kind, BeamKind.Tip, tip, footMember, pillarSettings.TipBeamDiameter, pillarSettings.ColumnThickness);
                members.Add(tip);
                members.Add(footMember);
                lines.Add(line);
            }
            else
            {
                foot.SetXy(tipEnd.GetXy());
                // The joint is kept at least half a ColumnThickness plus 0.1 above Z 0.
                if (tipEnd.Z < halfColumn + 0.1f)
                    tipEnd.Z = halfColumn + 0.1f;
                foot.Z = 0.5f * pillarSettings.FootHeight;
                var tip = new StructuralMember(AxisMode.Tip, ref contact, pillarSettings.DiameterTop);
                var joint = new StructuralMember(AxisMode.Column, ref tipEnd, pillarSettings.ColumnThickness * scale);
                var footMember = new StructuralMember(footKind, AxisMode.Foot, ref foot, pillarSettings.DiameterFootBottom, pillarSettings.DiameterFootTop);
                var tipLine = new NodeLine(kind, BeamKind.Tip, tip, joint, pillarSettings.TipBeamDiameter, pillarSettings.ColumnThickness);
                var columnLine = new NodeLine(kind, BeamKind.Column, joint, footMember, pillarSettings.ColumnThickness, pillarSettings.ColumnThickness);
                members.Add(tip);
                members.Add(joint);
                members.Add(footMember);
                lines.Add(tipLine);
                lines.Add(columnLine);
            }
        }
    }

    /// <summary>
    /// Builds the mesh of the tips.
    /// </summary>
    private MeshModel BuildTipMesh()
    {
        StartTime(EncodedStringTable.LookupString(-2032605972));
        var cylinderTriangles = GetCylinderTriangleCount();
        var cylinderVertices = GetCylinderVertexCount();
        var sphereTriangles = GetSphereTriangleCount();
        var sphereVertices = GetSphereVertexCount();
        // Space is reserved for every record, each taking two spheres and two cylinders.
        var supportCount = lowerSupports.Count + tipSupports.Count;
        var triangleCount = supportCount * (2 * cylinderTriangles + 2 * sphereTriangles);
        var vertices = new Vector33[supportCount * (2 * cylinderVertices + 2 * sphereVertices)];
        var triangles = new Triangle2[triangleCount];
        var direction = Vector33.Zero;
        var contact = Vector33.Zero;
        var tipEnd = Vector33.Zero;
        var cellPoint = Vector33.Zero;
        var lowerCell = Vector33.Zero;
        var columnRadius = pillarSettings.ColumnThickness / 2f;
        var tipRadius = pillarSettings.DiameterTop / 2f;
        var beamRadius = pillarSettings.TipBeamDiameter / 2f;
        var triangleIndex = 0;
        var vertexIndex = 0;
        foreach (var support in tipSupports)
        {
            GetTipDirection(ref support.Normal, out direction, false);
            GetContactPoint(ref support.Position, ref support.Normal, out contact);
            GetTipEnd(ref support.Position, ref direction, out tipEnd);
            GetWorldPoint(ref cellPoint, support.CellX, support.CellY, support.CellZ);
            StartTime(EncodedStringTable.LookupString(-2032605961));
            // Each tip gets a sphere at the contact with the tip radius, one at the tip end with
            // the column radius, a tapered cylinder between them, and a column-width cylinder from
            // the tip end to the anchor cell.
            SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref contact, tipRadius);
            SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref tipEnd, columnRadius);
            StopTime(EncodedStringTable.LookupString(-2032605961));
            StartTime(EncodedStringTable.LookupString(-2032605992));
            CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref contact, beamRadius, columnRadius, ref tipEnd);
            CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref tipEnd, columnRadius, columnRadius, ref cellPoint);
            StopTime(EncodedStringTable.LookupString(-2032605992));
        }

        // Lower supports use the same skip rules as BuildLowerElements. Unlike there, the contact
        // is set back along the limited direction.
        foreach (var support in lowerSupports)
        {
            if (!HasNode(support.CellX, support.CellY, support.CellZ) &&
                (GetCells()[support.CellX][support.CellY][support.CellZ] & NodeFlags.TipAnchor) != NodeFlags.TipAnchor)
                continue;

            if (HasDiagonalSupport(support.CellX, support.CellY, support.CellZ))
                continue;

            GetWorldPoint(ref lowerCell, support.CellX, support.CellY, support.CellZ);
            GetTipDirection(ref support.Normal, out direction, true);
            GetContactPoint(ref support.Position, ref direction, out contact);
            GetTipEnd(ref support.Position, ref direction, out tipEnd);
            StartTime(EncodedStringTable.LookupString(-2032605961));
            SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref contact, tipRadius);
            SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref tipEnd, columnRadius);
            StopTime(EncodedStringTable.LookupString(-2032605961));
            StartTime(EncodedStringTable.LookupString(-2032605992));
            CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref contact, beamRadius, columnRadius, ref tipEnd);
            CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref tipEnd, columnRadius, columnRadius, ref lowerCell);
            StopTime(EncodedStringTable.LookupString(-2032605992));
        }
        StopTime(EncodedStringTable.LookupString(-2032605972));

        StartTime(EncodedStringTable.LookupString(-2032606429));
        var mesh = new MeshModel(SceneState.GetSettings().NodeLineColor);
        mesh.SetTriangles(triangles);
        mesh.SetVertices(vertices);
        StopTime(EncodedStringTable.LookupString(-2032606429));
        StartTime(EncodedStringTable.LookupString(-2032606450));
        mesh.RecalcBounds();
        StopTime(EncodedStringTable.LookupString(-2032606450));
        return mesh;
    }

    /// <summary>
    /// Builds the mesh of the bridges.
    /// </summary>
    private MeshModel BuildBridgeMesh()
    {
        StartTime(EncodedStringTable.LookupString(-2032606355));
        var cylinderTriangles = GetCylinderTriangleCount();
        var cylinderVertices = GetCylinderVertexCount();
        var sphereTriangles = GetSphereTriangleCount();
        var sphereVertices = GetSphereVertexCount();
        // The counting pass uses the same distance test as the fill pass, so the arrays hold
        // exactly the primitives appended: 3 spheres and 2 cylinders for a direct bridge, 4 and 3
        // when the extra joint is needed.
        var triangleCount = 0;
        var vertexCount = 0;
        var maxDirectDistance = (pillarSettings.ColumnThickness + pillarSettings.TopBeamLength) * 1.5f;
        foreach (var bridge in bridgeSupports)
        {
            if (Math.Abs(bridge.ThirdSource.Z - bridge.FifthSource.Z) < maxDirectDistance)
            {
                triangleCount += 3 * sphereTriangles + 2 * cylinderTriangles;
                vertexCount += 3 * sphereVertices + 2 * cylinderVertices;
            }
            else
            {
                triangleCount += 4 * sphereTriangles + 3 * cylinderTriangles;
                vertexCount += 4 * sphereVertices + 3 * cylinderVertices;
            }
        }

        var vertices = new Vector33[vertexCount];
        var triangles = new Triangle2[triangleCount];
        var upperDirection = Vector33.Zero;
        var upperContact = Vector33.Zero;
        var lowerDirection = Vector33.Zero;
        var lowerContact = Vector33.Zero;
        var lowerEnd = Vector33.Zero;
        var columnRadius = pillarSettings.ColumnThickness / 2f;
        var tipRadius = pillarSettings.DiameterTop / 2f;
        var beamRadius = pillarSettings.TipBeamDiameter / 2f;
        var triangleIndex = 0;
        var vertexIndex = 0;
        foreach (var bridge in bridgeSupports)
        {
            GetTipDirection(ref bridge.SecondSource, out upperDirection, false);
            GetContactPoint(ref bridge.FirstSource, ref upperDirection, out upperContact);
            GetTipDirection(ref bridge.FourthSource, out lowerDirection, true);
            GetContactPoint(ref bridge.ThirdSource, ref lowerDirection, out lowerContact);
            GetTipEnd(ref bridge.ThirdSource, ref lowerDirection, out lowerEnd);
            StartTime(EncodedStringTable.LookupString(-2032605961));
            SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref upperContact, tipRadius);
            SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref bridge.FifthSource, columnRadius);
            SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref lowerContact, tipRadius);
            StopTime(EncodedStringTable.LookupString(-2032605961));
            StartTime(EncodedStringTable.LookupString(-2032605992));
            // Upper tip to joint, tapered from the beam radius to the column radius.
            CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref upperContact, beamRadius, columnRadius, ref bridge.FifthSource);
            if (Math.Abs(bridge.ThirdSource.Z - bridge.FifthSource.Z) < maxDirectDistance)
            {
                CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref lowerContact, beamRadius, columnRadius, ref bridge.FifthSource);
            }
            else
            {
                // Extra joint: a sphere at lowerEnd, a column from it to the joint, and a tapered
                // beam from the lower contact up to it.
                SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref lowerEnd, columnRadius);
                CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref lowerEnd, columnRadius, columnRadius, ref bridge.FifthSource);
                CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref lowerContact, beamRadius, columnRadius, ref lowerEnd);
            }
            StopTime(EncodedStringTable.LookupString(-2032605992));
        }
        StopTime(EncodedStringTable.LookupString(-2032606355));

        StartTime(EncodedStringTable.LookupString(-2032606429));
        var mesh = new MeshModel(SceneState.GetSettings().NodeLineColor);
        mesh.SetTriangles(triangles);
        mesh.SetVertices(vertices);
        StopTime(EncodedStringTable.LookupString(-2032606429));
        StartTime(EncodedStringTable.LookupString(-2032606450));
        mesh.RecalcBounds();
        StopTime(EncodedStringTable.LookupString(-2032606450));
        return mesh;
    }

    /// <summary>
    /// Builds the mesh of the low points on single feet.
    /// </summary>
    private MeshModel BuildTopSeedMesh()
    {
        StartTime(EncodedStringTable.LookupString(-2032606347));
        var columnRadius = pillarSettings.ColumnThickness / 2f;
        var tipRadius = pillarSettings.DiameterTop / 2f;
        var beamRadius = pillarSettings.TipBeamDiameter / 2f;
        var cylinderTriangles = GetCylinderTriangleCount();
        var cylinderVertices = GetCylinderVertexCount();
        var sphereTriangles = GetSphereTriangleCount();
        var sphereVertices = GetSphereVertexCount();
        var triangleCount = 0;
        var vertexCount = 0;
        var lowLimit = tipRadius + 0.1f;
        var beamLength = pillarSettings.TopBeamLength;
        // Counting uses the same three height bands as the fill loop below: 1 cylinder; a sphere
        // and a cylinder; or 2 spheres and 3 cylinders.
        foreach (var seed in topSeeds)
        {
            if (seed.Position.Z < lowLimit)
            {
                triangleCount += cylinderTriangles;
                vertexCount += cylinderVertices;
            }
            else if (seed.Position.Z < beamLength && seed.Position.Z >= lowLimit)
            {
                triangleCount += sphereTriangles + cylinderTriangles;
                vertexCount += sphereVertices + cylinderVertices;
            }
            else
            {
                triangleCount += 2 * sphereTriangles + 3 * cylinderTriangles;
                vertexCount += 2 * sphereVertices + 3 * cylinderVertices;
            }
        }

        var vertices = new Vector33[vertexCount];
        var triangles = new Triangle2[triangleCount];
        var direction = Vector33.Zero;
        var contact = Vector33.Zero;
        var tipEnd = Vector33.Zero;
        var foot = Vector33.Zero;
        var ground = Vector33.Zero;
        var triangleIndex = 0;
        var vertexIndex = 0;
        foreach (var seed in topSeeds)
        {
            GetTipDirection(ref seed.Normal, out direction, false);
            GetContactPoint(ref seed.Position, ref direction, out contact);
            GetTipEnd(ref seed.Position, ref direction, out tipEnd);
            if (seed.Position.Z < lowLimit)
            {
                // The lowest seeds get only a column-radius cylinder from the contact to the foot
                // point.
                foot.SetXy(contact.GetXy());
                StartTime(EncodedStringTable.LookupString(-2032605992));
                CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref contact, columnRadius, columnRadius, ref foot);
                StopTime(EncodedStringTable.LookupString(-2032605992));
            }
            else if (seed.Position.Z < beamLength && seed.Position.Z >= lowLimit)
            {
                foot.SetXy(contact.GetXy());
                StartTime(EncodedStringTable.LookupString(-2032605961));
                SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref contact, tipRadius);
                StopTime(EncodedStringTable.LookupString(-2032605961));
                StartTime(EncodedStringTable.LookupString(-2032605992));
                CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref contact, beamRadius, columnRadius, ref foot);
                StopTime(EncodedStringTable.LookupString(-2032605992));
            }
            else
            {
                // Highest band: a tip beam to the joint, a column down to the foot, and a base
                // cylinder of radius 3 ColumnThickness between the foot and a point at the smaller
                // of ColumnThickness and FootHeight. With thickness 2 and FootHeight 1, that is
                // radius 6 and height 1.
                foot.SetXy(tipEnd.GetXy());
                if (tipEnd.Z < columnRadius + 0.1f)
                    tipEnd.Z = columnRadius + 0.1f;
                StartTime(EncodedStringTable.LookupString(-2032605961));
                SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref contact, tipRadius);
                SphereMesh.AppendTransformedFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref tipEnd, columnRadius);
                StopTime(EncodedStringTable.LookupString(-2032605961));
                StartTime(EncodedStringTable.LookupString(-2032605992));
                CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref contact, beamRadius, columnRadius, ref tipEnd);
                CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref tipEnd, columnRadius, columnRadius, ref foot);
                ground.SetXy(foot.GetXy());
                ground.Z = Math.Min(pillarSettings.ColumnThickness, pillarSettings.FootHeight);
                CylinderPrimitive2.AppendCylinderFaces(triangles, vertices, ref triangleIndex, ref vertexIndex, ref foot,
                    pillarSettings.ColumnThickness * 3f, pillarSettings.ColumnThickness * 3f, ref ground);
                StopTime(EncodedStringTable.LookupString(-2032605992));
            }
        }
        StopTime(EncodedStringTable.LookupString(-2032606347));

        StartTime(EncodedStringTable.LookupString(-2032606429));
        var mesh = new MeshModel(SceneState.GetSettings().NodeLineColor);
        mesh.SetTriangles(triangles);
        mesh.SetVertices(vertices);
        StopTime(EncodedStringTable.LookupString(-2032606429));
        StartTime(EncodedStringTable.LookupString(-2032606450));
        mesh.RecalcBounds();
        StopTime(EncodedStringTable.LookupString(-2032606450));
        return mesh;
    }

    #endregion
}
