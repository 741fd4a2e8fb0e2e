/// <summary>
/// Base of the writers an ISerializableSettings object writes itself to: BinarySerializer writes the
/// values to a stream, ValueLogger only records which kinds of value were written (the read/write
/// symmetry check of SerializationHelper). Values carry no tags, so the reader takes them back in the
/// same order and with the same overloads.
/// </summary>
public abstract class SettingsWriter
{
    /// <summary>
    /// The sixteen matrix elements are passed one by one. Their order must match what
    /// SetUniformMatrix4 expects.
    /// </summary>
    public static void WriteSettingsRecord(int location, bool transpose, ref Matrix4 matrix)
    {
        AppHost.GetGlDrawSink().SetUniformMatrix4(location, transpose, matrix.Element11(), matrix.Element12(), matrix.Element13(), matrix.Element14(), matrix.Element21(), matrix.Element22(), matrix.Element23(), matrix.Element24(), matrix.Element31(), matrix.Element32(), matrix.Element33(), matrix.Element34(), matrix.Element41(), matrix.Element42(), matrix.Element43(), matrix.Element44());
    }

    /// <summary>
    /// Writes the depth marker (a class's property count) in front of its values.
    /// </summary>
    public abstract void LogShort(short value);

    public abstract void Write(bool value);
    public abstract void Write(byte value);
    public abstract void Write(short value);
    public abstract void Write(int value);
    public abstract void Write(uint value);
    public abstract void Write(long value);
    public abstract void Write(float value);
    public abstract void Write(double value);
    public abstract void Write(string value);
    public abstract void Write(Guid value);
    public abstract void Write(System.Drawing.Color value);
    public abstract void Write(SkiaSharp.SKColor value);
    public abstract void Write(FSupportGeometryType value);
    public abstract void Write(Vector2 value);
    public abstract void Write(Vector33 value);
    public abstract void Write(Vector4 value);
    public abstract void Write(Matrix2x2 value);
    public abstract void Write(Matrix32 value);
    public abstract void Write(Matrix42 value);
    public abstract void Write(BoundingBox2 value);
    public abstract void Write(byte[] value);
    public abstract void Write(int[] value);
    public abstract void Write(float[] value);
    public abstract void Write(double[] value);
    public abstract void Write(Vector2[] value);
    public abstract void Write(Vector33[] value);
    public abstract void Write(Triangle2[] value);
    public abstract void Write(IndexPair2[] value);
    public abstract void Write(List<int> value);
    public abstract void Write(List<Guid> value);
    public abstract void Write(List<List<HalfEdge>> value);
    public abstract void Write(Dictionary<float, List<List<Span2>>> value);
    public abstract void Write(SortedDictionary<float, List<Vector2[]>> value);

    /// <summary>
    /// Writes a nested object (null allowed) with its type id.
    /// </summary>
    public abstract void Write<T>(T value) where T : ISerializableSettings;

    /// <summary>
    /// Writes a list of objects (null allowed), each with its type id.
    /// </summary>
    public abstract void Write<T>(List<T> value) where T : ISerializableSettings;

    public void WriteFloat(float value)
    {
        Write(value);
    }

    public void WriteFlag(bool value)
    {
        Write(value);
    }

    public void WriteInt(int value)
    {
        Write(value);
    }
}
