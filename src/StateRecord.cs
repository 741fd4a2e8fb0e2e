/*
 * A record serialises a fixed sequence of fields: four ints, two settings lists, a rotation, a
 * transform, and int and float arrays. A depth value taken from PropertyCount comes first.
 * ReadModel reads the same fields back in the same order, so both methods must change together.
 */
using System.Collections.Generic;
using FCore.io;

/// <summary>
/// Test record.
/// </summary>
[CriticalFeature(FTypes.IfTestObj1)]
class StateRecord : IModelProvider
{
    int _first = 1;
    int _second = 11;
    int _third = 111;
    int _fourth = 1111;
    /// <summary>
    /// The list holds four entries that alternate between LeafNode and ObjectSettings, and
    /// _settingsB holds two.
    /// </summary>
    List<ObjectSettings> _settingsA = new List<ObjectSettings>{
        new LeafNode(), 
        new ObjectSettings(),
        new LeafNode(), 
        new ObjectSettings() };
    List<ObjectSettings> _settingsB = new List<ObjectSettings>{ 
        new LeafNode(),
        new ObjectSettings() };
    Matrix3x3 _rotation = Matrix3x3.Identity;

    private Matrix4 _transform = Matrix4.None2;
    /// <summary>
    /// These arrays start zero-filled, with 1000 ints and 2000 floats.
    /// </summary>
    private int[] _ints = new int[1000];
    private float[] _floats = new float[2000];
    private short _propertyCount = 10;

    private Matrix4 GetTransform()
    {
        return _transform;
    }

    private void SetTransform(Matrix4 x)
    {
        _transform = x;
    }

    /// <summary>
    /// Field count.
    /// </summary>
    public short PropertyCount
    {
        get => _propertyCount;
    }

    /// <summary>
    /// Set the field count.
    /// </summary>
    public void SetPropertyCount(short x)
    {
        _propertyCount = x;
    }

    /// <summary>
    /// Serialize me.
    /// </summary>
    public void LoadModel(IValueSetter s)
    {
        // Writes the depth before any field. The default count is 10.
        SerializationHelper.ApplyDepth(s, PropertyCount);
        s.Assign(_first);
        s.Assign(_second);
        s.Assign(_third);
        s.Assign(_fourth);
        s.Assign(_settingsA);
        s.Assign(_settingsB);
        s.Assign(_rotation);
        s.Assign(GetTransform());
        s.Assign(_ints);
        s.Assign(_floats);
    }

    /// <summary>
    /// Reads the values in the order LoadModel writes them.
    /// </summary>
    public void ReadModel(IValueReader r)
    {
        // Consumes the depth header first, so that the next read lands on _first.
        SerializationHelper.LoadDepth(r);
        _first = r.ReadInt();
        _second = r.ReadInt();
        _third = r.ReadInt();
        _fourth = r.ReadInt();
        _settingsA = r.ReadList<ObjectSettings>();
        _settingsB = r.ReadList<ObjectSettings>();
        _rotation = r.ReadSupportGroup();
        // Reads back the transform that LoadModel wrote through GetTransform.
        SetTransform(r.ReadDisplayModel());
        _ints = r.ReadIntArray();
        _floats = r.ReadFloatArray();
    }
}
