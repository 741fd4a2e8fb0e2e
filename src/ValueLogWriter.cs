/*
 * Records which kind of value was assigned through IValueSetter without keeping the value itself.
 * Every Assign overload ignores its argument, calls SerializationHelper.Increment and adds a
 * resource-string label for its type to SerializationHelper.Entries, so the counter and the list
 * grow together. AssignShort is the one member that does nothing. The two generic overloads add
 * the type argument's name to the label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FCore.objects;
using SkiaSharp;

/// <summary>
/// The C# compiler picks the overload by the argument's static type, so the label reflects the
/// declared type, not the runtime value.
/// </summary>
internal sealed class ValueLogWriter : IValueSetter
{
    /// <summary>
    /// Records neither a count nor an entry, unlike Assign(short), which logs both.
    /// </summary>
    public void AssignShort(short value)
    {
    }

    /// <summary>
    /// A nested collection is logged as one entry however many keys or points it holds.
    /// </summary>
    public void Assign(Dictionary<float, List<List<PointPair>>> value)
    {
        // The counter is incremented before the entry is added, keeping the count equal to the
        // number of logged Assign calls.
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582536477));
    }

    public void Assign(SortedDictionary<float, List<Vector2[]>> value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582536510));
    }

    public void Assign(List<List<Bounds>> value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582536660));
    }

    public void Assign(List<int> value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582536691));
    }

    public void Assign(List<Guid> value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582536673));
    }

    public void Assign(FSupportGeometryType value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582536598));
    }

    /// <summary>
    /// Arrays yield one entry whatever their length, and since the value is never read, an empty or
    /// null array is logged the same way.
    /// </summary>
    public void Assign(float[] value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582536635));
    }

    public void Assign(double[] value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582536619));
    }

    public void Assign(string value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534747));
    }

    /// <summary>
    /// System.Drawing and SkiaSharp colours have separate overloads and labels, so the log shows
    /// which colour type was passed.
    /// </summary>
    public void Assign(Color value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534734));
    }

    public void Assign(SKColor value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534722));
    }

    public void Assign(Vector3[] value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534768));
    }

    public void Assign(bool value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534755));
    }

    public void Assign(short value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534673));
    }

    public void Assign(float value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534661));
    }

    public void Assign(uint value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534713));
    }

    public void Assign(Vector2 value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534706));
    }

    public void Assign(Vector4 value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534688));
    }

    /// <summary>
    /// Each matrix size has its own overload and label.
    /// </summary>
    public void Assign(Matrix3x3 value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534870));
    }

    public void Assign(BoundingBox value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534852));
    }

    /// <summary>
    /// Assign(byte[]) and Assign(byte) are distinct overloads with separate labels.
    /// </summary>
    public void Assign(byte[] value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534904));
    }

    public void Assign(Matrix4 value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534894));
    }

    public void Assign(Matrix2x2 value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534812));
    }

    public void Assign(Vector3 value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534802));
    }

    public void Assign(long value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534784));
    }

    public void Assign(double value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534837));
    }

    public void Assign(byte value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534824));
    }

    public void Assign(int value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582535005));
    }

    public void Assign(Vector2[] value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534993));
    }

    public void Assign(Triangle2[] value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534976));
    }

    /// <summary>
    /// A single Guid and a List&lt;Guid&gt; produce different entries.
    /// </summary>
    public void Assign(Guid value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582535025));
    }

    public void Assign(int[] value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582535018));
    }

    /// <summary>
    /// The label ends with typeof(T).Name, the compile-time type argument: Assign&lt;Foo&gt;(x)
    /// adds the label followed by "Foo", even if x is a subtype.
    /// </summary>
    public void Assign<T>(T value) where T : IModelProvider
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534937) + typeof(T).Name);
    }

    /// <summary>
    /// For a list, T is the element type, so a List&lt;Foo&gt; adds the label followed by "Foo".
    /// </summary>
    public void Assign<T>(List<T> value) where T : IModelProvider
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534924) + typeof(T).Name);
    }

    /// <summary>
    /// One entry per call, regardless of how many rectangles the array holds.
    /// </summary>
    public void Assign(BoundsRect[] value)
    {
        SerializationHelper.Increment();
        SerializationHelper.Entries.Add(ResourceStrings.GetString(1582534915));
    }
}
