/*
 * Groups several mostly unrelated types: a toolbar command that switches to a top-down view, small
 * icon painters, an editable path setting, a prism mesh used to draw tapered line segments, a 2D
 * integer point, a printer status formatter, and a layer record for a sliced-layer file. The layer
 * record reads and writes a fixed-size header table plus run-encoded image blocks. When the slice
 * is anti-aliased, each extra level has its own header table and image block. The prism mesh is
 * built once in its constructor and then either drawn directly or copied, scaled and transformed
 * into a caller's triangle arrays.
 */
using System;
using System.IO;
using SkiaSharp;
using FCore.fprinterconnect;
using FCore.fprinterconnect.sdcp_ctb;


[ToolbarHint(CommandCategory.View, "Switch the view to top view.", 0)]
internal sealed class SwitchToTopView : SupportOptionsBase
{
    public SwitchToTopView() : base("ViewTop")
    {
        SetCategory("ViewTop");
        SetDescription("ViewTop");
        SetElementType(typeof(ScreenSetupOne));
        SetShortcut(FCore.fservices.KeyService.FKey.Escape | FCore.fservices.KeyService.FKey.F1 | FCore.fservices.KeyService.FKey.F15 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
    }


    public override string GetTag()
    {
        return LocalizedStrings.ResourceText0292();
    }


    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText0292();
    }


    /// <summary>
    /// Runs after the base change handling: clears options, locks editing, switches the shared
    /// scene state to the top camera mode, then fits the main window's view along the Z axis.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        ResetOptions();
        SetReadOnly(true);
        SceneState.viewMode = LayoutMode.DisplayCameraViewTop;
        AppStartup.GetMainWindow().View.FitToBounds(Vector33.UnitZ);
    }
}


internal sealed class DualPointIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Two dots side by side at 0.7 and 0.3 across the icon, each tinted by shifting the stroke
        // colour's channels, one by -60 and the other by +30.
        DrawDot(new SKPoint(0.7f, 0.5f), 0.6f, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), -60), true);
        DrawDot(new SKPoint(0.3f, 0.5f), 0.6f, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30), true);
    }
}


internal sealed class BadgeIcon2 : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, SKColors.DodgerBlue, true);
        DrawText(SKColors.White, "A", 0.35f, 0.14f, 1.1f, true);
    }
}


internal sealed class PathConfig : AttributeDescriber
{
    /// <summary>
    /// The default is formed by plain string concatenation, so it only forms a valid file path if
    /// the data folder string already ends with a separator.
    /// </summary>
    private string path = AppStartup.GetDataFolder() + "Path.txt";


    [StringPropertyEditor("Path", null)]
    public string Path
    {
        get
        {
            return path;
        }
        set
        {
            path = value;
        }
    }
}


/// <summary>
/// A unit prism with SideCount sides. Its base polygon has radius 0.5 in XY and runs from Z 0 to Z
/// 1, so its vertices can later be scaled by a radius and stretched along a segment.
/// </summary>
internal sealed class PrismMesh : ConfigFlags
{
    public int SideCount = 9;


    public PrismMesh(int sideCount) : base("")
    {
        SideCount = sideCount;
        BuildMesh();
        CreateBuffers();
    }


    /// <summary>
    /// Writes four triangles per side (bottom, two side halves, top), each with its own three
    /// vertices, so every side takes 12 entries. For example, 9 sides give 108 vertices. Normals
    /// are flat per triangle.
    /// </summary>
    public override void BuildMesh()
    {
        const int c = 4;
        const int v = 3;
        int i;
        int x;
        float dis;
        double ang;
        float cX, cY, vX, vY;
        double a1;
        Vector33 n;
        int k = c * v;


        Vertices = new Vector33[SideCount * c * v];
        Normals = new Vector33[Vertices.Length];

        dis = 0.5f;
        a1 = 2.0f * Math.PI / SideCount;
        ang = 0;

        // With four sides, the corners are rotated 45° and pushed out by √2. The first corner then
        // lands at (0.5, 0.5), so the square's edges are axis-aligned at ±0.5, like the other
        // shapes' 0.5 extent.
        if (SideCount == 4)
        {
            ang = 0.25f * Math.PI;
            dis *= (float)Math.Sqrt(2);
        }

        for (i = 0; i < SideCount; i++)
        {
            // The next corner wraps to 0 after the last side, which closes the ring.
            int o = (i + 1) % SideCount;

            cX = dis * (float)Math.Cos(ang + (double)i * a1);
            cY = dis * (float)Math.Sin(ang + (double)i * a1);
            vX = dis * (float)Math.Cos(ang + (double)o * a1);
            vY = dis * (float)Math.Sin(ang + (double)o * a1);

            // Bottom
            Vertices[i * k + 0] = new Vector33(cX, cY, 0.0f);
            Vertices[i * k + 1] = new Vector33(0.0f, 0.0f, 0.0f);
            Vertices[i * k + 2] = new Vector33(vX, vY, 0.0f);

            // Side 1
            Vertices[i * k + 3] = new Vector33(cX, cY, 0.0f);
            Vertices[i * k + 4] = new Vector33(vX, vY, 1.0f);
            Vertices[i * k + 5] = new Vector33(cX, cY, 1.0f);

            // Side 2
            Vertices[i * k + 6] = new Vector33(cX, cY, 0.0f);
            Vertices[i * k + 7] = new Vector33(vX, vY, 0.0f);
            Vertices[i * k + 8] = new Vector33(vX, vY, 1.0f);

            // Top
            Vertices[i * k + 9] = new Vector33(cX, cY, 1.0f);
            Vertices[i * k + 10] = new Vector33(vX, vY, 1.0f);
            Vertices[i * k + 11] = new Vector33(0.0f, 0.0f, 1.0f);
        }

        // For each triangle, the normal is the cross product of (v1−v0) and (v2−v0). With corners
        // in increasing angle order, the bottom triangle yields −Z and the top yields +Z. Example:
        // c=(1,0,0) and v=(0,1,0) give (0,0,−1) for the bottom.
        for (x = 0; x < Vertices.Length / 3; x++)
        {
            Vector33 o, z;

            o = Vertices[x * 3 + 1] - Vertices[x * 3 + 0];
            z = Vertices[x * 3 + 2] - Vertices[x * 3 + 0];
            n = Vector33.Cross(o, z).Normalized();
            Normals[x * 3 + 0] = n;
            Normals[x * 3 + 1] = n;
            Normals[x * 3 + 2] = n;
        }
    }


    /// <summary>
    /// Copies the prism into the caller's arrays, which must have room for all mesh vertices and
    /// triangles past the current indices. Both indices are advanced by ref, so repeated calls
    /// append segment after segment.
    /// </summary>
    public void AppendFaceTriangles(Triangle2[] triangles, Vector33[] vertices, ref int vertexIndex, ref int triangleIndex, ref Vector33 start, float startRadius, ref Vector33 end, float endRadius)
    {
        int t, v;
        int firstTriangle = triangleIndex;
        int firstVertex = vertexIndex;
        float length;
        // The segment length is taken before normalising, because it later becomes the Z of the
        // end ring.
        Vector33 direction = end - start;
        length = direction.Length();
        direction.Normalize();
        Vector33 up = Vector33.UnitZ;
        // Rotates +Z onto the segment direction and then moves the origin to start, so the base
        // ring sits at start and the top ring at end.
        Matrix42 transform = Matrix42.CreateRotation(ref up, ref direction, false) * Matrix42.CreateTranslation(start.X, start.Y, start.Z);

        for (v = 0; v < MeshVertices.Length; v++)
        {
            // Vertices in the lower half belong to the start ring and take startRadius. The rest
            // take endRadius and are lifted to the segment length, which tapers the prism between
            // the two radii.
            if (MeshVertices[v].Z < 0.5f)
            {
                vertices[vertexIndex].X = MeshVertices[v].X * startRadius;
                vertices[vertexIndex].Y = MeshVertices[v].Y * startRadius;
            }
            else
            {
                vertices[vertexIndex].X = MeshVertices[v].X * endRadius;
                vertices[vertexIndex].Y = MeshVertices[v].Y * endRadius;
                vertices[vertexIndex].Z = length;
            }

            Vector33.Transform(ref vertices[vertexIndex], ref transform, out vertices[vertexIndex]);

            vertexIndex = vertexIndex + 1;
        }

        for (t = 0; t < MeshTriangles.Length; t++)
        {
            // Vertex and neighbour indices are offset by where this copy began in the shared
            // arrays, so the copied triangles refer to their own block and not to the first
            // segment's.
            triangles[triangleIndex].VertexIndices.A = MeshTriangles[t].VertexIndices.A + firstVertex;
            triangles[triangleIndex].VertexIndices.B = MeshTriangles[t].VertexIndices.B + firstVertex;
            triangles[triangleIndex].VertexIndices.C = MeshTriangles[t].VertexIndices.C + firstVertex;
            triangles[triangleIndex].Neighbors.A = MeshTriangles[t].Neighbors.A + firstTriangle;
            triangles[triangleIndex].Neighbors.B = MeshTriangles[t].Neighbors.B + firstTriangle;
            triangles[triangleIndex].Neighbors.C = MeshTriangles[t].Neighbors.C + firstTriangle;
            triangles[triangleIndex].ComputeNormal(vertices, out triangles[triangleIndex].Normal);

            triangleIndex = triangleIndex + 1;
        }
    }


    /// <summary>
    /// Uploads buffers lazily, passes the segment and colour to the panel, and draws every vertex
    /// as a triangle list between binding and unbinding the vertex array. The panel is released at
    /// the end. The id passed here is always 0.
    /// </summary>
    public void RenderLine(Vector33 start, float startRadius, Vector33 end, float endRadius, SKColor color)
    {
        if (NeedsUpload) UploadBuffers();

        CommandPanel panel = ServiceRegistry.GetClipboard();

        panel.Submit(start, startRadius, end, endRadius, DrawingHelpers.ToNormalizedRgba(color), 0u);
        AppStartup.GetThemeManager().BindVertexArray(VertexArray);
        AppStartup.GetThemeManager().DrawArrays(DrawMode.VK_PRIMITIVE_TOPOLOGY_TRIANGLE_LIST, 0, GetVertexCount());
        AppStartup.GetThemeManager().BindVertexArray(0);
        ServiceRegistry.GetClipboard().Release();
    }


    /// <summary>
    /// Same sequence as RenderLine, but with the caller's id passed through to the panel.
    /// </summary>
    public void RenderLineThick(Vector33 start, float startRadius, Vector33 end, float endRadius, SKColor color, uint id)
    {
        if (NeedsUpload) UploadBuffers();

        CommandPanel panel = ServiceRegistry.GetClipboard();

        panel.Submit(start, startRadius, end, endRadius, DrawingHelpers.ToNormalizedRgba(color), id);
        AppStartup.GetThemeManager().BindVertexArray(VertexArray);
        AppStartup.GetThemeManager().DrawArrays(DrawMode.VK_PRIMITIVE_TOPOLOGY_TRIANGLE_LIST, 0, GetVertexCount());
        AppStartup.GetThemeManager().BindVertexArray(0);
        ServiceRegistry.GetClipboard().Release();
    }


    /// <summary>
    /// Hands the transform, colour, id and this mesh's vertex count to the scene view.
    /// </summary>
    public override void Draw(Matrix42 transform, Vector4 color, uint id)
    {
        SceneView renderer = ServiceRegistry.GetScene();

        renderer.Refresh(transform, color, id, GetVertexCount());
    }
}


internal sealed class FiveDotIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawNumberedDot(5, ColorPalette.GetStrokePaint());
    }
}


internal partial struct LongPoint
{
    public long X;
    public long Y;
    public int Index;


    public LongPoint(long x, long y)
    {
        Index = -1;
        X = x;
        Y = y;
        Index = -1;
    }


    public LongPoint(long x, long y, int index)
    {
        Index = -1;
        X = x;
        Y = y;
        Index = index;
    }


    /// <summary>
    /// The struct is passed by value, so only the local copy of left changes and the caller's
    /// operands stay as they were. Index is carried over from left.
    /// </summary>
    public static LongPoint operator +(LongPoint left, LongPoint right)
    {
        left.X = left.X + right.X;
        left.Y = left.Y + right.Y;

        return left;
    }


    public static LongPoint operator -(LongPoint left, LongPoint right)
    {
        left.X = left.X - right.X;
        left.Y = left.Y - right.Y;

        return left;
    }


    public long SquaredLength()
    {
        return X * X + Y * Y;
    }


    public static long SquaredLengthOf(ref LongPoint point)
    {
        return point.X * point.X + point.Y * point.Y;
    }


    public static void Subtract(ref LongPoint left, ref LongPoint right, out LongPoint result)
    {
        result = new LongPoint(left.X - right.X, left.Y - right.Y);
    }


    public static void Subtract(ref LongPoint left, ref LongPoint right)
    {
        left.X = left.X - right.X;
        left.Y = left.Y - right.Y;
    }


    public static void Add(ref LongPoint left, ref LongPoint right, out LongPoint result)
    {
        result = new LongPoint(left.X + right.X, left.Y + right.Y);
    }


    public static void Add(ref LongPoint left, ref LongPoint right)
    {
        left.X = left.X + right.X;
        left.Y = left.Y + right.Y;
    }


    /// <summary>
    /// The cross product of (second−first) and (third−second). It is positive for a left
    /// (counter-clockwise) turn, negative for a right turn and zero when the points are collinear.
    /// Example: (0,0), (1,0), (1,1) give 1·1 − 0·0 = 1.
    /// </summary>
    public static long Orientation(ref LongPoint first, ref LongPoint second, ref LongPoint third)
    {
        return (second.X - first.X) * (third.Y - second.Y) - (second.Y - first.Y) * (third.X - second.X);
    }


    public bool IsSamePoint(ref LongPoint other)
    {
        if (X == other.X && Y == other.Y)
            return true;
        else
            return false;
    }


    /// <summary>
    /// True when this point is other itself or lies one less in X, in Y or in both. For other=(5,5)
    /// the matches are (5,5), (5,4), (4,5) and (4,4).
    /// </summary>
    public bool IsNeighborOf(ref LongPoint other)
    {
        if (X == other.X)
            if (Y == other.Y || Y == other.Y - 1)
                return true;

        if (X == other.X - 1)
            if (Y == other.Y || Y == other.Y - 1)
                return true;

        return false;
    }


    public override string ToString()
    {
        return "[" + X.ToString() + ", " + Y.ToString() + "]";
    }
}


internal sealed class PrinterStatus : FDeviceStatus
{
    private FSdcpStatus status;
    private FSdcpPrintStatus printStatus;
    public FSdcpStatus GetStatus()
    {
        return status;
    }
    public void SetStatus(FSdcpStatus value)
    {
        status = value;
    }
    public FSdcpPrintStatus GetPrintStatus()
    {
        return printStatus;
    }
    public void SetPrintStatus(FSdcpPrintStatus value)
    {
        printStatus = value;
    }

    /// <summary>
    /// Builds a multi-line report. File name, layer progress and remaining time are added only
    /// while the machine reports the printing status.
    /// </summary>
    public override string ToString()
    {
        string a = "Last update: " + lastUpdate.ToString() + Environment.NewLine;


        a = a + "Status:         " + GetStatus().ToString() + Environment.NewLine;
        a = a + "Print Status:   " + GetPrintStatus().ToString() + Environment.NewLine;
        a = a + "Printer Type:   " + ListUtil.WebString(PrinterType) + Environment.NewLine;
        a = a + "Serial Number:  " + ListUtil.WebString(SerialNumber) + Environment.NewLine;
        a = a + "Firmware:       " + ListUtil.WebString(FirmWareVersion) + Environment.NewLine;

        if (GetStatus() == FSdcpStatus.SDCP_MACHINE_STATUS_PRINTING)
        {
            a = a + "Printing File:  " + CurrentFile + Environment.NewLine;
            a = a + "Layer:          " + CurrentLayer.ToString() + "/" + TotalLayers.ToString() + Environment.NewLine;
            a = a + "Remaining Time: " + TimeEstimate + Environment.NewLine;
        }

        return a;
    }
}


/// <summary>
/// One layer record. Its header holds three floats and six ints (36 bytes, matching HeaderSize),
/// which give the position and length of the layer's run-encoded image. Anti-aliased slices keep
/// extra image levels with headers in further tables.
/// </summary>
internal sealed class LayerData : LayerWriter
{
    public float PositionZ;
    public float ExposureTime;
    public float LightOffTime;
    public int DataAddress;
    public int DataLength;
    public int Reserved1;
    public int Reserved2;
    public int Reserved3;
    public int Reserved4;


    public LayerData(int index, float height, float thickness, float exposureTime, float lightOffTime) : base(index, height, thickness, null)
    {
        // Stores the middle of the layer: height minus half the thickness, clamped at 0. Example:
        // height 0.1 with thickness 0.05 gives 0.075, and height 0.02 gives 0 instead of −0.005.
        PositionZ = Math.Max(0, height - 0.5f * thickness);
        ExposureTime = exposureTime;
        LightOffTime = lightOffTime;
    }

    public static readonly int HeaderSize = 36;


    public override void ReadBody(Stream stream, SliceBase slice)
    {
        LayerInfo2 info = (LayerInfo2)slice;
        BinaryReader reader = new BinaryReader(stream);

        PositionZ = reader.ReadSingle();
        ExposureTime = reader.ReadSingle();
        LightOffTime = reader.ReadSingle();
        DataAddress = reader.ReadInt32();
        DataLength = reader.ReadInt32();
        Reserved1 = reader.ReadInt32();
        Reserved2 = reader.ReadInt32();
        Reserved3 = reader.ReadInt32();
        Reserved4 = reader.ReadInt32();

        // Remembers the position just after the header, so the caller can continue reading the
        // next header once the image blocks have been read from elsewhere.
        long position = reader.BaseStream.Position;
        SetImageData(ReadBlock(reader, DataAddress, DataLength));

        if (info.IsAntiAliased())
        {
            for (int level = 1; level < info.AntiAliasLevel; level++)
            {
                // The level tables follow the base table, each LayerCount·HeaderSize bytes long.
                // Example: 100 layers, level 2, layer 5 gives an offset past the table start of
                // 7200 + 180 = 7380. Only the address and length fields are used from these
                // headers.
                stream.Position = info.LayerTableOffset + info.LayerCount * HeaderSize * level + LayerIndex * HeaderSize;
                reader.ReadSingle();
                reader.ReadSingle();
                reader.ReadSingle();
                int address = reader.ReadInt32();
                int length = reader.ReadInt32();
                byte[] data = ReadBlock(reader, address, length);
                GetLevelImages().Add(data);
            }
        }

        reader.BaseStream.Position = position;
    }


    private static byte[] ReadBlock(BinaryReader reader, long address, int length)
    {
        Stream stream = reader.BaseStream;

        // The comparison is written as address > Length − length rather than address + length >
        // Length, so a large pair of values cannot overflow the sum.
        if (address < 0 || length < 0 || address > stream.Length - length)
            throw new InvalidDataException("Layer data lies outside the file.");

        stream.Position = address;
        return reader.ReadBytes(length);
    }


    /// <summary>
    /// The base image is written wherever the stream stands on entry. Its header goes into this
    /// layer's slot in the base table, and each level image is appended right after the previous
    /// image. The stream ends past the last image, so the next layer's data follows it. DataLength
    /// must already be set, which SetImage does.
    /// </summary>
    public override void WriteBody(Stream stream, SliceBase slice)
    {
        LayerInfo2 info = (LayerInfo2)slice;
        BinaryWriter writer = new BinaryWriter(stream);

        DataAddress = (int)stream.Position;

        stream.Position = info.LayerTableOffset + LayerIndex * HeaderSize;
        writer.Write(PositionZ);
        writer.Write(ExposureTime);
        writer.Write(LightOffTime);
        writer.Write(DataAddress);
        writer.Write(DataLength);
        writer.Write(Reserved1);
        writer.Write(Reserved2);
        writer.Write(Reserved3);
        writer.Write(Reserved4);
        stream.Position = DataAddress;
        writer.Write(GetImageData());

        if (info.IsAntiAliased())
        {
            for (int level = 1; level < info.AntiAliasLevel; level++)
            {
                int address = (int)stream.Position;
                int length = GetLevelImages()[level - 1].Length;

                stream.Position = info.LayerTableOffset + info.LayerCount * HeaderSize * level + LayerIndex * HeaderSize;

                writer.Write(PositionZ);
                writer.Write(ExposureTime);
                writer.Write(LightOffTime);
                writer.Write(address);
                writer.Write(length);
                writer.Write(Reserved1);
                writer.Write(Reserved2);
                writer.Write(Reserved3);
                writer.Write(Reserved4);

                stream.Position = address;
                writer.Write(GetLevelImages()[level - 1]);
            }
        }
    }


    /// <summary>
    /// Despite the name, this decodes the stored runs into one byte per pixel. Non-anti-aliased
    /// slices return the base mask as is.
    /// </summary>
    public override byte[] EncodeImage(SliceBase slice, byte[] buffer = null)
    {
        LayerInfo2 info = (LayerInfo2)slice;

        if (!info.IsAntiAliased())
            return PixelRunCodec.DecodeMaskRuns(info.ResolutionX, info.ResolutionY, GetImageData(), 1);

        byte[] decoded;
        int i, level, j;
        byte step;
        byte[] image = new byte[info.ResolutionY * info.ResolutionX];

        // Each layer that covers a pixel adds one step. With 4 levels, step is 64 and the final
        // level adds 63, so a pixel covered by all four reaches 64+64+64+63 = 255 instead of
        // wrapping to 0. With 2 levels the sum is 128+127.
        step = (byte)(256 / info.AntiAliasLevel);

        decoded = PixelRunCodec.DecodeMaskRuns(info.ResolutionX, info.ResolutionY, GetImageData(), 1);
        for (i = 0; i < decoded.Length; i++)
            if (decoded[i] > 0)
                image[i] += step;

        for (level = 0; level < info.AntiAliasLevel - 1; level++)
        {
            if (level == info.AntiAliasLevel - 2)
                step--;

            decoded = PixelRunCodec.DecodeMaskRuns(info.ResolutionX, info.ResolutionY, GetLevelImages()[level], 1);
            for (j = 0; j < decoded.Length; j++)
                if (decoded[j] > 0)
                    image[j] += step;
        }

        return image;
    }


    /// <summary>
    /// Stores the base level as runs with a threshold of 1, and records its length for the header
    /// written by WriteBody.
    /// </summary>
    public override void SetImage(byte[] image, SliceBase slice)
    {
        LayerInfo2 info = (LayerInfo2)slice;

        SetImageData(PixelRunCodec.EncodeThresholdRuns(image, 1));
        DataLength = GetImageData().Length;

        if (info.IsAntiAliased())
        {
            int step = 256 / info.AntiAliasLevel;
            GetLevelImages().Clear();
            for (int level = 1; level < info.AntiAliasLevel; level++)
            {
                // Level thresholds rise in equal steps with an offset of 3. With 4 levels, step is
                // 64 and the thresholds are 67, 131 and 195, stored in order as level images 0, 1
                // and 2.
                int threshold = level * step + 3;
                GetLevelImages().Add(PixelRunCodec.EncodeThresholdRuns(image, (byte)threshold));
            }
        }
    }
}
