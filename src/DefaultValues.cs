/*
 * Answers typed read requests with fixed fallback values instead of reading any input. Most
 * methods first call SerializationHelper.DecrementDepth and add a string-table name to
 * SerializationHelper.ReadPropertyNames, which leaves a record of which reads were answered by a
 * default. Scalars mostly come back as 1, identities, zero vectors or white, lists and maps as new
 * empty collections, and arrays as null. The last group of methods records nothing itself and
 * forwards each call to a FallbackValues created on first use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FCore.objects;
using SkiaSharp;

internal sealed class DefaultValues : IValueReader
{
    /// <summary>
    /// This method and ReadBool leave SerializationHelper untouched. Their values also differ from
    /// the similar ReadShortValue, which gives 1, and ReadFlag, which gives false.
    /// </summary>
    public short ReadInt16() => 0;
    public bool ReadBool() => true;
    /// <summary>
    /// Each collection read builds a new empty instance on every call, so a caller that adds to the
    /// result does not change what later defaults return.
    /// </summary>
    public Dictionary<float, List<List<Span2>>> ReadSpanMap()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483355));
        return new Dictionary<float, List<List<Span2>>>();
    }
    public SortedDictionary<float, List<Vector2[]>> ReadTriangleMap()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483392));
        return new SortedDictionary<float, List<Vector2[]>>();
    }
    public List<List<HalfEdge>> ReadLayerLists()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483778));
        return new List<List<HalfEdge>>();
    }
    public List<int> ReadInts()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483813));
        return new List<int>();
    }
    public List<Guid> ReadGuids()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483735));
        return new List<Guid>();
    }
    public BoundingBox2 ReadPair()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032484082));
        // Both corners are the zero vector, so the default box has no extent.
        return new BoundingBox2(Vector3.Zero, Vector3.Zero);
    }
    public bool ReadFlag()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483605));
        return false;
    }
    /// <summary>
    /// Numeric scalar reads here default to 1 rather than 0, as do ReadDouble, ReadFloat, ReadInt,
    /// ReadLong, ReadUInt and ReadShortValue, so a value defaulted this way is never zero.
    /// </summary>
    public byte ReadByteValue()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032484014));
        return 1;
    }
    /// <summary>
    /// Array reads return null rather than an empty array, so callers must null-check the result
    /// before taking its length or indexing it.
    /// </summary>
    public byte[] ReadBytes()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032484094));
        return null;
    }
    /// <summary>
    /// Both color reads default to white, in System.Drawing's type here and in SkiaSharp's type in
    /// ReadSKColor.
    /// </summary>
    public Color ReadColor()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483664));
        return Color.White;
    }
    public SKColor ReadSKColor()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483708));
        return SKColors.White;
    }
    public double ReadDouble()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032484003));
        return 1;
    }
    public double[] ReadDoubles()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483757));
        return null;
    }
    public float[] ReadFloats()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483773));
        return null;
    }
    public Triangle2[] ReadBodies()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483958));
        return null;
    }
    public float ReadFloat()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483635));
        return 1;
    }
    public Guid ReadGuid()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483943));
        return Guid.Empty;
    }
    public int ReadInt()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483931));
        return 1;
    }
    public int[] ReadIntArray()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483860));
        return null;
    }
    /// <summary>
    /// The recorded name is the string-table prefix followed by the element type's Name, so
    /// defaulted reads of different component types show up as separate entries.
    /// </summary>
    public List<T> ReadComponents<T>() where T : ISerializableSettings
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483850) + typeof(T).Name);
        return new List<T>();
    }
    public long ReadLong()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032484022));
        return 1L;
    }
    /// <summary>
    /// The matrix reads return identity, so any transform built from a defaulted matrix leaves
    /// points where they are.
    /// </summary>
    public Matrix2x2 ReadEntry()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483994));
        return Matrix2x2.Identity;
    }
    public Matrix32 ReadMarker()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032484040));
        return Matrix32.Identity;
    }
    public Matrix42 ReadBounds()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032484080));
        return Matrix42.Identity;
    }
    /// <summary>
    /// Activator.CreateInstance needs a public parameterless constructor for a class T. Without one
    /// it throws MissingMethodException, and by then the name has already been recorded.
    /// </summary>
    public T ReadComponent<T>() where T : ISerializableSettings
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483871) + typeof(T).Name);
        return (T)Activator.CreateInstance(typeof(T));
    }
    public short ReadShortValue()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483591));
        return 1;
    }
    /// <summary>
    /// ReadName records the same string-table key, so a defaulted string and a defaulted name leave
    /// identical entries in ReadPropertyNames.
    /// </summary>
    public string ReadString()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483677));
        return string.Empty;
    }
    public uint ReadUInt()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483647));
        return 1;
    }
    /// <summary>
    /// Vector reads default to zero, while the array forms of the same data return null.
    /// </summary>
    public Vector2 ReadSegment()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483628));
        return Vector2.Zero;
    }
    public Vector2[] ReadSegments()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483911));
        return null;
    }
    public Vector33 ReadVertex()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483980));
        return Vector33.Zero;
    }
    public Vector33[] ReadVertices()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483686));
        return null;
    }
    public Vector4 ReadTransform()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032484054));
        return Vector4.Zero;
    }
    public IndexPair2[] ReadFaces()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483893));
        return null;
    }
    /// <summary>
    /// The support geometry falls back to Cylinder.
    /// </summary>
    public FSupportGeometryType ReadSupportType()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483720));
        return FSupportGeometryType.Cylinder;
    }
    public string ReadName()
    {
        SerializationHelper.DecrementDepth();
        SerializationHelper.ReadPropertyNames.Add(EncodedStringTable.LookupString(-2032483677));
        return string.Empty;
    }

    // The other version's read names, served by a FallbackValues (its defaults).
    private FallbackValues other;
    /// <summary>
    /// The instance is created on the first forwarded call and reused for every later one.
    /// </summary>
    private FallbackValues Other => other ??= new FallbackValues();
    /// <summary>
    /// Each forwarder is a pass-through that adds nothing to ReadPropertyNames itself, so its
    /// result is decided entirely by FallbackValues.
    /// </summary>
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
    public string ReadText() => Other.ReadText();
    public Vector3[] ReadVector3Array() => Other.ReadVector3Array();
    public Triangle2[] ReadVertexArray() => Other.ReadVertexArray();
}
