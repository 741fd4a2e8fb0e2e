/// <summary>
/// Combines polygon nesting, GPU line drawing, an icon, an archive exporter and big-endian binary
/// helpers. BoundingNode caches a 2D polygon's box, absolute area and winding, and AddChild nests
/// polygons by descending into the first child that contains the new one. ColoredLineBuffer stores
/// each segment as two vertices in parallel position and color arrays, grows them on demand and
/// uploads both to GPU buffers that Draw renders as a line list. ThreeMfExporter2 builds one XML
/// object and material per object group and zips it as a single entry. BinaryExtensions reverses
/// BitConverter bytes for big-endian reads and writes.
/// </summary>
internal sealed class BoundingNode
{
    /// <summary>
    /// Polygon corners in order; their order decides the sign of the area and so IsInverted.
    /// </summary>
    public Vector2D[] Vertices;
    public System.Collections.Generic.List<BoundingNode> Children;
    /// <summary>
    /// Absolute polygon area set by ComputeBounds, never negative.
    /// </summary>
    public float Volume;
    /// <summary>
    /// True when the signed area is positive; a zero-area polygon counts as not inverted.
    /// </summary>
    public bool IsInverted;
    /// <summary>
    /// Axis-aligned box corners that Contains uses as a quick reject test before the slower winding
    /// test.
    /// </summary>
    public Vector2D MinBound;
    public Vector2D MaxBound;

    public BoundingNode(Vector2D[] vertices)
    {
        Vertices = vertices;
        ComputeBounds();
    }

    /// <summary>
    /// Builds the polygon from the First index of each pair, transforming that mesh vertex and
    /// dropping it to 2D, so the vertex count equals the pair count.
    /// </summary>
    public BoundingNode(System.Collections.Generic.List<IndexPair> indices, MeshModel mesh)
    {
        Vertices = new Vector2D[indices.Count];
        for (int i = 0; i < Vertices.Length; i++)
        {
            Vector33 point = mesh.GetTransformedVertex(indices[i].First);
            Vertices[i] = point.ToVector2D();
        }
        ComputeBounds();
    }

    /// <summary>
    /// Bounds, area and winding are cached in fields, so this must be rerun after Vertices is
    /// replaced or edited.
    /// </summary>
    public void ComputeBounds()
    {
        GeometryHelpers2.GetBounds(Vertices, out MinBound, out MaxBound);
        float area = GeometryHelpers2.SignedArea(Vertices);
        IsInverted = area > 0f;
        Volume = System.Math.Abs(area);
    }

    /// <summary>
    /// True only when every vertex of other lies within this node's box (edges inclusive) and the
    /// winding classifier reports each one Inside; an empty other passes both loops and returns
    /// true.
    /// </summary>
    public bool Contains(BoundingNode other)
    {
        for (int i = 0; i < other.Vertices.Length; i++)
        {
            if (other.Vertices[i].X < MinBound.X)
            {
                return false;
            }
            if (other.Vertices[i].X > MaxBound.X)
            {
                return false;
            }
            if (other.Vertices[i].Y < MinBound.Y)
            {
                return false;
            }
            if (other.Vertices[i].Y > MaxBound.Y)
            {
                return false;
            }
        }
        // state is passed by ref across vertices, so the classifier sees the value left by the
        // previous point; the first vertex that leaves it not Inside ends the check.
        CellState state = CellState.None;
        for (int i = 0; i < other.Vertices.Length; i++)
        {
            GeometryHelpers2.ClassifyPointWinding(ref state, Vertices, ref other.Vertices[i]);
            if (state != CellState.Inside)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Places node under the first existing child that contains it, recursing down the tree,
    /// otherwise appends it as a direct child; where it lands depends on the children present when
    /// it is added.
    /// </summary>
    public void AddChild(BoundingNode node)
    {
        if (Children != null)
        {
            foreach (BoundingNode child in Children)
            {
                if (!child.Contains(node))
                {
                    continue;
                }
                child.AddChild(node);
                return;
            }
        }
        // Children is created lazily, so a leaf keeps a null list rather than an empty one.
        if (Children == null)
        {
            Children = new System.Collections.Generic.List<BoundingNode>();
        }
        Children.Add(node);
    }

    /// <summary>
    /// Reversing vertex order negates the signed area, so toggling IsInverted keeps it consistent
    /// without recomputing; bounds and Volume are unchanged by a reversal.
    /// </summary>
    public void Flip()
    {
        System.Array.Reverse(Vertices);
        IsInverted = !IsInverted;
    }
}

internal sealed class ColoredLineBuffer : ProcessTaskBase
{
    /// <summary>
    /// Parallel to colors: index k of each array describes the same vertex, two vertices make one
    /// segment, and only the first StepCount entries are drawn.
    /// </summary>
    private Vector33[] positions;
    private Vector33[] colors;

    /// <summary>
    /// Arrays start with room for capacity segments, e.g. capacity 50 gives 100 vertex slots.
    /// </summary>
    public ColoredLineBuffer(int capacity, string name) : base(name, 2)
    {
        CurrentStep = capacity * 2;
        positions = new Vector33[CurrentStep];
        colors = new Vector33[CurrentStep];
    }

    /// <summary>
    /// Zeroes both arrays but keeps their length, so capacity gained by earlier growth is retained.
    /// </summary>
    public void Reset()
    {
        StepCount = 0;
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i] = Vector33.Zero;
            colors[i] = Vector33.Zero;
        }
    }

    public void AddSegment(ArrowSegment segment)
    {
        // Reserves room for one segment (two vertices) before both ends are written.
        EnsureCapacity(1);
        colors[StepCount] = DrawingHelpers.ToNormalizedRgb(segment.Color);
        positions[StepCount] = segment.Start;
        StepCount++;
        colors[StepCount] = DrawingHelpers.ToNormalizedRgb(segment.Color);
        positions[StepCount] = segment.End;
        StepCount++;
        Process();
    }

    public void AddSegment(Vector33 start, Vector33 end, SkiaSharp.SKColor color)
    {
        EnsureCapacity(1);
        colors[StepCount] = DrawingHelpers.ToNormalizedRgb(color);
        positions[StepCount] = start;
        StepCount++;
        colors[StepCount] = DrawingHelpers.ToNormalizedRgb(color);
        positions[StepCount] = end;
        StepCount++;
        Process();
    }

    /// <summary>
    /// Same as the colored overload, with both ends colored blue.
    /// </summary>
    public void AddSegment(Vector33 start, Vector33 end)
    {
        EnsureCapacity(1);
        colors[StepCount] = DrawingHelpers.ToNormalizedRgb(SkiaSharp.SKColors.Blue);
        positions[StepCount] = start;
        StepCount++;
        colors[StepCount] = DrawingHelpers.ToNormalizedRgb(SkiaSharp.SKColors.Blue);
        positions[StepCount] = end;
        StepCount++;
        Process();
    }

    /// <summary>
    /// Capacity is reserved once for the whole list before the loop, so the arrays grow at most
    /// once; each segment's own color goes on both of its ends.
    /// </summary>
    public void AddSegments(System.Collections.Generic.List<ArrowSegment> segments)
    {
        EnsureCapacity(segments.Count);
        foreach (ArrowSegment segment in segments)
        {
            colors[StepCount] = DrawingHelpers.ToNormalizedRgb(segment.Color);
            positions[StepCount] = segment.Start;
            StepCount++;
            colors[StepCount] = DrawingHelpers.ToNormalizedRgb(segment.Color);
            positions[StepCount] = segment.End;
            StepCount++;
        }
        Process();
    }

    /// <summary>
    /// Draws a closed loop: the modulo joins the last point back to the first, so 4 points give
    /// segments 0-1, 1-2, 2-3 and 3-0, i.e. 8 vertices, all at height z; an empty outline adds
    /// nothing.
    /// </summary>
    public void AddOutline(Vector2D[] outline, float z, SkiaSharp.SKColor color)
    {
        EnsureCapacity(outline.Length);
        for (int i = 0; i < outline.Length; i++)
        {
            int next = (i + 1) % outline.Length;
            colors[StepCount] = DrawingHelpers.ToNormalizedRgb(color);
            // The fields are set in place on the array element, overwriting whatever position was
            // left in that slot.
            positions[StepCount].X = outline[i].X;
            positions[StepCount].Y = outline[i].Y;
            positions[StepCount].Z = z;
            StepCount++;
            colors[StepCount] = DrawingHelpers.ToNormalizedRgb(color);
            positions[StepCount].X = outline[next].X;
            positions[StepCount].Y = outline[next].Y;
            positions[StepCount].Z = z;
            StepCount++;
        }
        Process();
    }

    /// <summary>
    /// Grows both arrays to exactly the needed vertex count with no headroom; e.g. 8 slots with
    /// StepCount 6 and 3 new segments need 6 + 3*2 = 12, so both become length 12 with the old 8
    /// entries copied.
    /// </summary>
    private void EnsureCapacity(int segmentCount)
    {
        int required = segmentCount * 2 + StepCount;
        if (required <= positions.Length)
        {
            return;
        }
        // CurrentStep records the new array length.
        CurrentStep = required;
        int count = StepCount;
        Vector33[] newPositions = new Vector33[CurrentStep];
        System.Array.Copy(positions, newPositions, positions.Length);
        positions = newPositions;
        Vector33[] newColors = new Vector33[CurrentStep];
        System.Array.Copy(colors, newColors, colors.Length);
        colors = newColors;
        // StepCount is set back to the value saved before the reallocation.
        StepCount = count;
        Process();
    }

    /// <summary>
    /// Creates the vertex array and two buffers: positions feed attribute 0 and colors attribute 1,
    /// each three floats per vertex with stride Vector33.SizeInBytes; the whole arrays are
    /// uploaded, not just the used part.
    /// </summary>
    public override void Begin()
    {
        AppStartup.GetThemeManager().GenVertexArrays(1, out MainHandle);
        AppStartup.GetThemeManager().BindVertexArray(MainHandle);
        FirstHandle = AppStartup.GetThemeManager().GenBuffer();
        SecondHandle = AppStartup.GetThemeManager().GenBuffer();
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, FirstHandle);
        AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new System.IntPtr(positions.Length * Vector33.SizeInBytes), positions, BufferUsage.StreamDraw);
        AppStartup.GetThemeManager().VertexAttribPointer(0, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
        AppStartup.GetThemeManager().EnableVertexAttribArray(0);
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, SecondHandle);
        AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new System.IntPtr(colors.Length * Vector33.SizeInBytes), colors, BufferUsage.StaticDraw);
        AppStartup.GetThemeManager().VertexAttribPointer(1, 3, VertexAttribType.Float, false, Vector33.SizeInBytes, 0);
        AppStartup.GetThemeManager().EnableVertexAttribArray(1);
        AppStartup.GetThemeManager().BindVertexArray(0);
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, 0);
        // Records the array length the GPU buffers were created with.
        PreviousStep = CurrentStep;
    }

    /// <summary>
    /// Re-uploads both full arrays into the existing buffers, replacing their contents and size.
    /// </summary>
    protected override void ConfirmChange()
    {
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, FirstHandle);
        AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new System.IntPtr(positions.Length * Vector33.SizeInBytes), positions, BufferUsage.StaticDraw);
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, SecondHandle);
        AppStartup.GetThemeManager().BufferData<Vector33>(BufferTarget.ArrayBuffer, new System.IntPtr(colors.Length * Vector33.SizeInBytes), colors, BufferUsage.StaticDraw);
        AppStartup.GetThemeManager().BindBuffer(BufferTarget.ArrayBuffer, 0);
    }

    /// <summary>
    /// Does nothing when TryRefresh fails; otherwise draws StepCount vertices as a line list, so
    /// each consecutive pair forms one segment.
    /// </summary>
    public void Draw(Matrix42 transform, Vector4 color, float lineWidth)
    {
        if (!TryRefresh())
        {
            return;
        }
        // transform and lineWidth go to the lighting service, whose PlaceAt call precedes the draw
        // and whose OnRefresh call follows it.
        ServiceRegistry.GetLighting().PlaceAt(transform, lineWidth);
        AppStartup.GetThemeManager().BindVertexArray(MainHandle);
        AppStartup.GetThemeManager().DrawArrays(DrawMode.Lines, 0, StepCount);
        AppStartup.GetThemeManager().BindVertexArray(0);
        ServiceRegistry.GetLighting().OnRefresh();
    }
}

internal sealed class PolygonSample2 : IconDrawer
{
    /// <summary>
    /// Works in unit coordinates: a front rectangle from (0, 0.2) to (0.8, 1), a parallelogram
    /// above it shifted 0.2 right, then a ring at (0.6, 0.4) with two lines from its center.
    /// </summary>
    protected override void OnPaintContent()
    {
        SkiaSharp.SKPoint[] front = new SkiaSharp.SKPoint[] { new SkiaSharp.SKPoint(0f, 0.2f), new SkiaSharp.SKPoint(0f, 1f), new SkiaSharp.SKPoint(0.8f, 1f), new SkiaSharp.SKPoint(0.8f, 0.2f) };
        DrawPolygon(front, GetAccentColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        SkiaSharp.SKPoint[] top = new SkiaSharp.SKPoint[] { new SkiaSharp.SKPoint(0f, 1f), new SkiaSharp.SKPoint(0.8f, 1f), new SkiaSharp.SKPoint(1f, 0.6f), new SkiaSharp.SKPoint(0.2f, 0.6f) };
        DrawPolygon(top, GetShadeColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        SkiaSharp.SKPoint center = new SkiaSharp.SKPoint(0.6f, 0.4f);
        DrawRing(center, 0.7f, GetContrastColor(), 1.5f);
        // One line runs 0.25 along negative Y from the center, the other is offset by (0.2, 0.1).
        DrawLine(center.X, center.Y, center.X, center.Y - 0.25f, GetContrastColor(), 1.5f);
        DrawLine(center.X, center.Y, center.X + 0.2f, center.Y + 0.1f, GetContrastColor(), 1.5f);
    }
}

[ToolbarHint(".amf", CommandCategory.Save, "\nThe additive manufacturing format is a zipped .xml format used in the 3d printing industry. It's an alternative standard to the old stl files. \n", 0)]
internal sealed class ThreeMfExporter2 : ExportTask
{
    /// <summary>
    /// Count of vertices already added to the current object's shared vertex list; it is added to
    /// every triangle index of the next mesh.
    /// </summary>
    private int vertexOffset;

    public ThreeMfExporter2(ExportContext2 context, LogCallback log, string path, bool silent) : base(context, log, path, silent)
    {
        SetVertexOffset(0);
    }

    private int GetVertexOffset()
    {
        return vertexOffset;
    }

    private void SetVertexOffset(int value)
    {
        vertexOffset = value;
    }

    protected override void WriteArchive()
    {
        // A null or empty path throws before any export state is started.
        if (string.IsNullOrEmpty(GetFilePath()))
        {
            throw new System.ArgumentNullException(EncodedStringTable.LookupString(-2032615471));
        }
        StartExport();
        GetProgressCallback()?.Invoke(LocalizedStrings.ResourceText1562(), 1, 100, string.Empty);
        AmfRoot document = BuildDocument();
        // The whole document is serialized into memory first, so the file is only created after
        // serialization succeeds.
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(AmfRoot));
        System.IO.MemoryStream buffer = new System.IO.MemoryStream();
        serializer.Serialize(buffer, document);
        buffer.Position = 0L;
        // FileMode.Create replaces any existing file; the archive holds one entry, named by
        // GetDocumentName(), containing the XML.
        using (System.IO.FileStream file = new System.IO.FileStream(GetFilePath(), System.IO.FileMode.Create))
        using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(file, System.IO.Compression.ZipArchiveMode.Create, false))
        using (System.IO.Stream entry = archive.CreateEntry(GetDocumentName()).Open())
        {
            buffer.WriteTo(entry);
        }
        EndExport();
        // Completed is raised with false and null once the archive is closed.
        Completed?.Invoke(false, null);
    }

    /// <summary>
    /// One object and one material per group, paired by index so material Id "0" belongs to the
    /// first object; the meshes of a group and its attached children merge into that one object,
    /// each mesh as its own volume.
    /// </summary>
    private AmfRoot BuildDocument()
    {
        AmfRoot document = new AmfRoot();
        document.Metadata = new System.Collections.Generic.List<AmfMetadata>();
        document.Metadata.Add(new AmfMetadata() { Type = EncodedStringTable.LookupString(-2032615900), Text = GetDocumentName() });
        document.Metadata.Add(new AmfMetadata() { Type = EncodedStringTable.LookupString(-2032615873), Text = GetDocumentName() });
        document.Objects = new System.Collections.Generic.List<MeshObject>();
        document.Materials = new System.Collections.Generic.List<AmfMaterial>();
        int index = 0;
        foreach (ObjectGroup group in ExportTask.GetObjectGroups(GetSelectedObjects()))
        {
            // Material color comes only from the first mesh of the group, each channel divided by
            // 256, so 255 maps to about 0.996; a group with no meshes makes First throw
            // InvalidOperationException.
            float red = System.Linq.Enumerable.First<MeshModel>(group.GetMeshes()).GetColor().Red / 256f;
            float green = System.Linq.Enumerable.First<MeshModel>(group.GetMeshes()).GetColor().Green / 256f;
            float blue = System.Linq.Enumerable.First<MeshModel>(group.GetMeshes()).GetColor().Blue / 256f;
            float alpha = System.Linq.Enumerable.First<MeshModel>(group.GetMeshes()).GetColor().Alpha / 256f;
            document.Materials.Add(new AmfMaterial() { Color = new Color2() { Alpha = alpha, Blue = blue, Green = green, Red = red }, Id = index.ToString() });
            MeshObject meshObject = new MeshObject();
            meshObject.Mesh = new Mesh3();
            meshObject.Mesh.Vertices = new VertexList();
            meshObject.Mesh.Vertices.Items = new System.Collections.Generic.List<Vertex>();
            meshObject.Mesh.Volumes = new System.Collections.Generic.List<Volume2>();
            // Reset for each group because each object has its own vertex list starting at index
            // 0.
            SetVertexOffset(0);
            foreach (MeshModel mesh in group.GetMeshes())
            {
                AddMesh(meshObject.Mesh, mesh, index);
            }
            foreach (AttachedObjectGroup attached in group.GetChildren())
            {
                foreach (MeshModel mesh in attached.GetMeshes())
                {
                    AddMesh(meshObject.Mesh, mesh, index);
                }
            }
            document.Objects.Add(meshObject);
            index++;
        }
        return document;
    }

    /// <summary>
    /// Appends transformed vertices to the target's shared list, then adds a volume whose triangles
    /// reference them; indices shift by the offset, e.g. after an 8-vertex first mesh, local
    /// indices 0, 1, 2 become 8, 9, 10.
    /// </summary>
    private void AddMesh(Mesh3 target, MeshModel mesh, int materialIndex)
    {
        for (int i = 0; i < mesh.GetVertices().Length; i++)
        {
            Vector33 point = mesh.TransformPoint(mesh.GetVertices()[i]);
            target.Vertices.Items.Add(new Vertex() { Coordinates = new Coordinates() { X = point.X, Y = point.Y, Z = point.Z } });
        }
        Volume2 volume = new Volume2() { Materialid = materialIndex.ToString(), Triangles = new System.Collections.Generic.List<Triangle4>() };
        for (int i = 0; i < mesh.GetTriangles().Length; i++)
        {
            Triangle4 triangle = new Triangle4();
            triangle.Vertex1 = mesh.GetTriangles()[i].Indices[0] + GetVertexOffset();
            triangle.Vertex2 = mesh.GetTriangles()[i].Indices[1] + GetVertexOffset();
            triangle.Vertex3 = mesh.GetTriangles()[i].Indices[2] + GetVertexOffset();
            volume.Triangles.Add(triangle);
        }
        target.Volumes.Add(volume);
        // Advanced only after the triangles are written, so this mesh used the offset from before
        // its own vertices.
        SetVertexOffset(GetVertexOffset() + mesh.GetVertices().Length);
    }
}

internal static partial class BinaryExtensions
{
    /// <summary>
    /// Reverses in place and returns the same array, so the caller's input array is changed.
    /// </summary>
    public static byte[] ReverseBytes(this byte[] bytes)
    {
        System.Array.Reverse(bytes);
        return bytes;
    }

    public static void WriteUInt16BigEndian(this System.IO.BinaryWriter writer, ushort value)
    {
        // BitConverter yields host byte order; reversing it gives most significant byte first on a
        // little-endian host.
        writer.Write(ReverseBytes(System.BitConverter.GetBytes(value)));
    }

    public static void WriteInt16BigEndian(this System.IO.BinaryWriter writer, short value)
    {
        writer.Write(ReverseBytes(System.BitConverter.GetBytes(value)));
    }

    public static void WriteUInt32BigEndian(this System.IO.BinaryWriter writer, uint value)
    {
        writer.Write(ReverseBytes(System.BitConverter.GetBytes(value)));
    }

    /// <summary>
    /// Writes only three bytes, taking indices 2, 1, 0 of BitConverter's output; on a little-endian
    /// host that is the low 24 bits, most significant first, with higher bits dropped, e.g.
    /// 0x01020304 writes 02 03 04.
    /// </summary>
    public static void WriteUInt24BigEndian(this System.IO.BinaryWriter writer, uint value)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);
        writer.Write(bytes[2]);
        writer.Write(bytes[1]);
        writer.Write(bytes[0]);
    }

    public static void WriteInt24BigEndian(this System.IO.BinaryWriter writer, int value)
    {
        byte[] bytes = System.BitConverter.GetBytes(value);
        writer.Write(bytes[2]);
        writer.Write(bytes[1]);
        writer.Write(bytes[0]);
    }

    public static void WriteInt32BigEndian(this System.IO.BinaryWriter writer, int value)
    {
        writer.Write(ReverseBytes(System.BitConverter.GetBytes(value)));
    }

    public static void WriteDoubleBigEndian(this System.IO.BinaryWriter writer, double value)
    {
        writer.Write(ReverseBytes(System.BitConverter.GetBytes(value)));
    }

    public static void WriteSingleBigEndian(this System.IO.BinaryWriter writer, float value)
    {
        writer.Write(ReverseBytes(System.BitConverter.GetBytes(value)));
    }

    /// <summary>
    /// Rebuilds a little-endian int with a zero top byte, so on a little-endian host the result
    /// lies in 0 to 16777215; e.g. bytes FF FF FF read as 16777215, not -1.
    /// </summary>
    public static int ReadInt24BigEndian(this System.IO.BinaryReader reader)
    {
        byte[] bytes = reader.ReadBytes(3);
        return System.BitConverter.ToInt32(new byte[] { bytes[2], bytes[1], bytes[0], 0 }, 0);
    }

    public static ushort ReadUInt16BigEndian(this System.IO.BinaryReader reader)
    {
        return System.BitConverter.ToUInt16(ReverseBytes(ReadExactBytes(reader, 2)), 0);
    }

    public static short ReadInt16BigEndian(this System.IO.BinaryReader reader)
    {
        return System.BitConverter.ToInt16(ReverseBytes(ReadExactBytes(reader, 2)), 0);
    }

    public static uint ReadUInt32BigEndian(this System.IO.BinaryReader reader)
    {
        return System.BitConverter.ToUInt32(ReverseBytes(ReadExactBytes(reader, 4)), 0);
    }

    public static int ReadInt32BigEndian(this System.IO.BinaryReader reader)
    {
        return System.BitConverter.ToInt32(ReverseBytes(ReadExactBytes(reader, 4)), 0);
    }

    public static double ReadDoubleBigEndian(this System.IO.BinaryReader reader)
    {
        return System.BitConverter.ToDouble(ReverseBytes(ReadExactBytes(reader, 8)), 0);
    }

    public static float ReadSingleBigEndian(this System.IO.BinaryReader reader)
    {
        return System.BitConverter.ToSingle(ReverseBytes(ReadExactBytes(reader, 4)), 0);
    }

    /// <summary>
    /// BinaryReader.ReadBytes returns a shorter array at end of stream instead of throwing; this
    /// turns that case into EndOfStreamException carrying the requested and received counts.
    /// </summary>
    public static byte[] ReadExactBytes(this System.IO.BinaryReader reader, int count)
    {
        byte[] bytes = reader.ReadBytes(count);
        if (bytes.Length != count)
        {
            throw new System.IO.EndOfStreamException(string.Format(EncodedStringTable.LookupString(-2032500844), count, bytes.Length));
        }
        return bytes;
    }
}
