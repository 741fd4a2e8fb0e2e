using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;

public interface IValueReader
{
    bool ReadBool();
    short ReadInt16();
    List<T> ReadComponents<T>() where T : ISerializableSettings;
    T ReadComponent<T>() where T : ISerializableSettings;
    List<Guid> ReadGuids();
    List<int> ReadInts();
    List<List<HalfEdge>> ReadLayerLists();
    Dictionary<float, List<List<Span2>>> ReadSpanMap();
    /// <summary>
    /// SortedDictionary keeps its float keys in ascending order, unlike the Dictionary that
    /// ReadSpanMap returns.
    /// </summary>
    SortedDictionary<float, List<dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd[]>> ReadTriangleMap();
    FSupportGeometryType ReadSupportType();
    int[] ReadIntArray();
    byte[] ReadBytes();
    float[] ReadFloats();
    double[] ReadDoubles();
    string ReadString();
    string ReadName();
    Guid ReadGuid();
    Color ReadColor();
    SKColor ReadSKColor();
    Triangle2[] ReadBodies();
    IndexPair2[] ReadFaces();
    Vector33[] ReadVertices();
    dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd[] ReadSegments();
    /// <summary>
    /// ReadFlag and ReadBool, like ReadInt16 and ReadShortValue, share a return type but are
    /// distinct members. The implementation decides which one matches a stored value.
    /// </summary>
    bool ReadFlag();
    int ReadInt();
    short ReadShortValue();
    byte ReadByteValue();
    float ReadFloat();
    double ReadDouble();
    uint ReadUInt();
    long ReadLong();
    dje_zFSWHPDRQP3MEPK38UG2UGGSKTD9A_ejd ReadSegment();
    Vector33 ReadVertex();
    Vector4 ReadTransform();
    Matrix2x2 ReadEntry();
    Matrix32 ReadMarker();
    Matrix42 ReadBounds();
    BoundingBox2 ReadPair();
}
