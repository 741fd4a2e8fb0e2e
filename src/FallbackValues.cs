/*
 * Supplies placeholder results for every IValueReader read and reports itself as a fallback
 * through IsFallback. Nearly every primary read method follows the same three steps: call
 * SerializationHelper.Decrement, add a resource message to SerializationHelper.Log, and return a
 * fixed default. Those defaults are empty collections, null arrays, 1 for most numbers, white
 * colours, identity matrices and zero vectors. ReadInt16 and IsFallback skip those steps. A second
 * set of read methods does no logging of its own and forwards to one lazily created DefaultValues
 * instance, so callers using those names get that class's results instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SkiaSharp;

internal sealed class FallbackValues : IValueReader
{
    /// <summary>
    /// Unlike ReadShort, this returns 0 and neither calls Decrement nor writes a log entry.
    /// </summary>
    public short ReadInt16() => (short)0;
    /// <summary>
    /// Always true here, so a caller can tell these placeholder results apart from real reads.
    /// </summary>
    public bool IsFallback() => true;
    /// <summary>
    /// Collection reads return a new empty collection rather than null, so callers can iterate the
    /// result without a null check; the other list, map and dictionary reads below do the same.
    /// </summary>
    public Dictionary<float, List<List<PointPair>>> ReadLayerMap()
    {
        // Decrement runs before the log entry in every logging fallback read, and a new read
        // method added here would follow the same order.
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582536477));
        return [];
    }
    public SortedDictionary<float, List<Vector2[]>> ReadHeightMap()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582536510));
        return [];
    }
    public List<List<Bounds>> ReadPointLists()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582536660));
        return [];
    }
    public List<int> ReadIntList()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582536691));
        return [];
    }
    public List<Guid> ReadGuidList()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582536673));
        return [];
    }

    /// <summary>
    /// Returns a default-constructed BoundingBox, so its fields hold whatever that type's
    /// constructor gives them.
    /// </summary>
    public BoundingBox ReadMeshSegment()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534852));
        return new BoundingBox();
    }
    public bool ReadBool()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534755));
        return false;
    }
    /// <summary>
    /// Numeric fallbacks here and in ReadDouble, ReadFloat, ReadInt, ReadLong, ReadShort and
    /// ReadUInt are 1, not 0, so a value used as a count or divisor comes back as 1.
    /// </summary>
    public byte ReadByte()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534824));
        return 0x1;
    }
    /// <summary>
    /// Array reads return null instead of an empty array, unlike the collection reads, so callers
    /// must check for null; the same holds for every other array-returning method in this group.
    /// </summary>
    public byte[]? ReadByteArray()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534904));
        return null;
    }
    /// <summary>
    /// Colour fallbacks are white in both the System.Drawing form here and the SkiaSharp form in
    /// ReadSkColor.
    /// </summary>
    public Color ReadColor()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534734));
        return Color.White;
    }
    public SKColor ReadSkColor()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534722));
        return SKColors.White;
    }
    public double ReadDouble()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534837));
        return 1.0;
    }
    public double[] ReadDoubleArray()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582536619));
        return null;
    }
    public float[]? ReadFloatArray()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582536635));
        return null;
    }
    public Triangle2[] ReadVertexArray()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534976));
        return null;
    }
    public float ReadFloat()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534661));
        return 1f;
    }
    public Guid ReadGuid()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582535025));
        return Guid.Empty;
    }
    public int ReadInt()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582535005));
        return 1;
    }
    public int[] ReadIntArray()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582535018));
        return null;
    }
    /// <summary>
    /// The log entry appends the requested element type's short name, so each element type logs a
    /// distinct message while the returned list is always empty.
    /// </summary>
    public List<T> ReadList<T>() where T : IModelProvider
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534924) + typeof(T).Name);
        return [];
    }
    public long ReadLong()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534784));
        return 0x1;
    }
    /// <summary>
    /// The matrix reads return identities here and in ReadSupportGroup, while ReadDisplayModel
    /// returns Matrix4.None2 instead.
    /// </summary>
    public Matrix2x2 ReadProfileSet()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534812));
        return Matrix2x2.Identity;
    }
    public Matrix3x3 ReadSupportGroup()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534870));
        return Matrix3x3.Identity;
    }
    public Matrix4 ReadDisplayModel()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534894));
        return Matrix4.None2;
    }
    /// <summary>
    /// Builds a fresh T through its public parameterless constructor on every call; if T has none,
    /// Activator.CreateInstance throws MissingMethodException instead of returning a default.
    /// </summary>
    public T ReadItem<T>() where T : IModelProvider
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534937) + typeof(T).Name);
        return (T)Activator.CreateInstance(typeof(T))!;
    }
    public short ReadShort()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534673));
        return (short)0x1;
    }
    public string ReadString()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534747));
        return string.Empty;
    }
    public uint ReadUInt()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534713));
        return 1;
    }
    public Vector2 ReadModelSetting()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534706));
        return Vector2.Zero;
    }
    public Vector2[] ReadModelSettings()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534993));
        return null;
    }
    public Vector3 ReadProfileValue()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534802));
        return Vector3.Zero;
    }
    public Vector3[] ReadVector3Array()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534768));
        return null;
    }
    public Vector4 ReadConfigValue()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534688));
        return Vector4.Zero;
    }
    public BoundsRect[] ReadFaceArray()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534915));
        return null;
    }
    /// <summary>
    /// The fallback geometry type is the Cylinder member.
    /// </summary>
    public FCore.objects.FSupportGeometryType ReadGeometryType()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582536598));
        return FCore.objects.FSupportGeometryType.Cylinder;
    }
    /// <summary>
    /// Logs the same resource message as ReadString and likewise returns an empty string.
    /// </summary>
    public string ReadText()
    {
        SerializationHelper.Decrement();
        SerializationHelper.Log.Add(ResourceStrings.GetString(1582534747));
        return string.Empty;
    }

    // The other version's read names, served by a DefaultValues (its defaults).
    private DefaultValues other;
    /// <summary>
    /// Created on the first forwarded call and reused for every later one, so all forwarders below
    /// share one DefaultValues instance.
    /// </summary>
    private DefaultValues Other => other ??= new DefaultValues();
    /// <summary>
    /// These forwarders call neither Decrement nor Log themselves. Their results are DefaultValues'
    /// own defaults and do not depend on the values chosen by the methods above.
    /// </summary>
    public Triangle2[] ReadBodies() => Other.ReadBodies();
    public Matrix42 ReadBounds() => Other.ReadBounds();
    public byte ReadByteValue() => Other.ReadByteValue();
    public byte[] ReadBytes() => Other.ReadBytes();
    public T ReadComponent<T>() where T : ISerializableSettings => Other.ReadComponent<T>();
    public List<T> ReadComponents<T>() where T : ISerializableSettings => Other.ReadComponents<T>();
    public double[] ReadDoubles() => Other.ReadDoubles();
    public Matrix2x2 ReadEntry() => Other.ReadEntry();
    public IndexPair2[] ReadFaces() => Other.ReadFaces();
    public bool ReadFlag() => Other.ReadFlag();
    public float[] ReadFloats() => Other.ReadFloats();
    public List<Guid> ReadGuids() => Other.ReadGuids();
    public List<int> ReadInts() => Other.ReadInts();
    public List<List<HalfEdge>> ReadLayerLists() => Other.ReadLayerLists();
    public Matrix32 ReadMarker() => Other.ReadMarker();
    public string ReadName() => Other.ReadName();
    public BoundingBox2 ReadPair() => Other.ReadPair();
    public SkiaSharp.SKColor ReadSKColor() => Other.ReadSKColor();
    public Vector2 ReadSegment() => Other.ReadSegment();
    public Vector2[] ReadSegments() => Other.ReadSegments();
    public short ReadShortValue() => Other.ReadShortValue();
    public Dictionary<float, List<List<Span2>>> ReadSpanMap() => Other.ReadSpanMap();
    public FSupportGeometryType ReadSupportType() => Other.ReadSupportType();
    public Vector4 ReadTransform() => Other.ReadTransform();
    public SortedDictionary<float, List<Vector2[]>> ReadTriangleMap() => Other.ReadTriangleMap();
    public Vector33 ReadVertex() => Other.ReadVertex();
    public Vector33[] ReadVertices() => Other.ReadVertices();
}
