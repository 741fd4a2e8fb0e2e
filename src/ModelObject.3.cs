/*
 * Binds a namespaced "object" element to its list of meshes and its id, type, name, pid and pindex
 * attributes. SumTriangles adds up the triangles across those meshes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[XmlRoot(ElementName = "object", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class ModelObject
{
	private List<ThreeMfMesh> meshes;

	private int id;

	private string type;

	private string name;

	/// <summary>
	/// Stays -1 when the pid attribute is absent, because XmlSerializer sets only the attributes
	/// that are present and leaves the initializer value otherwise.
	/// </summary>
	private int propertyId = -1;

	/// <summary>
	/// Also -1 when pindex is absent, for the same reason.
	/// </summary>
	private int pIndex = -1;

	[XmlElement(ElementName = "mesh", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public List<ThreeMfMesh> Meshes
	{
		get
		{
			return meshes;
		}
		set
		{
			meshes = value;
		}
	}

	[XmlAttribute(AttributeName = "id")]
	public int Id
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

	[XmlAttribute(AttributeName = "type")]
	public string Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	[XmlAttribute(AttributeName = "name")]
	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	[XmlAttribute(AttributeName = "pid")]
	public int PropertyId
	{
		get
		{
			return propertyId;
		}
		set
		{
			propertyId = value;
		}
	}

	[XmlAttribute(AttributeName = "pindex")]
	public int PIndex
	{
		get
		{
			return pIndex;
		}
		set
		{
			pIndex = value;
		}
	}

	/// <summary>
	/// Adds mesh.Triangles.Triangles.Count over each mesh, so meshes of 12 and 8 triangles give 20.
	/// An empty list gives 0.
	/// </summary>
	public int SumTriangles()
	{
		if (Meshes.Count > 0)
		{
			return Meshes.Sum((ThreeMfMesh mesh) => mesh.Triangles.Triangles.Count);
		}
		return 0;
	}
}
