/*
 * A SettingsWriter that writes no data and instead records what a write pass would produce: after
 * a pass, SerializationHelper.WrittenPropertyNames holds one marker per written value in write
 * order, and the depth has risen once per value. Each Write override hands its argument to the
 * LogValue overload of the same type. LogShort is the only override that records nothing, while
 * Write(short) still records the short marker.
 */
using System.Drawing;
using FCore.objects;
using SkiaSharp;

/// <summary>
/// Each LogValue overload appends one type marker from the string table to
/// SerializationHelper.WrittenPropertyNames, after incrementing the depth. The value argument is never read, and
/// the overload is chosen by the argument's compile-time type.
/// </summary>
internal sealed class ValueLogger : SettingsWriter {
    /// <summary>
    /// Left empty, so a short sent through LogShort leaves no marker and no depth change, unlike
    /// one sent through Write(short).
    /// </summary>
    public override void LogShort(short value) {
    }
    /// <summary>
    /// A whole nested structure yields one marker; nothing is added for its keys, inner lists or
    /// spans, whatever their counts.
    /// </summary>
    public void LogValue(Dictionary<float, List<List<Span2>>> value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483355));
    }
    /// <summary>
    /// The sorted float-keyed dictionary looks up its own table key, separate from the one used for
    /// the unsorted dictionary above.
    /// </summary>
    public void LogValue(SortedDictionary<float, List<Vector2[]>> value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483392));
    }
    public void LogValue(List<List<HalfEdge>> value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483778));
    }
    /// <summary>
    /// List&lt;int&gt; and int[] look up different table keys, as do List&lt;Guid&gt; and a single
    /// Guid.
    /// </summary>
    public void LogValue(List<int> value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483813));
    }
    public void LogValue(List<Guid> value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483735));
    }
    /// <summary>
    /// The enum gets its own table key rather than going through an integer overload, because
    /// overload resolution picks this exact parameter type.
    /// </summary>
    public void LogValue(FSupportGeometryType value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483720));
    }
    public void LogValue(float[] value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483773));
    }
    public void LogValue(double[] value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483757));
    }
    /// <summary>
    /// A null or empty string records the same marker as any other string.
    /// </summary>
    public void LogValue(string value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483677));
    }
    /// <summary>
    /// System.Drawing.Color and SkiaSharp's SKColor each look up their own table key.
    /// </summary>
    public void LogValue(Color value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483664));
    }
    public void LogValue(SKColor value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483708));
    }
    public void LogValue(Vector33[] value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483686));
    }
    public void LogValue(bool value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483605));
    }
    /// <summary>
    /// Reached from Write(short), so this overload, not LogShort, is what records shorts.
    /// </summary>
    public void LogValue(short value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483591));
    }
    public void LogValue(float value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483635));
    }
    /// <summary>
    /// uint looks up its own table key, separate from the one used by int.
    /// </summary>
    public void LogValue(uint value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483647));
    }
    public void LogValue(Vector2 value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483628));
    }
    public void LogValue(Vector4 value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032484054));
    }
    /// <summary>
    /// Each matrix type looks up its own table key, so Matrix32, Matrix42 and Matrix2x2 are
    /// recorded separately.
    /// </summary>
    public void LogValue(Matrix32 value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032484040));
    }
    public void LogValue(BoundingBox2 value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032484082));
    }
    /// <summary>
    /// A byte array records one marker for the whole array, from a table key separate from the one
    /// a single byte uses.
    /// </summary>
    public void LogValue(byte[] value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032484094));
    }
    public void LogValue(Matrix42 value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032484080));
    }
    public void LogValue(Matrix2x2 value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483994));
    }
    public void LogValue(Vector33 value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483980));
    }
    public void LogValue(long value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032484022));
    }
    public void LogValue(double value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032484003));
    }
    public void LogValue(byte value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032484014));
    }
    public void LogValue(int value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483931));
    }
    public void LogValue(Vector2[] value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483911));
    }
    public void LogValue(Triangle2[] value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483958));
    }
    public void LogValue(Guid value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483943));
    }
    public void LogValue(int[] value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483860));
    }
    /// <summary>
    /// Appends typeof(T).Name, the compile-time type argument, to the marker: an object passed as
    /// an interface type records the interface's name, and a generic type such as Foo&lt;int&gt;
    /// records Foo`1.
    /// </summary>
    public void LogValue<T>(T value) where T : ISerializableSettings {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483871) + typeof(T).Name);
    }
    /// <summary>
    /// For a list the name appended is the element type's, after a list marker looked up from a
    /// different key than the single-object one.
    /// </summary>
    public void LogValue<T>(List<T> value) where T : ISerializableSettings {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483850) + typeof(T).Name);
    }
    /// <summary>
    /// One marker for the whole array, whatever its length.
    /// </summary>
    public void LogValue(IndexPair2[] value) {
        SerializationHelper.IncrementDepth();
        SerializationHelper.WrittenPropertyNames.Add(EncodedStringTable.LookupString(-2032483893));
    }

    #region SettingsWriter
    // Each written value records its marker through the matching LogValue overload.
    public override void Write(bool value) => LogValue(value);
    public override void Write(byte value) => LogValue(value);
    /// <summary>
    /// Routes to LogValue(short), not to the empty LogShort.
    /// </summary>
    public override void Write(short value) => LogValue(value);
    public override void Write(int value) => LogValue(value);
    public override void Write(uint value) => LogValue(value);
    public override void Write(long value) => LogValue(value);
    public override void Write(float value) => LogValue(value);
    public override void Write(double value) => LogValue(value);
    public override void Write(string value) => LogValue(value);
    public override void Write(Guid value) => LogValue(value);
    public override void Write(Color value) => LogValue(value);
    public override void Write(SKColor value) => LogValue(value);
    public override void Write(FSupportGeometryType value) => LogValue(value);
    public override void Write(Vector2 value) => LogValue(value);
    public override void Write(Vector33 value) => LogValue(value);
    public override void Write(Vector4 value) => LogValue(value);
    public override void Write(Matrix2x2 value) => LogValue(value);
    public override void Write(Matrix32 value) => LogValue(value);
    public override void Write(Matrix42 value) => LogValue(value);
    public override void Write(BoundingBox2 value) => LogValue(value);
    public override void Write(byte[] value) => LogValue(value);
    public override void Write(int[] value) => LogValue(value);
    public override void Write(float[] value) => LogValue(value);
    public override void Write(double[] value) => LogValue(value);
    public override void Write(Vector2[] value) => LogValue(value);
    public override void Write(Vector33[] value) => LogValue(value);
    public override void Write(Triangle2[] value) => LogValue(value);
    public override void Write(IndexPair2[] value) => LogValue(value);
    public override void Write(List<int> value) => LogValue(value);
    public override void Write(List<Guid> value) => LogValue(value);
    public override void Write(List<List<HalfEdge>> value) => LogValue(value);
    public override void Write(Dictionary<float, List<List<Span2>>> value) => LogValue(value);
    public override void Write(SortedDictionary<float, List<Vector2[]>> value) => LogValue(value);
    /// <summary>
    /// The constraint inherited from the base method lets this call bind to the generic
    /// LogValue&lt;T&gt;(T), so the marker carries the type argument's name.
    /// </summary>
    public override void Write<T>(T value) => LogValue(value);
    /// <summary>
    /// Binds to LogValue&lt;T&gt;(List&lt;T&gt;), since List&lt;T&gt; itself does not meet the
    /// ISerializableSettings constraint of the single-object overload.
    /// </summary>
    public override void Write<T>(List<T> value) => LogValue(value);
    #endregion
}
