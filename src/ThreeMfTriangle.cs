/*
 * Maps one mesh triangle for XmlSerializer: three vertex indices, optional property references,
 * and a paint color attribute from a separate extension namespace.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "triangle", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public class ThreeMfTriangle {
	/// <summary>
	/// Under the 3MF triangle element, v1 to v3 index into the mesh's vertex list.
	/// </summary>
	private int v1;

	private int v2;

	private int v3;

	private int pid;

	/// <summary>
	/// P1 is kept as text while P2 is an integer, so P1 is neither parsed nor range-checked here.
	/// </summary>
	private string p1;

	private int p2;

	private string paintColor;

	[XmlAttribute(AttributeName = "v1")]
	public int V1
	{
		get
		{
			return v1;
		}
		set
		{
			v1 = value;
		}
	}

	[XmlAttribute(AttributeName = "v2")]
	public int V2
	{
		get
		{
			return v2;
		}
		set
		{
			v2 = value;
		}
	}

	[XmlAttribute(AttributeName = "v3")]
	public int V3
	{
		get
		{
			return v3;
		}
		set
		{
			v3 = value;
		}
	}

	/// <summary>
	/// If pid is absent on read, it keeps its default of 0.
	/// </summary>
	[XmlAttribute(AttributeName = "pid")]
	public int Pid
	{
		get
		{
			return pid;
		}
		set
		{
			pid = value;
		}
	}

	[XmlAttribute(AttributeName = "p1")]
	public string P1
	{
		get
		{
			return p1;
		}
		set
		{
			p1 = value;
		}
	}

	[XmlAttribute(AttributeName = "p2")]
	public int P2
	{
		get
		{
			return p2;
		}
		set
		{
			p2 = value;
		}
	}

	[XmlAttribute(AttributeName = "paint_color", Namespace = "http://schemas.slic3r.org/3mf/2017/06")]
	public string Color
	{
		get
		{
			return paintColor;
		}
		set
		{
			paintColor = value;
		}
	}
}
