/*
 * XML-serializable classes for two 3D model formats: an AMF document and a 3MF build element in
 * the 3MF core namespace. AmfDocument maps its metadata, objects and materials lists to repeated
 * child elements, and its unit and version to attributes. CountMeshParts walks every object's mesh
 * volumes and adds up their triangles.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "amf")]
public sealed class AmfDocument
{
    /// <summary>
    /// Because XmlElement sits on a List, each entry becomes its own repeated "metadata" element
    /// directly under the root, with no wrapper element.
    /// </summary>
    [XmlElement(ElementName = "metadata")]
    public List<AmfMetadata> Metadata
    {
        get
        {
            return this.metadata;
        }
        set
        {
            this.metadata = value;
        }
    }

    [XmlElement(ElementName = "object")]
    public List<MeshObject> Objects
    {
        get
        {
            return this.objects;
        }
        set
        {
            this.objects = value;
        }
    }

    [XmlElement(ElementName = "material")]
    public List<Material> Materials
    {
        get
        {
            return this.materials;
        }
        set
        {
            this.materials = value;
        }
    }

    /// <summary>
    /// When a string property is null, XmlSerializer leaves the attribute out, so unit and version
    /// appear only when they are set.
    /// </summary>
    [XmlAttribute(AttributeName = "unit")]
    public string Unit
    {
        get
        {
            return this.unit;
        }
        set
        {
            this.unit = value;
        }
    }

    [XmlAttribute(AttributeName = "version")]
    public string Version
    {
        get
        {
            return this.version;
        }
        set
        {
            this.version = value;
        }
    }

    /// <summary>
    /// Adds up triangle counts, not volumes: two objects whose volumes hold 4 and 6 triangles give
    /// 10. Objects, each MeshContent and each Volumes list must be non-null, or enumeration throws
    /// NullReferenceException.
    /// </summary>
    public int CountMeshParts()
    {
        int result = 0;
        using (List<MeshObject>.Enumerator enumerator = this.Objects.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                MeshObject modelObject = enumerator.Current;
                using (List<Volume2>.Enumerator enumerator2 = modelObject.MeshContent.Volumes.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        Volume2 volume = enumerator2.Current;
                        result += volume.Triangles.Count;
                    }
                }
            }
        }
        return result;
    }
    private List<AmfMetadata> metadata;
    private List<MeshObject> objects;
    private List<Material> materials;
    private string unit;
    private string version;
}

[XmlRoot(ElementName = "build", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class BuildDocument
{
    /// <summary>
    /// Item elements are placed in the same core namespace as the build root, so they serialize as
    /// qualified children of that root.
    /// </summary>
    [XmlElement(ElementName = "item", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<BuildItem> Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }
    private List<BuildItem> items;
}
