/*
 * XML serialization classes for the root of an AMF document, which holds metadata, objects,
 * materials and unit and version attributes; CountTriangles adds up the triangle counts of every
 * volume in every object's mesh.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "amf")]
public sealed class AMFRoot
{
    List<AmfMetadata> metadata;

    [XmlElement(ElementName = "metadata")]
    public List<AmfMetadata> Metadata { get { return metadata; } set { metadata = value; } }

    [XmlElement(ElementName = "object")]
    public List<MeshObject> Objects { get; set; }

    [XmlElement(ElementName = "material")]
    public List<AmfMaterial> Materials { get; set; }

    [XmlAttribute(AttributeName = "unit")]
    public string Unit { get; set; }

    [XmlAttribute(AttributeName = "version")]
    public string Version { get; set; }

    public int CountTriangles()
    {
        int nTriangles = 0;

        // A null Objects list, Mesh or Volumes list throws a NullReferenceException. An empty
        // Objects list returns 0.
        foreach (MeshObject obj in Objects)
            foreach (Volume2 volume in obj.Mesh.Volumes)
                nTriangles += volume.Triangles.Count;

        return nTriangles;
    }
}
