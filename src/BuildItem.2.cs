/*
 * Maps one 3MF build item element to an object whose two XML attributes hold the referenced object
 * id and a transform kept as raw text, unparsed.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;


[System.Xml.Serialization.XmlRootAttribute(ElementName = "item", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class BuildItem
{
    private System.Int32 objectId;
    private System.String transform;

    [XmlAttribute(AttributeName = "objectid")]
    public System.Int32 Objectid
    {
        get { return objectId; }
        set { objectId = value; }
    }
    [XmlAttribute(AttributeName = "transform")]
    public System.String Transform
    {
        get { return transform; }
        set { transform = value; }
    }
}
