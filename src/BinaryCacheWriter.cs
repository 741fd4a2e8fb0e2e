/*
 * Serializes model data into a binary stream, with one overload per value type, so that model
 * objects can push their fields through IValueSetter in order. Each collection writes an Int32
 * count, or −1 for null, followed by its elements, and nested collections repeat the count at
 * every level. Model objects passed to the generic overloads write a type code and then call
 * LoadModel, which calls back into these methods, so a whole object graph flows through one
 * writer. No field names or tags are written, so a reader must consume values in exactly the order
 * they were assigned.
 */
using FCore.fmath;
using FCore.fmodel;
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

#nullable enable

/// <summary>
/// A simplified binary writer that serializes model data.
/// </summary>

internal sealed class BinaryCacheWriter : IValueSetter, IDisposable {
    #region Members

    /// <summary>
    /// The single writer shared by every overload; each call appends at its current position, so
    /// the sequence of calls is the file layout.
    /// </summary>
    private BinaryWriter m_writer;

    #endregion
    #region Constructors

    public BinaryCacheWriter(Stream output) {
        // Uses BinaryWriter's defaults: primitives are written little-endian, and disposing this
        // writer also closes the given stream.
        this.m_writer = new BinaryWriter(output);
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Writes the same two bytes as Assign(Int16).
    /// </summary>
    public void AssignShort(short value) { m_writer.Write(value); }

    // Drawing
    public void Assign(Color value) { m_writer.Write(value.ToArgb()); }

    /// <summary>
    /// Layout is the outer count, then for each key the float key, the number of lists, and for
    /// each list its count and six coordinates per PointPair (start, then end). An empty dictionary
    /// writes just 0, which a reader must tell apart from the −1 for null.
    /// </summary>
    public void Assign(Dictionary<float, List<List<PointPair>>>? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Count);
            foreach (var kvp in value) {
                var key = kvp.Key;

                m_writer.Write(key);
                m_writer.Write(kvp.Value.Count);
                foreach (var triangleList3D in kvp.Value) {
                    m_writer.Write(triangleList3D.Count);
                    foreach (var triangle3D in triangleList3D) {
                        m_writer.Write(triangle3D.Start.X);
                        m_writer.Write(triangle3D.Start.Y);
                        m_writer.Write(triangle3D.Start.Height);
                        m_writer.Write(triangle3D.End.X);
                        m_writer.Write(triangle3D.End.Y);
                        m_writer.Write(triangle3D.End.Height);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same shape as the PointPair dictionary, with two coordinates per point; a SortedDictionary
    /// enumerates keys in ascending order, so equal content gives identical bytes.
    /// </summary>
    public void Assign(SortedDictionary<float, List<Vector2[]>>? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Count);
            foreach (var kvp in value) {
                var key = kvp.Key;
                m_writer.Write(key);

                m_writer.Write(kvp.Value.Count);
                foreach (var entry in kvp.Value) {
                    m_writer.Write(entry.Length);
                    foreach (var point in entry) {
                        m_writer.Write(point.X);
                        m_writer.Write(point.Y);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each Bounds contributes its four indices in fixed order inside a per-list count.
    /// </summary>
    public void Assign(List<List<Bounds>>? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Count);
            foreach (var list in value) {
                m_writer.Write(list.Count);
                foreach (var point in list) {
                    m_writer.Write(point.FirstIndex);
                    m_writer.Write(point.SecondIndex);
                    m_writer.Write(point.ThirdIndex);
                    m_writer.Write(point.FourthIndex);
                }
            }
        }
    }

    public void Assign(List<Int32>? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Count);
            foreach (var i in value) {
                m_writer.Write(i);
            }
        }
    }

    public void Assign(List<Guid>? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Count);
            foreach (var i in value) {
                // Each Guid is its 16-byte array with no separator, so a list of two takes 4 + 32
                // = 36 bytes.
                m_writer.Write(i.ToByteArray());
            }
        }
    }

    public void Assign(FSupportGeometryType value) { m_writer.Write((Int32)value); }

    public void Assign(Single[]? value) {
        if (value == null) {
            m_writer.Write(-1);

        }
        else {
            m_writer.Write(value.Length);
            // The count is written first and then the raw bytes, e.g. 3 floats give count 3 plus
            // 12 bytes, 16 in all. BlockCopy copies in machine byte order, which matches
            // BinaryWriter's per-value output on little-endian machines.
            var bytes = new byte[value.Length * 4];
            Buffer.BlockCopy(value, 0, bytes, 0, bytes.Length);
            m_writer.Write(bytes);
        }
    }
    public void Assign(Int32[]? value) {
        if (value == null) {
            m_writer.Write(-1);

        }
        else {
            m_writer.Write(value.Length);
            var bytes = new byte[value.Length * 4];
            Buffer.BlockCopy(value, 0, bytes, 0, bytes.Length);
            m_writer.Write(bytes);
        }
    }

    public void Assign(double[]? value) {
        if (value == null) {
            m_writer.Write(-1);

        }
        else {
            m_writer.Write(value.Length);
            // Doubles take 8 bytes each, so 2 values give count 2 plus 16 bytes.
            var bytes = new byte[value.Length * 8];
            Buffer.BlockCopy(value, 0, bytes, 0, bytes.Length);
            m_writer.Write(bytes);
        }
    }

    /// <summary>
    /// The prefix is the UTF-8 byte count, not the character count, so "é" writes 2 followed by two
    /// bytes. An empty string writes 0 with no bytes, and null writes −1.
    /// </summary>
    public void Assign(String? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else if (Encoding.UTF8.GetByteCount(value) == 0) {
            m_writer.Write(0);
        }
        else {
            m_writer.Write(Encoding.UTF8.GetByteCount(value));
            // Write(byte[]) adds no length of its own, so the count written above is the only
            // prefix.
            m_writer.Write(Encoding.UTF8.GetBytes(value));
        }
    }

    public void Assign(SkiaSharp.SKColor value) { m_writer.Write(BitmapHelpers.ToArgb(value)); }
    public void Assign(Vector3[]? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Length);
            for (var i = 0; i < value.Length; i++) {
                m_writer.Write(value[i].X);
                m_writer.Write(value[i].Y);
                m_writer.Write(value[i].Height);
            }
        }
    }

    public void Assign(Boolean value) { m_writer.Write(value); }

    public void Assign(Int16 value) { m_writer.Write(value); }

    public void Assign(Single value) { m_writer.Write(value); }

    /// <summary>
    /// Each triangle writes nine values: three vertex indices, three neighbor indices, then the
    /// normal's X, Y and Height.
    /// </summary>
    public void Assign(Triangle2[]? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Length);
            for (var i = 0; i < value.Length; i++) {
                m_writer.Write(value[i].VertexIndices.A);
                m_writer.Write(value[i].VertexIndices.B);
                m_writer.Write(value[i].VertexIndices.C);
                m_writer.Write(value[i].NeighborIndices.A);
                m_writer.Write(value[i].NeighborIndices.B);
                m_writer.Write(value[i].NeighborIndices.C);
                m_writer.Write(value[i].Normal.X);
                m_writer.Write(value[i].Normal.Y);
                m_writer.Write(value[i].Normal.Height);
            }
        }
    }
    /// <summary>
    /// Four values per rectangle, in the order Start, Stop, AltStart, AltStop.
    /// </summary>
    public void Assign(BoundsRect[]? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Length);
            for (var i = 0; i < value.Length; i++) {
                m_writer.Write(value[i].Start);
                m_writer.Write(value[i].Stop);
                m_writer.Write(value[i].AltStart);
                m_writer.Write(value[i].AltStop);
            }
        }
    }

    public void Assign(Guid value) { m_writer.Write(value.ToByteArray()); }

    public void Assign(Byte[]? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Length);
            // Writes one byte per element, giving the same bytes as writing the array at once.
            for (Int32 i = 0; i < value.Length; i++) {
                m_writer.Write(value[i]);
            }
        }
    }

    /// <summary>
    /// Presence is marked with a one-byte bool rather than the −1 count used by collections. The
    /// type code, looked up by runtime type, lets a reader pick the concrete class, and LoadModel
    /// then writes the object's own fields back through this writer, recursing into nested models.
    /// </summary>
    public void Assign<T>(T value) where T : IModelProvider {
        if (value == null) {
            m_writer.Write(false);
        }
        else {
            m_writer.Write(true);
            m_writer.Write(SerializationHelper.GetTypeCodes()[value.GetType()]);
            value.LoadModel(this);
        }
    }

    /// <summary>
    /// Every element carries its own type code ahead of its data, so one list can hold different
    /// concrete types.
    /// </summary>
    public void Assign<T>(List<T>? value) where T : IModelProvider {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Count);
            if (value.Count > 0) {
                foreach (T v in value) {
                    var fractorTypeCode = SerializationHelper.GetTypeCodes()[v.GetType()];
                    m_writer.Write(fractorTypeCode);
                    v.LoadModel(this);
                }
            }
        }
    }

    public void Assign(Int64 value) { m_writer.Write(value); }

    public void Assign(Double value) { m_writer.Write(value); }

    public void Assign(Byte value) { m_writer.Write(value); }

    public void Assign(Int32 value) { m_writer.Write(value); }
    public void Assign(Vector2 value) {
        m_writer.Write(value.X);
        m_writer.Write(value.Y);
    }

    public void Assign(Vector4 value) {
        m_writer.Write(value.X);
        m_writer.Write(value.Y);
        m_writer.Write(value.Height);
        m_writer.Write(value.W);
    }

    public void Assign(Matrix3x3 value) {
        // Row-major order: [0,0], [0,1], [0,2], [1,0] and so on, nine values in all; the 4x4 and
        // 2x2 overloads follow the same order with 16 and 4 values.
        for (var r = 0; r < 3; r++) {
            for (var c = 0; c < 3; c++) {
                m_writer.Write(value[r, c]);
            }
        }
    }

    /// <summary>
    /// Writes the min corner, then the max corner, X, Y, Height each.
    /// </summary>
    public void Assign(BoundingBox value) {
        m_writer.Write(value.GetMin().X);
        m_writer.Write(value.GetMin().Y);
        m_writer.Write(value.GetMin().Height);
        m_writer.Write(value.GetMax().X);
        m_writer.Write(value.GetMax().Y);
        m_writer.Write(value.GetMax().Height);
    }

    public void Assign(Matrix4 value) {
        for (var r = 0; r < 4; r++) {
            for (var c = 0; c < 4; c++) {
                m_writer.Write(value[r, c]);
            }
        }
    }

    public void Assign(Matrix2x2 value) {
        for (var r = 0; r < 2; r++) {
            for (var c = 0; c < 2; c++) {
                m_writer.Write(value[r, c]);
            }
        }
    }

    public void Assign(Vector3 value) {
        m_writer.Write(value.X);
        m_writer.Write(value.Y);
        m_writer.Write(value.Height);
    }

    #endregion
    #region IDisposable Members

    /// <summary>
    /// Disposing flushes pending data and, with the constructor used here, also closes the output
    /// stream.
    /// </summary>
    public void Dispose() {
        m_writer.Dispose();
    }

    #endregion

    /// <summary>
    /// Same layout as the Vector3 array overload without Height: a count, then X and Y per point.
    /// </summary>
    public void Assign(Vector2[]? value) {
        if (value == null) {
            m_writer.Write(-1);
        }
        else {
            m_writer.Write(value.Length);
            for (var i = 0; i < value.Length; i++) {
                m_writer.Write(value[i].X);
                m_writer.Write(value[i].Y);
            }
        }
    }

    public void Assign(UInt32 value) { m_writer.Write(value); }
}
