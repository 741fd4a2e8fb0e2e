/*
 * Reader contract for deserialization that returns one value per call: primitives, strings, GUIDs,
 * colors, arrays, nested lists, float-keyed maps, vectors, matrices, bounding boxes and typed
 * components, either singly or as lists.
 */
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;

public interface IValueReader
{
    bool ReadBool();
    short ReadInt16();
    /// <summary>
    /// ReadComponents and ReadComponent accept only types that implement ISerializableSettings.
    /// ReadList and ReadItem, below, require IModelProvider instead.
    /// </summary>
    List<T> ReadComponents<T>() where T : ISerializableSettings;
    T ReadComponent<T>() where T : ISerializableSettings;
    List<Guid> ReadGuids();
    List<int> ReadInts();
    List<List<HalfEdge>> ReadLayerLists();
    Dictionary<float, List<List<Span2>>> ReadSpanMap();
    SortedDictionary<float, List<Vector2[]>> ReadTriangleMap();
    FSupportGeometryType ReadSupportType();
    int[] ReadIntArray();
    byte[] ReadBytes();
    float[] ReadFloats();
    double[] ReadDoubles();
    string ReadString();
    string ReadName();
    Guid ReadGuid();
    /// <summary>
    /// ReadColor yields a System.Drawing Color, while ReadSKColor and ReadSkColor yield a SkiaSharp
    /// SKColor.
    /// </summary>
    Color ReadColor();
    SKColor ReadSKColor();
    Triangle2[] ReadBodies();
    IndexPair2[] ReadFaces();
    Vector33[] ReadVertices();
    Vector2[] ReadSegments();
    bool ReadFlag();
    int ReadInt();
    short ReadShortValue();
    byte ReadByteValue();
    float ReadFloat();
    double ReadDouble();
    uint ReadUInt();
    long ReadLong();
    Vector2 ReadSegment();
    Vector33 ReadVertex();
    Vector4 ReadTransform();
    Matrix2x2 ReadEntry();
    Matrix32 ReadMarker();
    Matrix42 ReadBounds();
    BoundingBox2 ReadPair();

    // The names below are the ones the ReadModel methods (IModelProvider) call; the names above are
    // the ones the Deserialize methods (ISerializableSettings) call. Each reader serves both.
    List<T> ReadList<T>() where T : IModelProvider;
    T ReadItem<T>() where T : IModelProvider;
    List<System.Guid> ReadGuidList();
    List<int> ReadIntList();
    List<List<Bounds>> ReadPointLists();
    Dictionary<float, List<List<PointPair>>> ReadLayerMap();
    SortedDictionary<float, List<Vector2[]>> ReadHeightMap();
    FSupportGeometryType ReadGeometryType();
    byte[] ReadByteArray();
    float[] ReadFloatArray();
    double[] ReadDoubleArray();
    string ReadText();
    SKColor ReadSkColor();
    Triangle2[] ReadVertexArray();
    /// <summary>
    /// The two name sets do not always return the same types. ReadFaces gives IndexPair2[] but
    /// ReadFaceArray gives BoundsRect[], ReadVertices gives Vector33[] but ReadVector3Array gives
    /// Vector3[], and ReadLayerLists and ReadPointLists differ in element type.
    /// </summary>
    BoundsRect[] ReadFaceArray();
    Vector3[] ReadVector3Array();
    Vector2[] ReadModelSettings();
    short ReadShort();
    byte ReadByte();
    Vector2 ReadModelSetting();
    Vector3 ReadProfileValue();
    Vector4 ReadConfigValue();
    Matrix2x2 ReadProfileSet();
    Matrix3x3 ReadSupportGroup();
    Matrix4 ReadDisplayModel();
    BoundingBox ReadMeshSegment();
}
