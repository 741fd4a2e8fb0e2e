/*
 * Maps the root model element of a 3MF core document for XmlSerializer, linking metadata,
 * resources and build sections with the unit, language, namespace and text content.
 * GetTriangleCount walks the resource objects and adds up each object's own triangle total.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;


[System.Xml.Serialization.XmlRootAttribute(ElementName = "model", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Model
{
    private System.Collections.Generic.List<Metadata> metadata;
    private Resources resources;
    private Build build;
    private System.String unit;
    private System.String lang;
    private System.String xmlns;
    private System.String text;
    /// <summary>
    /// Each metadata child element becomes one list entry directly, with no wrapping element around
    /// the group.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute(ElementName = "metadata", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public System.Collections.Generic.List<Metadata> Metadata
    {
        get { return metadata; }
        set { metadata = value; }
    }
    [System.Xml.Serialization.XmlElementAttribute(ElementName = "resources", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public Resources Resources
    {
        get { return resources; }
        set { resources = value; }
    }
    [System.Xml.Serialization.XmlElementAttribute(ElementName = "build", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public Build Build
    {
        get { return build; }
        set { build = value; }
    }
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "unit")]
    public System.String Unit
    {
        get { return unit; }
        set { unit = value; }
    }
    /// <summary>
    /// Placed in the W3C XML namespace so it reads and writes the standard xml:lang attribute.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "lang", Namespace = "http://www.w3.org/XML/1998/namespace")]
    public System.String Lang
    {
        get { return lang; }
        set { lang = value; }
    }
    [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "xmlns")]
    public System.String Xmlns
    {
        get { return xmlns; }
        set { xmlns = value; }
    }
    /// <summary>
    /// Collects any character data appearing directly inside the model element.
    /// </summary>
    [System.Xml.Serialization.XmlTextAttribute()]
    public System.String Text
    {
        get { return text; }
        set { text = value; }
    }

    /// <summary>
    /// Returns zero when resources or their object list is absent, so a model without resources
    /// still gives a count. Otherwise each object reports its own total through SumTriangles, and
    /// the totals are added. For example, objects holding 12 and 4 triangles give 16.
    /// </summary>
    public int GetTriangleCount()
    {
        var count = 0;
        if (Resources == null || Resources.Objects == null)
            return 0;

        if (Resources.Objects.Count > 0)
        {
            foreach (ModelObject item in Resources.Objects)
                count += item.SumTriangles();
        }
        return count;
    }
}
