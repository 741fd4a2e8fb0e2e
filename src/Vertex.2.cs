/*
 * Maps a vertex element holding a single coordinates child, using names that carry no XML
 * namespace.
 */
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;

[System.Xml.Serialization.XmlRootAttribute(ElementName = "vertex")]
public sealed class Vertex
{
    private Coordinates coordinates;

    [System.Xml.Serialization.XmlElementAttribute(ElementName = "coordinates")]
    public Coordinates Coordinates
    {
        get { return coordinates; }
        set { coordinates = value; }
    }
}
