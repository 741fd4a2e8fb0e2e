/*
 * Maps a mesh to and from XML through its public properties: a vertex list as one "vertices"
 * element and volumes under the "mesh" root.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using ZalvaRa.FForms.Classes;

[System.Xml.Serialization.XmlRoot(ElementName = "mesh")]
public sealed class Mesh3
{
    [System.Xml.Serialization.XmlElement(ElementName = "vertices")]
    public VertexList Vertices { get => vertices; set => vertices = value; }
    private VertexList vertices;
    [System.Xml.Serialization.XmlElement(ElementName = "volume")]
    public System.Collections.Generic.List<Volume2> Volumes { get => volumes; set => volumes = value; }
    private System.Collections.Generic.List<Volume2> volumes;
}
