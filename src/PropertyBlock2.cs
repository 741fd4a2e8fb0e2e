/*
 * Stores two ObjectSettings blocks, two integers, a position and an orientation, and serializes
 * them through IModelProvider. LoadModel writes the values in a fixed order and ReadModel reads
 * them back in the same order, so a change to one method needs the same change in the other. The
 * defaults below apply until ReadModel overwrites them.
 */
using FCore.io;

[CriticalFeature(FTypes.IfTestObj2)]
internal sealed class PropertyBlock2 : StateRecord, IModelProvider
{
    public PropertyBlock2()
    {
    }

    private Vector4 GetOrientation()
    {
        return _orientation;
    }

    public short PropertyCount
    {
        get
        {
            return _propertyCount;
        }
    }

    public void SetPropertyCount2(short a)
    {
        _propertyCount = a;
    }

    public void LoadModel(IValueSetter a)
    {
        if (!SerializationHelper.IsShallow)
        {
            base.LoadModel(a);
        }
        // PropertyCount defaults to 6, matching the six values assigned after it;
        // SetPropertyCount2 changes the number written here.
        SerializationHelper.ApplyDepth(a, PropertyCount);
        a.Assign<ObjectSettings>(_primarySettings);
        a.Assign(_mode);
        a.Assign(_size);
        a.Assign<ObjectSettings>(_secondarySettings);
        a.Assign(_position);
        a.Assign(GetOrientation());
    }

    /// <summary>
    /// Reads the values in the order LoadModel writes them, base fields first unless shallow.
    /// </summary>
    public void ReadModel(IValueReader a)
    {
        if (!SerializationHelper.IsShallow)
        {
            base.ReadModel(a);
        }
        SerializationHelper.LoadDepth(a);
        _primarySettings = a.ReadItem<ObjectSettings>();
        _mode = a.ReadInt();
        _size = a.ReadInt();
        _secondarySettings = a.ReadItem<ObjectSettings>();
        _position = a.ReadProfileValue();
        _orientation = a.ReadConfigValue();
    }

    private ObjectSettings _primarySettings = new ObjectSettings();

    private int _mode = 2;

    private int _size = 22;

    private ObjectSettings _secondarySettings = new ObjectSettings();

    private Vector3 _position = Vector3.One;

    private Vector4 _orientation = new Vector4(0f, 0f, 0f, 1f);

    /// <summary>
    /// Six is the number of values that LoadModel writes after the depth marker.
    /// </summary>
    private short _propertyCount = 6;
}
