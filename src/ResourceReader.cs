/*
 * Decodes values from a little-endian binary stream in which most variable-size items carry an
 * Int32 count prefix, and a count of -1 stands for null. ResourceReader wraps one BinaryReader,
 * and every read advances its position, so callers must request values in exactly the order they
 * were written. Nearly every local read first calls SerializationHelper.DecrementDepth. Bulk reads
 * check the count against the bytes left before allocating. Component reads build objects from a
 * type id and let those objects deserialize themselves through this reader. PointClusterer groups
 * 3D points with k-means and chooses k by the highest summed silhouette score.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// Owns a BinaryReader built over the caller's stream, and disposing this reader disposes that
/// BinaryReader, which also closes the stream.
/// </summary>
sealed class
ResourceReader : IValueReader, System.IDisposable
{
    /// <summary>
    /// Every local read moves this reader's position, and ReadName is the only local method that
    /// moves it back.
    /// </summary>
    System.IO.BinaryReader br;
    
    public
    ResourceReader(
        System.IO.Stream str)
    {
        br =
            new System
                .IO
                .BinaryReader(str);
    }
    
    /// <summary>
    /// Goes through ReadFlag, so unlike ReadInt16 it also calls DecrementDepth.
    /// </summary>
    public bool
    ReadBool()
        =>
            ReadFlag();

    public void
    Dispose()
    {
        br.Dispose();
    }

    /// <summary>
    /// Throws EndOfStreamException before any allocation when count elements of elementSize bytes
    /// would run past the stream's end. The product is computed as a long so that a huge count
    /// cannot overflow: 100,000,000 elements of 24 bytes come to 2.4 billion bytes, which is beyond
    /// int range. Stream.Length and Position require a seekable stream.
    /// </summary>
    void
    EnsureAvailable(int count, int elementSize)
    {
        long remaining = br.BaseStream.Length - br.BaseStream.Position;
        if ((long)count * elementSize > remaining)
            throw new System.IO.EndOfStreamException();
    }

    /// <summary>
    /// Unlike ReadShortValue, this reads the Int16 without calling DecrementDepth.
    /// </summary>
    public short
    ReadInt16()
        =>
            br.ReadInt16();

    /// <summary>
    /// The layout is an Int32 key count, then for each key a float key and an Int32 list count,
    /// then for each list an Int32 span count followed by six floats per span. The checks use
    /// minimum sizes: 8 bytes per key (the key plus its list count), 4 bytes per list (its count)
    /// and 24 bytes per span. A repeated key makes Dictionary.Add throw ArgumentException.
    /// </summary>
    public Dictionary<float, List<List<Span2>>>
    ReadSpanMap()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1 )
            return null;

        // The check runs before the dictionary is pre-sized with length, so a corrupt count throws
        // here instead of reserving a huge table; for example, 1,000 keys need at least 8,000
        // remaining bytes.
        EnsureAvailable(length, 8);
        Dictionary<float,List<List<Span2>>> dict;
        dict =
            new
                Dictionary<
                    float,
                    List<List<Span2>>
                    >(
                        length
                     );

        for (int i = 0; i < length; i++)
        {
            float key = br.ReadSingle();
            int dataLength = br.ReadInt32();
            EnsureAvailable(dataLength, 4);
            List<List<Span2>> dataList;
            dataList =
                new
                    List<List<Span2>>(
                        dataLength
                     );

            for (int j = 0; j < dataLength; j++)
            {
                int internalLength = br.ReadInt32();
                EnsureAvailable(internalLength, 24);
                List<Span2> internalList;
                internalList =
                    new
                        List<Span2>(
                            internalLength
                         );
                for (int k = 0; k < internalLength; k++)
                {
                    // C# evaluates arguments left to right, so the first vector's X, Y and Z are
                    // read before the second vector's, matching the stream order.
                    internalList
                        .Add(
                            new
                                Span2(
                                    new
                                        Vector33(
                                            br.ReadSingle(),
                                            br.ReadSingle(),
                                            br.ReadSingle()),
                                    new
                                        Vector33(
                                            br.ReadSingle(),
                                            br.ReadSingle(),
                                            br.ReadSingle())));
                }
                dataList.Add(internalList);
            }

            dict.Add(key, dataList);
        }

        return dict;
    }

    /// <summary>
    /// Uses the same outer layout as ReadSpanMap, but each list holds an array of points at two
    /// floats each. The result is a SortedDictionary, so keys come back in ascending order whatever
    /// their order in the stream. The key count itself is not size-checked, because
    /// SortedDictionary takes no capacity.
    /// </summary>
    public System
            .Collections
            .Generic
            .SortedDictionary<float, List<Vector22[]>>
    ReadTriangleMap()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1)
        {
            return null;
        }

        var dict
            = new System.Collections.Generic.SortedDictionary
                <float, List<Vector22[]>>();
        for (int i = 0; i < length; i++)
        {
            float key = br.ReadSingle();
            int dataLength = br.ReadInt32();
            EnsureAvailable(dataLength, 4);
            var dataList
                = new System.Collections.Generic.List
                    <Vector22[]>(dataLength);

            for (int j = 0; j < dataLength; j++)
            {
                int internalLength = br.ReadInt32();
                EnsureAvailable(internalLength, 8);
                Vector22[] internalList = new Vector22[internalLength];
                for (int k = 0; k < internalLength; k++)
                {
                    // Each point is filled X then Y, 8 bytes per point, as checked above.
                    internalList[k].X = br.ReadSingle();
                    internalList[k].Y = br.ReadSingle();
                }

                dataList.Add(internalList);
            }

            dict.Add(key, dataList);
        }

        return dict;
    }

    /// <summary>
    /// Reads an Int32 list count (-1 for null), then for each list an Int32 edge count and four
    /// Int32 values per HalfEdge, passed to its constructor in stream order. No size checks run
    /// here, so a short stream surfaces as EndOfStreamException from ReadInt32.
    /// </summary>
    public List<List<HalfEdge>>
    ReadLayerLists()
    {
        SerializationHelper.DecrementDepth();
        List<List<HalfEdge>> gMesh =
            new
                List
                    <
                        List
                            <HalfEdge>
                        >();
        int gMeshLength = br.ReadInt32();
        if (gMeshLength == -1 )
            return null;

        for (int i = 0; i < gMeshLength; i++)
        {
            int internalLength = br.ReadInt32();

            List<HalfEdge> internalList =
                new
                    List
                        <HalfEdge>();
            for (int j = 0; j < internalLength; j++)
            {
                internalList
                    .Add(
                        new
                            HalfEdge(
                                br.ReadInt32(),
                                br.ReadInt32(),
                                br.ReadInt32(),
                                br.ReadInt32()
                             )
                     );
            }

            gMesh.Add(internalList);
        }

        return gMesh;
    }

    /// <summary>
    /// The raw Int32 is cast to the enum without a range check, so values the enum does not define
    /// pass through unchanged.
    /// </summary>
    public FSupportGeometryType
    ReadSupportType()
    {
        SerializationHelper.DecrementDepth();
        return ( FSupportGeometryType )
                br.ReadInt32();
    }

    /// <summary>
    /// Reads six floats: the first three form the first Vector33 and the next three form the
    /// second.
    /// </summary>
    public BoundingBox2
    ReadPair()
    {
        SerializationHelper.DecrementDepth();
        return 
            new 
                BoundingBox2(
                        new 
                            Vector33(
                                    br.ReadSingle(), 
                                    br.ReadSingle(), 
                                    br.ReadSingle()
                                ), 
                        new 
                            Vector33(
                                    br.ReadSingle(), 
                                    br.ReadSingle(), 
                                    br.ReadSingle()
                                )
                    );
    }

    public bool ReadFlag()
    {
        SerializationHelper.DecrementDepth();
        return br.ReadBoolean();
    }

    public byte ReadByteValue()
    {
        SerializationHelper.DecrementDepth();
        return br.ReadByte();
    }

    /// <summary>
    /// Returns null for -1 and an empty array for 0; otherwise it confirms that length bytes remain
    /// and then reads them one at a time.
    /// </summary>
    public byte[] ReadBytes()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1)
            return null;

        EnsureAvailable(length, 1);
        byte[] dataList = new byte[length];
        for (int i = 0; i < dataList.Length; i++)
        {
            dataList[i] = br.ReadByte();
        }
        return dataList;
    }

    /// <summary>
    /// Color.FromArgb(int) unpacks one 32-bit value with alpha in the top byte, then red, green and
    /// blue, so 0xFF0000FF reads as opaque blue.
    /// </summary>
    public System
        .Drawing.Color
    ReadColor()
    {
        SerializationHelper.DecrementDepth();
        return System
                .Drawing
                .Color
                .FromArgb(
                    br.ReadInt32()
                );
    }

    /// <summary>
    /// Reads the same packed 32-bit value as ReadColor but converts it through
    /// DrawingHelpers.FromArgb.
    /// </summary>
    public SkiaSharp.SKColor ReadSKColor()
    {
        SerializationHelper.DecrementDepth();
        return DrawingHelpers.FromArgb(br.ReadInt32());
    }

    public double ReadDouble()
    {
        SerializationHelper.DecrementDepth();
        return br.ReadDouble();
    }

    public double[] ReadDoubles()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1 )
            return null;

        // Each double takes 8 bytes, so 10 elements need 80 remaining bytes before the array is
        // created.
        EnsureAvailable(length, 8);
        double[] dataList = new double[length];
        for (int i = 0; i < dataList.Length; i++)
        {
            dataList[i] = br.ReadDouble();
        }
        return dataList;
    }

    public float[] ReadFloats()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1)
        {
            return null;
        }

        // Each float takes 4 bytes, so 25 elements need 100 remaining bytes.
        EnsureAvailable(length, 4);
        float[] dataList = new float[length];
        for (int i = 0; i < dataList.Length; i++)
        {
            dataList[i] = br.ReadSingle();
        }

        return dataList;
    }

    /// <summary>
    /// Each Triangle2 takes 36 bytes: three Int32 indices, then three Int32 adjacent indices, then
    /// three floats for the normal, read in that order.
    /// </summary>
    public Triangle2[] ReadBodies()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1 )
            return null;

        EnsureAvailable(length, 36);
        Triangle2[] dataList =
            new Triangle2[length];
        for (int i = 0; i < dataList.Length; i++)
        {
            dataList[i] =
                new Triangle2();

            dataList[i].Indices =
                new IntTriple(
                         br.ReadInt32(),
                         br.ReadInt32(),
                         br.ReadInt32());

            dataList[i].AdjacentIndices =
                new IntTriple(
                         br.ReadInt32(),
                         br.ReadInt32(),
                         br.ReadInt32());

            dataList[i].Normal =
                new Vector33(
                        br.ReadSingle(),
                        br.ReadSingle(),
                        br.ReadSingle());
        }
        return dataList;
    }
    
    /// <summary>
    /// Each entry is four Int32 values (16 bytes), assigned to the first through fourth index
    /// fields in stream order.
    /// </summary>
    public IndexPair2[] ReadFaces()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1 )
            return null;

        EnsureAvailable(length, 16);
        IndexPair2[] dataList =
            new IndexPair2[length];

        for (int i = 0; i < dataList.Length; i++)
        {
            dataList[i].FirstIndex =
                    br.ReadInt32();

            dataList[i].SecondIndex =
                    br.ReadInt32();

            dataList[i].ThirdIndex =
                    br.ReadInt32();

            dataList[i].FourthIndex =
                    br.ReadInt32();

        }
        
        return dataList;
    }

    public float ReadFloat()
    {
        SerializationHelper.DecrementDepth();
        return br.ReadSingle();
    }

    /// <summary>
    /// Reads a Guid as 16 raw bytes in the byte order that the Guid(byte[]) constructor expects; if
    /// fewer than 16 bytes remain, that constructor throws ArgumentException.
    /// </summary>
    public System.Guid ReadGuid()
    {
        SerializationHelper.DecrementDepth();
        return
            new System.Guid(br.ReadBytes(16));
    }

    /// <summary>
    /// Unlike the array reads, the count is not checked against the remaining bytes, and the list
    /// grows as items are added.
    /// </summary>
    public List<System.Guid> ReadGuids()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1) 
            return null;

        List<System.Guid> dataList = 
            new List<System.Guid>();
        for (int i = 0; i < length; i++)
        {
            dataList
                .Add(
                    new System.Guid(br.ReadBytes(16)));
        }
        return dataList;
    }

    public int ReadInt()
    {
        SerializationHelper.DecrementDepth();
        return br.ReadInt32();
    }

    /// <summary>
    /// Has the same shape as ReadGuids, with four-byte items; ReadIntArray is the size-checked
    /// array form.
    /// </summary>
    public List<int> ReadInts()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1)
        {
            return null;
        }

        List<int> dataList = new List<int>();
        for (int i = 0; i < length; i++)
        {
            dataList.Add(br.ReadInt32());
        }
        return dataList;
    }

    public int[] ReadIntArray()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1 )
            return null;

        EnsureAvailable(length, 4);
        int[] dataList = new int[length];
        for (int i = 0; i < dataList.Length; i++)
        {
            dataList[i] = br.ReadInt32();
        }
        return dataList;
    }

    /// <summary>
    /// Reads a count, then for each item an Int32 type id that is mapped to a Type and instantiated
    /// with Activator.CreateInstance, which needs a public parameterless constructor. The new
    /// object then reads its own fields by calling back into this reader. Depth is captured after
    /// this call's own decrement and restored on both exits, so decrements made by nested reads do
    /// not carry past this list.
    /// </summary>
    public List<T>
    ReadComponents<T>()
        where T : ISerializableSettings
    {
        SerializationHelper.DecrementDepth();
        var matId = SerializationHelper.Depth;
        int length = br.ReadInt32();
        if(length == -1)
        {
            SerializationHelper.Depth = matId;
            return null;
        }

        List<T> dataList =
            new List<T>();

        for (int i = 0; i < length; i++)
        {
            int type = br.ReadInt32();
            T data =
                (T)System
                    .Activator
                    .CreateInstance(
                        SerializationHelper.GetIdToTypeMap()[type]);

            // Deserialize must consume exactly this item's bytes, or the next type id is read from
            // the wrong offset.
            data.Deserialize(this);

            dataList.Add(data);
        }

        SerializationHelper.Depth = matId;
        return dataList;
    }

    public long ReadLong()
    {
        SerializationHelper.DecrementDepth();
        return br.ReadInt64();
    }

    /// <summary>
    /// Fills the matrix with the first index as the outer loop, so the four floats land at [0,0],
    /// [0,1], [1,0] and [1,1].
    /// </summary>
    public Matrix2x2 ReadEntry()
    {
        SerializationHelper.DecrementDepth();
        Matrix2x2 re = Matrix2x2.Zero;

        for (int i = 0; i < 2; i++)
            for (int j = 0; j < 2; j++)
                re[i, j] = br.ReadSingle();

        return re;
    }
    
    /// <summary>
    /// Reads nine floats in the same order, so the third float lands at [0,2] and the fourth at
    /// [1,0].
    /// </summary>
    public Matrix32 ReadMarker()
    {
        SerializationHelper.DecrementDepth();
        Matrix32 re = Matrix32.Zero;

        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
                re[i, j] = br.ReadSingle();

        return re;
    }

    /// <summary>
    /// Reads sixteen floats (64 bytes) in the same index order as ReadEntry, with no size check
    /// beforehand.
    /// </summary>
    public Matrix42
    ReadBounds()
    {
        SerializationHelper.DecrementDepth();
        Matrix42 re = Matrix42.Zero;

        for (int i = 0; i < 4; i++)
            for (int j = 0; j < 4; j++)
                re[i, j] = br.ReadSingle();

        return re;
    }

    /// <summary>
    /// A leading boolean marks whether a component is present; false returns default (null for
    /// reference types) without reading a type id. When it is true, an Int32 type id follows, and
    /// depth is saved and restored as in ReadComponents.
    /// </summary>
    public T ReadComponent<T>()
        where T : ISerializableSettings
    {
        SerializationHelper.DecrementDepth();
        if (!br.ReadBoolean())
            return default;

        var matId = SerializationHelper.Depth;

        T data =
            (T)System
                .Activator
                .CreateInstance(
                    SerializationHelper.GetIdToTypeMap()[br.ReadInt32()]);

        data.Deserialize(this);

        SerializationHelper.Depth = matId;

        return data;
    }

    public short ReadShortValue()
    {
        SerializationHelper.DecrementDepth();
        return br.ReadInt16();
    }

    /// <summary>
    /// The prefix is a byte count, not a character count, and the UTF-8 bytes follow it; -1 gives
    /// null and 0 gives an empty string. The size check matters because BinaryReader.ReadBytes
    /// returns a shorter array at the end of the stream instead of throwing.
    /// </summary>
    public string ReadString()
    {
        SerializationHelper.DecrementDepth();
        int size = br.ReadInt32();
        if (size == -1)
            return null;
        else if (size == 0)
            return string.Empty;

        EnsureAvailable(size, 1);
        return
            System
                .Text
                .Encoding
                .UTF8
                .GetString(
                    br.ReadBytes(size)
                  );
    }

    /// <summary>
    /// Reads a length-prefixed UTF-8 name as ReadString does, but first peeks at up to 50 following
    /// bytes for a fixed eight-byte marker and, when the marker is found, lets its position
    /// override the prefix. Peeking needs a seekable stream, because the position is moved back
    /// afterwards.
    /// </summary>
    public string ReadName()
    {
        SerializationHelper.DecrementDepth();
        int size = br.ReadInt32();
        if (size == -1)
            return null;
        else if (size == 0)
            return string.Empty;

        int bufferLength = 50;
        int bufferPosition = 0;

        var buffer = br.ReadBytes(bufferLength);
        // ReadBytes may return fewer than 50 bytes near the end of the stream, so the rewind and
        // the scan use the actual count.
        bufferLength = buffer.Length;
        byte[] TextureMagic = {0x01, 0x00, 0x00, 0x00, 0x41, 0x00, 0x00, 0x00};

        // Rewinds so that the name bytes are read again from their start below.
        br.BaseStream.Position = br.BaseStream.Position - bufferLength;

        // Tries start offsets from 0 up to bufferLength minus 9; with a full 50-byte peek that is
        // offsets 0 to 41, and the first match ends the scan.
        for (int i = 0; i < bufferLength - TextureMagic.Length; i++)
        {
            bool found = true;
            for (int j = 0; j < 8; j++)
            {
                if (TextureMagic[j] != buffer[j + i])
                    found = false;
            }

            if (found)
            {
                // The name length becomes one less than the marker's offset: a match at offset 12
                // sets size to 11, so 11 bytes are decoded and the byte before the marker and the
                // marker itself are left in the stream.
                bufferPosition = i - 1;
                break;
            }
        }

        // A result of 0 counts as no match, so the prefixed size stands.
        if (bufferPosition != 0)
            size = bufferPosition;
        EnsureAvailable(size, 1);
        return
            System
                .Text
                .Encoding
                .UTF8
                .GetString(
                    br.ReadBytes(size)
                  );
    }

    public uint ReadUInt()
    {
        SerializationHelper.DecrementDepth();
        return br.ReadUInt32();
    }

    public Vector22
    ReadSegment()
    {
        SerializationHelper.DecrementDepth();
        return new Vector22(
                    br.ReadSingle(),
                    br.ReadSingle());
    }

    public Vector22[] ReadSegments()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1 )
            return null;

        EnsureAvailable(length, 8);
        Vector22[] dataList = new Vector22[length];

        for (int i = 0; i < dataList.Length; i++)
        {
            dataList[i] = 
                new Vector22(
                         br.ReadSingle(),
                         br.ReadSingle());
        }
        return dataList;
    }

    public Vector33
    ReadVertex()
    {
        SerializationHelper.DecrementDepth();
        return
            new Vector33(
                br.ReadSingle(),
                br.ReadSingle(),
                br.ReadSingle());
    }

    public Vector33[]
    ReadVertices()
    {
        SerializationHelper.DecrementDepth();
        int length = br.ReadInt32();
        if (length == -1 )
            return null;

        // Each Vector33 takes 12 bytes, so 100 vertices need 1,200 remaining bytes.
        EnsureAvailable(length, 12);
        Vector33[] dataList = new Vector33[length];

        for (int i = 0; i < dataList.Length; i++)
        {
            dataList[i] = 
                    new Vector33(
                            br.ReadSingle(), 
                            br.ReadSingle(), 
                            br.ReadSingle());
        }
        return dataList;
    }

    public Vector4
    ReadTransform()
    {
        SerializationHelper.DecrementDepth();
        return
            new Vector4(
                br.ReadSingle(), 
                br.ReadSingle(), 
                br.ReadSingle(),
                br.ReadSingle());
    }

    // The other version's read names, served by a GeometryBinaryReader over the same data.
    private GeometryBinaryReader other;
    /// <summary>
    /// Created on first use over the same base stream, so reads through it and reads through br
    /// consume one underlying stream.
    /// </summary>
    private GeometryBinaryReader Other => other ??= new GeometryBinaryReader(br.BaseStream);
    public byte ReadByte() => Other.ReadByte();
    public byte[] ReadByteArray() => Other.ReadByteArray();
    public Vector4 ReadConfigValue() => Other.ReadConfigValue();
    public Matrix4 ReadDisplayModel() => Other.ReadDisplayModel();
    public double[] ReadDoubleArray() => Other.ReadDoubleArray();
    public BoundsRect[] ReadFaceArray() => Other.ReadFaceArray();
    public float[] ReadFloatArray() => Other.ReadFloatArray();
    public FSupportGeometryType ReadGeometryType() => Other.ReadGeometryType();
    public List<System.Guid> ReadGuidList() => Other.ReadGuidList();
    public SortedDictionary<float, List<Vector2[]>> ReadHeightMap() => Other.ReadHeightMap();
    public List<int> ReadIntList() => Other.ReadIntList();
    public T ReadItem<T>() where T : IModelProvider => Other.ReadItem<T>();
    public Dictionary<float, List<List<PointPair>>> ReadLayerMap() => Other.ReadLayerMap();
    public List<T> ReadList<T>() where T : IModelProvider => Other.ReadList<T>();
    public BoundingBox ReadMeshSegment() => Other.ReadMeshSegment();
    public Vector2 ReadModelSetting() => Other.ReadModelSetting();
    public Vector2[] ReadModelSettings() => Other.ReadModelSettings();
    public List<List<Bounds>> ReadPointLists() => Other.ReadPointLists();
    public Matrix2x2 ReadProfileSet() => Other.ReadProfileSet();
    public Vector3 ReadProfileValue() => Other.ReadProfileValue();
    public short ReadShort() => Other.ReadShort();
    public SkiaSharp.SKColor ReadSkColor() => Other.ReadSkColor();
    public Matrix3x3 ReadSupportGroup() => Other.ReadSupportGroup();
    /// <summary>
    /// Unlike its neighbours, ReadText is served locally by ReadName, including its marker scan.
    /// </summary>
    public string ReadText() => ReadName();
    public Vector3[] ReadVector3Array() => Other.ReadVector3Array();
    public Triangle2[] ReadVertexArray() => Other.ReadVertexArray();
} // class ResourceReader

/// <summary>
/// The public Cluster picks k by silhouette score, then clusters again with that k and returns the
/// centroids together with each point's cluster index. Starting centroids are random, so repeated
/// calls can give different results.
/// </summary>
static
class PointClusterer
{
    /// <summary>
    /// Unseeded and shared by all calls, so centroid picks differ between runs.
    /// </summary>
    static System.Random rand =
        new System.Random();

    /// <summary>
    /// Fewer than 3 points return 1 cluster without clustering. Otherwise it tries k from 2 to
    /// maxK, runs a full k-means for each, and keeps the k whose summed silhouette is largest;
    /// comparing sums picks the same k as comparing averages, because n is fixed.
    /// </summary>
    static
    int
    FindClusterCount(
        List<Vector33> pts,
        double thresh)
    {
        if (pts.Count < 3)
            return 1;

        int k, i;

        int n = pts.Count;
        int maxK,
            clusterPick = 2;

        // For example, 10 points give min(5, 9) = 5, 100 points give min(12, 99) = 12, and 4
        // points give 3. The n-1 cap keeps k below the point count, so every k tried can draw its
        // starting centroids from the points.
        maxK = System.Math.Min(System.Math.Max(5, n / 8), n - 1);

        float[] avgSil = new float[maxK + 1];
        float maxAvgSil = float.MinValue;

        for (k = clusterPick; k <= maxK; k++)
        {
            int[] clusterIdx =
                PointClusterer.Cluster(
                    pts, k,
                    thresh).Item2;

            float ptAvgSil = 0f;
            for (i = 0; i < n; i++)
            {
                ptAvgSil
                    +=
                        Silhouette(
                            i, pts,
                            clusterIdx, k);
            }

            avgSil[k] = ptAvgSil / n;

            // The strict comparison keeps the smaller k on ties.
            if (ptAvgSil > maxAvgSil)
            {
                maxAvgSil = ptAvgSil;
                clusterPick = k;
            }
        }
        return clusterPick;
    }

    /// <summary>
    /// Scores one point as (b - a) / max(a, b), where a is its mean distance to the rest of its own
    /// cluster and b is the lowest mean distance to any other non-empty cluster; for example, a = 1
    /// and b = 3 give about 0.667. maxK is the cluster count here, so clusters 0 to maxK-1 are
    /// scanned.
    /// </summary>
    static float
    Silhouette(
            int pt,
            List<Vector33> pts,
            int[] clusterIdx,
            int maxK)
    {
        Vector33 targetPt = pts[pt];
        int currCluster = clusterIdx[pt];

        // A point alone in its cluster scores 0, which also keeps a from being divided by a zero
        // count.
        if (System.Linq.Enumerable.Count(clusterIdx, c => c == currCluster) == 1)
            return 0f;

        int i, n2;
        float aScore = 0f;
        n2 = 0;

        for (i = 0; i < pts.Count; i++)
        {
            if (
                i != pt
                &&
                clusterIdx[i] == currCluster)
            {
                aScore += (targetPt - pts[i]).Length();
                n2++;
            }
        }

        float a = aScore / n2;

        float bScore = float.MaxValue;
        for (int k = 0; k < maxK; k++)
        {
            if (k != currCluster)
            {
                float score = 0f;
                int count = 0;
                for (i = 0; i < pts.Count; i++)
                {
                    if (clusterIdx[i] == k)
                    {
                        score += (targetPt - pts[i]).Length();
                        count++;
                    }
                }
                if (count > 0)
                    bScore =
                        System
                            .Math
                            .Min(
                                bScore,
                                score / count);
            }
        }

        float b = bScore;

        float s = (b - a) / System.Math.Max(a, b);

        return s;
    }

    /// <summary>
    /// The k-means runs used for scoring are discarded, so the returned grouping comes from a new
    /// random start with the chosen k.
    /// </summary>
    public static 
    System.Tuple<List<Vector33>, int[]> 
    Cluster(
                                    List<Vector33> pts, 
                                    double thresh)
    {
        int k = PointClusterer.FindClusterCount(
                    pts, 
                    thresh);

        return PointClusterer.Cluster(pts, k, thresh);
    }

    #region
    /// <summary>
    /// Starts from k input points taken in random order, then repeats assign-and-average passes
    /// until no centroid moves more than thresh.
    /// </summary>
    static 
    System.Tuple<
        List<Vector33>, int[]
    > 
    Cluster(
                                List<Vector33> pts, 
                                int k, 
                                double thresh)
    {
        int i,
            n = pts.Count;

        var centroids =
            System
                .Linq
                .Enumerable
                .ToArray(
                    System
                        .Linq
                        .Enumerable
                        .Take(
                            System
                                .Linq
                                .Enumerable
                                .OrderBy(
                                    pts,
                                    _ =>
                                        rand.Next()),
                       k)
                 );

        Vector33[] feeds = new Vector33[k];
        int[] counts = new int[k];
        int[] placements = new int[pts.Count];

        int iter = 0;
        while (true)
        {
            DebugDraw.LogMessage("K-means iter: " + iter);

            for (i = 0; i < k; i++)
            {
                feeds[i] = Vector33.Zero;
                counts[i] = 0;
            }

            for (i = 0; i < pts.Count; i++)
            {
                Vector33 currPt = pts[i];
                // Each point goes to the centroid with the smallest squared distance, which ranks
                // the same as the true distance without a square root; the strict comparison gives
                // ties to the lower index.
                int centroid = -1;
                double nearest = double.MaxValue, dist;
                for (int j = 0; j < centroids.Length; j++)
                {
                    dist = (centroids[j] - currPt).LengthSquared();
                    if (dist < nearest)
                    {
                        centroid = j;
                        nearest = dist;
                        placements[i] = centroid;
                    }
                }
                counts[centroid]++;
                feeds[centroid] += currPt;
            }

            // An empty cluster keeps its previous centroid instead of dividing by zero.
            for (i = 0; i < k; i++)
            {
                if (counts[i] > 0)
                    feeds[i] /= counts[i];
                else
                    feeds[i] = centroids[i];
            }

            // Keep going until not past threshold at all
            bool atCenter = true;
            // The clustering has converged when every centroid moves by at most thresh; for
            // example, with thresh 0.01, a move of 0.02 forces another pass.
            for (i = 0; i < k; i++)
            {
                if ((feeds[i] - centroids[i]).Length() > thresh)
                {
                    atCenter = false;
                }
            }

            // On exit, centroids still hold the previous positions, which are the ones this last
            // assignment used for the placements.
            if (atCenter)
                break;

            // Copies each new mean component by component into the existing centroid.
            for (i = 0; i < k; i++)
            {
                centroids[i].X = feeds[i].X;
                centroids[i].Y = feeds[i].Y;
                centroids[i].Z = feeds[i].Z;
            }

            iter++;
        }

        return new System.Tuple<List<Vector33>, int[]>(centroids.ToList(), placements);
    } // Cluster
    #endregion
} // class PointClusterer
