/*
 * Holds a point as three floats that XmlSerializer maps to and from a coordinates element with x,
 * y and z child elements; each property only reads or writes its backing field, with no checks.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "coordinates")]
public sealed class Coordinates
{
    private float x;
    private float y;
    private float z;
    [XmlElement(ElementName = "x")]
    public float X
    {
        get
        {
            return x;
        }
        set
        {
            x = value;
        }
    }

    [XmlElement(ElementName = "y")]
    public float Y
    {
        get
        {
            return y;
        }
        set
        {
            y = value;
        }
    }

    [XmlElement(ElementName = "z")]
    public float Z
    {
        get
        {
            return z;
        }
        set
        {
            z = value;
        }
    }
}
