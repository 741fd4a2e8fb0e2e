/*
 * Writes and reads a fixed set of sample values: four ints, two component lists, two matrices and
 * two large zero-filled arrays. The depth header carries PropertyCount, which starts at 10, one
 * for each value written after it.
 */
using System.Collections.Generic;
using FCore.io;

/// <summary>
/// Fixed sample values for exercising the writer and the reader.
/// </summary>
[FileType(FTypes.IfTestObj1)]
internal class SerializableState : ISerializableSettings
{
    private int TestPropA = 1;
    private int TestPropB = 11;
    private int TestPropC = 111;
    private int TestPropD = 1111;
    /// <summary>
    /// Each list mixes CounterDataBlock, which is assignable to TestSettings, with plain
    /// TestSettings, so the component writer and reader see more than one concrete type.
    /// </summary>
    private List<TestSettings> TestPointList = new()
    {
        new CounterDataBlock(),
        new TestSettings(),
        new CounterDataBlock(),
        new TestSettings()
    };

    private List<TestSettings> TestStructBeamList = new()
    {
        new CounterDataBlock(),
        new TestSettings()
    };

    private Matrix32 primitiveType = Matrix32.Identity;

    private Matrix42 coordinateMode = Matrix42.Identity;

    /// <summary>
    /// Holds 1000 ints and 2000 floats, all zero, to exercise large array writes.
    /// </summary>
    private int[] countArray = new int[1000];
    private float[] testList = new float[2000];

    private short propertyCount = 10;

    public SerializableState()
    {
    }

    private Matrix42 GetCoordinateMode()
    {
        var s = this;
        return s.coordinateMode;
    }

    private void SetCoordinateMode(Matrix42 coordinateMode)
    {
        this.coordinateMode = coordinateMode;
    }

    public virtual short PropertyCount
    {
        get
        {
            var s = this;
            return s.propertyCount;
        }
    }

    /// <summary>
    /// This changes only the count written in the header, while Serialize still writes the same ten
    /// values.
    /// </summary>
    public void SetPropertyCount(short d)
    {
        propertyCount = d;
    }

    public virtual void Serialize(SettingsWriter serializer)
    {
        SerializationHelper.ApplyDepth(serializer, PropertyCount);
        serializer.Write(TestPropA);
        serializer.Write(TestPropB);
        serializer.Write(TestPropC);
        serializer.Write(TestPropD);
        serializer.Write(TestPointList);
        serializer.Write(TestStructBeamList);
        serializer.Write(primitiveType);

        serializer.Write(GetCoordinateMode());

        serializer.Write(countArray);
        serializer.Write(testList);
    }

    /// <summary>
    /// Reads the values in the order Serialize writes them.
    /// </summary>
    public virtual void Deserialize(IValueReader reader)
    {
        SerializationHelper.LoadDepth(reader);
        TestPropA = reader.ReadInt();
        TestPropB = reader.ReadInt();
        TestPropC = reader.ReadInt();
        TestPropD = reader.ReadInt();
        TestPointList = reader.ReadComponents<TestSettings>();
        TestStructBeamList = reader.ReadComponents<TestSettings>();
        // Matrix32 comes back through ReadMarker and Matrix42 through ReadBounds, matching the
        // Write calls for primitiveType and coordinateMode.
        primitiveType = reader.ReadMarker();
        SetCoordinateMode(reader.ReadBounds());
        countArray = reader.ReadIntArray();
        testList = reader.ReadFloats();
    }
}
