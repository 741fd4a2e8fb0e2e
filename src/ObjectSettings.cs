/*
 * Holds three integers plus a short count and exchanges them with a reader or setter. ReadModel
 * consumes a depth marker and then reads the three ints. LoadModel writes a marker carrying
 * PropertyCount and then assigns the same three in the same order, so the two methods must keep
 * matching sequences.
 */
using FCore.io;

[CriticalFeature(FTypes.IfTestObj3)]
internal class ObjectSettings : IModelProvider
{
    private int firstValue = 3;
    private int secondValue = 33;
    private int thirdValue = 333;
    private short propertyCount = 3;

    public ObjectSettings()
    {
    }
    public short PropertyCount
    {
        get
        {
            var count = this.propertyCount;
            return count;
        }
    }
    public void SetPropertyCount(short a)
    {
        propertyCount = a;
    }
    public void ReadModel(IValueReader a)
    {
        SerializationHelper.ReadDepthMarker(a);
        firstValue = a.ReadInt();
        secondValue = a.ReadInt();
        thirdValue = a.ReadInt();
    }
    public void LoadModel(IValueSetter a)
    {
        SerializationHelper.WriteDepthMarker(a, PropertyCount);
        a.Assign(firstValue);
        a.Assign(secondValue);
        a.Assign(thirdValue);
    }
}
