/*
 * Writes settings objects and geometry values to a stream through a BinaryWriter, in a compact
 * binary layout with no field names or tags. Serialized objects receive it as a SettingsWriter and
 * call its Write overloads, and each overload forwards to one typed method. WriteObject and
 * WriteObjectList put a numeric type id from SerializationHelper before each object, then let the
 * object serialize itself into this same instance, so nested objects recurse. Variable-length
 * values start with an int32 count, where -1 marks null. A reader must therefore consume values in
 * exactly the order they were written.
 */
#nullable disable
using FCore.objects;
using System;
using System.IO;


internal sealed class BinarySerializer : SettingsWriter, IDisposable
{
	/// <summary>
	/// The BinaryWriter over the caller's stream; every method appends to it in call order.
	/// </summary>
	private BinaryWriter writer;

	public BinarySerializer(Stream stream)
	{
		// This is the single-argument constructor, so disposing the BinaryWriter also closes this
		// stream.
		writer = new BinaryWriter(stream);
	}

	public void Flush()
	{
		writer.Flush();
	}

	/// <summary>
	/// Disposing the BinaryWriter also closes the stream passed to the constructor, so nothing can
	/// be written after this call.
	/// </summary>
	public void Dispose()
	{
		writer.Dispose();
	}

	public void WriteInt16(short value)
	{
		writer.Write(value);
	}

	/// <summary>
	/// Layout: an int32 entry count, then for each entry the float key and an int32 count of span
	/// lists, then for each list an int32 span count followed by six values per span (start x, y,
	/// z, then end x, y, z). Entries come in Dictionary enumeration order, which is not sorted by
	/// key.
	/// </summary>
	public void WriteFloatKeyedListMap(System.Collections.Generic.Dictionary<float, System.Collections.Generic.List<System.Collections.Generic.List<Span2>>> map)
	{
		// A null map writes -1 where the count would go, while an empty map writes 0 and nothing
		// more, so a reader can tell the two apart; the other nullable writers follow the same
		// rule.
		if (map == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(map.Count);
		foreach (System.Collections.Generic.KeyValuePair<float, System.Collections.Generic.List<System.Collections.Generic.List<Span2>>> item in map)
		{
			writer.Write(item.Key);
			writer.Write(item.Value.Count);
			using System.Collections.Generic.List<System.Collections.Generic.List<Span2>>.Enumerator enumerator2 = item.Value.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				System.Collections.Generic.List<Span2> current2 = enumerator2.Current;
				writer.Write(current2.Count);
				foreach (Span2 item2 in current2)
				{
					Span2 span = item2;
					writer.Write(span.Start.x);
					writer.Write(span.Start.y);
					writer.Write(span.Start.z);
					writer.Write(span.End.x);
					writer.Write(span.End.y);
					writer.Write(span.End.z);
				}
			}
		}
	}

	/// <summary>
	/// Same nesting as WriteFloatKeyedListMap, except each inner item is a point array: the key,
	/// the list count, then for each array its length and its x, y pairs. SortedDictionary
	/// enumerates in ascending key order, so equal maps produce identical bytes.
	/// </summary>
	public void WriteSortedVector2ListMap(System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2[]>> map)
	{
		if (map == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(map.Count);
		foreach (System.Collections.Generic.KeyValuePair<float, System.Collections.Generic.List<Vector2[]>> item in map)
		{
			writer.Write(item.Key);
			writer.Write(item.Value.Count);
			using System.Collections.Generic.List<Vector2[]>.Enumerator enumerator2 = item.Value.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				Vector2[] current2 = enumerator2.Current;
				writer.Write(current2.Length);
				Vector2[] array = current2;
				foreach (Vector2 point in array)
				{
					writer.Write(point.x);
					writer.Write(point.y);
				}
			}
		}
	}

	/// <summary>
	/// Writes an int32 outer count, then for each inner list its count and four fields per edge:
	/// start index, end index, left neighbor, right neighbor.
	/// </summary>
	public void WriteHalfEdgeLists(System.Collections.Generic.List<System.Collections.Generic.List<HalfEdge>> lists)
	{
		if (lists == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(lists.Count);
		foreach (System.Collections.Generic.List<HalfEdge> item in lists)
		{
			writer.Write(item.Count);
			foreach (HalfEdge item2 in item)
			{
				HalfEdge edge = item2;
				writer.Write(edge.StartIndex);
				writer.Write(edge.EndIndex);
				writer.Write(edge.LeftNeighbor);
				writer.Write(edge.RightNeighbor);
			}
		}
	}

	public void WriteIntList(System.Collections.Generic.List<int> list)
	{
		if (list == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(list.Count);
		foreach (int item in list)
		{
			writer.Write(item);
		}
	}

	public void WriteGuidList(System.Collections.Generic.List<System.Guid> list)
	{
		if (list == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(list.Count);
		foreach (System.Guid item in list)
		{
			// Each Guid is written as its 16-byte ToByteArray form with no length prefix, so a
			// list of 2 takes 4 + 32 bytes.
			writer.Write(item.ToByteArray());
		}
	}

	public void WriteSupportGeometryType(FSupportGeometryType value)
	{
		// The enum is stored as its int32 value, so renumbering FSupportGeometryType members
		// changes how existing data reads back.
		writer.Write((int)value);
	}

	public void WriteFloatArray(float[] value)
	{
		if (value == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(value.Length);
		// The array's raw memory is copied into one byte buffer and written in a single call. For
		// example, 3 floats write the int32 3 and then 12 bytes, 16 bytes in all.
		byte[] bytes = new byte[value.Length * 4];
		System.Buffer.BlockCopy(value, 0, bytes, 0, bytes.Length);
		writer.Write(bytes);
	}

	public void WriteIntArray(int[] value)
	{
		if (value == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(value.Length);
		byte[] bytes = new byte[value.Length * 4];
		System.Buffer.BlockCopy(value, 0, bytes, 0, bytes.Length);
		writer.Write(bytes);
	}

	public void WriteDoubleArray(double[] value)
	{
		if (value == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(value.Length);
		// Doubles take 8 bytes each, so 5 values give 4 + 40 bytes.
		byte[] bytes = new byte[value.Length * 8];
		System.Buffer.BlockCopy(value, 0, bytes, 0, bytes.Length);
		writer.Write(bytes);
	}

	public void WriteString(string value)
	{
		if (value == null)
		{
			writer.Write(-1);
			return;
		}
		// The prefix is the UTF-8 byte count, not the char count: "héllo" has 5 chars but writes 6
		// and then 6 bytes. An empty string writes 0 with no payload, which differs from null's
		// -1.
		if (System.Text.Encoding.UTF8.GetByteCount(value) == 0)
		{
			writer.Write(0);
			return;
		}
		writer.Write(System.Text.Encoding.UTF8.GetByteCount(value));
		writer.Write(System.Text.Encoding.UTF8.GetBytes(value));
	}

	public void WriteColor(System.Drawing.Color value)
	{
		// Stored as the packed 32-bit ARGB int.
		writer.Write(value.ToArgb());
	}

	public void WriteSkColor(SkiaSharp.SKColor value)
	{
		writer.Write(DrawingHelpers.ToArgb(value));
	}

	public void WriteVector3Array(Vector33[] value)
	{
		if (value == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(value.Length);
		for (int i = 0; i < value.Length; i++)
		{
			writer.Write(value[i].x);
			writer.Write(value[i].y);
			writer.Write(value[i].z);
		}
	}

	public void WriteBool(bool value)
	{
		writer.Write(value);
	}

	/// <summary>
	/// Writes the same two bytes as WriteInt16; the short Write overload routes here, while
	/// LogShort routes to WriteInt16.
	/// </summary>
	public void WriteInt162(short value)
	{
		writer.Write(value);
	}

	public void WriteSingle(float value)
	{
		writer.Write(value);
	}

	public void WriteUInt32(uint value)
	{
		writer.Write(value);
	}

	public void WriteVector2(Vector2 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
	}

	public void WriteVector4(Vector4 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
		writer.Write(value.w);
	}

	public void WriteMatrix3(Matrix32 value)
	{
		// Row-major order: [0,0], [0,1], [0,2], [1,0] and so on, nine values in all, which a
		// reader must fill in the same order.
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				writer.Write(value[i, j]);
			}
		}
	}

	public void WriteTransform(BoundingBox2 value)
	{
		// The box is written as min x, y, z and then max x, y, z.
		writer.Write(value.GetMin().x);
		writer.Write(value.GetMin().y);
		writer.Write(value.GetMin().z);
		writer.Write(value.GetMax().x);
		writer.Write(value.GetMax().y);
		writer.Write(value.GetMax().z);
	}

	public void WriteMatrix4(Matrix42 value)
	{
		// Sixteen values, row by row, in the same order as WriteMatrix3.
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				writer.Write(value[i, j]);
			}
		}
	}

	public void WriteMatrix2(Matrix2x2 value)
	{
		// Four values, in the order [0,0], [0,1], [1,0], [1,1].
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				writer.Write(value[i, j]);
			}
		}
	}

	public void WriteVector3(Vector33 value)
	{
		writer.Write(value.x);
		writer.Write(value.y);
		writer.Write(value.z);
	}

	public void WriteInt64(long value)
	{
		writer.Write(value);
	}

	public void WriteDouble(double value)
	{
		writer.Write(value);
	}

	public void WriteByte(byte value)
	{
		writer.Write(value);
	}

	public void WriteInt32(int value)
	{
		writer.Write(value);
	}

	public void WriteVector2Array(Vector2[] value)
	{
		if (value == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(value.Length);
		for (int i = 0; i < value.Length; i++)
		{
			writer.Write(value[i].x);
			writer.Write(value[i].y);
		}
	}

	public void WriteTriangleArray(Triangle2[] value)
	{
		if (value == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(value.Length);
		for (int i = 0; i < value.Length; i++)
		{
			// Nine values per element: the min corner, the max corner, then the cut point, each as
			// three components.
			writer.Write(value[i].m_Min.X);
			writer.Write(value[i].m_Min.Y);
			writer.Write(value[i].m_Min.Z);
			writer.Write(value[i].m_Max.X);
			writer.Write(value[i].m_Max.Y);
			writer.Write(value[i].m_Max.Z);
			writer.Write(value[i].m_CutPoint.x);
			writer.Write(value[i].m_CutPoint.y);
			writer.Write(value[i].m_CutPoint.z);
		}
	}

	public void WriteRectArray(IndexPair2[] value)
	{
		if (value == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(value.Length);
		for (int i = 0; i < value.Length; i++)
		{
			// Four indices per element, in field order from first to fourth.
			writer.Write(value[i].FirstIndex);
			writer.Write(value[i].SecondIndex);
			writer.Write(value[i].ThirdIndex);
			writer.Write(value[i].FourthIndex);
		}
	}

	public void WriteGuid(System.Guid value)
	{
		// Exactly 16 bytes with no length prefix, so the reader takes a fixed 16.
		writer.Write(value.ToByteArray());
	}

	public void WriteByteArray(byte[] value)
	{
		if (value == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(value.Length);
		// One byte per call after the int32 length, which gives the same bytes as writing the
		// whole array at once.
		for (int i = 0; i < value.Length; i++)
		{
			writer.Write(value[i]);
		}
	}

	/// <summary>
	/// Format: a bool presence flag, then, if present, the int32 id of the runtime type, then
	/// whatever the object's own Serialize writes through this same serializer. Using GetType()
	/// rather than T records the actual subclass.
	/// </summary>
	public void WriteObject<T>(T value) where T : ISerializableSettings
	{
		if (value == null)
		{
			writer.Write(false);
			return;
		}
		writer.Write(true);
		writer.Write(SerializationHelper.GetTypeToIdMap()[value.GetType()]);
		value.Serialize(this);
	}

	/// <summary>
	/// Unlike WriteObject, list items get no presence flag: the count, then for each item its type
	/// id and its payload.
	/// </summary>
	public void WriteObjectList<T>(System.Collections.Generic.List<T> list) where T : ISerializableSettings
	{
		if (list == null)
		{
			writer.Write(-1);
			return;
		}
		writer.Write(list.Count);
		if (list.Count > 0)
		{
			foreach (T item in list)
			{
				int typeId = SerializationHelper.GetTypeToIdMap()[item.GetType()];
				writer.Write(typeId);
				item.Serialize(this);
			}
		}
	}

	#region SettingsWriter
	// The overloads the serialized objects call, each on the typed writer above.
	public override void LogShort(short value) => WriteInt16(value);
	public override void Write(bool value) => WriteBool(value);
	public override void Write(byte value) => WriteByte(value);
	public override void Write(short value) => WriteInt162(value);
	public override void Write(int value) => WriteInt32(value);
	public override void Write(uint value) => WriteUInt32(value);
	public override void Write(long value) => WriteInt64(value);
	public override void Write(float value) => WriteSingle(value);
	public override void Write(double value) => WriteDouble(value);
	public override void Write(string value) => WriteString(value);
	public override void Write(System.Guid value) => WriteGuid(value);
	public override void Write(System.Drawing.Color value) => WriteColor(value);
	public override void Write(SkiaSharp.SKColor value) => WriteSkColor(value);
	public override void Write(FSupportGeometryType value) => WriteSupportGeometryType(value);
	public override void Write(Vector2 value) => WriteVector2(value);
	public override void Write(Vector33 value) => WriteVector3(value);
	public override void Write(Vector4 value) => WriteVector4(value);
	public override void Write(Matrix2x2 value) => WriteMatrix2(value);
	public override void Write(Matrix32 value) => WriteMatrix3(value);
	public override void Write(Matrix42 value) => WriteMatrix4(value);
	public override void Write(BoundingBox2 value) => WriteTransform(value);
	public override void Write(byte[] value) => WriteByteArray(value);
	public override void Write(int[] value) => WriteIntArray(value);
	public override void Write(float[] value) => WriteFloatArray(value);
	public override void Write(double[] value) => WriteDoubleArray(value);
	public override void Write(Vector2[] value) => WriteVector2Array(value);
	public override void Write(Vector33[] value) => WriteVector3Array(value);
	public override void Write(Triangle2[] value) => WriteTriangleArray(value);
	public override void Write(IndexPair2[] value) => WriteRectArray(value);
	public override void Write(System.Collections.Generic.List<int> value) => WriteIntList(value);
	public override void Write(System.Collections.Generic.List<System.Guid> value) => WriteGuidList(value);
	public override void Write(System.Collections.Generic.List<System.Collections.Generic.List<HalfEdge>> value) => WriteHalfEdgeLists(value);
	public override void Write(System.Collections.Generic.Dictionary<float, System.Collections.Generic.List<System.Collections.Generic.List<Span2>>> value) => WriteFloatKeyedListMap(value);
	public override void Write(System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2[]>> value) => WriteSortedVector2ListMap(value);
	/// <summary>
	/// The generic overloads send objects and object lists into the type-id format, so nested
	/// objects serialize recursively through this instance.
	/// </summary>
	public override void Write<T>(T value) => WriteObject(value);
	public override void Write<T>(System.Collections.Generic.List<T> value) => WriteObjectList(value);
	#endregion
}
