/*
 * Maps a "mesh" XML element for XmlSerializer, holding one vertices element and any number of
 * volume elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "mesh")]
public sealed class Mesh2
{
    [XmlElement(ElementName = "vertices")]
    public VertexCollectionPlain Vertices { get => this.vertices; set => this.vertices = value; } private VertexCollectionPlain vertices;
    [XmlElement(ElementName = "volume")]
    public List<Volume> Volumes { get => this.volumes; set => this.volumes = value; } private List<Volume> volumes;
}
