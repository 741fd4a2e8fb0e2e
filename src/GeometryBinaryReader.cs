/*
 * Reads geometry, settings and nested model objects from a binary stream, one typed value per
 * call, so callers must read in the order the data was written. The array, list and map reads here
 * take an Int32 count first, where -1 means null; counts passed through ReadCount are checked
 * against the bytes left. Nested objects are built from an Int32 type index via
 * SerializationHelper and read themselves back through this reader, with SerializationHelper.depth
 * saved and restored around them. A second set of read names is answered by a ResourceReader built
 * lazily on the same stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using SkiaSharp;
using FCore.objects;

internal sealed class GeometryBinaryReader : IValueReader, IDisposable
{
	private BinaryReader reader;
	public GeometryBinaryReader(Stream stream) { reader = new BinaryReader(stream); }
	/// <summary>
	/// Needs a seekable stream, since it compares Position with Length.
	/// </summary>
	public bool IsAtEnd() { return reader.BaseStream.Position == reader.BaseStream.Length; }
	/// <summary>
	/// Returns the count, letting -1 through as the null marker. Any other negative count, or one
	/// whose elements would need more bytes than remain, throws EndOfStreamException before
	/// anything is allocated; elementSize is the fewest bytes one element can take. Example: count
	/// 100 with elementSize 24 needs 2400 bytes left. The product is taken as long so a count near
	/// int.MaxValue cannot overflow.
	/// </summary>
	private int ReadCount(int elementSize) { int count = reader.ReadInt32(); if (count == -1) return count; long remaining = reader.BaseStream.Length - reader.BaseStream.Position; if (count < 0 || (long)count * elementSize > remaining) throw new EndOfStreamException(); return count; }
	/// <summary>
	/// Disposing the BinaryReader also closes the stream it wraps, since it was made without
	/// leaveOpen.
	/// </summary>
	public void Dispose() { reader.Dispose(); }
	/// <summary>
	/// Unlike the other reads, this one does not call SerializationHelper.Decrement first.
	/// </summary>
	public short ReadInt16() { return reader.ReadInt16(); }
	/// <summary>
	/// Per entry: a float key, a count of lists, and per list a count of pairs, each two Vector3 of
	/// three floats (24 bytes). The checks use 8 bytes per entry and 4 per list as the least each
	/// can take. A repeated key makes Dictionary.Add throw.
	/// </summary>
	public Dictionary<float, List<List<PointPair>>> ReadLayerMap() { SerializationHelper.Decrement(); int count = ReadCount(8); if (count == -1) return null; var s = new Dictionary<float, List<List<PointPair>>>(count); for (int i = 0; i < count; i++) { float key = reader.ReadSingle(); int count1 = ReadCount(4); var l1 = new List<List<PointPair>>(count1); for (int j = 0; j < count1; j++) { int count2 = ReadCount(24); var l2 = new List<PointPair>(count2); for (int k = 0; k < count2; k++) l2.Add(new PointPair(new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()), new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()))); l1.Add(l2); } s.Add(key, l1); } return s; }
	/// <summary>
	/// SortedDictionary returns the keys in ascending order whatever order they were written in;
	/// each array element is an X then a Y float.
	/// </summary>
	public SortedDictionary<float, List<Vector2[]>> ReadHeightMap() { SerializationHelper.Decrement(); int actDictionaryCount = reader.ReadInt32(); if (actDictionaryCount == -1) return null; var dict = new SortedDictionary<float, List<Vector2[]>>(); for (int i = 0; i < actDictionaryCount; ++i) { float index = reader.ReadSingle(); int actListCount = ReadCount(4); var list = new List<Vector2[]>(actListCount); for (int j = 0; j < actListCount; ++j) { int actArrCount = ReadCount(8); var vec = new Vector2[actArrCount]; for (int k = 0; k < actArrCount; k++) { vec[k].X = reader.ReadSingle(); vec[k].Y = reader.ReadSingle(); } list.Add(vec); } dict.Add(index, list); } return dict; }
	/// <summary>
	/// Each Bounds takes four Int32 values in constructor order; an inner count of 0 or -1 gives an
	/// empty list.
	/// </summary>
	public List<List<Bounds>> ReadPointLists() { SerializationHelper.Decrement(); var lol = new List<List<Bounds>>(); int fList = reader.ReadInt32(); if (fList == -1) return null; for (int j = 0; j < fList; ++j) { int cList = reader.ReadInt32(); var l = new List<Bounds>(); for (int i = 0; i < cList; i++) l.Add(new Bounds(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())); lol.Add(l); } return lol; }
	public FSupportGeometryType ReadGeometryType() { SerializationHelper.Decrement(); return (FSupportGeometryType)reader.ReadInt32(); }
	public BoundingBox ReadMeshSegment() { SerializationHelper.Decrement(); return new BoundingBox(new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()), new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle())); }
	public bool ReadBool() { SerializationHelper.Decrement(); return reader.ReadBoolean(); }
	public byte ReadByte() { SerializationHelper.Decrement(); return reader.ReadByte(); }
	public byte[] ReadByteArray() { SerializationHelper.Decrement(); int fList = ReadCount(1); if (fList == -1) return null; var l = new byte[fList]; for (int i = 0; i < l.Length; i++) l[i] = reader.ReadByte(); return l; }
	/// <summary>
	/// The Int32 is a packed ARGB value, as Color.FromArgb(int) reads it.
	/// </summary>
	public Color ReadColor() { SerializationHelper.Decrement(); return Color.FromArgb(reader.ReadInt32()); }
	public SKColor ReadSkColor() { SerializationHelper.Decrement(); return BitmapHelpers.FromArgb(reader.ReadInt32()); }
	public double ReadDouble() { SerializationHelper.Decrement(); return reader.ReadDouble(); }
	public double[] ReadDoubleArray() { SerializationHelper.Decrement(); int fList = ReadCount(8); if (fList == -1) return null; var l = new double[fList]; for (int i = 0; i < l.Length; i++) l[i] = reader.ReadDouble(); return l; }
	public float[] ReadFloatArray() { SerializationHelper.Decrement(); int fList = ReadCount(4); if (fList == -1) return null; var l = new float[fList]; for (int i = 0; i < l.Length; i++) l[i] = reader.ReadSingle(); return l; }
	/// <summary>
	/// Each element is 36 bytes: three vertex indices and three neighbor indices as Int32, then a
	/// normal of three floats.
	/// </summary>
	public Triangle2[] ReadVertexArray() { SerializationHelper.Decrement(); int fList = ReadCount(36); if (fList == -1) return null; var l = new Triangle2[fList]; for (int i = 0; i < l.Length; i++) { l[i] = new Triangle2(); l[i].VertexIndices = new GridIndex(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32()); l[i].NeighborIndices = new GridIndex(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32()); l[i].Normal = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); } return l; }
	public BoundsRect[] ReadFaceArray() { SerializationHelper.Decrement(); int fList = ReadCount(16); if (fList == -1) return null; var l = new BoundsRect[fList]; for (int i = 0; i < l.Length; i++) { l[i].Start = reader.ReadInt32(); l[i].Stop = reader.ReadInt32(); l[i].AltStart = reader.ReadInt32(); l[i].AltStop = reader.ReadInt32(); } return l; }
	public float ReadFloat() { SerializationHelper.Decrement(); return reader.ReadSingle(); }
	/// <summary>
	/// Takes 16 raw bytes in System.Guid byte order; if the stream ends early ReadBytes returns
	/// fewer and the Guid constructor throws.
	/// </summary>
	public System.Guid ReadGuid() { SerializationHelper.Decrement(); return new System.Guid(reader.ReadBytes(16)); }
	public List<System.Guid> ReadGuidList() { SerializationHelper.Decrement(); int fList = reader.ReadInt32(); if (fList == -1) return null; var l = new List<System.Guid>(); for (int i = 0; i < fList; i++) l.Add(new System.Guid(reader.ReadBytes(16))); return l; }
	public int ReadInt() { SerializationHelper.Decrement(); return reader.ReadInt32(); }
	public List<int> ReadIntList() { SerializationHelper.Decrement(); int fList = reader.ReadInt32(); if (fList == -1) return null; var l = new List<int>(); for (int i = 0; i < fList; i++) l.Add(reader.ReadInt32()); return l; }
	public int[] ReadIntArray() { SerializationHelper.Decrement(); int fList = ReadCount(4); if (fList == -1) return null; var l = new int[fList]; for (int i = 0; i < l.Length; i++) l[i] = reader.ReadInt32(); return l; }
	/// <summary>
	/// Depth is captured after the Decrement and put back on the null path and after all items, so
	/// nested ReadModel calls leave SerializationHelper.depth as the caller had it. Each item is an
	/// Int32 index into GetTypesById() followed by that type's own fields; Activator.CreateInstance
	/// needs a parameterless constructor.
	/// </summary>
	public List<T> ReadList<T>() where T : IModelProvider { SerializationHelper.Decrement(); var savedDepth = SerializationHelper.depth; int fList = reader.ReadInt32(); if (fList == -1) { SerializationHelper.depth = savedDepth; return null; } var l = new List<T>(); for (int i = 0; i < fList; i++) { int typeIndex = reader.ReadInt32(); T item = (T)Activator.CreateInstance(SerializationHelper.GetTypesById()[typeIndex]); item.ReadModel(this); l.Add(item); } SerializationHelper.depth = savedDepth; return l; }
	public long ReadLong() { SerializationHelper.Decrement(); return reader.ReadInt64(); }
	/// <summary>
	/// Fills row by row, [0,0], [0,1], [1,0], [1,1]; the Ones start value is overwritten in full.
	/// </summary>
	public Matrix2x2 ReadProfileSet() { SerializationHelper.Decrement(); var m = Matrix2x2.Ones; for (int i = 0; i < 2; i++) for (int j = 0; j < 2; j++) m[i, j] = reader.ReadSingle(); return m; }
	/// <summary>
	/// Same row-by-row order: nine floats here and sixteen in ReadDisplayModel, each overwriting
	/// its identity start.
	/// </summary>
	public Matrix3x3 ReadSupportGroup() { SerializationHelper.Decrement(); var m = Matrix3x3.Identity; for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) m[i, j] = reader.ReadSingle(); return m; }
	public Matrix4 ReadDisplayModel() { SerializationHelper.Decrement(); var m = Matrix4.Identity; for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) m[i, j] = reader.ReadSingle(); return m; }
	/// <summary>
	/// A leading bool says whether an item follows; false returns default(T) without reading a type
	/// index. Depth is saved after that flag and restored after the item's ReadModel, as in
	/// ReadList.
	/// </summary>
	public T ReadItem<T>() where T : IModelProvider { SerializationHelper.Decrement(); if (!reader.ReadBoolean()) return default(T); var savedDepth = SerializationHelper.depth; T item = (T)Activator.CreateInstance(SerializationHelper.GetTypesById()[reader.ReadInt32()]); item.ReadModel(this); SerializationHelper.depth = savedDepth; return item; }
	public short ReadShort() { SerializationHelper.Decrement(); return reader.ReadInt16(); }
	/// <summary>
	/// The count is a UTF-8 byte length, not a character count.
	/// </summary>
	public string ReadString() { SerializationHelper.Decrement(); var c = ReadCount(1); if (c == -1) return null; if (c == 0) return string.Empty; return Encoding.UTF8.GetString(reader.ReadBytes(c)); }
	/// <summary>
	/// Peeks up to 50 bytes after the length and rewinds, so the stream must be seekable. If the
	/// fixed 8-byte marker starts at offset i in them, the string is cut to i - 1 bytes, overriding
	/// the stored length; a marker at offset 12 reads 11 bytes. With no match, or a match at offset
	/// 1, the stored length is used.
	/// </summary>
	public string ReadLegacyString() { SerializationHelper.Decrement(); var c = ReadCount(1); if (c == -1) return null; if (c == 0) return string.Empty; const int checkBytes = 50; var toCutCount = 0; var sig = new byte[] { 1, 0, 0, 0, 65, 0, 0, 0 }; var dataBytes = reader.ReadBytes(checkBytes); reader.BaseStream.Position -= dataBytes.Length; for (int i = 0; i < dataBytes.Length - sig.Length; i++) { var found = true; for (int j = 0; j < 8; j++) { if (sig[j] != dataBytes[j + i]) found = false; } if (found) { toCutCount = i - 1; break; } } if (toCutCount != 0) c = toCutCount; return Encoding.UTF8.GetString(reader.ReadBytes(c)); }
	public uint ReadUInt() { SerializationHelper.Decrement(); return reader.ReadUInt32(); }
	public Vector2 ReadModelSetting() { SerializationHelper.Decrement(); return new Vector2(reader.ReadSingle(), reader.ReadSingle()); }
	public Vector2[] ReadModelSettings() { SerializationHelper.Decrement(); int fList = ReadCount(8); if (fList == -1) return null; var l = new Vector2[fList]; for (int i = 0; i < l.Length; i++) l[i] = new Vector2(reader.ReadSingle(), reader.ReadSingle()); return l; }
	public Vector3 ReadProfileValue() { SerializationHelper.Decrement(); return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); }
	public Vector3[] ReadVector3Array() { SerializationHelper.Decrement(); int fList = ReadCount(12); if (fList == -1) return null; var l = new Vector3[fList]; for (int i = 0; i < l.Length; i++) l[i] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); return l; }
	public Vector4 ReadConfigValue() { SerializationHelper.Decrement(); return new Vector4(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); }

	// The other version's read names, served by a ResourceReader over the same data.
	private ResourceReader other;
	/// <summary>
	/// Built on first use over the same BaseStream, so reads through it and through this reader
	/// advance one shared position.
	/// </summary>
	private ResourceReader Other => other ??= new ResourceReader(reader.BaseStream);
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
	/// <summary>
	/// Served by this class's ReadLegacyString rather than by the ResourceReader.
	/// </summary>
	public string ReadText() => ReadLegacyString();
	public Vector4 ReadTransform() => Other.ReadTransform();
	public SortedDictionary<float, List<Vector2[]>> ReadTriangleMap() => Other.ReadTriangleMap();
	public Vector33 ReadVertex() => Other.ReadVertex();
	public Vector33[] ReadVertices() => Other.ReadVertices();
}
