/*
 * Maps one 3MF triangle element whose v1, v2 and v3 attributes are the indices of its three corner
 * vertices in the mesh vertex list, read and written as plain integers by XmlSerializer.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;


[System.Xml.Serialization.XmlRootAttribute(ElementName = "triangle", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Triangle
{
    private System.Int32 v1;
    private System.Int32 v2;
    private System.Int32 v3;

    [XmlAttribute(AttributeName = "v1")]
    public System.Int32 V1
    {
        get { return v1; }
        set { v1 = value; }
    }
    [XmlAttribute(AttributeName = "v2")]
    public System.Int32 V2
    {
        get { return v2; }
        set { v2 = value; }
    }
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "v3")]
    public System.Int32 V3
    {
        get { return v3; }
        set { v3 = value; }
    }
}
