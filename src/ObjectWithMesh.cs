/*
 * Binds an "object" element with no namespace set to one Mesh2 and a string id, and counts
 * triangles across the mesh's volumes.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "object")]
public sealed class ObjectWithMesh
{
	private Mesh2 mesh;

	private string id;

	[XmlElement(ElementName = "mesh")]
	public Mesh2 Mesh
	{
		get
		{
			return mesh;
		}
		set
		{
			mesh = value;
		}
	}

	[XmlAttribute(AttributeName = "id")]
	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	/// <summary>
	/// Sums Triangles.Count of each Volume in Mesh.Volumes, so two volumes of 4 and 6 triangles
	/// give 10.
	/// </summary>
	public int CountTriangles()
	{
		int num = 0;
		foreach (Volume item in Mesh.Volumes)
		{
			num = num + item.Triangles.Count;
		}
		return num;
	}
}
